using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Core.Logic;
using Core.Logic.Challenge;
using Core.Logic.Managers;
using Core.UI;
using Core.UI.Element;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// CHALLENGE: the range of the practice (ground, markers, camera, ball) with the three boards of
    /// the modes, the challenge logic, and the scene's menu manager with the challenge board first;
    /// also the challenge setup wizard that the PREGAME scene holds.
    /// </summary>
    public static class ChallengeScene
    {
        /// <summary>The most players a challenge takes: a name field, a switch and a marker each.</summary>
        const int MAX_PLAYERS = 6;

        /// <summary>The most shots a player takes in a round (the shots switch: 6 or 3).</summary>
        const int MAX_SHOTS = 6;

        /// <summary>The challenge board's 11 elements by slot, as ResultData.GetChallengeResultSet fills them.</summary>
        static readonly string[] BOARD = { "heroTotal", "side", "launchAngle", "backSpin", "ballSpeed", "clubSpeed", "sideSpin", "spinAxis", "horizontalAngle", "pinDistance", "total" };

        /// <summary>
        /// The fairway widths offered beside the width slider, in yards, within the slider's 30 to
        /// 150 (the slider's own handler writes its clamped value back).
        /// </summary>
        static readonly int[] RANGE_WIDTHS = { 30, 45, 90 };

        /// <summary>The target's outer diameters in yards: large, medium, small.</summary>
        static readonly int[] TARGET_SIZES = { 150, 100, 50 };

        public static void Build()
        {
            Scenes.EnsurePregameManagers();
            if (ServiceLocator.Get<ChallengeData>() == null)
            {
                // Started here directly rather than from the challenge choice: one player.
                var data = new ChallengeData { challengeType = SESSION_TYPE.CLOSEST_TO_PIN, playerCount = 1 };
                data.playerGameInfos.Add(new PlayerGameInfo { playerId = 0, name = LeanLocalization.GetTranslation("PLAYER").Data + "1" });
                ServiceLocator.Add(data);
            }

            var logic = Kit.Make<ChallengeLogicBase>("ChallengeLogic");
            PracticeScene.BuildRange(logic);
            Kit.Set(logic, "trajectoryWidthMultiplierNormal", 1f);
            Kit.Set(logic, "trajectoryWidthMultiplierFar", 3f);
            var camera = Kit.Get<Animator>(logic, "cameraAnimator").gameObject;
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var cameras = Kit.Go("VirtualCameras").transform;
            Kit.Set(logic, "virtualCameras", Kit.Get<List<string>>(logic, "cameraStates")
                .Select(state => Kit.Go(state, cameras).AddComponent<CinemachineVirtualCamera>()).ToList());
            BuildBoards(logic);

            var manager = Kit.Make<MenuManager>("ChallengeMenuManager");
            Kit.Menu<ChallengeMenu>(manager, BuildChallengeMenu);
            Kit.Menu<ChallengeLeaderboardMenu>(manager, BuildLeaderboard);
            Kit.Menu<ChallengeExitPromtMenu>(manager);
            Kit.Menu<SideMenu>(manager);
            Kit.Menu<SettingMenu>(manager, PracticeScene.BuildSetting);
            Kit.Menu<NumericMenu>(manager, PracticeScene.BuildNumeric);

            logic.gameObject.SetActive(true);
            manager.gameObject.SetActive(true);
        }

        /// <summary>
        /// The boards of the modes, hidden until the mode's own is shown: the pin with the ground
        /// arrow, the fairway with its two boundary lines, the target with its rings, innermost first.
        /// </summary>
        static void BuildBoards(ChallengeLogicBase logic)
        {
            var pinBoard = Kit.Go("ClosestToPinBoard", null, false);
            Kit.Set(logic, "goClosestToPinBoard", pinBoard);
            Kit.Set(logic, "pinFlag", Kit.Go("PinFlag", pinBoard.transform));
            Kit.Set(logic, "challengeArrow", Kit.Go("Arrow", pinBoard.transform).AddComponent<ChallengeArrow>());

            var driveBoard = Kit.Go("LongestDriveBoard", null, false);
            Kit.Go("LeftBoundary", driveBoard.transform);
            Kit.Go("RightBoundary", driveBoard.transform);
            driveBoard.AddComponent<ChallengeWidthRange>();
            Kit.Set(logic, "goLongestDriveBoard", driveBoard);

            var targetBoard = Kit.Go("TargetBoard", null, false);
            for (int i = 1; i <= 5; i++)
            {
                Kit.Go("ring" + i, targetBoard.transform).AddComponent<MeshRenderer>();
            }
            targetBoard.AddComponent<ChallengeBullseye>();
            Kit.Set(logic, "goTargetBoard", targetBoard);
        }

        /// <summary>
        /// The challenge board: the 11 result elements on the stats board, the turn board (shot and
        /// player, a slot a shot with its empty box and score at child 1/0 and 1/1), the small
        /// leaderboard rows (name at 0/0, score at 1/0), the turn notice (round, player), the score
        /// and info boards (value at child 0; unit at child 1; the distance board's label at child
        /// 3), OOB, and the ball markers with their template and a sprite a player.
        /// </summary>
        static void BuildChallengeMenu(ChallengeMenu menu)
        {
            Transform t = menu.transform;
            Kit.Set(menu, "btnSideMenu", Kit.Button(t, "btnSideMenu").gameObject);
            var replay = Kit.Button(t, "btnReplay").gameObject;
            replay.SetActive(false);
            Kit.Set(menu, "btnReplay", replay);
            Kit.Set(menu, "colorBatteryDead", Color.red);
            var stats = Kit.Go("stats_board", t);
            Kit.Set(menu, "goStats_board", stats);
            Kit.Set(menu, "resultElements", BOARD.Select(name => PracticeScene.Result(stats.transform, name)).ToList());

            var turnBoard = Kit.Go("turn_board", t);
            Kit.Set(menu, "goTurn_board", turnBoard);
            var main = Kit.Go("goMain", turnBoard.transform).transform;
            var info = Kit.Go("goInfo", main).transform;
            var turn = Kit.Go("goTurn", main);
            turn.AddComponent<GridLayoutGroup>();
            Kit.Set(menu, "goMain", main);
            Kit.Set(menu, "goInfo", info);
            Kit.Set(menu, "goTurn", turn.transform);
            Kit.Set(menu, "txtShot", Kit.Tmp(info, "txtShot"));
            Kit.Set(menu, "txtPlayer", Kit.Label(info, "txtPlayer"));
            var slots = new List<RectTransform>();
            for (int i = 1; i <= MAX_SHOTS; i++)
            {
                var slot = Kit.Go("shot" + i, turn.transform).transform;
                Kit.Tmp(slot, "number", i.ToString());
                var box = Kit.Go("box", slot).transform;
                Kit.Go("empty", box);
                Kit.Tmp(box, "score");
                slots.Add((RectTransform)slot);
            }
            Kit.Set(menu, "elements", slots);

            var board = Kit.Go("leaderboard", t).transform;
            Kit.Set(menu, "btnLeaderboard", Kit.Button(board, "btnLeaderboard"));
            Kit.Set(menu, "txtPlayerName", Localized(board, "txtPlayerName", "PLAYER"));
            Kit.Set(menu, "txtDate", Localized(board, "txtDate", "DATE"));
            var rows = new List<Transform>();
            for (int i = 1; i <= 6; i++)
            {
                var row = Kit.Go("row" + i, board).transform;
                Kit.Label(Kit.Go("name", row).transform, "text");
                Kit.Tmp(Kit.Go("score", row).transform, "text");
                rows.Add(row);
            }
            Kit.Set(menu, "tfScoreRow", rows);

            var notice = Kit.Go("turnNotice", t, false).transform;
            Kit.Tmp(notice, "round");
            Kit.Label(notice, "player");
            Kit.Set(menu, "tfTurnNoticeBoard", notice);

            var oob = Kit.Go("goOOBBoards", t, false);
            Kit.Tmp(oob.transform, "label", "OOB");
            Kit.Set(menu, "goOOBBoards", oob);
            foreach (string field in new[] { "goClosestToPinScore", "goLongestDriveScore", "goTargetScore" })
            {
                var score = Kit.Go(field, t, false);
                Kit.Tmp(score.transform, "score");
                Kit.Set(menu, field, score);
            }
            var distance = Kit.Go("goDistanceInfoBoard", t, false).transform;
            Kit.Tmp(distance, "value");
            Localized(distance, "unit", "YARDS");
            Kit.Go("icon", distance);
            Localized(distance, "label", "DISTANCE");
            Kit.Set(menu, "goDistanceInfoBoard", distance.gameObject);
            var range = Kit.Go("goRangeInfoBoard", t, false).transform;
            Kit.Tmp(range, "value");
            Localized(range, "unit", "YARDS");
            Kit.Set(menu, "goRangeInfoBoard", range.gameObject);

            Kit.Set(menu, "goIndicatorsBoard", Kit.Go("goIndicatorsBoard", t, false));
            Kit.Set(menu, "spriteIndicators", Enumerable.Range(1, MAX_PLAYERS).Select(i => new Sprite { name = "marker" + i }).ToList());
            var indicator = Kit.Go("ballPosIndicator", Kit.Go("templates", t, false).transform);
            indicator.AddComponent<Image>();
            indicator.AddComponent<BallPosIndicator>();
            Kit.Set(menu, "pfBallPosIndicator", indicator);
        }

        /// <summary>
        /// The end-of-game and mid-game leaderboard: the single player's row of shot slots and
        /// all-time list, the players' list, and the slot and row templates (header, body, unit).
        /// </summary>
        static void BuildLeaderboard(ChallengeLeaderboardMenu menu)
        {
            var templates = Kit.Go("templates", menu.transform, false).transform;
            Kit.Set(menu, "pfResultRow", Slot(templates, "resultRow"));
            var topSlot = Slot(templates, "topScoreSlot");
            topSlot.AddComponent<Image>();
            Kit.Set(menu, "pfTopScoreSlot", topSlot);
            Kit.Set(menu, "colorMaxHighlight", new Color(1f, 0.85f, 0.2f));

            var single = Kit.Go("goSingleLeaderboard", menu.transform).transform;
            Kit.Set(menu, "goSingleLeaderboard", single.gameObject);
            Kit.Set(menu, "txtWinnerTitle", Kit.Label(single, "txtWinnerTitle"));
            var best = Kit.Go("goBestGameScores", single);
            ((RectTransform)best.transform).sizeDelta = new Vector2(1000f, 100f);
            best.AddComponent<HorizontalLayoutGroup>();
            Kit.Set(menu, "goBestGameScores", best);
            Kit.Set(menu, "txtTopScore", Kit.Tmp(single, "txtTopScore"));
            Kit.Set(menu, "txtPointType", Localized(single, "txtPointType", ""));
            Kit.Set(menu, "tfAlltimeScoreList", Kit.Go("tfAlltimeScoreList", single).transform);

            var multi = Kit.Go("goMultiLeaderboard", menu.transform).transform;
            Kit.Set(menu, "goMultiLeaderboard", multi.gameObject);
            Kit.Set(menu, "txtMultiWinnerTitle", Kit.Label(multi, "txtMultiWinnerTitle"));
            Kit.Set(menu, "txtWinner", Kit.Label(multi, "txtWinner"));
            var pointType = Kit.Label(multi, "txtMultiPointType");
            pointType.gameObject.AddComponent<LeanLocalizedText>();
            Kit.Set(menu, "txtMultiPointType", pointType);
            Kit.Set(menu, "tfMultiScoreList", Kit.Go("tfMultiScoreList", multi).transform);
        }

        static GameObject Slot(Transform parent, string name)
        {
            var slot = Kit.Go(name, parent);
            foreach (string part in new[] { "header", "body", "unit" }) Kit.Tmp(slot.transform, part);
            slot.AddComponent<ChallengeScoreSlot>();
            return slot;
        }

        /// <summary>
        /// The setup wizard for the PREGAME scene: its forms in STEP order (mode; player count with
        /// a toggle and a name field a player; handedness with a switch a player; the players'
        /// round settings; the single player's settings). Each settings form has the shots switch,
        /// the pin distance (0 to 300), the fairway width (30 to 150, with width toggles), the
        /// target sizes and distance (0 to 300); the players' form also the shot order switch (on:
        /// alternate shots). Each widget is wired to its handler.
        /// </summary>
        internal static void BuildPlayerModeMenu(ChallengePlayerModeMenu menu)
        {
            var header = Kit.Tmp(menu.transform, "header");
            Kit.Set(menu, "locHeader", header.gameObject.AddComponent<LeanLocalizedTextMeshProUGUI>());
            var forms = new[] { "formPlayerMode", "formPlayerCount", "formHandedness", "formRoundSetting", "formSingleSetting" }
                .Select(name => Kit.Go(name, menu.transform, false)).ToList();
            Kit.Set(menu, "formList", forms);

            Kit.Button(forms[0].transform, "btnSingle");
            Kit.Button(forms[0].transform, "btnMulti");

            var players = new List<Transform>();
            var switches = new List<SwitchButton>();
            for (int i = 1; i <= MAX_PLAYERS; i++)
            {
                var player = Kit.Go("player" + i, forms[1].transform).transform;
                Kit.Toggle(player, "togglePlayer" + i, false);
                var field = Kit.Input(player, "inputPlayer" + i);
                field.placeholder = Kit.Label(field.transform, "placeholder");
                field.gameObject.AddComponent<InputFieldExtension>();
                players.Add(player);
                switches.Add(Handedness(forms[2].transform, "swHandedness" + i, true));
            }
            Kit.Set(menu, "tfPlayerToggles", players);
            Kit.Set(menu, "btnPlayerCountDone", Kit.Button(forms[1].transform, "btnPlayerCountDone"));
            Kit.Set(menu, "handednessSwitches", switches);
            Kit.Button(forms[2].transform, "btnHandednessDone");

            Switch(forms[3].transform, "swShotOrder", "ALTERNATIVE", "CONSECUTIVE");
            BuildRoundSettings(menu, forms[3].transform, "Multi", "go");
            Kit.Set(menu, "singleHandednessSwitch", Handedness(forms[4].transform, "swSingleHandedness", false));
            BuildRoundSettings(menu, forms[4].transform, "Single", "goSingle");

            PracticeScene.OnWake(menu, m =>
            {
                Named<Button>(m, "btnSingle").onClick.AddListener(m.OnSinglePressed);
                Named<Button>(m, "btnMulti").onClick.AddListener(m.OnMultiPressed);
                Kit.Get<Button>(m, "btnPlayerCountDone").onClick.AddListener(m.OnSelectPlayerCountDone);
                Named<Button>(m, "btnHandednessDone").onClick.AddListener(m.OnSelectPlayerHandednessDone);
                var order = Named<SwitchButton>(m, "swShotOrder");
                order.onSwitchValueChanged.AddListener(() => m.OnShotOrderChanged(order));
                foreach (string who in new[] { "Multi", "Single" })
                {
                    Named<Button>(m, "btnStart" + who).onClick.AddListener(m.OnStartGamePressed);
                    var shots = Kit.Get<SwitchButton>(m, "sw" + who + "ShotsPerRound");
                    shots.onSwitchValueChanged.AddListener(() => m.OnShotsPerRoundChanged(shots));
                    var pin = Kit.Get<Slider>(m, "sld" + who + "PlayerDistToPin");
                    pin.onValueChanged.AddListener(_ => m.OnDistToPinChanged(pin));
                    var width = Kit.Get<Slider>(m, "sld" + who + "PlayerDistToRangesWidth");
                    width.onValueChanged.AddListener(_ => m.OnDistToRangesWidthChanged(width));
                    var bullseye = Kit.Get<Slider>(m, "sld" + who + "PlayerDistToBullseye");
                    bullseye.onValueChanged.AddListener(_ => m.OnDistToBullseyeChanged(bullseye));
                    foreach (Toggle toggle in Kit.Get<Transform>(m, "tf" + who + "WidthRangeToggles").GetComponentsInChildren<Toggle>(true))
                    {
                        toggle.onValueChanged.AddListener(_ => m.OnWidthRangesToggled(toggle));
                    }
                    foreach (string size in new[] { "Large", "Medium", "Small" })
                    {
                        var toggle = Kit.Get<Toggle>(m, "toggle" + who + "BullseyeWidth" + size);
                        toggle.onValueChanged.AddListener(_ => m.OnWidthBullseyeToggled(toggle));
                    }
                }
            });
        }

        /// <summary>
        /// One settings form's widgets, named as the menu's fields: the shots switch (on: 6), the
        /// pin, width and target settings.
        /// </summary>
        static void BuildRoundSettings(ChallengePlayerModeMenu menu, Transform form, string who, string go)
        {
            Kit.Set(menu, "sw" + who + "ShotsPerRound", Switch(form, "sw" + who + "ShotsPerRound", "6", "3"));
            Setting(menu, form, go + "ClosestToPinSetting", "sld" + who + "PlayerDistToPin", 0f, 300f, false);

            var drive = Setting(menu, form, go + "LongDriveSetting", "sld" + who + "PlayerDistToRangesWidth", 30f, 150f, true);
            var widths = Kit.Go("tf" + who + "WidthRangeToggles", drive).transform;
            var widthGroup = widths.gameObject.AddComponent<ToggleGroup>();
            foreach (int width in RANGE_WIDTHS) Kit.Toggle(widths, width.ToString(), false, widthGroup);
            Kit.Set(menu, widths.name, widths);

            var target = Kit.Go(go + "TargetSetting", form).transform;
            Kit.Set(menu, target.name, target.gameObject);
            var sizeGroup = target.gameObject.AddComponent<ToggleGroup>();
            string[] sizes = { "Large", "Medium", "Small" };
            for (int i = 0; i < sizes.Length; i++)
            {
                Kit.Set(menu, "toggle" + who + "BullseyeWidth" + sizes[i], Kit.Toggle(target, TARGET_SIZES[i].ToString(), i == 0, sizeGroup));
            }

            Setting(menu, form, go + "DistToBullseyeSetting", "sld" + who + "PlayerDistToBullseye", 0f, 300f, false);
            Kit.Button(form, "btnStart" + who);
        }

        /// <summary>
        /// A setting with its slider first, then the value label and the unit: the value is child
        /// 2 (child 1 for the width, whose label comes before the unit).
        /// </summary>
        static Transform Setting(ChallengePlayerModeMenu menu, Transform form, string field, string slider, float min, float max, bool valueFirst)
        {
            var setting = Kit.Go(field, form).transform;
            Kit.Set(menu, field, setting.gameObject);
            Kit.Set(menu, slider, Kit.Slider(setting, slider, min, max, min));
            if (valueFirst) Kit.Tmp(setting, "value");
            Localized(setting, "unit", "YARDS");
            if (!valueFirst) Kit.Tmp(setting, "value");
            return setting;
        }

        /// <summary>A handedness switch (on: right-handed).</summary>
        static SwitchButton Handedness(Transform parent, string name, bool withName)
        {
            var handedness = Switch(parent, name, "", "", withName);
            Kit.Get<TextMeshProUGUI>(handedness, "txtOn").gameObject.AddComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = "RIGHT_HANDED";
            Kit.Get<TextMeshProUGUI>(handedness, "txtOff").gameObject.AddComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = "LEFT_HANDED";
            return handedness;
        }

        /// <summary>
        /// A switch whose labels sit under their images, so the screen shows the one in force; a
        /// player's switch carries the name label at child 0.
        /// </summary>
        static SwitchButton Switch(Transform parent, string name, string on, string off, bool withName = false)
        {
            var go = Kit.Go(name, parent);
            if (withName) Kit.Label(go.transform, "name");
            go.AddComponent<Button>();
            var sw = go.AddComponent<SwitchButton>();
            sw.onSwitchValueChanged = new SwitchButton.OnSwitchValueChanged();
            foreach (var (image, label, text) in new[] { ("imgOn", "txtOn", on), ("imgOff", "txtOff", off) })
            {
                var txt = Kit.Get<TextMeshProUGUI>(sw, label);
                txt.text = text;
                txt.transform.SetParent(Kit.Get<Image>(sw, image).transform, false);
            }
            return sw;
        }

        /// <summary>A text showing the phrase of the key in the current language.</summary>
        static TextMeshProUGUI Localized(Transform parent, string name, string key)
        {
            var text = Kit.Tmp(parent, name);
            text.gameObject.AddComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = key;
            return text;
        }

        static T Named<T>(Component root, string name) where T : Component =>
            root.GetComponentsInChildren<T>(true).First(c => c.name == name);
    }
}
