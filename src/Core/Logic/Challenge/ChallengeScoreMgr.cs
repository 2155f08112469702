/*
 * Records each challenge shot as a ChallengeScore and ranks the results for display. The public
 * shotIdx counter, which this class only resets and decrements, is turned into a player index and
 * a per-player shot number according to the shot order in the ChallengeData service. AddShot
 * appends to the history, and DeletePreviousShotFromHistory undoes the last entry and steps
 * shotIdx back. GetChallengeResults returns the raw history for a single player; with more players
 * it returns a ranked copy, and target mode ranks per-player totals instead of single shots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core.Logic.Managers;

namespace Core.Logic.Challenge
{
    public class ChallengeScoreMgr
    {
        private ChallengeData challengeData;
        private List<ChallengeScore> challengeScores;
        public int shotIdx;
        
        // Use this for initialization
        public ChallengeScoreMgr() {

            // ChallengeData must already be registered with the ServiceLocator at construction;
            // its shot order, counts and challenge type are read again on every index or ranking
            // call.
            challengeData = ServiceLocator.Get<ChallengeData>();

            shotIdx = 0;
            challengeScores = new List<ChallengeScore>();
        }

        public void ClearResult() {
            challengeScores.Clear();
        }

        public List<ChallengeScore> GetPlayerResults(PlayerGameInfo player) {
            // The object casts force reference comparison, so only the same PlayerGameInfo
            // instance matches, not one that merely shares a playerId; ToList returns a fresh
            // list.
            return challengeScores.Where(score => (object)score.player == (object)player).ToList<ChallengeScore>();
        }

        public PlayerGameInfo CurrentPlayer() {
            return challengeData.playerGameInfos[CurrentPlayerIdx()];
        }

        public int CurrentPlayerIdx() {
            switch (challengeData.shotOrder) {
                case ChallengeData.SHOT_ORDER.CONSECUTIVE:
                    // CONSECUTIVE: each player takes all shotsPerRound shots before the next
                    // player starts. With shotsPerRound 3 and shotIdx 7: (7 - 1) / 3 = 2, the
                    // third player.
                    return (shotIdx - shotIdx % challengeData.shotsPerRound) / challengeData.shotsPerRound;
                case ChallengeData.SHOT_ORDER.ALTERNATIVE:
                    // ALTERNATIVE: players take turns shot by shot. With playerCount 2 and shotIdx
                    // 7: 7 % 2 = 1, the second player.
                    return shotIdx % challengeData.playerCount;
            }
            // Any other shot order yields -1, which CurrentPlayer passes directly into the list
            // index.
            return -1;
        }

        /// <summary>
        /// Gives the current player's own shot number. CONSECUTIVE with shotsPerRound 3 and shotIdx
        /// 7 gives 1; ALTERNATIVE with playerCount 2 and shotIdx 7 gives (7 - 1) / 2 = 3.
        /// </summary>
        public int CurrentShotIdx() {
            switch (challengeData.shotOrder) {
                case ChallengeData.SHOT_ORDER.CONSECUTIVE:
                    return shotIdx % challengeData.shotsPerRound;
                case ChallengeData.SHOT_ORDER.ALTERNATIVE:
                    return (shotIdx - shotIdx % challengeData.playerCount) / challengeData.playerCount;
            }
            return -1;
        }

        public void AddShot(SESSION_TYPE type, float result, Vector3 ballPos, PlayerGameInfo player) {
            challengeScores.Add(new ChallengeScore()
            {
                sessionType = type,
                result = result,
                ballPos = ballPos,
                player = player
            });
        }

        /// <summary>
        /// shotIdx and the history must move together. On an empty history RemoveAt(-1) throws,
        /// after shotIdx has already been decremented.
        /// </summary>
        public void DeletePreviousShotFromHistory() {
            shotIdx -= 1;
            challengeScores.RemoveAt(challengeScores.Count - 1);
        }

        public ChallengeScore GetCurrentScore() {
            // Returns the most recently added shot and throws when nothing has been recorded yet.
            return challengeScores[challengeScores.Count - 1];
        }

        public List<ChallengeScore> GetChallengeResults() {
            if (challengeData.playerCount > 1) {
                return GetSortedChallengeResults();
            }
            // With a single player the live history list is returned, so any change the caller
            // makes alters the stored results.
            return challengeScores;
        }

        public List<ChallengeScore> GetSortedChallengeResults() {
            // Sorting works on a copy so the recorded shot order is kept.
            List<ChallengeScore> sortedChallengeScores = new List<ChallengeScore>(challengeScores);
            switch (challengeData.challengeType)
            {
                // Closest to pin ranks the smallest result first, and longest drive ranks the
                // largest first.
                case SESSION_TYPE.CLOSEST_TO_PIN:
                    sortedChallengeScores.Sort((r1, r2) =>
                    {
                        if (r1.result < r2.result) return -1;
                        if (r1.result > r2.result) return 1;
                        return 0;
                    });
                    break;
                case SESSION_TYPE.LONGEST_DRIVE:
                    sortedChallengeScores.Sort((r1, r2) =>
                    {
                        if (r1.result > r2.result) return -1;
                        if (r1.result < r2.result) return 1;
                        return 0;
                    });
                    break;
                case SESSION_TYPE.TARGET_MODE:
                    // Target mode returns one summed entry per player, highest total first,
                    // instead of the copied shot list.
                    List<ChallengeScore> totalScoreEachPlayer = GetTotalScoreEachPlayer();
                    totalScoreEachPlayer.Sort((r1, r2) =>
                    {
                        if (r1.result > r2.result) return -1;
                        if (r1.result < r2.result) return 1;
                        return 0;
                    });
                    return totalScoreEachPlayer;
            }
            // Other challenge types return the copy in recorded order, unsorted.
            return sortedChallengeScores;
        }

        /// <summary>
        /// Groups by playerId. A player's first shot seeds a new ChallengeScore built from it, so
        /// the non-result fields come from that shot; later shots only add to result. Shots of 3
        /// and 5 for one player give a single entry with result 8. Dictionary value order is not
        /// guaranteed, so callers sort it.
        /// </summary>
        public List<ChallengeScore> GetTotalScoreEachPlayer() {
            Dictionary<int, ChallengeScore> challengeScoresByPlayers = new Dictionary<int, ChallengeScore>();
            foreach (ChallengeScore challengeScore in challengeScores)
            {
                if (challengeScoresByPlayers.ContainsKey(challengeScore.player.playerId))
                {
                    challengeScoresByPlayers[challengeScore.player.playerId].result += challengeScore.result;
                }
                else
                {
                    challengeScoresByPlayers.Add(challengeScore.player.playerId, new ChallengeScore(challengeScore));
                }
            }
            return challengeScoresByPlayers.Values.ToList<ChallengeScore>();
        }
    }
}
