/*
 * Paged list of past sessions, split into a practice tab and a challenge tab that covers closest
 * to pin, longest drive and target mode. The current tab and page are held in isPractice and
 * currentPage. Each rebuild clears the row elements, recounts sessions to get totalPage, fetches
 * one page of ROWCOUNT sessions from the user record manager and builds a row for each. Selecting
 * a row opens that session's shot table. The page buttons, the tab buttons and Refresh all follow
 * the same clear, count and build sequence.
 */
using System.Collections.Generic;
using TMPro;
using Core.Logic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Core.Logic.Managers;
using Lean.Localization;
using Lean.Localization.Extension;
namespace Core.UI
{
    public class HistoryMenu : Menu<HistoryMenu>
    {
        [SerializeField] private RectTransform tfBody = default;
        [SerializeField] private GameObject ShotHistoryElement = default;
        [SerializeField] private Transform tfContent = default;

        [SerializeField] private Button btnPractice = default;
        [SerializeField] private Button btnChallenge = default;
        [SerializeField] private TextMeshProUGUI txtPage = default;

        private List<Element.ShotHistoryElement> shotHistoryElements = new List<Element.ShotHistoryElement>();
        private UserRecordMgr userRecordMgr;
        /// <summary>
        /// Selected tab: true shows practice sessions, false the challenge session types.
        /// </summary>
        private bool isPractice = true;
        private Dictionary<int, ClubResultList> clubResultLists;
        private Dictionary<int, ClubResultList> totalList;
        private int totalPage = 1;
        /// <summary>
        /// Zero-based page index, shown to the user as currentPage + 1.
        /// </summary>
        private int currentPage = 0;
        private const int ROWCOUNT = 10;
        public static void Show()
        {
            Open();
            Instance.Init();
        }
        public void Hide() {
            DoAnimSlideOut(tfBody, isInLeft: true);
        }
        /// <summary>
        /// Pages are counted before the rows are built so the page label uses the current total.
        /// </summary>
        private void Init()
        {
            userRecordMgr = ServiceLocator.Get<UserRecordMgr>();
            DoAnimSlideIn(tfBody, isInLeft: true);
            UpdateTotalPage();
            SetupUI(isPractice);
        }

        private void SetupUI(bool isPractice)
        {
            if (!isPractice)
            {
                // Fetches page currentPage of up to ROWCOUNT challenge sessions, keyed by session
                // id.
                clubResultLists = userRecordMgr.GetAllSesstion(new List<SESSION_TYPE> {
                    SESSION_TYPE.CLOSEST_TO_PIN,
                    SESSION_TYPE.LONGEST_DRIVE,
                    SESSION_TYPE.TARGET_MODE
                }, ROWCOUNT, currentPage);
            }
            else
            {
                clubResultLists = userRecordMgr.GetAllSesstion(new List<SESSION_TYPE> {
                    SESSION_TYPE.PRACTICE
                }, ROWCOUNT, currentPage);
            }

            foreach (var session in clubResultLists)
            {
                // Sessions with no club results are deleted from the records and get no row, so a
                // page can show fewer than ROWCOUNT rows even though totalPage was counted before
                // the delete.
                if (session.Value.clubResults.Count < 1)
                {
                    userRecordMgr.DeleteClubResultList(session.Key, session.Value.sessionType);
                    continue;
                }
                var tf = Instantiate(ShotHistoryElement, tfContent).transform;
                tf.gameObject.SetActive(true);
                Element.ShotHistoryElement script = tf.GetComponent<Element.ShotHistoryElement>();
                script.SetData(session.Value);
                // The lambda captures this iteration's session, so each row opens its own session.
                script.btnSession.onClick.AddListener(() => OnSessionSelect(session.Value,session.Key,session.Value.startTime,session.Value.sessionType));
                shotHistoryElements.Add(script);
            }

            UpdatePage(currentPage, totalPage);
        }

        private void UpdateTotalPage() {
            int count;
            if (!isPractice)
            {
                count = userRecordMgr.CountAllSesstion(new List<SESSION_TYPE> {
                    SESSION_TYPE.CLOSEST_TO_PIN,
                    SESSION_TYPE.LONGEST_DRIVE,
                    SESSION_TYPE.TARGET_MODE
                });
            }
            else
            {
                count = userRecordMgr.CountAllSesstion(new List<SESSION_TYPE> {
                    SESSION_TYPE.PRACTICE
                });
            }
            // Rounds up: 25 sessions at 10 per page give 3 pages, and 0 sessions give 0 pages.
            totalPage = Mathf.CeilToInt(count / (float)ROWCOUNT);
        }

        private void ClearShotHistory() {
            foreach (var element in shotHistoryElements) {
                Destroy(element.gameObject);
            }
            shotHistoryElements.Clear();
        }

        public void OnSessionSelect(ClubResultList list, int sessionID, System.DateTime dateTime, SESSION_TYPE type)
        {
            HistoryTableHumanMarkMenu.Show(list,sessionID,dateTime, type);
        }

        /// <summary>
        /// Switching tabs goes back to the first page. Both buttons' interactable flags are
        /// flipped, so the current tab's button stays the disabled one only if exactly one was
        /// disabled before.
        /// </summary>
        public void OnBtnChangeStatePressed(bool _isPractice) {
            ClearShotHistory();
            currentPage = 0;
            isPractice = _isPractice;
            UpdateTotalPage();
            SetupUI(isPractice);
            btnPractice.interactable = !btnPractice.interactable;
            btnChallenge.interactable = !btnChallenge.interactable;
        }

        public void UpdatePage(int currentPage, int totalPage) {
            // With currentPage 0 and totalPage 3 this reads "PAGE 1 OF 3", using the translated
            // words.
            txtPage.text = $"{LeanLocalization.GetTranslationText("PAGE")} {currentPage + 1} {LeanLocalization.GetTranslationText("OF")} {totalPage}";
        }

        public void OnBtnPrevPressed() {
            if (currentPage > 0) {
                currentPage--;
                ClearShotHistory();
                UpdateTotalPage();
                SetupUI(isPractice);
            }
        }

        public void OnBtnNextPressed() {
            // Stops at the last page: with totalPage 3, currentPage can reach at most 2.
            if (currentPage + 1 < totalPage) {
                currentPage++;
                ClearShotHistory();
                UpdateTotalPage();
                SetupUI(isPractice);
            }
        }

        /// <summary>
        /// Rebuilds the current page in place; the shot table menu calls it after a row is deleted.
        /// </summary>
        public void Refresh() {
            ClearShotHistory();
            UpdateTotalPage();
            SetupUI(isPractice);
        }
    }
}
