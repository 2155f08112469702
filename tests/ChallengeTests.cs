/*
 * xUnit tests that drive the challenge scenes through the harness (Game, Player, Kit) and check
 * what the screen shows against figures worked out here from where the ball came to rest.
 * ServiceLocator holds the shared ChallengeData: the wizard test removes any left there and lets
 * the menus build it, and the others register a fresh one with NewData before the scene or a
 * ChallengeScoreMgr is made. Shot is the common step: it waits for the menu, checks whose turn it
 * is, fires, and waits out the flight. The last two tests use ChallengeScoreMgr directly, without
 * a scene, for turn order and ranking. The "Player" collection keeps xUnit from running these
 * tests in parallel with others in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Logic;
using Core.Logic.Challenge;
using Core.Logic.Input;
using Core.Logic.Managers;
using Core.UI;
using Host;
using Sensor;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The challenges on the player: the setup wizard of the PREGAME scene and a short game of each
    /// mode in the CHALLENGE scene; then the scoring rules under them.
    /// </summary>
    [Collection("Player")]
    public class ChallengeTests
    {
        /// <summary>
        /// Both are looked up on each use, so they follow whatever the locator holds at that
        /// moment, such as the data that NewData registered or that the wizard built.
        /// </summary>
        static ChallengeLogicBase Logic => ServiceLocator.Get<ChallengeLogicBase>();
        static ChallengeData Data => ServiceLocator.Get<ChallengeData>();
        /// <summary>
        /// The tests measure positions in metres and convert here; for example, 7.3 m gives about 8
        /// yd.
        /// </summary>
        static float Yards(float meters) => meters * (float)Distance.METER_2_YARD;

        /// <summary>
        /// Lines takes every screen line containing the path end followed by ": " and keeps the
        /// text after the separator, in screen order, so each cloned row gives one entry; a line
        /// ending "resultRow(Clone)/unit: 12.0 yd" gives "12.0 yd".
        /// </summary>
        static string[] Lines(string pathEnd) =>
            Game.Screen().Split('\n').Where(l => l.Contains(pathEnd + ": ")).Select(l => l.Split(": ")[1].Trim()).ToArray();

        static ChallengeData NewData(SESSION_TYPE type, int players, int shots, ChallengeData.SHOT_ORDER order)
        {
            // Players get ids from 0 and the names P1, P2 and so on, which Shot later matches
            // against the turn label.
            var data = new ChallengeData { challengeType = type, playerCount = players, shotsPerRound = shots, shotOrder = order };
            for (int i = 0; i < players; i++) data.playerGameInfos.Add(new PlayerGameInfo { playerId = i, name = "P" + (i + 1) });
            ServiceLocator.Add(data);
            return data;
        }

        /// <summary>
        /// A recorded shot once the board has settled (a press during the turn notice is dropped)
        /// on the player's turn, flown until the ball stops: where it stopped.
        /// </summary>
        static Vector3 Shot(string player, Action press = null)
        {
            Assert.True(Player.RunUntil(() => Menu<ChallengeMenu>.Instance.IsMenuFinishAnimation(), 10f));
            Assert.Equal(player, Game.Line("goInfo/txtPlayer"));
            (press ?? (() => Game.Do("ChallengeMenu.OnTestBtnPressed")))();
            BallBehavior ball = Logic.GetBallBehavior();
            // Waiting for FLY first matters: the ball already sits in WAIT before the press, so
            // waiting for WAIT alone would return at once.
            Assert.True(Player.RunUntil(() => ball.ballFlyState == BallBehavior.BALL_FLY_STATE.FLY, 5f));
            Assert.True(Player.RunUntil(() => ball.ballFlyState == BallBehavior.BALL_FLY_STATE.WAIT, 40f));
            // The recorded shots (wedge to driver) come to rest on the range.
            Vector3 rest = Logic.GetCurrentResultData().ball.transform.position;
            Assert.InRange(rest.z, 100f, 260f);
            return rest;
        }

        [Fact]
        public void TheWizardSetsUpATwoPlayerTargetGameScoredByRingsAndTotalledPerPlayer()
        {
            // Clears data left by an earlier test so that Data afterwards returns what the wizard
            // builds.
            if (Data != null) ServiceLocator.Remove(Data);
            Game.Start("PREGAME", noServer: true);
            Game.Do("ChooseModeMenu.OnChallengeButtonPressed");
            Game.Do("ChooseModeMenu.LongestDrivePressed");
            Game.Frames(0.1f);
            Assert.Equal("Longest Drive Challenge", Game.Line("ChallengePlayerModeMenu/header"));
            Game.Do("ChallengePlayerModeMenu.btnSingle");
            // The single-player Longest Drive width starts at 45.
            Assert.Equal("45", Game.Line("goSingleLongDriveSetting/value"));
            // A width toggle pressed sets the width and moves the slider with it.
            Game.Do("ChallengePlayerModeMenu.90#2");
            Assert.Equal("90", Game.Line("goSingleLongDriveSetting/value"));
            Assert.Equal("[slider 90]", Game.Line("sldSinglePlayerDistToRangesWidth"));
            Assert.Equal(90, Data.rangeWidth);
            // The single-player path names its only player "Player1".
            Assert.Equal(new[] { "Player1" }, Data.playerGameInfos.Select(p => p.name));
            Game.Do("ChallengePlayerModeMenu.OnExitPressed");

            Game.Do("ChooseModeMenu.TargetPressed");
            Game.Frames(0.1f);
            Assert.Equal("Target Challenge", Game.Line("ChallengePlayerModeMenu/header"));
            Game.Do("ChallengePlayerModeMenu.btnMulti");
            // One player is no match: Done stays off.
            Game.Do("ChallengePlayerModeMenu.btnPlayerCountDone", "togglePlayer1");
            Assert.Equal("[button disabled]", Game.Line("btnPlayerCountDone"));
            // The trailing arguments are the inputs set before the press: the second player's
            // toggle and a name, which the asserts below show going to the first player.
            Game.Do("ChallengePlayerModeMenu.btnPlayerCountDone", "togglePlayer2", "IgnoreSlideUpInputField=Ann");
            // The second name was left empty: the placeholder's is taken.
            Assert.Equal(new[] { "Ann", "Player2" }, new[] { Game.Line("swHandedness1/name"), Game.Line("swHandedness2/name") });
            Game.Frames(0.1f);
            // Switching the second handedness makes that player left-handed, as the check of
            // isRightHanded below shows.
            Game.Do("ChallengePlayerModeMenu.btnHandednessDone", "swHandedness2");
            Game.Frames(0.1f);
            Assert.Equal("80", Game.Line("goDistToBullseyeSetting/value"));
            // The shot-order switch gives CONSECUTIVE, the "100" toggle sets the target size and
            // the slider sets the bullseye at 120; shotsPerRound stays at its default of 3.
            Game.Do("ChallengePlayerModeMenu.btnStartMulti", "swShotOrder", "100", "sldMultiPlayerDistToBullseye=120");
            Game.Frames(0.5f);

            Assert.Equal("CHALLENGE", Game.Scene);
            Assert.Equal(new[] { true, false }, Data.playerGameInfos.Select(p => p.isRightHanded));
            Assert.Equal((ChallengeData.SHOT_ORDER.CONSECUTIVE, 3, 100, 120), (Data.shotOrder, Data.shotsPerRound, Data.targetSize, Data.distToBullseye));

            // Rings of 10 yards round the centre at 120 yards, from 10 points in to 2; a miss is -1
            // (shown 0 on the board).
            float centre = 120 / (float)Distance.METER_2_YARD, radius = 50 / (float)Distance.METER_2_YARD;
            var totals = new float[2];
            for (int i = 0; i < 6; i++)
            {
                // Consecutive order with 3 shots each: shots 0 to 2 are Ann's and shots 3 to 5 are
                // Player2's, hence i / 3.
                Vector3 pos = Shot(Data.playerGameInfos[i / 3].name);
                float off = new Vector2(pos.x, pos.z - centre).magnitude;
                // The ring index is the offset over the radius times 5; a ball 23 yd from the
                // centre gives 2.3, so index 2 and 6 points.
                int score = off > radius ? -1 : new[] { 10, 8, 6, 4, 2 }[(int)(off / radius * 5)];
                Assert.Equal(Math.Max(score, 0).ToString(), Game.Line("goTargetScore/score"));
                totals[i / 3] += score;
            }
            Game.Frames(3.5f);
            Assert.Equal(new[] { "ChallengeMenu", "ChallengeLeaderboardMenu" }, Game.Menus());
            // Totals are listed best first with one decimal and "pts"; a negative total shows
            // "OB". Totals of 18 and -1 give "18.0 pts" then "OB".
            Assert.Equal(totals.OrderByDescending(t => t).Select(t => t >= 0 ? $"{t:0.0} pts" : "OB"), Lines("tfMultiScoreList/resultRow(Clone)/unit"));
            // Equal totals give "Draw"; otherwise the higher player's name is followed by "wins!".
            string winner = totals[0] == totals[1] ? "Draw" : (totals[0] > totals[1] ? "Ann" : "Player2") + " wins!";
            Assert.Equal(winner, Game.Line("txtWinner"));
            // Every one of the six shots is kept as a record.
            Assert.Equal(6, ServiceLocator.Get<UserRecordMgr>().GetChallengeScores(SESSION_TYPE.TARGET_MODE).Count);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void ClosestToPinScoresTheDistanceToThePinReplaysAndKeepsTheRecordsForNextTime()
        {
            NewData(SESSION_TYPE.CLOSEST_TO_PIN, 1, 2, ChallengeData.SHOT_ORDER.ALTERNATIVE);
            Game.Start("CHALLENGE", noServer: true);
            // The pin distance starts at 80 and is shown in yards until the unit is switched to
            // metres just below.
            Assert.Equal("80", Game.Line("goDistanceInfoBoard/value"));
            Assert.Equal("[button]", Game.Line("ChallengeMenu/btnSideMenu"));
            Assert.Null(Game.Line("ChallengeMenu/btnReplay"));
            Game.Do("ChallengeLogicBase.OnDistanceUnitChanged", "METER");

            Vector3 pin = new Vector3(0f, 0f, 80 / (float)Distance.METER_2_YARD);
            Vector3 pos = Shot("P1");
            // Distance is taken on the ground plane (height dropped) and rounded to whole metres,
            // the unit chosen above.
            string meters = Mathf.RoundToInt(Vector3.Distance(new Vector3(pos.x, 0f, pos.z), pin)).ToString();
            Assert.Equal(meters, Game.Line("goClosestToPinScore/score"));
            Game.Frames(7.2f);
            // After the switch 80 yd is shown as 73, since 80 yd is 73.15 m, rounded.
            Assert.Equal("73", Game.Line("goDistanceInfoBoard/value"));
            Assert.Equal("meters", Game.Line("goDistanceInfoBoard/unit"));
            Assert.Equal(meters, Game.Line("shot1/box/score"));

            // The replay flies the same shot again in place of the stored one.
            Assert.Equal("[button]", Game.Line("ChallengeMenu/btnReplay"));
            Game.Do("ChallengeMenu.OnReplayPressed");
            Assert.True(Player.RunUntil(() => Logic.GetBallBehavior().ballFlyState == BallBehavior.BALL_FLY_STATE.WAIT, 40f));
            // The replayed shot scores the same as the stored one.
            Assert.Equal(meters, Game.Line("goClosestToPinScore/score"));
            Game.Frames(7.2f);
            // The replay still leaves one record: it takes the place of the first shot rather than
            // adding one.
            Assert.Single(ServiceLocator.Get<UserRecordMgr>().GetChallengeScores(SESSION_TYPE.CLOSEST_TO_PIN));

            // The test-shot key is the second way to shoot.
            Shot("P1", () => Kit.Get<IngameInput>(Logic, "inputActions").Ingame.Testshot.Perform());
            Game.Frames(7.2f);
            Assert.Equal(new[] { "ChallengeMenu", "ChallengeLeaderboardMenu" }, Game.Menus());
            // The leaderboard title keeps the pin distance in yards although the board was
            // switched to metres.
            Assert.Equal("Leaderboard | 80yd", Game.Line("txtWinnerTitle"));
            Assert.Equal(new[] { "Shot 1", "Shot 2" }, Lines("goBestGameScores/topScoreSlot(Clone)/header"));
            var stored = ServiceLocator.Get<UserRecordMgr>().GetChallengeScores(SESSION_TYPE.CLOSEST_TO_PIN).Select(s => s.result).OrderBy(r => r).ToList();
            Assert.Equal(2, stored.Count);
            // The stored results, closest first, are shown in yards with one decimal as the first
            // two all-time rows.
            Assert.Equal(stored.Select(r => $"{r:0.0} yd"), Lines("tfAlltimeScoreList/resultRow(Clone)/unit").Take(2));

            // The three ways out: again, to the choice of challenge, to a new challenge's setup.
            Game.Do("ChallengeLeaderboardMenu.ExitPressed");
            Game.Do("ChallengeExitPromtMenu.RepeatChallengePressed");
            Game.Frames(0.5f);
            Assert.Equal(new[] { "ChallengeMenu" }, Game.Menus());
            // After a repeat, the board in the scene shows both stored results rounded, one per
            // row, with today's date as the row name.
            Assert.Equal(stored.Select(r => Mathf.RoundToInt(r).ToString()), Lines("leaderboard/row1/score/text").Concat(Lines("leaderboard/row2/score/text")));
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Game.Line("leaderboard/row1/name/text"));
            Game.Do("ChallengeMenu.ShowSideMenu");
            Game.Do("SideMenu.OnBtnExitPressed");
            Game.Do("ChallengeExitPromtMenu.ExitPressed");
            Game.Frames(0.5f);
            Assert.Equal("PREGAME", Game.Scene);
            Assert.Equal(new[] { "ChooseModeMenu" }, Game.Menus());
            // Back in PREGAME the choice of challenge is open, with the Closest to Pin button
            // shown.
            Assert.Equal("[button]", Game.Line("goChooseChallengeMode/btnCLOSEST_TO_PIN"));
            Game.Do("ChooseModeMenu.ClosestToPinPressed");
            Game.Frames(0.1f);
            Game.Do("ChallengePlayerModeMenu.btnSingle");
            Game.Do("ChallengePlayerModeMenu.btnStartSingle");
            Game.Frames(0.5f);
            Game.Do("ChallengeMenu.ShowSideMenu");
            Game.Do("SideMenu.OnBtnExitPressed");
            Game.Do("ChallengeExitPromtMenu.NewChallengePressed");
            Game.Frames(0.5f);
            // A new challenge goes back to PREGAME with the setup of the mode just played already
            // open.
            Assert.Equal(new[] { "ChooseModeMenu", "ChallengePlayerModeMenu" }, Game.Menus());
            Assert.Equal("Closest to Pin Challenge", Game.Line("ChallengePlayerModeMenu/header"));
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void LongestDriveTakesAlternateTurnsAndShowsOutOfBoundsAsOob()
        {
            // A 15-yard fairway, narrow enough that some recorded shots land outside it.
            NewData(SESSION_TYPE.LONGEST_DRIVE, 2, 2, ChallengeData.SHOT_ORDER.ALTERNATIVE).rangeWidth = 15;
            Game.Start("CHALLENGE", noServer: true);
            // A press while the turn notice shows is not a shot.
            Assert.Equal("Round 1", Game.Line("turnNotice/round"));
            Game.Do("ChallengeMenu.OnTestBtnPressed");
            Game.Frames(2f);
            // The press was dropped, so the ball never left WAIT.
            Assert.Equal(BallBehavior.BALL_FLY_STATE.WAIT, Logic.GetBallBehavior().ballFlyState);

            var results = new List<(string name, float yards)>();
            for (int i = 0; i < 4; i++)
            {
                // Alternate order: P1, P2, P1, P2.
                string name = "P" + (i % 2 + 1);
                Vector3 pos = Shot(name);
                // The fairway is 15 yards wide: 7.5 either side of the centre line (the driver lands
                // 8 yards off it, 7.3 metres).
                bool oob = Yards(Mathf.Abs(pos.x)) > 7.5f;
                Assert.Equal(oob ? "OOB" : null, Game.Line("goOOBBoards/label"));
                // The distance is the rest position's length from the origin, in yards and
                // rounded; an out-of-bounds shot shows no distance, only the OOB label.
                Assert.Equal(oob ? null : Mathf.RoundToInt(Yards(pos.magnitude)).ToString(), Game.Line("goLongestDriveScore/score"));
                // An out-of-bounds shot counts as -1, so it ranks below every real drive.
                results.Add((name, oob ? -1 : Yards(pos.magnitude)));
            }
            // The recorded shots must give both cases, or the OOB display would go unchecked.
            Assert.Contains(results, r => r.yards < 0);
            Assert.Contains(results, r => r.yards > 0);
            Game.Frames(3.5f);
            var ranked = results.OrderByDescending(r => r.yards).ToList();
            Assert.Equal(ranked.Select(r => r.name), Lines("tfMultiScoreList/resultRow(Clone)/body"));
            // Rows run longest first, and a -1 result shows "OB".
            Assert.Equal(ranked.Select(r => r.yards >= 0 ? $"{r.yards:0.0} yd" : "OB"), Lines("tfMultiScoreList/resultRow(Clone)/unit").Take(4));
            Assert.Equal(ranked[0].name + " wins!", Game.Line("txtWinner"));
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void TurnsFollowTheShotOrder()
        {
            NewData(SESSION_TYPE.CLOSEST_TO_PIN, 2, 3, ChallengeData.SHOT_ORDER.CONSECUTIVE);
            var consecutive = new ChallengeScoreMgr();
            var order = new List<(int player, int shot)>();
            // Consecutive order gives the player as index / shots and the shot as index % shots:
            // index 4 gives (1, 1).
            for (consecutive.shotIdx = 0; consecutive.shotIdx < 6; consecutive.shotIdx++) order.Add((consecutive.CurrentPlayerIdx(), consecutive.CurrentShotIdx()));
            Assert.Equal(new[] { (0, 0), (0, 1), (0, 2), (1, 0), (1, 1), (1, 2) }, order);

            NewData(SESSION_TYPE.CLOSEST_TO_PIN, 2, 3, ChallengeData.SHOT_ORDER.ALTERNATIVE);
            var alternate = new ChallengeScoreMgr();
            order.Clear();
            // Alternate order gives the player as index % players and the shot as index / players:
            // index 4 gives (0, 2).
            for (alternate.shotIdx = 0; alternate.shotIdx < 6; alternate.shotIdx++) order.Add((alternate.CurrentPlayerIdx(), alternate.CurrentShotIdx()));
            Assert.Equal(new[] { (0, 0), (1, 0), (0, 1), (1, 1), (0, 2), (1, 2) }, order);
        }

        [Fact]
        public void RankingFollowsTheModeAndTargetTotalsEachPlayer()
        {
            float[] results = { 12f, -1f, 30f, 7f };
            List<float> Ranked(SESSION_TYPE type, int players)
            {
                var data = NewData(type, 2, 2, ChallengeData.SHOT_ORDER.ALTERNATIVE);
                // The data is built for two players, then the count is set to the case under test
                // while both infos stay in place.
                data.playerCount = players;
                var scores = new ChallengeScoreMgr();
                // Shots alternate between the two infos: the first player gets 12 and 30, the
                // second -1 and 7.
                for (int i = 0; i < results.Length; i++) scores.AddShot(type, results[i], Vector3.zero, data.playerGameInfos[i % 2]);
                return scores.GetChallengeResults().Select(s => s.result).ToList();
            }

            // Closest to Pin ranks smallest first, so the miss at -1 comes before every real
            // distance.
            Assert.Equal(new[] { -1f, 7f, 12f, 30f }, Ranked(SESSION_TYPE.CLOSEST_TO_PIN, 2));
            // Longest Drive ranks largest first, putting the -1 last.
            Assert.Equal(new[] { 30f, 12f, 7f, -1f }, Ranked(SESSION_TYPE.LONGEST_DRIVE, 2));
            // Target: one total a player (12 + 30 and -1 + 7), best first.
            Assert.Equal(new[] { 42f, 6f }, Ranked(SESSION_TYPE.TARGET_MODE, 2));
            // A single player's results stay in shot order.
            Assert.Equal(results, Ranked(SESSION_TYPE.LONGEST_DRIVE, 1));
        }
    }
}
