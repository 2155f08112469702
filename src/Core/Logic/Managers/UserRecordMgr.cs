using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using UnityEngine;

namespace Core.Logic.Managers
{
    /// <summary>
    /// The record store: sessions, their club sets, shots and challenge scores in a SQLite file in
    /// the persistent data folder, in the tables of SQLModel.
    /// </summary>
    public class UserRecordMgr : MonoBehaviour
    {
        const string FILE_NAME = "record.db";

        SQLiteConnection db;

        /// <summary>
        /// The club results last handed out by GetClubResults, by club set id, each with the stored
        /// id of every shot it held; DeleteResultData compares against them.
        /// </summary>
        readonly Dictionary<int, KeyValuePair<ClubResult, Dictionary<ResultData, int>>> loadedClubs =
            new Dictionary<int, KeyValuePair<ClubResult, Dictionary<ResultData, int>>>();

        void Awake()
        {
            ServiceLocator.Add<UserRecordMgr>(this);
            db = new SQLiteConnection(Path.Combine(Application.persistentDataPath, FILE_NAME));
            db.CreateTable<SQLClubResultList>();
            db.CreateTable<SQLClubResult>();
            db.CreateTable<SQLResultData>();
            db.CreateTable<SQLChallengeScore>();
        }

        void OnDestroy()
        {
            ServiceLocator.Remove<UserRecordMgr>(this);
            db.Close();
        }

        public int AddSession(ClubResultList clubResultList)
        {
            var row = new SQLClubResultList(clubResultList);
            db.Insert(row);
            return row.id;
        }

        public void UpdateSession(int sessionId, ClubResultList clubResultList)
        {
            var row = new SQLClubResultList(clubResultList) { id = sessionId };
            db.Update(row);
        }

        public ClubResultList GetSession(int sessionId)
        {
            return db.Get<SQLClubResultList>(sessionId).GetClubResultList();
        }

        public int AddClub(int sessionId, ClubResult clubResult)
        {
            var row = new SQLClubResult(db.Get<SQLClubResultList>(sessionId), clubResult);
            db.Insert(row);
            return row.id;
        }

        /// <summary>
        /// Stores a shot under a club set; a challenge shot also stores its score, linked both ways.
        /// </summary>
        public int AddShot(int clubId, ResultData resultData, ChallengeScore challengeScore = null)
        {
            var clubRow = db.Get<SQLClubResult>(clubId);
            var row = new SQLResultData(clubRow, resultData);
            db.Insert(row);
            if (challengeScore != null)
            {
                var scoreRow = new SQLChallengeScore(row, challengeScore) { sessionId = clubRow.sessionID };
                db.Insert(scoreRow);
                row.challengeScoreId = scoreRow.id;
                db.Update(row);
            }
            return row.id;
        }

        public void DeleteShot(int shotId)
        {
            db.Delete<SQLResultData>(shotId);
            db.Execute("DELETE FROM SQLChallengeScore WHERE resultDataId = ?", shotId);
        }

        /// <summary>
        /// Removes from the store the shots of a club set handed out by GetClubResults that its
        /// club result no longer holds.
        /// </summary>
        public void DeleteResultData(int clubSetId)
        {
            KeyValuePair<ClubResult, Dictionary<ResultData, int>> loaded;
            if (!loadedClubs.TryGetValue(clubSetId, out loaded))
            {
                return;
            }
            foreach (var shot in loaded.Value.Where(x => !loaded.Key.resultSets.Contains(x.Key)).ToList())
            {
                DeleteShot(shot.Value);
                loaded.Value.Remove(shot.Key);
            }
        }

        /// <summary>
        /// Removes a club set with its shots.
        /// </summary>
        public void DeleteClub(int clubSetId)
        {
            foreach (var shot in db.Table<SQLResultData>().Where(x => x.clubSetId == clubSetId).ToList())
            {
                DeleteShot(shot.id);
            }
            db.Delete<SQLClubResult>(clubSetId);
            loadedClubs.Remove(clubSetId);
        }

        /// <summary>
        /// Removes a session with its club sets, shots and scores.
        /// </summary>
        public void DeleteClubResultList(int sessionId, SESSION_TYPE sessionType)
        {
            foreach (var club in db.Table<SQLClubResult>().Where(x => x.sessionID == sessionId).ToList())
            {
                DeleteClub(club.id);
            }
            db.Execute("DELETE FROM SQLChallengeScore WHERE sessionId = ?", sessionId);
            db.Delete<SQLClubResultList>(sessionId);
        }

        /// <summary>
        /// A session's club sets in the order they were added, each with its shots in order.
        /// </summary>
        public List<ClubResult> GetClubResults(int sessionId)
        {
            return LoadClubResults(sessionId, true);
        }

        /// <summary>
        /// Only the club results handed out by GetClubResults are kept for DeleteResultData, so a
        /// page of sessions read meanwhile does not take the place of those being edited.
        /// </summary>
        List<ClubResult> LoadClubResults(int sessionId, bool keep)
        {
            var result = new List<ClubResult>();
            foreach (var clubRow in db.Table<SQLClubResult>().Where(x => x.sessionID == sessionId).OrderBy(x => x.id).ToList())
            {
                ClubResult clubResult = clubRow.ToClubResult();
                var ids = new Dictionary<ResultData, int>();
                foreach (var shotRow in db.Table<SQLResultData>().Where(x => x.clubSetId == clubRow.id).OrderBy(x => x.id).ToList())
                {
                    ResultData resultData = shotRow.ToResultData(clubResult);
                    clubResult.AddResultData(resultData);
                    ids[resultData] = shotRow.id;
                }
                if (keep) loadedClubs[clubRow.id] = new KeyValuePair<ClubResult, Dictionary<ResultData, int>>(clubResult, ids);
                result.Add(clubResult);
            }
            return result;
        }

        public List<ChallengeScore> GetChallengeScores(SESSION_TYPE sessionType)
        {
            return db.Table<SQLChallengeScore>().Where(x => x.sessionType == sessionType).ToList()
                .Select(x => x.GetChallengeScore()).ToList();
        }

        /// <summary>
        /// One page of the sessions of the given types, newest first, by session id; each session
        /// comes with its club sets and shots.
        /// </summary>
        public Dictionary<int, ClubResultList> GetAllSesstion(List<SESSION_TYPE> sessionTypes, int rowCount, int page)
        {
            var result = new Dictionary<int, ClubResultList>();
            var rows = db.Table<SQLClubResultList>().Where(x => sessionTypes.Contains(x.sessionType))
                .OrderByDescending(x => x.startTime).Skip(rowCount * page).Take(rowCount).ToList();
            foreach (var row in rows)
            {
                ClubResultList clubResultList = row.GetClubResultList();
                List<ClubResult> clubResults = LoadClubResults(row.id, false);
                foreach (var clubResult in clubResults)
                {
                    clubResult.parent = clubResultList;
                }
                clubResultList.SetResultClubs(clubResults);
                result.Add(row.id, clubResultList);
            }
            return result;
        }

        public int CountAllSesstion(List<SESSION_TYPE> sessionTypes)
        {
            return db.Table<SQLClubResultList>().Where(x => sessionTypes.Contains(x.sessionType)).Count();
        }
    }
}
