/*
 * Builds a per-club result table and keeps its selection buttons in step with it. SetData clears
 * the old rows and fills the header with the club name and color. It then clones the row template
 * once per result, labelled "1", "2", and so on, and appends one average row cloned from a
 * separate template. Last, it resizes the table to fit its active children. Selection flags live
 * on each row's ResultRowInfo, and selectedCount must be adjusted through OnRowSelected after
 * every flag change so UpdateButtonStatus shows the right button. Deleting a row removes its data
 * from the club's parent and raises onElementChanged and then OnBtnDeleteFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dortevia;
using TMPro;
using Core.Logic;
using Sensor;
using Lean.Localization;
using LeanLocalizedBehaviour = Lean.Localization.LeanLocalizedBehaviour;
using Core.Logic.Managers;
using UnityEngine.Events;

namespace Core.UI.Element
{
    public class HistoryTableElement : MonoBehaviour
    {
        [Header("Templates")]
        [SerializeField] private GameObject historyTableRowTemplate;
        /// <summary>
        /// Cloned once per SetData for the trailing average row, which is always the last entry of
        /// historyRows.
        /// </summary>
        [SerializeField] private GameObject avgTableRowTemplate;

        [Header("Objects")]
        [SerializeField] private UnityEngine.UI.Image imgClubColor;
        [SerializeField] private TextMeshProUGUI txtClubName;
    
        [SerializeField] private GameObject btnDeselectall;
        [SerializeField] private GameObject btnSelectall;
        [SerializeField] private GameObject btnShowall;
        [SerializeField] private GameObject btnShowAvg;

        [ReadOnly]
        [SerializeField] private int selectedCount;

        /// <summary>
        /// Holds the numbered result rows followed by the average row, so Count is the number of
        /// results plus one after SetData.
        /// </summary>
        public List<HistoryTableRow> historyRows { get; private set; } = new List<HistoryTableRow>();

        private ClubResultInfo clubResultInfo;
    
        [Serializable]
        public class OnElementChangedEvent : UnityEvent { }
        [SerializeField]
        OnElementChangedEvent onElementChanged = new OnElementChangedEvent();

        [ReadOnly]
        [SerializeField] private bool isShowAll = true;

        private SettingMgr settingMgr;

        private void Awake()
        {
            settingMgr = ServiceLocator.Get<SettingMgr>();
        }

        // Start is called before the first frame update
        void Start()
        {
            // Resets the counters to a blank state and shows the button that matches selectedCount
            // against the current row count.
            selectedCount = 0;
            isShowAll = true;
            UpdateButtonStatus();
        }

        private void ClearRows()
        {
            foreach (HistoryTableRow row in historyRows)
            {
                // Hidden at once, since the destroy waits for the frame's end and SetSize counts
                // active rows.
                row.gameObject.SetActive(false);
                Destroy(row.gameObject);
            }
            // The count is zeroed as well, since the destroyed rows can no longer report being
            // deselected.
            historyRows.Clear();
            selectedCount = 0;
        }

        //set data to history table
        public void SetData(ClubResultInfo newClubResultSets)
        {
            ClearRows();
            // Replaces any existing rows with one row per result plus an average row, and
            // refreshes the club header.
            ClubColorData clubColorData = ServiceLocator.Get<ClubColorData>();
            this.clubResultInfo = newClubResultSets;
            List<ResultRowInfo> resultRowInfos = newClubResultSets.resultRowInfos;

            txtClubName.text = settingMgr.settingInfo.GetClubNameWithType(newClubResultSets.clubResult.club_type);
            // The club type's integer value indexes the color list, so every club type needs a
            // color at that position.
            imgClubColor.color = clubColorData.clubColors[(int)newClubResultSets.clubResult.club_type];
            int rowIndex = 0;
            // Iterates over a copy of the result list, and the counter is raised before use, so
            // labels start at "1".
            foreach (ResultRowInfo resultRow in resultRowInfos.ToArray())
            {
                rowIndex++;
                HistoryTableRow row = SetData(rowIndex.ToString(), resultRow, historyTableRowTemplate);
                historyRows.Add(row);
            }
            HistoryTableRow avgRow = SetData("AVG", newClubResultSets.avgRowInfo, avgTableRowTemplate);
            historyRows.Add(avgRow);
            // The size is computed once all rows exist, so the new rows are counted.
            SetSize();
        }


        private void SetSize()
        {
            // Sums the height of each active child plus one unit of spacing, then removes the
            // trailing spacing. For example, three active 40-unit rows give 3 × 41 − 1 = 122.
            float height = 0;
            // Each child is cast to RectTransform, so every child of this object must be one.
            // Inactive children, such as an inactive template or hidden rows, add nothing.
            foreach (RectTransform row in this.transform)
            {
                if (row.gameObject.activeSelf)
                {
                    height += row.rect.height + 1;
                }
            }
            height -= 1;

            (this.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        //create a new entry in history table
        public HistoryTableRow SetData(string id, ResultRowInfo result, GameObject template)
        {
            // The clone is placed under the template's parent and activated explicitly, since the
            // template itself may be inactive. Distance and speed units come from the current
            // settings.
            GameObject row = Instantiate(template, template.transform.parent);
            row.SetActive(true);
            HistoryTableRow historyTableRow = row.GetComponent<HistoryTableRow>();
            historyTableRow.SetData(id, result, settingMgr.settingInfo.distanceUnit, settingMgr.settingInfo.speedUnit);

            return historyTableRow;       
        }

        /// <summary>
        /// Like the other overload, but it fills the row from a raw value array and leaves the
        /// row's resultRowInfo unset.
        /// </summary>
        private HistoryTableRow SetDataArray(string id, float[] result, GameObject template)
        {
            GameObject row = Instantiate(template, template.transform.parent);
            row.SetActive(true);
            HistoryTableRow historyTableRow = row.GetComponent<HistoryTableRow>();
            historyTableRow.SetDataArray(id, result);

            return historyTableRow;
        }        

        //select all rows
        public void OnSelectAll()
        {
            // Only rows whose state actually changes go through OnRowSelected, so selectedCount is
            // never counted twice for the same row.
            foreach (HistoryTableRow row in historyRows)
            {            
                if (!row.isSelected)
                {
                    row.isSelected = true;
                    OnRowSelected(row);
                }            
            }
        }

        //unselect all rows
        public void OnDeselectAll()
        {
            foreach (HistoryTableRow row in historyRows)
            {
                if (row.isSelected)
                {
                    row.isSelected = false;
                    OnRowSelected(row);
                }            
            }
        }

        //show all rows toggle
        public void OnToggleShowAll(bool showAll)
        {
            // In the hidden state, every row is hidden except the last entry, which is the average
            // row. This requires SetData to have run, because indexing an empty list throws.
            isShowAll = showAll;
            if (isShowAll)
            {
                btnShowall.SetActive(false);
                btnShowAvg.SetActive(true);
                foreach (HistoryTableRow row in historyRows)
                {
                    row.gameObject.SetActive(true);
                }
            }
            else
            {            
                btnShowall.SetActive(true);
                btnShowAvg.SetActive(false);
                foreach (HistoryTableRow row in historyRows)
                {
                    row.gameObject.SetActive(false);
                }
                historyRows[historyRows.Count - 1].gameObject.SetActive(true);
            }

            // Resizes the table because SetSize counts only active rows.
            SetSize();
        }    

        public void OnRowSelected(HistoryTableRow row)
        {
            // Call this after a row's flag has already been changed. It adds one when the row is
            // now selected and removes one otherwise.
            if (row.isSelected)
            {
                selectedCount++;
            }
            else
            {
                selectedCount--;
            }
            UpdateButtonStatus();        
        }

        //delete a row from history table
        public void OnBtnDelete(HistoryTableRow row)
        {
            // The row leaves the list before UpdateButtonStatus runs, so the comparison uses the
            // reduced row count. Destroy is deferred to the end of the frame, which is why the
            // row's data can still be read afterwards.
            historyRows.Remove(row);
            if (row.isSelected) selectedCount--;
            UpdateButtonStatus();
            Destroy(row.gameObject);
            clubResultInfo.clubResult.parent.RemoveResult(row.resultRowInfo.resultData);
            row.resultRowInfo.resultData.Destroy();
            onElementChanged?.Invoke();
            OnBtnDeleteFinish?.Invoke(row.resultRowInfo.resultData.clubSetId, clubResultInfo.clubResult);
        }

        private void UpdateButtonStatus()
        {
            // Shows "Deselect all" only when every row, the average row included, is selected. For
            // example, 3 results plus the average row give 4, so all 4 must be selected. When both
            // values are zero, "Deselect all" is shown too.
            if (selectedCount == historyRows.Count)
            {
                btnSelectall.SetActive(false);
                btnDeselectall.SetActive(true);
            }
            else
            {
                btnSelectall.SetActive(true);
                btnDeselectall.SetActive(false);
            }
        }

        /// <summary>
        /// Receives the deleted result's clubSetId and the table's club result after the deletion
        /// has finished.
        /// </summary>
        public UnityAction<int, ClubResult> OnBtnDeleteFinish;
    }
}
