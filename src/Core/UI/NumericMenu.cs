/*
 * Shows the numbers for the latest shot, together with carry and total bars and a top-down flight
 * line. Show opens the menu, fills every result element with defaults, then slides it in with
 * input blocked; only when the 0.5 s slide completes does StartAnim subscribe to the sensor and
 * ball events and load the previous shot. From then on, a sensor trigger starts a loop of random
 * values and the data event pauses it. Each ball move redraws from the current result, and a
 * finished ball offers deleting the last shot. OnDestroy removes the subscriptions only when
 * StartAnim has run.
 */
using System.Collections.Generic;
using Core.Logic;
using Core.Logic.Managers;
using Core.Logic.Practice;
using DG.Tweening;
using DG.Tweening.Core;
using Core.UI.Element;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Sensor;
using TMPro;
using System.Linq;

namespace Core.UI {
    public class NumericMenu : Menu<NumericMenu>
    {
        /// <summary>
        /// Distance, in yards, that fills the full height of both the bar graph and the ruler;
        /// values above it draw past the top.
        /// </summary>
        private readonly float GRAPH_MAX_YD = 350; //YD
        private  IngameLogicInterface ingameLogicInterface;
        [Header("Settings")]
        [SerializeField]
        private RectTransform rtRulerGraph;
        [Header("Data set")]
        [SerializeField]
        private List<IResultElement> resultElements;
        [SerializeField]
        private Image graphCarry;
        [SerializeField]
        private Image graphTotal;
        [SerializeField]
        private UILineRenderer uILineRenderer;
        [ReadOnly]
        [SerializeField]
        private ResultData resultData;
        [SerializeField]
        private RectTransform tfMainGO;
        [SerializeField]
        private List<GameObject> goDeletelastShots;
        [SerializeField]
        private RectTransform uiLineRendererParent;
        [Header("Club Info")]
        [SerializeField]
        private GameObject btnClubSelection;
        [SerializeField]
        private Image imgClub;
        [SerializeField]
        private TextMeshProUGUI txtClubName;
        [SerializeField]
        private Image imgClubColor;

        private SettingMgr settingMgr;
        private Sprite driver;
        private Sprite wood;
        private Sprite ironAndWedge;

        /// <summary>
        /// Looping tween that scrambles the values during a shot; it is created on the first
        /// trigger and reused afterwards.
        /// </summary>
        Sequence resultElementsSequence = null;

        void Start() {
            // Icons are loaded from Resources once; UpdateClubSelection picks among them by club
            // order.
            driver = Resources.Load<Sprite>("Textures/Atlas/UIngame/driver");
            wood = Resources.Load<Sprite>("Textures/Atlas/UIngame/wood");
            ironAndWedge = Resources.Load<Sprite>("Textures/Atlas/UIngame/iron & wedge");
            // Club selection is wired, and the current club shown, only when a PracticeMenu
            // instance exists.
            if (Menu<PracticeMenu>.Instance) {
                btnClubSelection.GetComponent<Button>().onClick.AddListener(OnClubSelectionPressed);
                PracticeLogic practiceLogic=ServiceLocator.Get<PracticeLogic>();
                if (practiceLogic) {
                    UpdateClubSelection(practiceLogic.clubType);
                }
            }
        }

        /// <summary>
        /// The subscriptions exist only once StartAnim has run; a menu destroyed before the
        /// slide-in finishes has none.
        /// </summary>
        protected override void OnDestroy() {
            // Killing the tween stops its callback from writing to the elements after the menu is
            // gone.
            resultElementsSequence?.Kill();
            if (ingameLogicInterface != null) {
                ServiceLocator.Get<Core.Logic.Managers.SensorMgr>().golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
                ingameLogicInterface.GetBallBehavior().onBallMoved -= OnBallMoved;
                ingameLogicInterface.GetBallBehavior().onBallDone -= OnBallDone;
            }
            base.OnDestroy();
        }


        public static void Show()
        {
            Open();
            Instance.Init();
        }
        public void Hide()
        {
            DoAnimSlideOut(tfMainGO,true);
        }

        void Init()
        {
            settingMgr = ServiceLocator.Get<SettingMgr>();
            ResultInfoBehaviourBase[] initResultSet = new ResultData().GetNumericDefaultResultSet(settingMgr.settingInfo.distanceUnit, settingMgr.settingInfo.speedUnit);

            // In yard mode the line's parent is scaled by the meters-to-yards factor, multiplying
            // whatever scale it already has.
            if (settingMgr.settingInfo.distanceUnit == Distance.UNIT.YARD) {
                uiLineRendererParent.localScale *= (float)Distance.METER_2_YARD;
            }

            // Every element is activated here; the two toggle calls after the loop then hide the
            // ones the settings turn off.
            for (int i = 0; i < initResultSet.Length; i++) {
                resultElements[i].gameObject.SetActive(true);
                resultElements[i].SetResultInfo(initResultSet[i],true);
            }
            OnToggleMainDistanceDisplay();
            OnToggleBallSpinDisplay();

            // Input is disabled during the slide-in and enabled again only when it completes, just
            // before the subscriptions are made.
            if(eventSystem!=null)
                eventSystem.enabled = false;
            tfMainGO.DOAnchorPosX(0, 0.5f).OnComplete(() => {
                if (eventSystem != null)
                    eventSystem.enabled = true;
                StartAnim();
                });            
        }

        void StartAnim()
        {
            ServiceLocator.Get<Core.Logic.Managers.SensorMgr>().golfSensor.onSensorEvent += GolfSensor_onSensorEvent;
            ingameLogicInterface = ServiceLocator.Get<IngameLogicInterface>();
            ingameLogicInterface.GetBallBehavior().onBallMoved += OnBallMoved;
            ingameLogicInterface.GetBallBehavior().onBallDone += OnBallDone;
            resultData = ingameLogicInterface.GetPreviousResultData();
            // The delete controls are hidden first and shown again only when a previous shot
            // exists to delete.
            HideDeleteLastShotUI();
            if (resultData == null)
                return;

            ShowDeleteLastShotUI();
            SetData(resultData);
        }

        /// <summary>
        /// TRIGGER_DONE starts the random-value loop and DATA_DONE pauses it; other events are
        /// ignored.
        /// </summary>
        private void GolfSensor_onSensorEvent(object sender, SensorEventType e) {
            switch (e) {
                case SensorEventType.TRIGGER_DONE:
                    DoStartResultValueUpdate();
                    break;
                case SensorEventType.DATA_DONE:
                    DoStopResultValueUpdate();
                    break;
            }
        }

        void OnBallMoved(bool isGround, Vector3 prevPos, Vector3 pos)
        {
            // Redraws from the current result on each move, so the display follows the ball as it
            // moves.
            SetData(ingameLogicInterface.GetCurrentResultData());
        }

        void OnBallDone()
        {
            // A finished ball makes the delete-last-shot controls visible.
            ShowDeleteLastShotUI();
        }

        /// <summary>
        /// Bars are sized against their parent's height: with a 700 px parent, a 175 yd carry gives
        /// 700 × 175 / 350 = 350 px. The flight line uses each point's x and z, scaled by the ruler
        /// height over 350, so a 350 px ruler maps points one to one.
        /// </summary>
        void SetData(ResultData resultData)
        {
            ResultInfoBehaviourBase[] resultSet = resultData.GetNumericResultSet(settingMgr.settingInfo.distanceUnit, settingMgr.settingInfo.speedUnit);
            for (int i = 0; i < resultSet.Length; i++) {
                resultElements[i].SetResultInfo(resultSet[i],true);
            }
            Vector2 pivot;
            float graphMaxHeight = (graphCarry.transform.parent as RectTransform).rect.height;
            RectTransform rectTransformCarry = graphCarry.transform as RectTransform;
            // Resizing keeps the pivot in place, so the pivot decides which end of the bar stays
            // fixed as the bar grows.
            pivot = rectTransformCarry.pivot;
            rectTransformCarry.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, graphMaxHeight * (float)resultData.flightParams.carry.TotalYards / GRAPH_MAX_YD);
            rectTransformCarry.pivot = pivot;
            RectTransform rectTransformTotal = graphTotal.transform as RectTransform;
            pivot = rectTransformTotal.pivot;
            rectTransformTotal.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, graphMaxHeight * (float)resultData.additionalParams.totalDistance.TotalYards / GRAPH_MAX_YD);
            rectTransformTotal.pivot = pivot;

            float rulerHeight = rtRulerGraph.rect.height;
            float heightRatio = rulerHeight / GRAPH_MAX_YD;
            Vector2[] pointArray = resultData.linePoints.ConvertAll(point => new Vector2(point.x * heightRatio, point.z * heightRatio)).ToArray();
            uILineRenderer.Points = pointArray;
            uILineRenderer.color = resultData.lineRenderer.color;
        }

        /// <summary>
        /// Used after a shot is deleted: values return to their defaults, both bars shrink to zero
        /// and the flight line is emptied, while the line colour is left as it was.
        /// </summary>
        void ResetData(ResultData resultData) {
            ResultInfoBehaviourBase[] initResultSet = resultData.GetNumericDefaultResultSet(settingMgr.settingInfo.distanceUnit, settingMgr.settingInfo.speedUnit);
            for (int i = 0; i < initResultSet.Length; i++) {
                resultElements[i].SetResultInfo(initResultSet[i],true);
            }
            Vector2 pivot;
            RectTransform rectTransformCarry = graphCarry.transform as RectTransform;
            pivot = rectTransformCarry.pivot;
            rectTransformCarry.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            rectTransformCarry.pivot = pivot;
            RectTransform rectTransformTotal = graphTotal.transform as RectTransform;
            pivot = rectTransformTotal.pivot;
            rectTransformTotal.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            rectTransformTotal.pivot = pivot;
            Vector2[] pointArray = new Vector2[0];
            uILineRenderer.Points = pointArray;

        }

        /// <summary>
        /// Carry mode shows Carry and HeroCarry and hides TotalFloor and HeroTotal; total mode does
        /// the reverse, so exactly one hero value shows.
        /// </summary>
        void OnToggleMainDistanceDisplay()
        {
            //display for carry when user switched
            if (ServiceLocator.Get<SettingMgr>().settingInfo.showCarryDistance) {
                resultElements[(int)ResultData.standardResultName.Carry].gameObject.SetActive(true);

                resultElements[(int)ResultData.standardResultName.TotalFloor].gameObject.SetActive(false);
                resultElements[(int)ResultData.standardResultName.HeroTotal].gameObject.SetActive(false);
                resultElements[(int)ResultData.standardResultName.HeroCarry].gameObject.SetActive(true);
            } else {
                resultElements[(int)ResultData.standardResultName.Carry].gameObject.SetActive(false);

                resultElements[(int)ResultData.standardResultName.TotalFloor].gameObject.SetActive(true);
                resultElements[(int)ResultData.standardResultName.HeroTotal].gameObject.SetActive(true);
                resultElements[(int)ResultData.standardResultName.HeroCarry].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows either the spin-axis image or the attack angle, never both.
        /// </summary>
        public void OnToggleBallSpinDisplay()
        {
            if (ServiceLocator.Get<SettingMgr>().settingInfo.showBallSpinAxis) {
                resultElements[(int)ResultData.standardResultName.BallSpinImage].gameObject.SetActive(true);
                resultElements[(int)ResultData.standardResultName.ClubAttackAngle].gameObject.SetActive(false);
            } else {
                resultElements[(int)ResultData.standardResultName.BallSpinImage].gameObject.SetActive(false);
                resultElements[(int)ResultData.standardResultName.ClubAttackAngle].gameObject.SetActive(true);
            }
        }

        public void OnDalvirelLogoPressed()
        {
            ingameLogicInterface.ShootTest();
        }

        /// <summary>
        /// The delete is requested before the current result is read, so ResetData receives the
        /// result that remains after the delete.
        /// </summary>
        public void OnDeleteLastShotPressed()
        {
            ingameLogicInterface.RequestDeleteLatestShot();
            ResetData(ingameLogicInterface.GetCurrentResultData());
            HideDeleteLastShotUI();
        }

        void ShowDeleteLastShotUI()
        {
            foreach(GameObject gameObject in goDeletelastShots) {
                gameObject.SetActive(true);
            }
        }

        void HideDeleteLastShotUI()
        {
            foreach (GameObject gameObject in goDeletelastShots) {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Club order is used as a range: up to DRIVER8 shows the driver icon, up to WOOD8 the wood
        /// icon, anything after that the iron and wedge icon.
        /// </summary>
        void UpdateClubImage() {
            // The club is looked up by the name the target-club element displays, so the icon
            // follows that text.
            string targetClubString = ((ResultTMPElement)resultElements[(int)ResultData.standardResultName.TargetClub]).value;
            CLUB_TYPE clubType = settingMgr.settingInfo.FindClubTypeWithName(targetClubString);
            imgClub.GetComponent<Image>().sprite = clubType <= CLUB_TYPE.DRIVER8 ? driver : (clubType <= CLUB_TYPE.WOOD8 ? wood : ironAndWedge);
        }

        private void OnClubSelectionPressed() {
            var promise = PracticeClubSelectMenu.Show();
            // The continuation runs once the selection task completes, so reading Result there
            // does not block. It updates PracticeMenu when one exists, and then this menu.
            promise.Task.GetAwaiter().OnCompleted(() => {
                CLUB_TYPE clubType = promise.Task.Result;
                PracticeMenu practiceMenu = Menu<PracticeMenu>.Instance;
                if (practiceMenu) {
                    practiceMenu.UpdateClubSelection(clubType);
                }
                UpdateClubSelection(clubType);
            });
        }

        private void UpdateClubSelection(CLUB_TYPE type) {
            // With UNDEFINED the previous name stays, but the icon still changes through the club
            // order comparison.
            if (type != CLUB_TYPE.UNDEFINED) {
                txtClubName.text = settingMgr.settingInfo.GetClubNameWithType(type);
            }
            imgClub.sprite = type <= CLUB_TYPE.DRIVER8 ? driver : (type <= CLUB_TYPE.WOOD8 ? wood : ironAndWedge);
        }

        /// <summary>
        /// Each restart replays a looping callback that writes a random integer from 1 to 12 into
        /// every element, because the upper bound of the integer Random.Range is excluded. The loop
        /// runs until DoStopResultValueUpdate pauses it.
        /// </summary>
        public void DoStartResultValueUpdate() {
            if (resultElementsSequence == null) {
                resultElementsSequence = DOTween.Sequence();
                resultElementsSequence.AppendCallback(() => {
                    for (int i = 0; i < resultElements.Count; ++i)
                    {
                        resultElements[i].SetValue(Random.Range(1, 13));
                    }
                });
                resultElementsSequence.SetDelay(0.0f);
                resultElementsSequence.SetLoops(-1); // -1 for infinite loops 
            }
            resultElementsSequence.Restart();
        }

        /// <summary>
        /// If DATA_DONE arrives before any TRIGGER_DONE there is no sequence to pause yet.
        /// </summary>
        public void DoStopResultValueUpdate() {
            resultElementsSequence?.Pause();
        }
    }
}
