/*
 * Shows a terms panel. Show opens the menu, then slides the body in with the background. Hide
 * slides it out and hides the background.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
    public class TermsAndConditionReciteMenu : Menu<TermsAndConditionReciteMenu>
    {
        [SerializeField] private RectTransform tfBody;
        
        public static void Show()
        {
            Open();
            Instance.DoAnimSlideIn(Instance.tfBody, showBg: true);
        }

        public void Hide()
        {
            DoAnimSlideOut(tfBody, hideBg: true);
        }
    }
}
