/*
 * Fills one session summary row: start time, duration in minutes to one decimal place with a
 * translated suffix (for example 12.34 becomes "12.3"), shot count, number of clubs, and a
 * translated mode name. Practice sessions use the "PRACTICE" key. Other session types use their
 * enum name as the translation key.
 */
using UnityEngine;
using TMPro;
using Core.Logic;
using UnityEngine.UI;
using Lean.Localization;

namespace Core.UI.Element
{
    public class ShotHistoryElement : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI txtDate;
        [SerializeField]
        private TextMeshProUGUI txtDuration;
        [SerializeField]
        private TextMeshProUGUI txtShots;
        [SerializeField]
        private TextMeshProUGUI txtClubs;
        [SerializeField]
        private TextMeshProUGUI txtMode;
        [SerializeField]
        public Button btnSession;

        //set data to a row cell history table
        public void SetData(ClubResultList clubResultList)
        {
            txtDate.text = clubResultList.startTime.ToString();
            txtDuration.text = clubResultList.GetDurationMinutes().ToString("0.0") + LeanLocalization.GetTranslationText("MINUTES");
            txtShots.text = clubResultList.ShotCount().ToString();
            txtClubs.text = clubResultList.clubResults.Count.ToString();
            txtMode.text = clubResultList.sessionType == SESSION_TYPE.PRACTICE ? LeanLocalization.GetTranslationText("PRACTICE") : LeanLocalization.GetTranslationText(clubResultList.sessionType.ToString());
        }

    }
}
