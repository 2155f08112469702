/*
 * At start, fills the LED status text by joining the localized entries LED_STT1 to LED_STT4 in
 * order, with no separator added between them.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using TMPro;

namespace Core.UI
{
    public class CantConnectFAQMenu : Menu<CantConnectFAQMenu>
    {
        [SerializeField]
        private TextMeshProUGUI txtLedStatusContent;

        // Use this for initialization
        void Start()
        {
            txtLedStatusContent.text = "";
            for (int i = 0; i < 4; i++) {
                txtLedStatusContent.text += Lean.Localization.LeanLocalization.GetTranslation(string.Format("LED_STT{0}", i + 1)).Data as string;
            }
        }
    }
}
