/*
 * Menu for changing the sensor box's network settings: its name (sent as the SSID) and its Wi-Fi
 * channel. Show opens it, and Init fills the channel dropdown with 1 to 12, fetches the sensor
 * manager and slides the panel in. The buttons use sensorMgr, so Init has to run before any of
 * them. Each button fills its popup from the sensor's current value. Each apply button sends a
 * network config for node 0 to the router through the golf sensor, then closes both popups.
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
    public class HardwareConfigMenu : Menu<HardwareConfigMenu>
    {
        [SerializeField] private RectTransform tfMainMenu = default;

        [SerializeField] private GameObject goBoxName = default;
        [SerializeField] private GameObject goWifiChannel = default;

        [SerializeField] private TMP_InputField tmpInputField = default;
        [SerializeField] private TMP_Dropdown tmpDropdown = default;

        private SensorMgr sensorMgr;
        public static void Show()
        {
            Open();
            Instance.Init();
        }

        private void Init()
        {
            // Clearing first keeps repeated Show calls from appending a second set of twelve
            // options.
            tmpDropdown.ClearOptions();

            var options = new List<TMP_Dropdown.OptionData>();
            // Option labels are the channel numbers 1 to 12, stored at indices 0 to 11.
            for (int i = 1; i <= 12; i++)
            {
                options.Add(new TMP_Dropdown.OptionData("" + i));
            }

            tmpDropdown.AddOptions(options);
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            DoAnimSlideIn(tfMainMenu, isInLeft: true);
        }

        public void Hide()
        {
            DoAnimSlideOut(tfMainMenu, isInLeft: true);
        }

        public void OnBoxNameBtnPressed()
        {
            // Prefills the input with the box's current name so the user edits rather than retypes
            // it.
            tmpInputField.text = sensorMgr.GetDeviceName();
            goBoxName.SetActive(true);
        }

        public void OnWifiChannelBtnPressed()
        {
            // Channel numbers map to dropdown indices one lower: channel 6 selects index 5.
            tmpDropdown.value = sensorMgr.GetWifiChannel() - 1;
            goWifiChannel.SetActive(true);
        }

        public void OnBoxNameApplyBtnPressed()
        {
            Sensor.NetworkConfigType cfg = new Sensor.NetworkConfigType();
            cfg.nodeToConfig = 0;
            // Only the SSID is filled in; the new name comes straight from the input field.
            cfg.SSID = tmpInputField.text;

            // Set router to new SSID network mode
            sensorMgr.golfSensor.SetRouterNetworkMode(cfg);
            OnPopupCloseBtnPressed();
        }

        public void OnWifiChannelApplyBtnPressed()
        {
            Sensor.NetworkConfigType cfg = new Sensor.NetworkConfigType();
            cfg.nodeToConfig = 0;
            cfg.channelNum = tmpDropdown.value + 1;  // 0 is the default setting of the router
            cfg.SSID = null;
            cfg.password = null;
            cfg.securityType = null;
            cfg.isChannelNumConfigValid = 1;

            sensorMgr.golfSensor.SetRouterNetworkMode(cfg);
            OnPopupCloseBtnPressed();
        }

        /// <summary>
        /// Hides both popups, whichever one is open.
        /// </summary>
        public void OnPopupCloseBtnPressed()
        {
            goBoxName.SetActive(false);
            goWifiChannel.SetActive(false);
        }
    }
}
