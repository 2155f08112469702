/*
 * Side menu for editing the percentage given to each distance range in one of three distance
 * configurations (practice, normal, course) held in the shared setting info. Show opens the menu
 * and calls Init, which picks the list for the chosen type, copies its ranges into setting and
 * builds one slider per range from a template, so slider i pairs with setting[i]. Saving reads
 * each slider back into its range and replaces the matching list on the setting info. Reset puts
 * the defaults in place and rebuilds the sliders through Init, while Hide slides the panel out
 * only while it is marked active.
 */
using System.Collections.Generic;
using TMPro;
using Core.Logic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Core.Logic.Managers;
using Lean.Localization;

namespace Core.UI
{
    public class DistanceConfigMenu : Menu<DistanceConfigMenu>
    {

        [SerializeField] private TextMeshProUGUI txtTitle = default;
        [SerializeField] private GameObject distanceConfigSliderTemplate = default;
        [SerializeField] private RectTransform tfSideMenu = default;

        /// <summary>
        /// Sliders for the current type, in the same order as setting; destroyed and rebuilt each
        /// time Init runs.
        /// </summary>
        private List<Element.DistanceConfigSlider> distanceConfigSliders = new List<Element.DistanceConfigSlider>();
        /// <summary>
        /// Working copy of the chosen range list; entry i pairs with distanceConfigSliders[i].
        /// </summary>
        private List<DistanceRangeConfig> setting = new List<DistanceRangeConfig>();

        private SettingInfo settingInfo;
        private DISTANCE_CONFIG_TYPE configType;
        /// <summary>
        /// Guards Hide so the slide-out plays only once for each time Init slides the panel in.
        /// </summary>
        private bool isActive = false;

        public void Hide()
        {
            if(isActive)
            {
                isActive = false;
                DoAnimSlideOut(tfSideMenu, isInLeft: true);
            }
        }

        public static void Show(DISTANCE_CONFIG_TYPE configType)
        {
            Open();
            Instance.Init(configType);
        }

        private void ClearSetting()
        {
            foreach (var element in distanceConfigSliders)
            {
                Destroy(element.gameObject);
            }
            distanceConfigSliders.Clear();
        }

        /// <summary>
        /// Old sliders are cleared before new ones are built, so repeated Show or reset calls don't
        /// stack duplicate rows.
        /// </summary>
        private void Init(DISTANCE_CONFIG_TYPE _configType)
        {
            Instance.isActive = true;
            DoAnimSlideIn(tfSideMenu, isInLeft: true);
            ClearSetting();
            configType = _configType;
            
            txtTitle.text = LeanLocalization.GetTranslationText(SettingInfo.DistanceConfigEnumToLOCID(configType));
            settingInfo = ServiceLocator.Get<SettingMgr>().settingInfo;

            // Starts empty, so a type not matched by the switch produces no sliders.
            List<DistanceRangeConfig> currentSetting = new List<DistanceRangeConfig>();
            switch (configType)
            {
                case DISTANCE_CONFIG_TYPE.PRACTICE:
                    currentSetting = settingInfo.practiceDistanceConfig;
                    break;
                case DISTANCE_CONFIG_TYPE.NORMAL:
                    currentSetting = settingInfo.normalDistanceConfig;
                    break;
                case DISTANCE_CONFIG_TYPE.COURSE:
                    currentSetting = settingInfo.courseDistanceConfig;
                    break;
            }
            setting.Clear();
            foreach (var item in currentSetting)
            {
                setting.Add(item);
                // Clones the template under the template's own parent so the new slider sits in
                // the same layout, then activates the clone.
                var tf = Instantiate(distanceConfigSliderTemplate, distanceConfigSliderTemplate.transform.parent).transform;
                tf.gameObject.SetActive(true);
                Element.DistanceConfigSlider configElement = tf.GetComponent<Element.DistanceConfigSlider>();
                distanceConfigSliders.Add(configElement);
                // A max of int.MaxValue marks an open-ended range: min 200 shows as "200 -", while
                // min 200 and max 250 show as "200 - 250".
                if(item.max==int.MaxValue)
                    configElement.Init(item.min + " -", item.percent);
                else
                    configElement.Init(item.min+" - "+item.max, item.percent);
            }
        }

        /// <summary>
        /// Builds a new list from setting with each percent taken from the slider at the same
        /// index; it relies on both lists having the same length.
        /// </summary>
        private List<DistanceRangeConfig> GetSettingValue()
        {
            List<DistanceRangeConfig> value = new List<DistanceRangeConfig>();

            for (int i = 0; i < setting.Count; i++)
            {
                var range = setting[i];
                range.percent = distanceConfigSliders[i].GetValue();
                value.Add(range);
            }
            return value;
        }

        public void OnSaveBtnPressed()
        {
            // Writes the slider values back into setting, building a new range from each old one
            // before assigning the percent.
            for (int i = 0; i < distanceConfigSliders.Count; i++)
            {
                DistanceRangeConfig range = new DistanceRangeConfig(setting[i]);
                range.percent = distanceConfigSliders[i].GetValue();
                setting[i] = range;
            }

            // Replaces the list for the current type on the shared setting info; a type not
            // matched here leaves it unchanged.
            switch (configType)
            {
                case DISTANCE_CONFIG_TYPE.PRACTICE:
                    settingInfo.practiceDistanceConfig = GetSettingValue();
                    break;
                case DISTANCE_CONFIG_TYPE.NORMAL:
                    settingInfo.normalDistanceConfig = GetSettingValue();
                    break;
                case DISTANCE_CONFIG_TYPE.COURSE:
                    settingInfo.courseDistanceConfig = GetSettingValue();
                    break;
            }
            Hide();
        }

        /// <summary>
        /// Puts the default list for the current type in place and reruns Init so the sliders show
        /// it; unsaved slider edits are dropped.
        /// </summary>
        public void OnResetBtnPressed()
        {
            switch (configType)
            {
                case DISTANCE_CONFIG_TYPE.PRACTICE:
                    settingInfo.practiceDistanceConfig = SettingInfo.GetDefaultPracticeDistanceConfig();
                    break;
                case DISTANCE_CONFIG_TYPE.NORMAL:
                    settingInfo.normalDistanceConfig = SettingInfo.GetDefaultNormalDistanceConfig();
                    break;
                case DISTANCE_CONFIG_TYPE.COURSE:
                    settingInfo.courseDistanceConfig = SettingInfo.GetDefaultCourseDistanceConfig();
                    break;
            }
            Init(configType);
        }
    }
}
