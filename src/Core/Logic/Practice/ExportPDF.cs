using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Logic.Managers;
using Core.Logic.Practice.PDF;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;
using Sensor;
using UnityEngine;

namespace Core.Logic.Practice
{
    /// <summary>
    /// Writes a session as a landscape PDF report: each page has the header with its page number
    /// and the logo, then a table with the stat and unit headers; per club a heading row, one row
    /// per shot and an average row. Speeds are in m/s, distances in yards.
    /// </summary>
    public class ExportPDF
    {
        /// <summary>
        /// Table rows on a page below the two header rows.
        /// </summary>
        const int ROWS_PER_PAGE = 14;

        /// <summary>
        /// Returns the path of the file, written in the temporary folder.
        /// </summary>
        public string ExportData(ClubResultList clubResultList)
        {
            SettingInfo settingInfo = ServiceLocator.Get<SettingMgr>().settingInfo;
            var rows = new List<List<Cell>>();
            foreach (ClubResult clubResult in clubResultList.clubResults.Where(x => !x.IsEmpty()))
            {
                rows.Add(ExportPDFUtilities.GenerateTableClubHeader(settingInfo.GetClubNameWithType(clubResult.club_type)));
                int shotId = 0;
                foreach (ResultData resultData in clubResult.resultSets)
                {
                    shotId++;
                    rows.Add(ExportPDFUtilities.GenerateRowToTable(shotId, resultData.GetFileResultSetAsInt(Distance.UNIT.YARD, Speed.UNIT.MPS)));
                }
                int[] average = Enumerable.Range(0, 11)
                    .Select(i => Mathf.RoundToInt((float)clubResult.resultSets.Average(x => x.GetFileResultSetAsFloat(Distance.UNIT.YARD, Speed.UNIT.MPS)[i])))
                    .ToArray();
                rows.Add(ExportPDFUtilities.GenerateRowAVGToTable("AVG", average));
            }

            string path = Path.Combine(Application.temporaryCachePath, string.Format("Practice_{0:yyyyMMdd_HHmmss}.pdf", clubResultList.startTime));
            var document = new Document(new PdfDocument(new PdfWriter(path)), PageSize.A4.Rotate());
            int total = System.Math.Max(1, (rows.Count + ROWS_PER_PAGE - 1) / ROWS_PER_PAGE);
            for (int page = 1; page <= total; page++)
            {
                if (page > 1)
                {
                    document.Add(new AreaBreak(AreaBreakType.NEXT_PAGE));
                }
                ExportPDFUtilities.AddHeaders(document, clubResultList.sessionType.ToString(), page, total);
                var table = new Table(UnitValue.CreatePercentArray(12));
                foreach (Cell cell in ExportPDFUtilities.GenerateTableStatHeader().Concat(ExportPDFUtilities.GenerateTableUnitHeader()))
                {
                    table.AddCell(cell);
                }
                foreach (Cell cell in rows.Skip((page - 1) * ROWS_PER_PAGE).Take(ROWS_PER_PAGE).SelectMany(x => x))
                {
                    table.AddCell(cell);
                }
                document.Add(table);
            }
            document.Close();
            return path;
        }
    }
}
