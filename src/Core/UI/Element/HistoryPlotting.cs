/*
 * Draws shot trajectories in two views, top (z, −x) and side (z, y), beside a list of club headers
 * and per-shot toggle buttons. Init fetches colours and settings from ServiceLocator, destroys
 * previous drawings and undoes any earlier yard scaling. It then reapplies scaling when the unit
 * is yards and builds entries for each club in list order. Each drawn shot keeps its two lines on
 * its ResultRowInfo, and its button passes a highlight width to onSelectResult. Top-view end
 * points are also collected into a shared ellipse.
 */
using System.Linq;
using System.Collections.Generic;
using Core.Logic;
using Core.Logic.Managers;
using Lean.Localization;
using Lean.Localization.Extension;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Test;

namespace Core.UI.Element
{
    public class HistoryPlotting : MonoBehaviour
    {
        [Header("Templates")]
        [SerializeField] private GameObject sideLineTemplate;
        [SerializeField] private GameObject topLineTemplate;
        [SerializeField] private GameObject clubHeaderTemplate;
        [SerializeField] private GameObject shotTemplate;

        [Header("Settings")]
        [SerializeField] private float originalLineWidth;
        [SerializeField] private float highlightLineWidth;
        [SerializeField] private Color sideButtonHighlight;
        [SerializeField] private Color sideButtonUnHighlight;
        /// <summary>
        /// Each transform's localScale is multiplied by unitScale in yard mode and divided back in
        /// ClearScale.
        /// </summary>
        [SerializeField] private List<Transform> tfScalers;

        [SerializeField] private EllipseTesting ellipse;

        private List<UILineRenderer> sideLines = new List<UILineRenderer>();
        private List<UILineRenderer> topLines = new List<UILineRenderer>();
        private List<GameObject> sideElements = new List<GameObject>();

        /// <summary>
        /// The factor currently applied to tfScalers and the line widths. A value of 1 means no
        /// scaling is in effect.
        /// </summary>
        private float unitScale = 1.0f;

        private List<ClubResultInfo> clubResultInfos;

        private ClubColorData clubColorData;
        private SettingMgr settingMgr;

        public void Init(List<ClubResultInfo> newClubResultInfos)
        {
            clubColorData = ServiceLocator.Get<ClubColorData>();
            settingMgr = ServiceLocator.Get<SettingMgr>();

            clubResultInfos = newClubResultInfos;

            // Set up side elements
            Clear();
            // Undoing the old factor first keeps repeated Init calls from compounding. Without it,
            // two yard-mode Inits would apply the factor twice.
            ClearScale();

            if (settingMgr.settingInfo.distanceUnit == Sensor.Distance.UNIT.YARD)
            {
                unitScale = (float) Sensor.Distance.METER_2_YARD;
                foreach (var tfScaler in tfScalers)
                {
                    tfScaler.localScale *= unitScale;
                }

                originalLineWidth /= unitScale;
                highlightLineWidth /= unitScale;
            }


            foreach (var info in clubResultInfos) SetupSideScroll(info);
        }

        /// <summary>
        /// Destroys every instantiated line and side element and empties the ellipse points. The
        /// transform scale and line widths are left as they are.
        /// </summary>
        public void Clear()
        {
            foreach (var sideLine in sideLines) Destroy(sideLine.gameObject);
            sideLines.Clear();

            foreach (var topLine in topLines) Destroy(topLine.gameObject);
            topLines.Clear();

            foreach (var sideElement in sideElements) Destroy(sideElement);
            sideElements.Clear();

            ellipse.ClearPoints();
        }

        private void ClearScale()
        {
            // Undone whatever the unit is now, since the unit may have changed since the scaling.
            if (unitScale != 1.0f)
            {
                foreach (var tfScaler in tfScalers)
                {
                    tfScaler.localScale /= unitScale;
                }
                originalLineWidth *= unitScale;
                highlightLineWidth *= unitScale;
                unitScale = 1.0f;
            }
        }

        private void SetupSideScroll(ClubResultInfo info)
        {
            var resultRowInfos = info.GetSelected();
            // A club with no selected shots and an unselected average gets no header at all.
            if (resultRowInfos.Length == 0 && !info.avgRowInfo.isSelected) return;

            var clubHeaderTest = Instantiate(clubHeaderTemplate, clubHeaderTemplate.transform.parent);
            clubHeaderTest.SetActive(true);
            // The colour swatch is reached by the fixed child path 0/0/0 and coloured by the
            // club_type value used as an index into clubColors. The header template must keep that
            // hierarchy.
            clubHeaderTest.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color =
                clubColorData.clubColors[(int) info.clubResult.club_type];
            clubHeaderTest.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                info.clubResult.club_type.ToString();

            sideElements.Add(clubHeaderTest);

            // Shots are labelled 1, 2, 3… in GetSelected order, and the average follows with the
            // localized "AVG" label.
            var id = 0;
            foreach (var result in resultRowInfos)
            {
                id++;
                SetupResultGraph(id + "", result);
            }

            if (info.avgRowInfo.isSelected)
                SetupResultGraph(LeanLocalization.GetTranslationText("AVG"), info.avgRowInfo);
        }

        private void SetupResultGraph(string count, ResultRowInfo resultSet)
        {
            // A shot with no points gets no button or lines. This also guarantees the
            // Points.Last() call in SetupEndlineDot has at least one point.
            if (resultSet.resultData.linePoints.Count == 0) return;
            sideElements.Add(SetupSideButton(count, resultSet));
            // Both lines are stored back on the result, so code holding that ResultRowInfo can
            // restyle them. Thickness is set after each line is created.
            resultSet.plottingTopLine = SetupTopLine(resultSet);
            resultSet.plottingTopLine.LineThickness = originalLineWidth;
            resultSet.plottingSideLine = SetupSideLine(resultSet);
            resultSet.plottingSideLine.LineThickness = originalLineWidth;
        }

        private UILineRenderer SetupTopLine(ResultRowInfo resultSet)
        {
            var go = Instantiate(topLineTemplate, topLineTemplate.transform.parent);
            go.SetActive(true);
            var line = go.GetComponent<UILineRenderer>();
            if (resultSet.resultData.linePoints != null)
                line.Points = resultSet.resultData.linePoints.ConvertAll(value => new Vector2(value.z, -value.x))
                    .ToArray();
            line.color = clubColorData.clubColors[(int) resultSet.resultData.parent.club_type];

            // Only top-view end points feed the ellipse, which is set up and redrawn again after
            // each added point.
            SetupEndlineDot(go, drawEllipse: true);

            topLines.Add(line);
            return line;
        }

        private UILineRenderer SetupSideLine(ResultRowInfo resultSet)
        {
            var go = Instantiate(sideLineTemplate, sideLineTemplate.transform.parent);
            go.SetActive(true);
            var line = go.GetComponent<UILineRenderer>();
            if (resultSet.resultData.linePoints != null)
                line.Points = resultSet.resultData.linePoints.ConvertAll(value => new Vector2(value.z, value.y))
                    .ToArray();
            line.color = clubColorData.clubColors[(int) resultSet.resultData.parent.club_type];

            SetupEndlineDot(go);

            sideLines.Add(line);
            return line;
        }

        private void SetupEndlineDot(GameObject go, bool drawEllipse = false)
        {
            // The dot is the first Image found under the line object. It takes the line's colour
            // and sits on the last trajectory point.
            var dot = go.GetComponentInChildren<Image>();
            var graphic = go.GetComponent<UILineRenderer>();

            dot.color = graphic.color;
            dot.transform.localPosition = graphic.Points.Last();

            if (drawEllipse)
            {
                ellipse.AddPoint(dot.transform.localPosition);
                ellipse.Setup();
                ellipse.DrawEllipse(true);
            }
        }

        private GameObject SetupSideButton(string id, ResultRowInfo resultSet)
        {
            var go = Instantiate(shotTemplate, shotTemplate.transform.parent);
            go.SetActive(true);
            go.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = id;
            // The total distance is shown to one decimal with the uppercased localized unit. For
            // example, 152.34 yards shows "152.3" followed by the uppercased YD translation.
            switch (settingMgr.settingInfo.distanceUnit)
            {
                case Sensor.Distance.UNIT.YARD:
                    go.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                        string.Format("{0:0.0}",
                            resultSet.resultData.additionalParams.totalDistance.TotalYards) +
                        LeanLocalization.GetTranslationText("YD").CaseStylelizeString(CASE_TYPE.UPPERCASE);
                    break;
                default:
                    go.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                        string.Format("{0:0.0}",
                            resultSet.resultData.additionalParams.totalDistance.TotalMeters) +
                        LeanLocalization.GetTranslationText("METER").CaseStylelizeString(CASE_TYPE.UPPERCASE);
                    break;
            }
            var button = go.GetComponent<Button>();
            // Each click flips the highlight flag, recolours the button to match, and passes the
            // matching line width to onSelectResult.
            button.onClick.AddListener(() =>
            {
                resultSet.isPlottingHighlighted = !resultSet.isPlottingHighlighted;
                if (resultSet.isPlottingHighlighted)
                {
                    button.GetComponent<Image>().color = sideButtonHighlight;
                    resultSet.onSelectResult(true,highlightLineWidth);
                }

                else
                {
                    button.GetComponent<Image>().color = sideButtonUnHighlight;
                    resultSet.onSelectResult(false,originalLineWidth);
                }
            });

            return go;
        }
    }
}
