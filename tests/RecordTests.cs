/*
 * Writes a session through UserRecordMgr and reads it back. It checks that club order, shot counts
 * and shot values survive the round trip. It then deletes one shot, stores a shot with empty point
 * lists, and finally deletes the session, checking the store after each step.
 */
using System;
using System.IO;
using System.Linq;
using Core.Logic;
using Core.Logic.Managers;
using Sensor;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Player")]
    public class RecordTests
    {
        /// <summary>
        /// Builds a shot from a recorded file with a fixed 5 m roll, so the total is carry plus 5
        /// m: a 150 m carry gives 155 m.
        /// </summary>
        static ResultData Shot(string file)
        {
            var data = JsonUtility.FromJson<TestData>(File.ReadAllText(file));
            FlightParams flight = data.flight.GetParams();
            return new ResultData
            {
                speedParams = data.speed.GetParams(),
                spinParams = data.spin.GetParams(),
                flightParams = flight,
                additionalParams = new AdditionalParams(Distance.FromMeters(5), flight.carry + Distance.FromMeters(5), Distance.FromMeters(0), Speed.FromMeterPerSecond(40)),
                linePoints = flight.pts.Select(p => p.point).ToList(),
            };
        }

        /// <summary>
        /// A session of two clubs comes back whole, clubs and shots in order; a shot taken out of
        /// a club handed out is deleted from the store with DeleteResultData, the others stay.
        /// </summary>
        [Fact]
        public void ASessionIsReadBackWholeAndOnlyTheShotsTakenOutAreDeleted()
        {
            Game.Start("PREGAME", noServer: true);
            var store = ServiceLocator.Get<UserRecordMgr>();
            // Directory.GetFiles gives no fixed order, so sorting makes files[0..2] the same files
            // on every run.
            string[] files = Directory.GetFiles(Application.streamingAssetsPath + "/testData/Skytrak", "*.dat").OrderBy(f => f).ToArray();
            int session = store.AddSession(new ClubResultList { startTime = DateTime.Now, sessionType = SESSION_TYPE.PRACTICE });
            int driver = store.AddClub(session, new ClubResult { club_type = CLUB_TYPE.DRIVER1 });
            int iron = store.AddClub(session, new ClubResult { club_type = CLUB_TYPE.IRON7 });
            ResultData first = Shot(files[0]);
            store.AddShot(driver, first);
            store.AddShot(driver, Shot(files[1]));
            store.AddShot(iron, Shot(files[2]));

            var clubs = store.GetClubResults(session);
            Assert.Equal(new[] { CLUB_TYPE.DRIVER1, CLUB_TYPE.IRON7 }, clubs.Select(c => c.club_type));
            // Clubs come back in the order they were added, holding 2 and 1 shots.
            Assert.Equal(new[] { 2, 1 }, clubs.Select(c => c.Count()));
            ResultData back = clubs[0].resultSets[0];
            // Speed and carry are compared to 4 decimal places, backspin exactly.
            Assert.Equal(first.speedParams.totalSpeed.TotalMeterPerSecond, back.speedParams.totalSpeed.TotalMeterPerSecond, 4);
            Assert.Equal(first.spinParams.backSpin, back.spinParams.backSpin);
            Assert.Equal(first.flightParams.carry.TotalMeters, back.flightParams.carry.TotalMeters, 4);
            Assert.Equal(first.flightParams.pts.Select(p => p.point), back.flightParams.pts.Select(p => p.point));
            Assert.Equal(first.linePoints, back.linePoints);

            // The shot is taken out of the club that was handed back, then DeleteResultData
            // removes it from the store. This leaves 1 shot in each club.
            clubs[0].RemoveResultData(back);
            store.DeleteResultData(driver);
            Assert.Equal(new[] { 1, 1 }, store.GetClubResults(session).Select(c => c.Count()));

            // A shot stored with no flight points and no line points is read back with none.
            ResultData empty = Shot(files[2]);
            empty.flightParams.pts.Clear();
            empty.linePoints.Clear();
            store.AddShot(iron, empty);
            // The new shot is the iron's second, at index 1.
            ResultData emptyBack = store.GetClubResults(session)[1].resultSets[1];
            Assert.Empty(emptyBack.flightParams.pts);
            Assert.Empty(emptyBack.linePoints);

            // Deleting the session leaves no clubs and no practice sessions.
            store.DeleteClubResultList(session, SESSION_TYPE.PRACTICE);
            Assert.Empty(store.GetClubResults(session));
            Assert.Equal(0, store.CountAllSesstion(new System.Collections.Generic.List<SESSION_TYPE> { SESSION_TYPE.PRACTICE }));
        }
    }
}
