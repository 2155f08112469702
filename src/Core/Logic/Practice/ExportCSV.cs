using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Core.Logic.Managers;
using Sensor;
using UnityEngine;

namespace Core.Logic.Practice
{
    /// <summary>
    /// Writes a session as CSV: per club a name line, the header and unit lines of the PDF report,
    /// one line per shot and an average line, with a blank line between clubs. Speeds are in m/s,
    /// distances in yards.
    /// </summary>
    public class ExportCSV
    {
        static readonly string[] HEADER = { "SHOT", "BALL", "CLUB", "LAUNCH", "SIDE", "BACK", "SIDE", "OFFLINE", "HEIGHT", "CARRY", "RUN", "TOTAL" };
        static readonly string[] UNIT = { "#", "MS", "MS", "DEG", "DEG", "RPM", "RPM", "YD", "YD", "YD", "YD", "YD" };

        /// <summary>
        /// Returns the path of the file, written in the temporary folder.
        /// </summary>
        public string ExportData(ClubResultList clubResultList)
        {
            SettingInfo settingInfo = ServiceLocator.Get<SettingMgr>().settingInfo;
            var csv = new StringBuilder();
            foreach (ClubResult clubResult in clubResultList.clubResults.Where(x => !x.IsEmpty()))
            {
                csv.AppendLine(Quote(settingInfo.GetClubNameWithType(clubResult.club_type)));
                csv.AppendLine(string.Join(",", HEADER));
                csv.AppendLine(string.Join(",", UNIT));
                int shotId = 0;
                foreach (ResultData resultData in clubResult.resultSets)
                {
                    shotId++;
                    csv.AppendLine(shotId + "," + Row(resultData.GetFileResultSetAsFloat(Distance.UNIT.YARD, Speed.UNIT.MPS)));
                }
                float[] average = Enumerable.Range(0, HEADER.Length - 1)
                    .Select(i => clubResult.resultSets.Average(x => x.GetFileResultSetAsFloat(Distance.UNIT.YARD, Speed.UNIT.MPS)[i]))
                    .ToArray();
                csv.AppendLine("AVG," + Row(average));
                csv.AppendLine();
            }

            string path = Path.Combine(Application.temporaryCachePath, string.Format("Practice_{0:yyyyMMdd_HHmmss}.csv", clubResultList.startTime));
            File.WriteAllText(path, csv.ToString(), new UTF8Encoding(true));
            return path;
        }

        static string Row(float[] values)
        {
            return string.Join(",", values.Select(v => v.ToString("0.0", CultureInfo.InvariantCulture)));
        }

        static string Quote(string text)
        {
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
