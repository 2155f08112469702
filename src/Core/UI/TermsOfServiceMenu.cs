/*
 * Gates entry behind agreeing to the terms. If an agreement was stored earlier, Start opens the
 * login/sign-up menu at once. Otherwise the activate button stays enabled only while the agree
 * toggle is the group's first active toggle. Pressing it stores the agreement and opens that menu.
 */
using Core.Logic.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
    public class TermsOfServiceMenu : Menu<TermsOfServiceMenu>
    {
        /// <summary>
        /// This PlayerPrefs key is saved with value 1, but only its presence is checked.
        /// </summary>
        private const string TERMS_AGREED = "terms_agreed";
        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private Toggle toggleAgree;
        [SerializeField] private Button btnActive;

        private void Start()
        {
            var settingMgr = ServiceLocator.Get<SettingMgr>();
            if (PlayerPrefs.HasKey(TERMS_AGREED))
            {
                Menu<LoginSignupMenu>.Open();
            }
        }

        public void OnAgreeToggles()
        {
            btnActive.interactable = toggleGroup.GetFirstActiveToggle() == toggleAgree;
        }

        public void OnButtonActivePressed()
        {
            PlayerPrefs.SetInt(TERMS_AGREED, 1);
            Menu<LoginSignupMenu>.Open();
        }
    }
}
