/*
 * Shows a sliding side panel with the sensor's roll and tilt, refreshed on each box-data update
 * event, and buttons that open the history, numeric, setting and exit menus. The panel must be
 * opened through Show, because Init subscribes to the sensor and sets the exit mode.
 */
using Core.Logic;
using Core.Logic.Challenge;
using Core.Logic.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using Sensor;

namespace Core.UI
{
	public class SideMenu : Menu<SideMenu>
	{
		[SerializeField] RectTransform tfSideMenu = null;

        [SerializeField] TextMeshProUGUI txtRoll = null;
        [SerializeField] TextMeshProUGUI txtTilt = null;

        SensorMgr sensorMgr;

		bool isActive = false;
        bool willConfirmExit;

		public static void Show(bool _willConfirmExit)
		{
			Open();
			Instance.Init(_willConfirmExit);
		}

		private void Init(bool _willConfirmExit)
		{
			DoAnimSlideIn(tfSideMenu, true);
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;
            UpdateRollTilt();
            isActive = true;
            willConfirmExit = _willConfirmExit;
		}

        protected override void OnDestroy()
        {
            // The null check skips unsubscribing when Init never ran.
            if (sensorMgr != null)
                sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            base.OnDestroy();
        }

        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            if (e == SensorEventType.BOXDATA_UPDATE_DONE)
            {
                UpdateRollTilt();
            }
        }

        private void UpdateRollTilt()
        {
            BoxParams boxParams = sensorMgr.golfSensor.GetBoxParams();
            txtRoll.text = boxParams.roll.ToString("0.0");
            txtTilt.text = boxParams.tilt.ToString("0.0");
        }

		/// <summary>
		/// isActive stops a second Hide from sliding the panel out again.
		/// </summary>
		public void Hide()
		{
            if (isActive) 
            {
                isActive = false;
			    DoAnimSlideOut(tfSideMenu, true);
            }
		}

		public void OnShothistoryPressed()
		{
			HistoryTableMenu.Show();
		}

        public void OnNumericPressed()
        {
            NumericMenu.Show();
        }

		public void OnSettingPressed()
		{
			SettingMenu.Show();
		}

		/// <summary>
		/// The flag passed to Show picks the challenge exit prompt over the practice one.
		/// </summary>
		public void OnBtnExitPressed()
		{
            if (willConfirmExit)
            {
				ChallengeExitPromtMenu.Show();
			}
            else
            {
				PracticeExitPromtMenu.Show();
			}
        }
    }
}
