/*
 * Drives the practice-range screen. It fills a fixed list of result elements from shot data and
 * shows the sensor's battery state. It also switches which result elements are visible according
 * to saved settings, and passes button presses to the practice logic found in the service locator.
 * Start registers the menu as the game menu interface, subscribes to sensor events and applies the
 * current settings, so the SettingMgr and SensorMgr services must already exist. Other code uses
 * that interface to redraw setting-driven parts and to draw the dispersion ellipse.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Logic;
using Core.Logic.Challenge;
using Core.Logic.Managers;
using Core.Logic.Practice;
using Core.UI.Element;
using DG.Tweening;
using Lean.Localization;
using Michsky.UI.ModernUIPack;
using Sensor;
using TMPro;
using Test;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
	public class PracticeMenu : Menu<PracticeMenu>, GameMenuInterface
	{

		public int currentShotHighlighted { get; private set; }

		[SerializeField] List<ResultElement> resultElements = null;
		[SerializeField] GameObject results_board = null;
		[SerializeField] GameObject replay_board = null;
		[SerializeField] GameObject uiTrailTemplate = null;
		[SerializeField] GameObject btnSideMenu = null;
		[SerializeField] GameObject btnClubSelection = null;
        [SerializeField] TextMeshProUGUI txtClubName = null;
        [SerializeField] TextMeshProUGUI txtHandedness = null;
        [SerializeField] TextMeshProUGUI txtHighlightShot = null;
        [Header("BATTERY")]
        [SerializeField] Color colorBatteryDead;
        [SerializeField] UnityEngine.UI.Image imgBatteryFiller;
        [SerializeField] UnityEngine.UI.Image imgBatteryCharging;
        [SerializeField] TextMeshProUGUI txtPercent;
        [SerializeField] EllipseTesting ellipse = null;

		/// <summary>
		/// Holds the number of menus on this manager's stack when Start ran; HideMenuForShooting
		/// closes only the menus opened above this count.
		/// </summary>
		private int preOpenMenu;
		private SensorMgr sensorMgr;
		private PracticeLogic practiceLogic;
		private SettingMgr settingMgr;

        private Sprite driver, wood, ironAndWedge;

		private void Start()
		{
			// Other code, such as the settings panel, finds this menu through GameMenuInterface;
			// OnDestroy removes it again.
			ServiceLocator.Add<GameMenuInterface>(this);

			sensorMgr = ServiceLocator.Get<SensorMgr>();
			settingMgr = ServiceLocator.Get<SettingMgr>();
			if (settingMgr.settingInfo.distanceUnit == Distance.UNIT.YARD)
			{
				// The trail container is scaled by the meter-to-yard factor once, here, so trails
				// cloned into it by GetNewLineRenderer share that scale.
				uiTrailTemplate.transform.parent.localScale *= (float)Distance.METER_2_YARD;
			}
			// Removing the handler before adding it keeps it subscribed once even if Start runs
			// again on the same sensor.
			sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
			sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;

            UpdateBatteryLife();

			practiceLogic = ServiceLocator.Get<PracticeLogic>();

            OnToggleMainDistanceDisplay();

            OnToggleBallSpinDisplay();

            OnToggleHandedness();

            ResetResult();

            preOpenMenu = MenuManager.InstanceHasPrefab(typeof(PracticeMenu).Name).getMenuStack().Count;

            driver = Resources.Load<Sprite>("Textures/Atlas/UIngame/driver");
            wood = Resources.Load<Sprite>("Textures/Atlas/UIngame/wood");
            ironAndWedge = Resources.Load<Sprite>("Textures/Atlas/UIngame/iron & wedge");

		}



		protected override void OnDestroy()
		{
			base.OnDestroy();

            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;

			ServiceLocator.Remove<GameMenuInterface>(this);
		}

		private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
		{
            if (e == SensorEventType.BOXDATA_UPDATE_DONE)
            {
                UpdateBatteryLife();
            }
		}

        /// <summary>
        /// The 0 to 100 battery percentage becomes a 0 to 1 fill, and a fill under 0.3 takes the
        /// dead color: 25 percent gives 0.25 and the dead color, while 50 gives 0.5 and white. The
        /// label shows the percentage with no decimals, and the charging icon follows isCharging.
        /// </summary>
        public void UpdateBatteryLife()
        {
            BoxParams boxParams = sensorMgr.golfSensor.GetBoxParams();
            imgBatteryFiller.fillAmount = boxParams.batteryPercent / 100f;
            if (imgBatteryFiller.fillAmount < 0.3f)
            {
                imgBatteryFiller.color = colorBatteryDead;
            }
            else
            {
                imgBatteryFiller.color = Color.white;
            }

            txtPercent.text = boxParams.batteryPercent.ToString("0");

            imgBatteryCharging.gameObject.SetActive(boxParams.isCharging);
        }

		/// <summary>
		/// The template is cloned under its own parent, so the clone picks up the container's
		/// scale. It is activated explicitly, so it shows even when the template itself is kept
		/// inactive.
		/// </summary>
		public UILineRenderer GetNewLineRenderer()
		{
			GameObject trail = Instantiate(uiTrailTemplate, uiTrailTemplate.transform.parent);
			UILineRenderer lr = trail.GetComponent<UILineRenderer>();
			trail.SetActive(true);
			return lr;
		}

		public void OnTestBtnPressed()
		{
			practiceLogic.ShootTest();
		}

		public void HideMenuButton()
		{
			btnSideMenu.SetActive(false);
		}
		public void ShowMenuButton()
		{
			btnSideMenu.SetActive(true);
		}

        public void HideResultsUI()
        {
            results_board.SetActive(false);
        }

        public void ShowResultsUI()
        {
            results_board.SetActive(true);
        }

        public void HideReplayUI()
        {
            replay_board.SetActive(false);
        }

        public void ShowReplayUI()
        {
            replay_board.SetActive(true);
        }

		public void ResetResult()
		{
            ResetResult(new ResultData(), false);
        }

        /// <summary>
        /// Each entry of the default set is paired with a result element by position and writes
        /// itself into that element, so resultElements needs at least as many entries as the set
        /// returns.
        /// </summary>
        public void ResetResult(ResultData resultSet, bool isAnimated = false)
        {
            ResultInfoBehaviourBase[] array = resultSet.GetPracticeDefaultResultSet(settingMgr.settingInfo.distanceUnit, settingMgr.settingInfo.speedUnit);

            for (int i = 0; i < array.Length; i++)
            {
                array[i].UpdateResultSetUI(resultElements[i], isAnimated);
            }
        }

        /// <summary>
        /// Uses the same positional pairing as ResetResult, but here each element is handed its
        /// info to display.
        /// </summary>
        public void SetResult(ResultData resultSet, bool isAnimated = false)
        {
            ResultInfoBehaviourBase[] array = resultSet.GetPracticeResultSet(settingMgr.settingInfo.distanceUnit, settingMgr.settingInfo.speedUnit);

            for (int i = 0; i < array.Length; i++)
            {
                resultElements[i].SetResultInfo(array[i], isAnimated);
            }
        }
        Sequence resultElementsSequence = null;

        /// <summary>
        /// Builds, only once, an endlessly looping DOTween sequence whose callback writes a random
        /// whole number from 1 to 12 into every result element. Every call restarts the sequence
        /// from the beginning with zero delay. DoStopResultValueUpdate pauses this sequence, so it
        /// must have been started at least once first.
        /// </summary>
        public void DoStartResultValueUpdate()
        {
            if (resultElementsSequence == null)
            {
                resultElementsSequence = DOTween.Sequence();
                resultElementsSequence.AppendCallback(() =>
                {
                    for (int i = 0; i < resultElements.Count; i++)
                    {
                        resultElements[i].SetValue(UnityEngine.Random.Range(1, 13));
                    }
                });
                resultElementsSequence.SetDelay(0);
                resultElementsSequence.SetLoops(-1);
            }
            resultElementsSequence.Restart(true, -1);
        }

        public void DoStopResultValueUpdate()
        {
            resultElementsSequence.Pause();
        }

		public void OnReplayPressed()
		{
			practiceLogic.RequestReplayShot();
		}

		/// <summary>
		/// The shown results are cleared before the logic deletes the latest shot.
		/// </summary>
		public void OnDeletePressed()
		{
            ResetResult();
            practiceLogic.RequestDeleteLatestShot();
		}

        public void OnClubSelectionPressed()
        {
            // The club picker returns a promise. The continuation runs only once the task has
            // finished, so reading Result there does not block.
            TaskCompletionSource<CLUB_TYPE> promise = PracticeClubSelectMenu.Show();
            promise.Task.GetAwaiter().OnCompleted(() =>
            {
                UpdateClubSelection(promise.Task.Result);
            });
        }

        public void UpdateClubSelection(CLUB_TYPE type)
		{
            // UNDEFINED keeps the current club and label, but the icon below is still set from UNDEFINED's
            // position in the enum.
            if(type != CLUB_TYPE.UNDEFINED)
            {
                practiceLogic.clubType = type;
                txtClubName.text = settingMgr.settingInfo.GetClubNameWithType(type);
            }

            // This relies on enum order: values up to DRIVER8 count as drivers, up to WOOD8 as woods, and
            // everything after as irons and wedges.
            btnClubSelection.GetComponent<UnityEngine.UI.Image>().sprite = type <= CLUB_TYPE.DRIVER8 ? driver : type <= CLUB_TYPE.WOOD8 ? wood : ironAndWedge;
        }

        public void ShowSideMenu()
		{
			SideMenu.Show(false);
		}

		/// <summary>
		/// Closes the menus opened on top of this one since Start, and does nothing while
		/// NumericMenu is on the stack. For example, with preOpenMenu 1 and a stack of 3, the top
		/// menu is closed twice. The count is read from the manager found by this menu's name,
		/// while the closing goes through MenuManager.Instances[1].
		/// </summary>
		public void HideMenuForShooting()
		{
            if (MenuManager.InstanceHasPrefab(typeof(PracticeMenu).Name).getMenuStack().Contains(Menu<NumericMenu>.Instance)){ return; }

			int total = MenuManager.InstanceHasPrefab(typeof(PracticeMenu).Name).getMenuStack().Count;
			for (int i = 0; i < total - preOpenMenu; i++)
				MenuManager.Instances[1].CloseTopMenu();
		}

        /// <summary>
        /// Three pairs of elements are mutually exclusive. With carry distance on, elements 1, 10
        /// and 2 show and 0, 11 and 13 hide; with it off, the visibility is swapped.
        /// </summary>
        public void OnToggleMainDistanceDisplay()
        {
            SettingMgr settingMgr = ServiceLocator.Get<SettingMgr>();
            if (settingMgr.settingInfo.showCarryDistance)
            {
                resultElements[1].gameObject.SetActive(true);
                resultElements[0].gameObject.SetActive(false);

                resultElements[11].gameObject.SetActive(false);
                resultElements[10].gameObject.SetActive(true);

                resultElements[2].gameObject.SetActive(true);
                resultElements[13].gameObject.SetActive(false);
            }
            else
            {
                resultElements[1].gameObject.SetActive(false);
                resultElements[0].gameObject.SetActive(true);

                resultElements[11].gameObject.SetActive(true);
                resultElements[10].gameObject.SetActive(false);

                resultElements[2].gameObject.SetActive(false);
                resultElements[13].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Elements 12 and 8 alternate the same way: 12 shows when the spin-axis setting is on, and
        /// 8 shows otherwise.
        /// </summary>
        public void OnToggleBallSpinDisplay()
        {
            SettingMgr settingMgr = ServiceLocator.Get<SettingMgr>();
            if (settingMgr.settingInfo.showBallSpinAxis)
            {
                resultElements[12].gameObject.SetActive(true);
                resultElements[8].gameObject.SetActive(false);
            }
            else
            {
                resultElements[12].gameObject.SetActive(false);
                resultElements[8].gameObject.SetActive(true);
            }
        }

		public void OnToggleHandedness()
        {
            SettingMgr settingMgr = ServiceLocator.Get<SettingMgr>();
            if (settingMgr.settingInfo.isRightHanded)
            {
                txtHandedness.text = LeanLocalization.GetTranslationText("RIGHT_HANDED");
            }
            else
            {
                txtHandedness.text = LeanLocalization.GetTranslationText("LEFT_HANDED");
            }
        }

        public void IncrementHighlight(int increment)
        {
            practiceLogic.IncrementHighlight(increment);
        }

        /// <summary>
        /// id is zero-based, so shot id 0 of 5 displays as "1   5".
        /// </summary>
        public void SetHighlightShot(int id, int total)
        {
            txtHighlightShot.text = string.Format("{0}   {1}", id + 1, total);
        }

        public void OnSpeedUnitTogglingPressed()
        {
            practiceLogic.OnSpeedUnitToggling();
        }

        /// <summary>
        /// The ellipse is made visible, and its old points are cleared before the new ones are
        /// added, then it is set up and drawn.
        /// </summary>
        public void DrawEllipse (List<Vector3> listPoint)
        {
            ellipse.gameObject.SetActive(true);
            ellipse.ClearPoints();
            foreach(var p in listPoint)
            {
                ellipse.AddPoint(p);
            }
            ellipse.Setup();
            ellipse.DrawEllipse(true);
        }
        
        /// <summary>
        /// The dispersion is recomputed and the ellipse hidden before the practice logic is asked
        /// to draw it on the menu.
        /// </summary>
        public void OnShowDispensionToggled()
        {
            practiceLogic.UpdateDispersion();
            ellipse.gameObject.SetActive(false);
            practiceLogic.DrawEllipseOnMenuUI();
            
        }

        public void DisplayEllipseUI (bool isShow)
        {
            ellipse.gameObject.SetActive(isShow);
        }
	}
}
