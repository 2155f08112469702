/*
 * Settings panel that copies the stored settings onto five switches, writes switch changes back
 * into settingMgr.settingInfo, and shows the connected device's key. Show opens the menu and then
 * runs Init, which gets the managers, subscribes to sensor events, slides the body in and fills
 * the UI. OnEnable fills the UI again when the menu is enabled after that. Sensor disconnect and
 * box-data events keep the device label current. Hide saves the settings before sliding out, and
 * the PSC handlers store a new mode only when the sensor call succeeds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;
using Core.Logic.Managers;
using Sensor;
using Michsky.UI.ModernUIPack;
using Lean.Localization;

namespace Core.UI
{
    public class HumanMarkMenu : Menu <HumanMarkMenu> 
    {
        [SerializeField] RectTransform tfBody;

        [SerializeField] SwitchManager swPSCMode;
        [SerializeField] SwitchManager swHandedness;
        [SerializeField] SwitchManager swDistanceUnit;
        [SerializeField] SwitchManager swSpeedUnit;
        [SerializeField] SwitchManager swAutoConnectionMode;

        [SerializeField]
        TextMeshProUGUI TMPLeft;
        [SerializeField]
        TextMeshProUGUI TMPRight;
        [SerializeField]
        TextMeshProUGUI TMPYard;
        [SerializeField]
        TextMeshProUGUI TMPMeter;





        [SerializeField] TextMeshProUGUI TMPDeviceName;

        SensorMgr sensorMgr;
        SettingMgr settingMgr;

        private void OnEnable()
        {
            // SetupUI runs here only when Instance is set; on the first Show, Init fills the UI.
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            settingMgr = ServiceLocator.Get<SettingMgr>();

            //wait for animation finish (unity bug, not enable canvas after animation and this script)
            if (Instance != null)
                Instance.SetupUI(); 
        }

        public static void Show()
        {
            Open();
            // Init must come after Open, because it is reached through Instance.
            Instance.Init();
        }

        public void Hide()
        {
            // Saving before sliding out stores every switch change made while the menu was open.
            settingMgr.Save();
            DoAnimSlideOut(tfBody, true);
        }

        void Init()
        {
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            settingMgr = ServiceLocator.Get<SettingMgr>();

            // Removing before adding keeps a single handler even when Show is called many times.
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;

            DoAnimSlideIn(tfBody, true);
            SetupUI();
        }

        void SetupUI()
        {
            // Switch meaning: on is PSC on, right-handed, meters and mph; auto-connect is
            // inverted, so on means auto-connect off.
            swPSCMode.SetValue(settingMgr.settingInfo.isPSCModeOn);
            swHandedness.SetValue(settingMgr.settingInfo.isRightHanded);
            swDistanceUnit.SetValue(settingMgr.settingInfo.distanceUnit == Distance.UNIT.METER);
            swSpeedUnit.SetValue(settingMgr.settingInfo.speedUnit == Speed.UNIT.MPH);
            swAutoConnectionMode.SetValue(!settingMgr.settingInfo.isAutoConnect);

            // For Japanese, all four unit and hand labels get one shared color.
            if (LeanLocalization.CurrentLanguage == "Japanese")
            {
                TMPYard.color = TMPMeter.color = new Color32(38, 38, 38, 212);
                TMPLeft.color = TMPRight.color = TMPYard.color;
            }

            // The first label comes from the manager's isConnecting flag; later changes arrive
            // through sensor events.
            OnDeviceConnectionStatus(sensorMgr.isConnecting);
        }

        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            // Only disconnect and box-data completion change the label; every other event is
            // ignored.
            switch (e)
            {
                case SensorEventType.DISCONNECT_DONE:
                    OnDeviceConnectionStatus(false);
                    break;

                case SensorEventType.BOXDATA_DONE:
                    OnDeviceConnectionStatus(true);
                    break;
            }

		}

		/// <summary>
		/// While connected, the label shows the key from GetREEKey; otherwise it is blank.
		/// </summary>
		void OnDeviceConnectionStatus(bool isConnected)
		{
			if(isConnected)
            {
                TMPDeviceName.text = sensorMgr.GetREEKey();
            }
			else
            {
                TMPDeviceName.text = "";
            }
		}

		public void PSCModeOn(SwitchManager switchButton)
        {
            // The button is disabled around the call. On failure the switch flips back to off and
            // the stored setting is left unchanged.
            switchButton.GetComponent<Button>().interactable = false;
			if(sensorMgr.golfSensor.EnablePSCMode())
            {
                settingMgr.settingInfo.isPSCModeOn = true;
            }
            else
            {
                switchButton.SetValue(false);
            }
			switchButton.GetComponent<Button>().interactable = true;

		}

		public void PSCModeOff(SwitchManager switchButton)
		{
			switchButton.GetComponent<Button>().interactable = false;
			if (sensorMgr.golfSensor.DisablePSCMode())
			{
				settingMgr.settingInfo.isPSCModeOn = false;
			}
			else
			{
				// On failure the switch returns to on, which matches the unchanged setting.
				switchButton.SetValue(true);
			}
			switchButton.GetComponent<Button>().interactable = true;

		}

		public void OnToggleHandedness(bool isRightHanded)
        {
            sensorMgr.golfSensor.SwitchHandedness(isRightHanded);
            // When PSC is active, EnableLaser is called again after the handedness switch.
            if (sensorMgr.golfSensor.isPSCActive)
            {
                sensorMgr.golfSensor.EnableLaser();
            }
            settingMgr.settingInfo.isRightHanded = isRightHanded;
		}

        public void OnDistanceUnitToggle(bool isOn)
        {
            settingMgr.settingInfo.distanceUnit = isOn ? Distance.UNIT.METER : Distance.UNIT.YARD;
        }

        public void OnSpeedUnitToggle(bool isOn)
		{
			settingMgr.settingInfo.speedUnit = isOn ? Speed.UNIT.MPH : Speed.UNIT.KMH;
		}

        public void OnAutoConnectionModeToggle(bool isOn)
        {
            // Stored inverted, to match SetupUI: switch on means auto-connect off.
            settingMgr.settingInfo.isAutoConnect = !isOn;
		}

		public void OnBtnAboutPressed()
		{
			AboutMenu.Show();
		}

		public void OnBtnHistoryPressed()
		{
			HistoryMenu.Show();
		}

		public void OnBtnHardwareConfigPressed()
		{
			HardwareConfigMenu.Show();
        }

        public void OnBtnLogoutPressed()
        {
			LogoutPromtMenu.Show();
        }

        int cheatCount;
        public void OnBtnDeviceNamePressed()
        {
            cheatCount++;
            // The counter is reset only here, so every third press calls ShowLogButtonPressed and
            // restarts the count. For example, presses 1 and 2 do nothing and press 3 fires, even
            // across separate shows of the menu.
            if(cheatCount > 2)
            {
                PregameHUDMenu.Instance.ShowLogButtonPressed();
                cheatCount = 0;
            }
        }
	}
}
