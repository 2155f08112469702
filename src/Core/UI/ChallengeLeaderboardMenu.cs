/*
 * Builds a challenge leaderboard screen from a list of scores. Show opens the menu and calls Init,
 * which reads the challenge settings and user records from the ServiceLocator. Init then picks the
 * single-player or multi-player panel from the player count and sets the result label key, the
 * unit text and the title from the challenge type. The board builders read those fields, so they
 * must run after Init sets them. In single mode, each shot gets a slot with one slot highlighted,
 * and the all-time rows come from stored records; in multi mode, the rows come from the given
 * list, with a winner or draw line at game end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Logic;
using Core.Logic.Managers;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
    public class ChallengeLeaderboardMenu : Menu<ChallengeLeaderboardMenu>
    {
        /// <summary>
        /// Prefab for one numbered row, used by both the all-time list and the multi-player list.
        /// </summary>
        [SerializeField]
        private GameObject pfResultRow;
        [SerializeField]
        private Color colorMaxHighlight;

        [Header("single")]
        [SerializeField]
        private Text txtWinnerTitle;
        [SerializeField]
        private GameObject goSingleLeaderboard;
        [SerializeField]
        private GameObject pfTopScoreSlot;
        [SerializeField]
        private GameObject goBestGameScores;
        [SerializeField]
        private TextMeshProUGUI txtTopScore;
        [SerializeField]
        private TextMeshProUGUI txtPointType;
        [SerializeField]
        private Transform tfAlltimeScoreList;

        [Header("multi")]
        [SerializeField]
        private GameObject goMultiLeaderboard;
        [SerializeField]
        private Text txtMultiWinnerTitle;
        [SerializeField]
        private Text txtWinner;
        [SerializeField]
        private Text txtMultiPointType;
        [SerializeField]
        private Transform tfMultiScoreList;

        /// <summary>
        /// Filled in Init from the ServiceLocator; every later method reads its challengeType,
        /// playerCount or shotsPerRound.
        /// </summary>
        private ChallengeData challengeData;
        /// <summary>
        /// Set in Init; decides whether the winner text is filled and which path ExitPressed takes.
        /// </summary>
        private bool isEndgame;
        private UserRecordMgr userRecordMgr;

        /// <summary>
        /// Translation key for the point-type label ("DISTANCE" or "PTS"); it stays empty for a
        /// challenge type the switch in Init does not list.
        /// </summary>
        private string resultType = "";
        /// <summary>
        /// Localized unit text that is appended to displayed results.
        /// </summary>
        private string resultUnit = "";

        /// <summary>
        /// Entry point: the menu is opened before Init runs on Instance with the caller's scores.
        /// </summary>
        public static void Show(bool _isEndgame, List<ChallengeScore> challengeResults)
        {
            Open();
            Instance.Init(_isEndgame, challengeResults);
        }

        private void Init(bool _isEndgame, List<ChallengeScore> challengeResults)
        {
            isEndgame = _isEndgame;

            challengeData = ServiceLocator.Get<ChallengeData>();
            userRecordMgr = ServiceLocator.Get<UserRecordMgr>();

            // Exactly one player selects the single layout; any other count, zero included,
            // selects the multi layout.
            bool isSingle = challengeData.playerCount == 1;

            goSingleLeaderboard.SetActive(isSingle);
            goMultiLeaderboard.SetActive(!isSingle);

            string title = LeanLocalization.GetTranslationText("LEADERBOARD");

            switch (challengeData.challengeType)
            {
                case SESSION_TYPE.LONGEST_DRIVE:
                    resultType = "DISTANCE";
                    resultUnit = LeanLocalization.GetTranslationText("YD");
                    break;
                // Closest-to-pin also puts the target range under the title, e.g. rangeToPin 150
                // gives the title, a line break, then "150" followed by the localized yard unit.
                case SESSION_TYPE.CLOSEST_TO_PIN:
                    resultType = "DISTANCE";
                    resultUnit = LeanLocalization.GetTranslationText("YD");
                    title += "\n";
                    title += challengeData.rangeToPin;
                    title += resultUnit;
                    break;
                case SESSION_TYPE.TARGET_MODE:
                    resultType = "PTS";
                    resultUnit = LeanLocalization.GetTranslationText("PTS");
                    break;
            }

            if (isSingle)
            {
                txtWinnerTitle.text = title;

                InitSinglePlayerBoard(challengeResults);
                InitAllTimeScore();
            }
            else
            {
                txtMultiWinnerTitle.text = title;
                InitMultiPlayerResults(challengeResults);
            }
        }

        /// <summary>
        /// Returns the index of the best entry: the smallest result for closest-to-pin and the
        /// largest for target mode and longest drive. With closest-to-pin results [12.5, 8.0, 9.1],
        /// index moves to 1 and stays there. A tie keeps the earlier index, and an empty list or
        /// another challenge type returns 0.
        /// </summary>
        private int FindMaxResult(List<ChallengeScore> challengeResults)
        {
            int index = 0;

            SESSION_TYPE type = challengeData.challengeType;

            for (int i = 0; i < challengeResults.Count; ++i)
            {
                switch (type)
                {
                    case SESSION_TYPE.CLOSEST_TO_PIN:
                        if (challengeResults[i].result < challengeResults[index].result)
                        {
                            index = i;
                        }
                        break;
                    case SESSION_TYPE.TARGET_MODE:
                    case SESSION_TYPE.LONGEST_DRIVE:
                        if (challengeResults[i].result > challengeResults[index].result)
                        {
                            index = i;
                        }
                        break;
                }
            }

            return index;
        }

        /// <summary>
        /// Lays out one slot per shot in the round, highlights one slot, then centres the row by
        /// splitting the leftover width into equal left and right padding.
        /// </summary>
        private void InitSinglePlayerBoard(List<ChallengeScore> challengeResults)
        {
            int maxIndex = FindMaxResult(challengeResults);

            // Target mode highlights the total slot added below rather than a single shot.
            if (challengeData.challengeType == SESSION_TYPE.TARGET_MODE)
            {
                maxIndex = challengeData.shotsPerRound;
            }

            float totalResult = 0;
            float totalWidth = 0;

            // The slot count follows shotsPerRound, not the number of results, so shots not yet
            // taken get a slot with an empty value.
            int maxBalls = challengeData.shotsPerRound;
            for (int i = 0; i < maxBalls; ++i)
            {
                Transform scoreSlot = Instantiate(pfTopScoreSlot, goBestGameScores.transform).transform;

                totalWidth += (scoreSlot as RectTransform).rect.width;

                if (i < challengeResults.Count)
                {
                    // A negative result is shown as "OB" with no unit. The raw value, negative or
                    // not, is still added to totalResult.
                    scoreSlot.GetComponent<ChallengeScoreSlot>().Init(LeanLocalization.GetTranslation("SHOT").Data + string.Format(" {0}", i + 1),
                        challengeResults[i].result >= 0 ? string.Format("{0:0.0}", challengeResults[i].result) : "OB",
                        challengeResults[i].result >= 0 ? resultUnit : "");
                    totalResult += challengeResults[i].result;
                }
                else
                {
                    scoreSlot.GetComponent<ChallengeScoreSlot>().Init(LeanLocalization.GetTranslation("SHOT").Data + string.Format(" {0}", i + 1), "", resultUnit);
                }
            }

            if (challengeData.challengeType == SESSION_TYPE.TARGET_MODE)
            {
                // add total
                Transform scoreSlot = Instantiate(pfTopScoreSlot, goBestGameScores.transform).transform;

                totalWidth += (scoreSlot as RectTransform).rect.width;

                scoreSlot.GetComponent<ChallengeScoreSlot>().Init((string)LeanLocalization.GetTranslation("TOTAL").Data,
                    string.Format("{0}", Mathf.RoundToInt(totalResult)),
                    resultUnit);
            }

            // For target mode maxIndex equals shotsPerRound, which after the loop above is the
            // index of the appended total slot, so the total is highlighted instead of a shot.
            goBestGameScores.transform.GetChild(maxIndex).GetComponent<Image>().color = colorMaxHighlight;

            // Example: a 1000-wide container holding five 150-wide slots leaves 250, so each side
            // gets 125 padding.
            float padding = ((goBestGameScores.transform as RectTransform).rect.width - totalWidth);
            goBestGameScores.GetComponent<HorizontalLayoutGroup>().padding.left = Mathf.RoundToInt(padding / 2);
            goBestGameScores.GetComponent<HorizontalLayoutGroup>().padding.right = Mathf.RoundToInt(padding / 2);
        }

        /// <summary>
        /// Fills six all-time rows from the stored scores for this challenge type. They are sorted
        /// ascending for closest-to-pin and descending otherwise, so the best result comes first.
        /// The same literal 6 fills the "{sc}" placeholder of the heading.
        /// </summary>
        private void InitAllTimeScore()
        {
            txtTopScore.text = ((string)LeanLocalization.GetTranslation("TOP_SCORE").Data).Replace("{sc}", "6");
            txtPointType.GetComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = resultType;

            List<ChallengeScore> sortedChallengeScores = new List<ChallengeScore>();

            if (challengeData.challengeType == SESSION_TYPE.CLOSEST_TO_PIN)
            {
                sortedChallengeScores = userRecordMgr.GetChallengeScores(challengeData.challengeType).OrderBy(o => o.result).ToList();
            }
            else
            {
                sortedChallengeScores = userRecordMgr.GetChallengeScores(challengeData.challengeType).OrderByDescending(o => o.result).ToList();
            }

            for (int i = 0; i < 6; ++i)
            {
                GameObject resultRow = Instantiate(pfResultRow, tfAlltimeScoreList);

                if (i < sortedChallengeScores.Count)
                {
                    // Negative stored results are raised to zero on the ChallengeScore object that
                    // the record manager returned before the row is written.
                    sortedChallengeScores[i].result = sortedChallengeScores[i].result > 0 ? sortedChallengeScores[i].result : 0;

                    // Rows show rank, date as yyyy-MM-dd, and result with one decimal and the
                    // unit; ranks past the stored count get empty text.
                    resultRow.GetComponent<ChallengeScoreSlot>().Init(string.Format("{0}", i + 1),
                        sortedChallengeScores[i].dateTime.ToString("yyyy-MM-dd"),
                        sortedChallengeScores[i].result >= 0 ? string.Format("{0:0.0} {1}", sortedChallengeScores[i].result, resultUnit) : "OB");
                }
                else
                {
                    resultRow.GetComponent<ChallengeScoreSlot>().Init(string.Format("{0}", i + 1), "", "");
                }
            }
        }

        /// <summary>
        /// Filter out duplicate entries, just keep each player's best score
        /// </summary>
        private List<ChallengeScore> EachPlayerBest(List<ChallengeScore> challengeResults)
        {
            List<int> playerIndex = new List<int>();
            List<ChallengeScore> filteredResult = new List<ChallengeScore>();

            foreach (ChallengeScore score in challengeResults)
            {
                if (!playerIndex.Contains(score.player.playerId))
                {
                    filteredResult.Add(score);
                    playerIndex.Add(score.player.playerId);
                }
            }

            return filteredResult;
        }

        /// <summary>
        /// Compares only the first two entries, so it needs at least two filtered scores. Results
        /// within float.Epsilon of each other count as a draw.
        /// </summary>
        private bool IsDraw(List<ChallengeScore> eachPlayerBest)
        {
            if (Mathf.Abs(eachPlayerBest[0].result - eachPlayerBest[1].result) < float.Epsilon)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// At game end, the winner line is set to the draw text or names the player of the first
        /// entry in challengeResults. The rows then list up to six entries in the order given.
        /// </summary>
        private void InitMultiPlayerResults(List<ChallengeScore> challengeResults)
        {
            if (isEndgame)
            {
                if (IsDraw(EachPlayerBest(challengeResults)))
                {
                    txtWinner.text = LeanLocalization.GetTranslation("DRAW").Data as string;
                }
                else
                {
                    txtWinner.text = (LeanLocalization.GetTranslation("PLAYER_WIN").Data as string).Replace("{p}", challengeResults[0].player.name);
                }
            }

            txtMultiPointType.GetComponent<LeanLocalizedText>().TranslationName = resultType;

            for (int i = 0; i < 6; ++i)
            {
                GameObject resultRow = Instantiate(pfResultRow, tfMultiScoreList);

                if (i < challengeResults.Count)
                {
                    resultRow.GetComponent<ChallengeScoreSlot>().Init(string.Format("{0}", i + 1),
                        challengeResults[i].player.name,
                        challengeResults[i].result >= 0 ? string.Format("{0:0.0} {1}", challengeResults[i].result, resultUnit) : "OB");
                }
                else
                {
                    resultRow.GetComponent<ChallengeScoreSlot>().Init(string.Format("{0}", i + 1), "", "");
                }
            }
        }

        /// <summary>
        /// At game end, the exit prompt menu is shown instead of simply going back.
        /// </summary>
        public void ExitPressed()
        {
            if (isEndgame)
            {
                ChallengeExitPromtMenu.Show();
            }
            else
            {
                OnBackPressed();
            }
        }
    }
}
