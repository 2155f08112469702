/*
 * Drives the practice scene on the simulated player without a server. Shot presses the test
 * button, follows the ball from flying back to waiting, and pauses so the board settles; values
 * are then read from the screen dump and from the stored sessions of the record manager. The tests
 * cover the board and its averages, replay, deleting, the highlight counter, speed units, club
 * selection and renaming, the numeric view, the session table, settings that persist across a
 * restart, and the distance bands that scale carry by percent. The last test works on
 * ClubResultList directly, using rows built by Row, which ExportTests also uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Logic;
using Core.Logic.Managers;
using Core.Logic.Practice;
using Core.UI;
using Host;
using Sensor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests
{
    [Collection("Player")]
    public class PracticeTests
    {
        /// <summary>
        /// This is looked up on each access, so after a Restart it returns the new scene's logic
        /// rather than the old one.
        /// </summary>
        static PracticeLogic Logic => ServiceLocator.Get<PracticeLogic>();
        static SettingInfo Settings => ServiceLocator.Get<SettingMgr>().settingInfo;

        /// <summary>A recorded shot from the test button, flown until the ball stops and the board has counted up.</summary>
        static void Shot()
        {
            // RunUntil gives up after 5 seconds waiting for FLY and after 40 seconds waiting for
            // WAIT, and either timeout fails the test through Assert.True.
            Game.Do("PracticeMenu.OnTestBtnPressed");
            BallBehavior ball = Logic.GetBallBehavior();
            Assert.True(Player.RunUntil(() => ball.ballFlyState == BallBehavior.BALL_FLY_STATE.FLY, 5f));
            Assert.True(Player.RunUntil(() => ball.ballFlyState == BallBehavior.BALL_FLY_STATE.WAIT, 40f));
            Game.Frames(1.1f);
        }

        /// <summary>
        /// Parses the text after "element/value: " with the invariant culture, so a dot decimal
        /// parses on any machine. A missing line gives null from Line, which makes the parse throw.
        /// </summary>
        static float Value(string element) => float.Parse(Game.Line(element + "/value"), CultureInfo.InvariantCulture);

        /// <summary>
        /// Unlike Game.Line, this returns every matching line in screen order instead of only the
        /// first.
        /// </summary>
        static string[] Lines(string pathEnd) =>
            Game.Screen().Split('\n').Where(l => l.Contains(pathEnd + ": ")).Select(l => l.Split(": ")[1].Trim()).ToArray();

        /// <summary>
        /// The text is escaped so that brackets and parentheses count as literal characters, and
        /// all occurrences in the whole dump are counted.
        /// </summary>
        static int Count(string text) => Regex.Matches(Game.Screen(), Regex.Escape(text)).Count;

        /// <summary>
        /// Counts what was saved through the record manager rather than the live session, so it
        /// shows whether deletes and new shots reached storage.
        /// </summary>
        static int StoredShots() => ServiceLocator.Get<UserRecordMgr>()
            .GetAllSesstion(new List<SESSION_TYPE> { SESSION_TYPE.PRACTICE }, 10, 0).Values.Sum(s => s.ShotCount());

        /// <summary>
        /// Settings are opened through the side menu, which has to be shown first.
        /// </summary>
        static void OpenSettings()
        {
            Game.Do("PracticeMenu.ShowSideMenu");
            Game.Do("SideMenu.OnSettingPressed");
            Game.Frames(0.1f);
        }

        [Fact]
        public void RecordedShotsFillTheBoardWithSessionAveragesAndAreStored()
        {
            Game.Start("PRACTICE", noServer: true);
            Shot();
            float carry1 = Value("heroCarry"), total1 = Value("results_board/total");
            Assert.InRange(carry1, 100f, 320f);
            Assert.True(total1 > carry1);
            // The counter shows the highlighted shot number followed by the shot count, so one
            // shot reads 1 and 1.
            Assert.Equal("1   1", Game.Line("txtHighlightShot"));

            // A second press while the ball flies is not a shot.
            Game.Do("PracticeMenu.OnTestBtnPressed");
            Assert.True(Player.RunUntil(() => Logic.GetBallBehavior().ballFlyState == BallBehavior.BALL_FLY_STATE.FLY, 5f));
            // This press lands while the ball is between FLY and WAIT. It must be ignored, so the
            // counter afterwards reads 2 and 2 rather than 3.
            Game.Do("PracticeMenu.OnTestBtnPressed");
            Assert.True(Player.RunUntil(() => Logic.GetBallBehavior().ballFlyState == BallBehavior.BALL_FLY_STATE.WAIT, 40f));
            Game.Frames(1.1f);
            float total2 = Value("results_board/total");

            Assert.Equal("2   2", Game.Line("txtHighlightShot"));
            // The average total must be within a yard of the mean of both totals; for example,
            // totals of 240 and 250 give 245.
            Assert.InRange(Value("avgTotal"), (total1 + total2) / 2 - 1, (total1 + total2) / 2 + 1);
            foreach (string element in new[] { "ballSpeed", "clubSpeed", "launchAngle", "backSpin", "spinAxis" })
            {
                Assert.NotEqual(0f, Value(element));
            }
            // Speed starts in m/s before the unit is toggled.
            Assert.Equal("m/s", Game.Line("ballSpeed/unit"));
            // Each shot leaves one trail line.
            Assert.Equal(2, Count("trails/uiTrailTemplate(Clone): [line"));
            Assert.Equal(2, StoredShots());

            // Closing the program ends the session: its stop time is stored.
            Application.Quit();
            // Restarting in PREGAME keeps the data folder, and the single stored session must have
            // a stop time later than its start time.
            Game.Restart("PREGAME", noServer: true);
            ClubResultList session = ServiceLocator.Get<UserRecordMgr>().GetAllSesstion(new List<SESSION_TYPE> { SESSION_TYPE.PRACTICE }, 10, 0).Values.Single();
            Assert.True(session.stopTime > session.startTime);
        }

        [Fact]
        public void ReplayDeleteHighlightAndSpeedUnit()
        {
            Game.Start("PRACTICE", noServer: true);
            Game.Do("PracticeMenu.OnReplayPressed");
            // Replay with no shots recorded leaves the ball waiting.
            Assert.Equal(BallBehavior.BALL_FLY_STATE.WAIT, Logic.GetBallBehavior().ballFlyState);
            Shot();
            Shot();

            // From the latest shot, 2 of 2, a step of +1 wraps to 1, and -1 from 1 wraps back to
            // 2.
            Game.Do("PracticeMenu.IncrementHighlight", "1");
            Assert.Equal("1   2", Game.Line("txtHighlightShot"));
            Game.Do("PracticeMenu.IncrementHighlight", "-1");
            Assert.Equal("2   2", Game.Line("txtHighlightShot"));
            float carry = Value("heroCarry");

            float mps = Value("ballSpeed");
            Game.Do("PracticeMenu.OnSpeedUnitTogglingPressed");
            Game.Frames(1.1f);
            Assert.Equal("mph", Game.Line("ballSpeed/unit"));
            // The mph value is the m/s value times 2.23694, rounded; for example, 60 m/s shows
            // 134.
            Assert.Equal(Mathf.RoundToInt(mps * 2.23694f), Value("ballSpeed"), 0);

            Game.Do("PracticeMenu.OnReplayPressed");
            // With shots present, replay sets the ball flying at once, before any frame runs.
            Assert.Equal(BallBehavior.BALL_FLY_STATE.FLY, Logic.GetBallBehavior().ballFlyState);
            Assert.True(Player.RunUntil(() => Logic.GetBallBehavior().ballFlyState == BallBehavior.BALL_FLY_STATE.WAIT, 40f));
            Game.Frames(1.1f);
            // The replayed highlighted shot must carry the same distance within a yard.
            Assert.InRange(Value("heroCarry"), carry - 1, carry + 1);
            // A replay adds no trail and stores no new shot.
            Assert.Equal(2, Count("trails/uiTrailTemplate(Clone): [line"));
            Assert.Equal(2, StoredShots());

            Game.Do("PracticeMenu.OnDeletePressed");
            // Delete removes the latest shot from the counter, the trails and storage.
            Assert.Equal("1   1", Game.Line("txtHighlightShot"));
            Assert.Equal(1, Count("trails/uiTrailTemplate(Clone): [line"));
            Assert.Equal(1, StoredShots());
            // Only the latest shot can be deleted; it is gone now.
            Game.Do("PracticeMenu.OnDeletePressed");
            // The second press changes neither the live count nor the stored count.
            Assert.Equal(1, Logic.clubResultList.ShotCount());
            Assert.Equal(1, StoredShots());
        }

        [Fact]
        public void ClubsArePickedRenamedAndFileLaterShots()
        {
            Game.Start("PRACTICE", noServer: true);
            Game.Do("PracticeMenu.OnClubSelectionPressed");
            Game.Frames(0.1f);
            Game.Do("PracticeClubSelectMenu.IRON7");
            // The selected club's button shows a gray image.
            Assert.Equal("[button] [image " + Color.gray + "]", Game.Line("clubs/IRON7"));
            // The selected club pressed again is renamed.
            Game.Do("PracticeClubSelectMenu.IRON7");
            Game.Do("PracticeClubRenameMenu.OnConfirm", "inputField=My Iron");
            Game.Frames(0.1f);
            // Confirm applies the value typed into inputField as the club's new name.
            Assert.Equal("My Iron", Game.Line("IRON7/name"));
            Game.Do("PracticeClubSelectMenu.IRON7");
            Game.Do("PracticeClubRenameMenu.OnCancel", "inputField=Other");
            Game.Frames(0.1f);
            // Cancel discards the typed text and keeps the earlier name.
            Assert.Equal("My Iron", Game.Line("IRON7/name"));
            Game.Do("PracticeClubSelectMenu.THICK");
            // THICK in this menu writes the trajectory thickness straight into the settings.
            Assert.Equal(TRAJECTORY_THICKNESS.THICK, Settings.trajectoryThickness);
            Game.Do("PracticeClubSelectMenu.Hide");
            Game.Frames(0.1f);
            // After the menu hides, the main club button shows the custom name.
            Assert.Equal("My Iron", Game.Line("btnClubSelection/txtClubName"));

            Shot();
            // The shot is filed under the club that was selected at the time it was taken.
            Assert.Equal(CLUB_TYPE.IRON7, Logic.GetShotsList().Single().club_type);

            Game.Do("PracticeMenu.OnClubSelectionPressed");
            Game.Frames(0.1f);
            Game.Do("PracticeClubSelectMenu.IRON7");
            Game.Do("PracticeClubRenameMenu.OnReset");
            Game.Frames(0.1f);
            // Reset brings back the default display name.
            Assert.Equal("Iron 7", Game.Line("IRON7/name"));
        }

        [Fact]
        public void NumericViewFollowsTheShotAndDeletesIt()
        {
            Game.Start("PRACTICE", noServer: true);
            Game.Do("PracticeMenu.ShowSideMenu");
            Game.Do("SideMenu.OnNumericPressed");
            Game.Frames(0.6f);
            Assert.Equal("Undefined", Game.Line("values/TargetClub"));
            // Before any shot there is no delete button, so Line returns null.
            Assert.Null(Game.Line("btnDeleteLastShot"));

            // In this view the logo press starts a shot.
            Game.Do("NumericMenu.OnDalvirelLogoPressed");
            Assert.True(Player.RunUntil(() => Logic.GetBallBehavior().ballFlyState == BallBehavior.BALL_FLY_STATE.FLY, 5f));
            Game.Frames(2f);
            // Two seconds into the flight the carry already shows a positive value and a line is
            // drawn.
            float flying = Value("values/Carry");
            Assert.True(flying > 0);
            Assert.StartsWith("[line", Game.Line("uILineRenderer"));
            Assert.True(Player.RunUntil(() => Logic.GetBallBehavior().ballFlyState == BallBehavior.BALL_FLY_STATE.WAIT, 40f));
            Game.Frames(1.1f);

            float carry = Value("values/Carry");
            // The final carry is larger than the mid-flight value, so the value grows during the
            // flight.
            Assert.True(carry > flying);
            Assert.Equal("Driver 1", Game.Line("values/TargetClub"));
            // Bars 350 high stand for 350 yards.
            var menu = Menu<NumericMenu>.Instance;
            // The bar height must equal the carry in yards, to whole units, and the total bar must
            // equal the previous result's total yards.
            Assert.Equal(carry, Kit.Get<Image>(menu, "graphCarry").rectTransform.sizeDelta.y, 0);
            Assert.Equal(Logic.GetPreviousResultData().additionalParams.totalDistance.TotalYards, Kit.Get<Image>(menu, "graphTotal").rectTransform.sizeDelta.y, 0);

            Game.Do("NumericMenu.OnDeleteLastShotPressed");
            Game.Frames(1.1f);
            // Deleting the only shot zeroes the carry, removes the line and the button, and
            // empties storage.
            Assert.Equal(0f, Value("values/Carry"));
            Assert.Null(Game.Line("uILineRenderer"));
            Assert.Null(Game.Line("btnDeleteLastShot"));
            Assert.Equal(0, StoredShots());
        }

        [Fact]
        public void NumericViewOpenedMidShotOrClosedEarlyRaisesNothingAndLeavesNoSensorHandler()
        {
            Game.Start("PRACTICE", noServer: true);
            // The shot's data arrives after the view has opened, its trigger before.
            Game.Do("PracticeMenu.OnTestBtnPressed");
            Game.Do("PracticeMenu.ShowSideMenu");
            Game.Do("SideMenu.OnNumericPressed");
            // The trigger came before the view opened; these three seconds let the shot's data
            // arrive while the view is open.
            Game.Frames(3f);
            Game.Do("NumericMenu.Hide");
            Game.Do("SideMenu.Hide");
            Game.Frames(1f);
            // Closed before its slide-in ends.
            Game.Do("PracticeMenu.ShowSideMenu");
            Game.Do("SideMenu.OnNumericPressed");
            Game.Frames(0.1f);
            Game.Do("NumericMenu.Hide");
            Game.Frames(1f);
            // The player records no exception in either sequence.
            Assert.Empty(Player.Exceptions);
            // onSensorEvent is a non-public instance field, so its delegate is read by reflection
            // from the live sensor.
            var handlers = (Delegate)typeof(ISensor).GetField("onSensorEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(ServiceLocator.Get<SensorMgr>().golfSensor);
            // A destroyed Unity object compares equal to null, so a handler whose target is
            // destroyed would be one left behind by a closed view.
            Assert.DoesNotContain(handlers.GetInvocationList(), h => h.Target is UnityEngine.Object o && o == null);
        }

        [Fact]
        public void SessionTableGroupsByClubSelectsDeletesPlotsAndStartsANewSession()
        {
            Game.Start("PRACTICE", noServer: true);
            Shot();
            Shot();
            Game.Do("PracticeMenu.OnClubSelectionPressed");
            Game.Frames(0.1f);
            Game.Do("PracticeClubSelectMenu.IRON7");
            Game.Do("PracticeClubSelectMenu.Hide");
            Game.Frames(0.1f);
            Shot();

            Game.Do("HistoryTableMenu.Show");
            Game.Frames(0.5f);
            // The table has one block per club, in the order the clubs were used.
            Assert.Equal(new[] { "Driver 1", "Iron 7" }, Lines("clubBlock(Clone)/txtClubName"));
            Assert.Equal(3, Count("row(Clone)/txtID"));
            // The first two carries are the driver's, and its average row must lie within a yard
            // of their mean.
            float[] carries = Lines("clubBlock(Clone)/row(Clone)/carry/value").Select(float.Parse).ToArray();
            Assert.InRange(Value("avgRow(Clone)/carry"), (carries[0] + carries[1]) / 2 - 1, (carries[0] + carries[1]) / 2 + 1);

            Game.Do("HistoryTableMenu.row(Clone)#1");
            // The "#1" suffix addresses the first row, and selecting it gives the row an image.
            Assert.StartsWith("[image", Game.Line("row(Clone)"));
            Game.Do("HistoryTableMenu.OnNavigatePlottingButtonPressed");
            // The plot view draws one line, for the selected shot, and labels it 1.
            Assert.Equal(1, Count("topLine(Clone): [line"));
            Assert.Equal("1", Game.Line("shot(Clone)/id"));
            Game.Do("HistoryTableMenu.OnNavigateTableButtonPressed");

            // The iron's only row: its block goes.
            Game.Do("HistoryTableMenu.btnDelete#3");
            Game.Frames(0.1f);
            // Only the driver's block remains.
            Assert.Equal(1, Count("clubBlock(Clone)/txtClubName"));
            Game.Do("HistoryTableMenu.Hide");
            Game.Frames(0.5f);
            // The table delete reaches the live session, storage and the trails: two of each
            // remain.
            Assert.Equal(2, Logic.clubResultList.ShotCount());
            Assert.Equal(2, StoredShots());
            Assert.Equal(2, Count("trails/uiTrailTemplate(Clone): [line"));

            Game.Do("HistoryTableMenu.Show");
            Game.Do("HistoryTableMenu.OnNewSessionPressed");
            // A new session clears the blocks, resets the counter to 0 and 0, and removes every
            // trail.
            Assert.Equal(0, Count("clubBlock(Clone)"));
            Assert.Equal("0   0", Game.Line("txtHighlightShot"));
            Assert.Equal(0, Count("trails/uiTrailTemplate(Clone)"));
        }

        [Fact]
        public void SettingsTakeEffectAreSavedOnHideAndChangeLaterShots()
        {
            Game.Start("PRACTICE", noServer: true);
            Shot();
            // The run is the board total minus the hero carry.
            float carry1 = Value("heroCarry"), run1 = Value("results_board/total") - carry1;
            // This is the band percent for this carry under the starting practice configuration,
            // read before any setting changes.
            int percent = Logic.GetDistancePercent(FlightInterpolator.flightmodel.GetCarry());

            OpenSettings();
            Game.Do("SettingMenu.swShowCenterLine");
            // Switching the center line off removes it from the screen at once.
            Assert.DoesNotContain("\nCenterLine:", Game.Screen());
            Game.Do("SettingMenu.DEGREE45");
            // The camera animator switches to the 45 degree view right away.
            Assert.Equal("[animator Degree45]", Game.Line("MainCamera"));
            // The slider stops at its top.
            Game.Do("SettingMenu.OnCourseConditionArrowButton", "100");
            // A step of 100 up from the default 100 % would give 200 %, but the display stays at
            // 150 %.
            Assert.Equal("150%", Game.Line("txtCourseCondition"));
            Game.Do("SettingMenu.NORMAL");
            // The settings are saved on hide, so the restart below starts with them.
            Game.Do("SettingMenu.Hide");
            Game.Frames(0.5f);

            Game.Restart("PRACTICE", noServer: true);
            Assert.DoesNotContain("\nCenterLine:", Game.Screen());
            Assert.Equal("[animator Degree45]", Game.Line("MainCamera"));
            // The same recorded shot: the normal ball's bands are all 100 %, the roll is 1.5 times as strong.
            Shot();
            // If the practice band gave p percent, the normal ball's 100 % scales carry by 100 /
            // p; for example, p = 107 gives about 0.935, within 0.02.
            Assert.InRange(Value("heroCarry") / carry1, 100f / percent - 0.02f, 100f / percent + 0.02f);
            // A course condition of 150 % must give more run than the first shot had.
            Assert.True(Value("results_board/total") - Value("heroCarry") > run1);

            OpenSettings();
            Game.Do("SettingMenu.OnResetButtonPressed");
            // Reset restores 100 %, the PRACTICE configuration and the center line.
            Assert.Equal("100%", Game.Line("txtCourseCondition"));
            Assert.Equal("[toggle on]", Game.Line("tgDistanceConfiguration/PRACTICE"));
            Assert.Equal("[button] [switch on]", Game.Line("swShowCenterLine"));
        }

        [Fact]
        public void BandEditorSavesPercentsAndResetsToDefaults()
        {
            Game.Start("PRACTICE", noServer: true);
            OpenSettings();
            Game.Do("SettingMenu.OnDistanceConfigurationEditPressed", "0");
            // The practice configuration has 16 bands.
            Assert.Equal(16, Count("band(Clone): [slider"));
            // The tenth band covers 161 to 180 yards at 107 %.
            Assert.Equal("161 - 180 107%", string.Join(" ", Lines("band(Clone)/txtRange")[9], Lines("band(Clone)/txtValue")[9]));
            // The "#10" suffix is one-based, so the change is stored at index 9.
            Game.Do("DistanceConfigMenu.OnSaveBtnPressed", "band(Clone)#10=90");
            Assert.Equal(90, Settings.practiceDistanceConfig[9].percent);
            // 170 yards falls in that band, so the lookup returns the saved 90.
            Assert.Equal(90, Logic.GetDistancePercent(170));

            Game.Do("SettingMenu.OnDistanceConfigurationEditPressed", "0");
            Game.Do("DistanceConfigMenu.OnResetBtnPressed");
            // Reset brings the band back to 107.
            Assert.Equal(107, Logic.GetDistancePercent(170));
        }

        [Fact]
        public void BandLookupRoundsToWholeYardsAndFallsBackTo100()
        {
            Game.Start("PRACTICE", noServer: true);
            // Yards are rounded first: 160.4 becomes 160 and gives 105, while 160.6 becomes 161,
            // the start of the 161 to 180 band, and gives 107.
            Assert.Equal(105, Logic.GetDistancePercent(160.4));
            Assert.Equal(107, Logic.GetDistancePercent(160.6));
            // A distance of 5000 yards still gives 114, while 0.4, which rounds to 0, gives 100.
            Assert.Equal(114, Logic.GetDistancePercent(5000));
            Assert.Equal(100, Logic.GetDistancePercent(0.4));
        }

        /// <summary>
        /// Only carry, run and total vary, with run taken as total minus carry, so Row(200, 220)
        /// has a run of 20. The other eight values are fixed, which is why every exported row
        /// shares them.
        /// </summary>
        internal static ResultData Row(float carry, float total)
        {
            return ResultData.GetResultSetFromPracticeHistorySet(new float[] { 60, 45, 12, 3000, 100, 1, 2, 30, carry, total - carry, total }, Distance.UNIT.YARD, Speed.UNIT.MPS);
        }

        [Fact]
        public void SessionGroupsRunsOfAClubAndAveragesOverClubs()
        {
            // A bare ClubResultList needs no started game.
            var session = new ClubResultList();
            session.AddResult(CLUB_TYPE.DRIVER1, Row(200, 220));
            session.AddResult(CLUB_TYPE.DRIVER1, Row(220, 240));
            session.AddResult(CLUB_TYPE.IRON7, Row(150, 160));
            ResultData last = Row(240, 260);
            session.AddResult(CLUB_TYPE.DRIVER1, last);

            // A club used again after a different one opens a new group, so this makes three
            // groups, not two.
            Assert.Equal(new[] { CLUB_TYPE.DRIVER1, CLUB_TYPE.IRON7, CLUB_TYPE.DRIVER1 }, session.clubResults.Select(c => c.club_type));
            // Each club group counts once: (230 + 160 + 260) / 3.
            Assert.Equal(216.67, session.GetAVGTotal().TotalYards, 2);
            // The last result is numbered 3 although it was the fourth one added.
            Assert.Equal(3, session.GetResultNumber(last));

            session.RemoveResult(last);
            // Removing the newest result clears previousResultData, and its group goes with it
            // because it was that group's only member.
            Assert.Null(session.previousResultData);
            Assert.Equal(2, session.clubResults.Count);
            // With two groups left, the average is (230 + 160) / 2 = 195.
            Assert.Equal(195.0, session.GetAVGTotal().TotalYards, 2);
        }
    }
}
