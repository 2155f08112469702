/*
 * One table row showing an id label and a sequence of numeric cells. Its selection flag is read
 * from and written to the ResultRowInfo it was given, and every write repaints all background
 * images. SetData must run before isSelected is used, because that data object is only assigned
 * there. The cell values are fetched from the result data in the chosen distance and speed units
 * and written into the ResultElement cells by position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dortevia;
using TMPro;
using Core.Logic;
using Sensor;
using Lean.Localization;
using LeanLocalizedBehaviour = Lean.Localization.LeanLocalizedBehaviour;
using Core.Logic.Managers;

namespace Core.UI.Element
{
    public class HistoryTableRow : MonoBehaviour
    {
        [SerializeField] private Color seletedColor;
        [SerializeField] private Color normalColor;
        [SerializeField] private TextMeshProUGUI txtID;
        [SerializeField] private List<ResultElement> resultElements;
        [SerializeField] private List<Image> backgroundImgs;

        /// <summary>
        /// Stored on the shared ResultRowInfo rather than on the row, and each assignment repaints
        /// the backgrounds.
        /// </summary>
        public bool isSelected
        {
            get { return resultRowInfo.isSelected; }
            set
            {
                resultRowInfo.isSelected = value;
                SetBackground();
            }
        }
    
        public ResultRowInfo resultRowInfo { get; private set; }

        public void OnSelect()
        {        
            isSelected = !isSelected;
            SetBackground();
        }

        //set data to result row cell
        public void SetData(string id, ResultRowInfo newResultSet, Distance.UNIT distanceUnit, Speed.UNIT speedUnit)
        {
            // The data object is kept so that isSelected and the owning table can reach the result
            // later.
            resultRowInfo = newResultSet;

            SetDataArray(id, resultRowInfo.resultData.GetPracticeHistoryResultSet(distanceUnit, speedUnit));

        }

        public void SetDataArray(string id, float[] args)
        {
            txtID.text = id;
            // Value i goes to cell i, so the array must not be longer than resultElements. Extra
            // cells keep their previous values.
            for (int i = 0; i < args.Length; i++)
            {
                resultElements[i].SetValue(args[i]);
            }
        }
        //set background color for selected files
        private void SetBackground()
        {
            if (isSelected)
            {
                foreach (Image img in backgroundImgs)
                {
                    img.color = seletedColor;
                }
            }
            else
            {
                foreach (Image img in backgroundImgs)
                {
                    img.color = normalColor;
                }
            }
        }
    }
}
