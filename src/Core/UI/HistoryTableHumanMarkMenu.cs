/*
 * Detail view for one recorded session that shows its shots either as a table or as a plot. Show
 * opens it from a history row, and Init sets the unit labels, the title and the table view, then
 * loads the session's club results. SetShotsData builds one table element per club result that has
 * shots and collects a ClubResultInfo for each, which the plot view reads later. Switching views
 * goes through the state property, whose setter toggles the two panels and buttons. Deleting a row
 * removes the record through the user record manager and refreshes the history list.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Core.Logic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Core.Logic.Managers;
using System.ComponentModel;
using Lean.Localization;
using Lean.Localization.Extension;

namespace Core.UI
{
    public class HistoryTableHumanMarkMenu : Menu<HistoryTableHumanMarkMenu>
    {
        /// <summary>
        /// The two views; the state setter decides which panel and button are active for each.
        /// </summary>
        public enum HISTORY_STATE
        {
            TABLE = 0,
            PLOTTING = 1,
        }

        public RectTransform tfTable = default;
        
        [SerializeField] private TextMeshProUGUI txtSessionName = default;

        [SerializeField] private GameObject shotHistoryElementTemplate = default;
        [SerializeField] private Transform tfContent = default;

        [SerializeField] private Button btnShotHistory = default;
        [SerializeField] private Button btnShotPlotting = default;

        [SerializeField] private GameObject goShotHistory = default;
        [SerializeField] private GameObject goShotPlotting = default;
        [SerializeField] private Element.HistoryPlotting historyPlotting = default;

        [SerializeField] private List<TextMeshProUGUI> txtSpeedUnit = default;
        [SerializeField] private List<TextMeshProUGUI> txtDistanceUnit = default;

        private UserRecordMgr userRecordMgr;
        private List<Element.HistoryTableElement> shotTableElements = new List<Element.HistoryTableElement>();
        private int sessionID;
        private ClubResultList currentClubResultList;
        /// <summary>
        /// Summaries built alongside the table elements, in the same order; the plot view is
        /// initialised from this list.
        /// </summary>
        private List<ClubResultInfo> clubResultInfos;



        /// <summary>
        /// Backing field shown in the inspector; it is changed through state so the UI follows it.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private HISTORY_STATE _state = default;
        private HISTORY_STATE state
        {
            // Every assignment reapplies the panels, even when the value is unchanged, and
            // entering PLOTTING rebuilds the plot from clubResultInfos each time.
            set
            {
                _state = value;
                switch (_state)
                {
                    case HISTORY_STATE.TABLE:
                        btnShotHistory.interactable = false;
                        btnShotPlotting.interactable = true;

                        goShotHistory.SetActive(true);
                        goShotPlotting.SetActive(false);
                        break;
                    case HISTORY_STATE.PLOTTING:
                        // Reads clubResultInfos, which stays null until SetShotsData has run once.
                        historyPlotting.Init(clubResultInfos);

                        btnShotHistory.interactable = true;
                        btnShotPlotting.interactable = false;

                        goShotHistory.SetActive(false);
                        goShotPlotting.SetActive(true);
                        break;
                }
            }
            get
            {
                return _state;
            }
        }
        public static void Show(ClubResultList list, int sessionID, System.DateTime dateTime, SESSION_TYPE type)
        {
            Open();
            Instance.Init(list, sessionID, dateTime, type);
        }

        public void Hide()
        {
            DoAnimSlideOut(tfTable, isInLeft: true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Drops an element once its last row is gone, so shotTableElements holds only live
        /// elements for ClearShotsData.
        /// </summary>
        public void OnHistoryElementChanged(Element.HistoryTableElement element)
        {
            if (element.historyRows.Count == 0)
            {
                shotTableElements.Remove(element);
                Destroy(element.gameObject);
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
            PracticeExportMenu.Show(currentClubResultList);
        }
        private void Init(ClubResultList clubResultList, int SessionID, System.DateTime dateTime, SESSION_TYPE sessionType)
        {
            currentClubResultList = clubResultList;
            var settingMgr = ServiceLocator.Get<SettingMgr>();
            userRecordMgr = ServiceLocator.Get<UserRecordMgr>();
            sessionID = SessionID;
            // Each unit enum's name is used as a translation key, and the result is title-cased
            // onto every unit label.
            string unit = LeanLocalization.GetTranslationText(settingMgr.settingInfo.speedUnit.ToString());
            foreach (var text in txtSpeedUnit) {
                text.text = LeanLocalizationExtension.CaseStylelizeString(unit, CASE_TYPE.TITLECASE);
            }
            unit = LeanLocalization.GetTranslationText(settingMgr.settingInfo.distanceUnit.ToString());
            foreach (var text in txtDistanceUnit)
            {
                text.text = LeanLocalizationExtension.CaseStylelizeString(unit, CASE_TYPE.TITLECASE);
            }


            // The view is reset to the table each time the menu is shown, whatever view was open
            // last.
            DoAnimSlideIn(tfTable, isInLeft: true);
            state = HISTORY_STATE.TABLE;
            // Practice sessions are titled with the translated PRACTICE word and the date; every
            // other session type is labelled as a challenge.
            txtSessionName.text = sessionType == SESSION_TYPE.PRACTICE
                ? $"{ LeanLocalization.GetTranslationText("PRACTICE")}: {dateTime}"
                : $"{ LeanLocalization.GetTranslationText("CHALLENGE") }: { dateTime }";
            // Shots come from the record manager by SessionID; the passed list is only attached to
            // them as their parent.
            SetShotsData(clubResultList, userRecordMgr.GetClubResults(SessionID));
        }
        private void ClearShotsData() {
            foreach (var element in shotTableElements) {
                Destroy(element.gameObject);
            }
            shotTableElements.Clear();
        }

        /// <summary>
        /// Rebuilds from scratch on each call; club results with no result sets get neither a row
        /// nor a plot entry.
        /// </summary>
        private void SetShotsData(ClubResultList clubResultList, List<ClubResult> newClubResultSets)
        {
            ClearShotsData();
            clubResultInfos = new List<ClubResultInfo>();
            foreach (var clubResult in newClubResultSets) {
                if (clubResult.resultSets.Count == 0)
                    continue;
                // Links each club result back to its session list before a row is built from it.
                clubResult.parent = clubResultList;
                var tf = Instantiate(shotHistoryElementTemplate, tfContent).transform;
                tf.gameObject.SetActive(true);
                Element.HistoryTableElement script = tf.GetComponent<Element.HistoryTableElement>();
                clubResultInfos.Add(ClubResultInfo.Init(clubResult));
                // Passes the info just added, so element order matches clubResultInfos.
                script.SetData(clubResultInfos[clubResultInfos.Count-1]);
                shotTableElements.Add(script);
                // The callback is assigned, not added, so each element reports its deletions only
                // to this menu.
                script.OnBtnDeleteFinish = OnDeleteRow;
            }
        }

        /// <summary>
        /// Deletes the result by id and, once the club result has no entries left, deletes the club
        /// under the same id. It then rebuilds the history page, which also removes a session left
        /// without club results.
        /// </summary>
        private void OnDeleteRow(int deleteClubSetId, ClubResult clubResult)
        {
            userRecordMgr.DeleteResultData(deleteClubSetId);
            if(clubResult.Count()<1)
                userRecordMgr.DeleteClub(deleteClubSetId);
            HistoryMenu.Instance.Refresh();
        }
    }
}
