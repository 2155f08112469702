/*
 * Language selector bar. At start, each child Toggle is switched on when its GameObject name
 * equals LeanLocalization's current language. Each handler forwards the choice to SettingMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
using Core.Logic.Managers;

namespace Core.UI
{
    public class LanguageBarElement : MonoBehaviour {
        // Use this for initialization
        void Start() {
            foreach (Transform tfLanguage in transform){

                Toggle languageToogle = tfLanguage.GetComponent<Toggle>();
                // Child names must match the language names exactly, and every direct child must
                // carry a Toggle.
                languageToogle.isOn = tfLanguage.name == LeanLocalization.CurrentLanguage;
            }
        }

        public void OnEngToggle(Toggle toggle)
        {
            // Toggles report both switching on and off, so only switching on triggers a language
            // change.
            if (toggle.isOn) {
                ServiceLocator.Get<SettingMgr>().OnEngToggle();
            }           
        }

        public void OnJapToggle(Toggle toggle)
        {
            if (toggle.isOn) {
                ServiceLocator.Get<SettingMgr>().OnJapToggle();
            }
        }

        public void OnKorToggle(Toggle toggle)
        {
            if (toggle.isOn) {
                ServiceLocator.Get<SettingMgr>().OnKorToggle();
            }
        }

        public void OnChineseToggle(Toggle toggle)
        {
            if (toggle.isOn) {
                ServiceLocator.Get<SettingMgr>().OnChineseToggle();
            }            
        }
    }
}
