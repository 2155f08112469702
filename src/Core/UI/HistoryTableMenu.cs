/*
 * Shows a practice session's shots grouped by club, either as a table or as a flight plot.
 * SetShotsData turns each club result that has at least one shot into a ClubResultInfo. That
 * object holds one ResultRowInfo per shot plus an averaged row, and is bound to a new table
 * element. The state property swaps the table and plotting views, and it re-initialises the plot
 * from the current ClubResultInfo list each time plotting is chosen. ResultRowInfo keeps the plot
 * lines drawn for a shot so that selecting it can make them blink, and Hide returns the shot list
 * to PracticeLogic before sliding out.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Core.Logic;
using Core.Logic.Managers;
using Core.Logic.Practice;
using Core.UI.Element;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Lean.Localization.Extension;

namespace Core.UI {
    /// <summary>
    /// Pairs one club's results with display rows: resultRowInfos follows resultSets index for
    /// index, and avgRowInfo is rebuilt whenever the club result is replaced, because
    /// UpdateClubResult clears the rows before refilling them.
    /// </summary>
    public class ClubResultInfo {
        public ClubResult clubResult;
        public List<ResultRowInfo> resultRowInfos;
        public ResultRowInfo avgRowInfo;
        public static ClubResultInfo Init(ClubResult _clubResult) {
            ClubResultInfo clubResultInfo = new ClubResultInfo {
                resultRowInfos = new List<ResultRowInfo>()
            };
            clubResultInfo.UpdateClubResult(_clubResult);
            return clubResultInfo;
        }

        public void UpdateClubResult(ClubResult _clubResult)
        {
            resultRowInfos.Clear();
            clubResult = _clubResult;
            for (int i = 0; i < _clubResult.resultSets.Count;++i) {
                resultRowInfos.Add(new ResultRowInfo(_clubResult.resultSets[i]));
            }

            avgRowInfo = GetAvgRowInfo();

        }

        /// <summary>
        /// Builds a synthetic shot in which every column is the mean of the shots' columns, read in
        /// yards and mph and converted back with the same units. Each value is divided by the count
        /// as it is added, so carries of 150, 160 and 170 add 50 + 53.33 + 56.67 = 160. At least
        /// one row must exist, since the first row supplies the parent.
        /// </summary>
        private ResultRowInfo GetAvgRowInfo()
        {
            float[] avgResultSet = new float[(int)ResultData.PracticeHistoryCSVColName.Count];
            foreach (ResultRowInfo resultRowInfo in resultRowInfos) {
                float[] resultSet = resultRowInfo.resultData.GetPracticeHistoryResultSet(Sensor.Distance.UNIT.YARD, Sensor.Speed.UNIT.MPH);
                for (int i = 0; i < (int)ResultData.PracticeHistoryCSVColName.Count; ++i) {
                    avgResultSet[i] += resultSet[i] / resultRowInfos.Count;
                }
            }
            ResultData avgResultData = ResultData.GetResultSetFromPracticeHistorySet(avgResultSet, Sensor.Distance.UNIT.YARD, Sensor.Speed.UNIT.MPH);
            avgResultData.parent = resultRowInfos[0].resultData.parent;
            // A single shot keeps its own flight path; with more shots, a new path is interpolated
            // from the averaged speed and spin, keeping only the points above the ground.
            if (resultRowInfos.Count == 1) {
                avgResultData.linePoints = resultRowInfos[0].resultData.linePoints;
            } else {
                avgResultData.linePoints = Sensor.FlightInterpolator.OnShotDataAvaliable(avgResultData.speedParams, avgResultData.spinParams).Where(x => x.point.y > 0).Select(x => x.point).ToList();
                avgResultData.flightParams.validPointCount = avgResultData.linePoints.Count;
                // Duration counts 0.01 s per kept point, so 350 points give 3.5 s.
                avgResultData.flightParams.flightDuration = avgResultData.flightParams.validPointCount * 0.01f;
                avgResultData.flightParams.carry = avgResultData.flightParams.carry;
                avgResultData.additionalParams.totalDistance = avgResultData.additionalParams.totalDistance;
            }
            return new ResultRowInfo(avgResultData);
        }

        /// <summary>
        /// Returns the rows whose checkbox flag is on, in row order, or an empty array when none
        /// are.
        /// </summary>
        public ResultRowInfo[] GetSelected() {
            return resultRowInfos.Where(x => x.isSelected).ToArray();
        }
    }

    /// <summary>
    /// Display state for one shot: its data, its checkbox flag and the two plot lines drawn for it,
    /// which must be assigned before onSelectResult is called.
    /// </summary>
    public class ResultRowInfo {
        public ResultData resultData; // keep hold for API call
        public bool isSelected { get; set; } // for attaching on/off checkbox
        public UILineRenderer plottingSideLine { get; set; } // hold for toggle on/off from highlighting 
        public UILineRenderer plottingTopLine { get; set; } // hold for toggle on/off from highlighting 
        public bool isPlottingHighlighted { get; set; } // hold for toggle on/off from highlighting 

        DG.Tweening.Sequence plottingSideLineSequence = null;
        public ResultRowInfo(ResultData _resultData)
        {
            resultData = _resultData;
            isSelected = false;
            plottingSideLine = null;
            plottingTopLine = null;
            isPlottingHighlighted = false;
            plottingSideLineSequence = null;
        }

        /// <summary>
        /// Starts or stops a blink on both plot lines; lineWidth is not read here. Alpha is set
        /// back to 1 before the sequence is paused, so a stopped line is left opaque rather than
        /// mid fade, and the top line takes the side line's colour.
        /// </summary>
        public void onSelectResult(bool isHighlight, float lineWidth)
        {

            Color col = plottingSideLine.color;
            col.a = 1;
            plottingSideLine.color = col;
            plottingTopLine.color = col;

            // The sequence is built once per row: both lines fade out together over 0.2 s, then
            // fade back in over 0.2 s, looping without end, so one blink takes 0.4 s.
            if (plottingSideLineSequence==null) {
                plottingSideLineSequence = DG.Tweening.DOTween.Sequence();
                plottingSideLineSequence.Append(plottingSideLine.DOFade(0.0f, 0.2f));
                plottingSideLineSequence.Join(plottingTopLine.DOFade(0.0f, 0.2f));
                plottingSideLineSequence.Append(plottingSideLine.DOFade(1.0f, 0.2f));
                plottingSideLineSequence.Join(plottingTopLine.DOFade(1.0f, 0.2f));
                plottingSideLineSequence.SetEase(DG.Tweening.Ease.InOutQuad);
                plottingSideLineSequence.SetLoops(-1); // -1 for infinite loops 
            }
            plottingSideLineSequence.Pause();
            if (isHighlight) {
                // Restart plays the loop from its beginning, so each highlight begins with a fade
                // out.
                plottingSideLineSequence.Restart();
            }
            
        }
    } 
    public class HistoryTableMenu : Menu<HistoryTableMenu>
    {
        #region data
        [ReadOnly]
        [SerializeField]
        private HISTORY_STATE _state;
        public enum HISTORY_STATE {
            TABLE,PLOTTING
            
        };
        /// <summary>
        /// Setting the state is what switches the views. Init sets TABLE before practiceLogic is
        /// fetched and before clubResultInfos is rebuilt; only the PLOTTING branch reads
        /// clubResultInfos.
        /// </summary>
        HISTORY_STATE state {
            get {
                return _state;
            }
            set {
                _state = value;
                switch (_state) {
                    case HISTORY_STATE.TABLE:
                        btnShotHistory.interactable = false;
                        btnShotPlotting.interactable = true;
                        goShotHistory.SetActive(true);
                        goShotPlotting.SetActive(false);
                        break;
                    case HISTORY_STATE.PLOTTING:
                        // The plot is re-initialised on every switch to plotting, so it reflects
                        // the ClubResultInfo list as it stands at that moment.
                        historyPlotting.Init(clubResultInfos);
                        btnShotHistory.interactable = true;
                        btnShotPlotting.interactable = false;
                        goShotHistory.SetActive(false);
                        goShotPlotting.SetActive(true);
                        break;

                }
            }
        }
        public RectTransform tfTable;
        private PracticeLogic practiceLogic;

        private List<ClubResultInfo> clubResultInfos;
        private List<ClubResult> clubResultSet;
        List<HistoryTableElement> shotTableElements = new List<HistoryTableElement>();
        [SerializeField]
        TextMeshProUGUI txtSessionName;
        #endregion
        [SerializeField]
        private GameObject shotHistoryElementTemplate;
        [SerializeField]
        private Transform tfContent;
        [SerializeField]
        private Button btnShotHistory;
        [SerializeField]
        private Button btnShotPlotting;
        [SerializeField]
        private GameObject goShotHistory;
        [SerializeField]
        private GameObject goShotPlotting;
        [SerializeField]
        private HistoryPlotting historyPlotting;
        [SerializeField]
        private RectTransform Content;
        [SerializeField]
        private List<TextMeshProUGUI> txtSpeedUnit;
        [SerializeField]
        private List<TextMeshProUGUI> txtDistanceUnit;
        /// <summary>
        /// Open must run first so that Instance refers to the opened menu before Init fills it.
        /// </summary>
        public static void Show()
        {
            Open();
            Instance.Init();
        }
        public void Hide()
        {
            // Gives the list received in SetShotsData back to PracticeLogic before the slide-out.
            practiceLogic.UpdateShotsList(clubResultSet);
            practiceLogic.IncrementHighlight(0);
            DoAnimSlideOut(tfTable, true);
        }

        /// <summary>
        /// An element is removed from the list and destroyed only when its row count is exactly one
        /// at the time of the change; any other count keeps it.
        /// </summary>
        public void OnHistoryElementChanged(HistoryTableElement element)
        {       
            if(element.historyRows.Count==1) {
                shotTableElements.Remove(element);
                Destroy(element.gameObject);
            }
            // if some history rows were deleted, UI state did not update.
            // It was assumed that it was becuase, upper history elements were changed before updating lower history, which is in horizontal layout
            StartCoroutine(UpdateContent());
        }

        private IEnumerator UpdateContent()
        {
            // Disabling the layout group for one frame and then enabling it again forces it to lay
            // out its children anew; without a VerticalLayoutGroup nothing happens.
            VerticalLayoutGroup layoutGroup = Content.GetComponent<VerticalLayoutGroup>();
            if(layoutGroup != null) {
                layoutGroup.enabled = false;
                yield return new WaitForEndOfFrame();
                layoutGroup.enabled = true;
            }
        }

        public void OnNavigateTableButtonPressed()
        {
            state = HISTORY_STATE.TABLE;
        }
        public void OnNavigatePlottingButtonPressed()
        {
            state = HISTORY_STATE.PLOTTING;
        }

        public void OnExportPressed()
        {
            PracticeExportMenu.Show(practiceLogic.clubResultList);
        }

        /// <summary>
        /// Unit labels are filled from the current settings on every Show, translated and
        /// upper-cased.
        /// </summary>
        void Init()
        {
            SettingMgr settingMgr = ServiceLocator.Get<SettingMgr>();
            string str = Lean.Localization.LeanLocalization.GetTranslationText(settingMgr.settingInfo.speedUnit.ToString());
            foreach (TextMeshProUGUI txt in txtSpeedUnit) {
                txt.text = str.CaseStylelizeString(Lean.Localization.Extension.CASE_TYPE.Upper);
            }
            str = Lean.Localization.LeanLocalization.GetTranslationText(settingMgr.settingInfo.distanceUnit.ToString());
            foreach (TextMeshProUGUI txt in txtDistanceUnit) {
                txt.text = str.CaseStylelizeString(Lean.Localization.Extension.CASE_TYPE.Upper);
            }

            DoAnimSlideIn(tfTable, true);
            state = HISTORY_STATE.TABLE;
            practiceLogic = ServiceLocator.Get<PracticeLogic>();
            // The session time is formatted on a 12-hour clock with an AM/PM marker, after the
            // translated practice label.
            txtSessionName.text = string.Format("{0}: {1:yyyy/MM/dd hh:mm tt}", Lean.Localization.LeanLocalization.GetTranslationText("PRACTICE"), practiceLogic.sessionDateTime);
            SetShotsData(practiceLogic.GetShotsList());
        }

        private void ClearShotsData() {
            foreach (HistoryTableElement element in shotTableElements){
                Destroy(element.gameObject);
            }
            shotTableElements.Clear();
        }

        /// <summary>
        /// Clubs with no shots get no element and no ClubResultInfo, which also keeps GetAvgRowInfo
        /// from reading a first row that is absent. As a result, clubResultInfos and
        /// shotTableElements share indices, but these can differ from the indices of
        /// newClubResultSets.
        /// </summary>
        private void SetShotsData(List<ClubResult> newClubResultSets)
        {
            ClearShotsData();
            clubResultSet = newClubResultSets;
            clubResultInfos = new List<ClubResultInfo>();


            HistoryTableElement element;
            foreach (var clubResult in newClubResultSets) {
                if (clubResult.resultSets.Count != 0) {
                    GameObject newGO = Instantiate(shotHistoryElementTemplate, tfContent);
                    newGO.SetActive(true);
                    element = newGO.GetComponent<HistoryTableElement>();
                    clubResultInfos.Add(ClubResultInfo.Init(clubResult));
                    // The info just added is the last entry, so that is the one bound to this
                    // element.
                    element.SetData(clubResultInfos[clubResultInfos.Count - 1]);
                    shotTableElements.Add(element);
                }
            }
        }
        /// <summary>
        /// The table is rebuilt from the new session's list and the plot is cleared, so neither
        /// keeps the old session's shots.
        /// </summary>
        public void OnNewSessionPressed()
        {
            practiceLogic.NewSession();
            SetShotsData(practiceLogic.GetShotsList());
            historyPlotting.Clear();
        }
    }
}
