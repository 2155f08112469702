/*
 * Edits the saved settings from one panel. Show opens the panel, Init looks up the logic, sensor,
 * setting and game menu services, and SetupUI copies the stored values into the controls. Each
 * control callback writes its value back into settingInfo and passes the change on to the in-game
 * logic, the sensor or the game menu interface. Hide saves everything before the panel slides out.
 * Several switches are shown inverted, so their handlers negate isOn to match.
 */
using Core.Logic;
using Core.Logic.Managers;
using Core.UI.Element;
using Michsky.UI.ModernUIPack;
using Sensor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
	public class SettingMenu : Menu<SettingMenu>
	{
		IngameLogicInterface ingameLogic;
		GameMenuInterface gameMenuInterface;

		[Header("Setting UIs")]
		[SerializeField] CustomDropdown dropdownCameraAngle = null;
		[SerializeField] CustomDropdown dropdownLineCount = null;
		[SerializeField] SwitchManager swShowRangeMarkers = null;
		[SerializeField] SwitchManager swShowCenterLine = null;
        [SerializeField] SwitchManager swShowDispersion = null;
        [SerializeField] SwitchManager swShowCarryDistance = null;
        [SerializeField] SwitchManager swShowCarryDispersion = null;
		[SerializeField] SwitchManager swHandedness = null;
		[SerializeField] SwitchManager swShowSpinAxis = null;
		[SerializeField] Slider slCourseCondition = null;
		[SerializeField] TextMeshProUGUI txtCourseCondition = null;
		[SerializeField] ToggleGroup tgDistanceConfiguration = null;
		[SerializeField] RectTransform tfMainGO = null;


		SensorMgr sensorMgr;
		SettingMgr settingMgr;

		/// <summary>
		/// Init runs after Open, so the service lookups are repeated each time the panel is shown.
		/// </summary>
		public static void Show()
		{
			Open();
			Instance.Init();
		}

		public void Hide()
		{
			settingMgr.Save();

			DoAnimSlideOut(tfMainGO, true);
		}

		private void Init()
		{
			gameMenuInterface = ServiceLocator.Get<GameMenuInterface>();
			sensorMgr = ServiceLocator.Get<SensorMgr>();
			settingMgr = ServiceLocator.Get<SettingMgr>();
			ingameLogic = ServiceLocator.Get<IngameLogicInterface>();

			DoAnimSlideIn(tfMainGO, true);
			SetupUI();
		}

		/// <summary>
		/// showCarryDispersion, showBallSpinAxis and showCarryDistance are stored as the opposite
		/// of their switches. OnDispersionChanged, OnSpinDisplayChanged and OnMainCarryChanged
		/// negate isOn the same way, so both sides must be changed together.
		/// </summary>
		private void SetupUI()
		{
			dropdownCameraAngle.ChangeDropdownInfo(settingMgr.settingInfo.GetCameraAngleChoiceIndexForPractice());
			dropdownLineCount.ChangeDropdownInfo(settingMgr.settingInfo.GetLineCountChoiceIndex());
			swShowRangeMarkers.SetValue(settingMgr.settingInfo.showRangeMarkers);
			swShowCenterLine.SetValue(settingMgr.settingInfo.showCenterLine);
            swShowDispersion.SetValue(settingMgr.settingInfo.showDispersion);
            swShowCarryDispersion.SetValue(!settingMgr.settingInfo.showCarryDispersion);
            swHandedness.SetValue(settingMgr.settingInfo.isRightHanded);
			swShowSpinAxis.SetValue(!settingMgr.settingInfo.showBallSpinAxis);
			swShowCarryDistance.SetValue(!settingMgr.settingInfo.showCarryDistance);
			slCourseCondition.value = settingMgr.settingInfo.courseConditionPercentage;

			// The DISTANCE_CONFIG_TYPE value is used as a child index, so the toggle group's child
			// order must follow that enum.
			tgDistanceConfiguration.transform.GetChild((int)settingMgr.settingInfo.distanceConfig).GetComponent<Toggle>().isOn = true;
		}

		public void OnCameraAngleChanged(int customDropdownInt)
		{
			// The dropdown index is cast directly, so the dropdown entries must follow
			// CAMERA_ANGLE order.
			CAMERA_ANGLE angle = (CAMERA_ANGLE)customDropdownInt;
			settingMgr.settingInfo.cameraAngle = angle;
			ingameLogic.SetCameraType(angle);
		}

		public void OnTracersCountChanged(int count)
		{
			settingMgr.settingInfo.lineCount = count;
			ingameLogic.UpdateLineDisplay();
		}

		public void OnToggleCenterLine(bool isActive)
		{
			ingameLogic.SetActiveCenterLine(isActive);
			settingMgr.settingInfo.showCenterLine = isActive;
		}

		public void OnToggleRangeMarkers(bool isActive)
		{
			ingameLogic.SetActiveRangeMarkers(isActive);
			settingMgr.settingInfo.showRangeMarkers = isActive;
		}

		/// <summary>
		/// The sensor is switched first, and when isPSCActive is set the laser is enabled again
		/// afterwards. Then the setting is stored and the game menu's handedness label is
		/// refreshed.
		/// </summary>
		public void OnToggleHandedness(bool isRightHanded)
		{
			sensorMgr.golfSensor.SwitchHandedness(isRightHanded);
			if (sensorMgr.golfSensor.isPSCActive) 
			{
				sensorMgr.golfSensor.EnableLaser();
				sensorMgr.golfSensor.EnableLaser();
			}
			settingMgr.settingInfo.isRightHanded = isRightHanded;
			gameMenuInterface.OnToggleHandedness();
		}

		/// <summary>
		/// The step is truncated to int and added to the stored percentage, not to the slider's
		/// current value: a stored 50 and a value of 5.0 give 55. The slider clamps the result to
		/// its range, and the stored value changes only in OnCourseConditionChanged.
		/// </summary>
		public void OnCourseConditionArrowButton(float value)
		{
			slCourseCondition.value = settingMgr.settingInfo.courseConditionPercentage + (int)value;
		}

		public void OnCourseConditionButtonPressed(int value)
		{
			slCourseCondition.value = value;
		}

		public void OnCourseConditionChanged()
		{
			settingMgr.settingInfo.courseConditionPercentage = (int)slCourseCondition.value;
			txtCourseCondition.text = string.Format("{0}%", settingMgr.settingInfo.courseConditionPercentage);
		}

		public void OnToggleDistanceConfig(int value)
		{
			settingMgr.settingInfo.distanceConfig = (DISTANCE_CONFIG_TYPE) value;
		}

		public void OnDistanceConfigurationEditPressed(int value)
		{
			DistanceConfigMenu.Show((DISTANCE_CONFIG_TYPE)value);
		}

		public void OnMainDistanceConfigurationChanged()
		{
			settingMgr = ServiceLocator.Get<SettingMgr>();
			// The first toggle found that is on wins, and its position among the found toggles is
			// taken as the configuration.
			Toggle[] tgs = tgDistanceConfiguration.transform.GetComponentsInChildren<Toggle>();
			for (int i = 0; i < tgs.Length; i++)
			{
				if (tgs[i].isOn)
				{
					settingMgr.settingInfo.distanceConfig = (DISTANCE_CONFIG_TYPE) i;
					break;
				}
			}

		}

		public void OnMainCarryChanged()
		{
			settingMgr.settingInfo.showCarryDistance = !swShowCarryDistance.isOn;
			gameMenuInterface.OnToggleMainDistanceDisplay();
		}

		public void OnSpinDisplayChanged()
		{
			settingMgr.settingInfo.showBallSpinAxis = !swShowSpinAxis.isOn;
			gameMenuInterface.OnToggleBallSpinDisplay();
		}

		/// <summary>
		/// SetupUI runs after the reset so the controls show the default values.
		/// </summary>
		public void OnResetButtonPressed()
		{
			settingMgr.Reset();
			SetupUI();
		}
        
        public void OnDispersionSettingChanged()
        {
            settingMgr.settingInfo.showDispersion = swShowDispersion.isOn;
            gameMenuInterface.OnShowDispensionToggled();
        }

        public void OnDispersionChanged()
        {
            settingMgr.settingInfo.showCarryDispersion = !swShowCarryDispersion.isOn;
            gameMenuInterface.OnShowDispensionToggled();
        }
	}
}
