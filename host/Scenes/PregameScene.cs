using System.Collections.Generic;
using Core.UI;
using Core.UI.Element;
using Lean.Localization;
using Michsky.UI.ModernUIPack;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// PREGAME: the home menu (sensor connection, the way into practice and the challenges) first,
    /// then the menus it and the app settings open: the box list, settings, records of past
    /// sessions, network and hardware setup of the box, levelling, about, and the prompts.
    /// Templates that the menus copy are kept in an inactive holder, as prefab assets would be.
    /// </summary>
    public static class PregameScene
    {
        /// <summary>The software version the about menu shows (the version text asset).</summary>
        public const string VERSION = "1.0.0";

        static readonly Color Direct = new Color(0.2f, 0.8f, 0.3f), Network = new Color(0.2f, 0.5f, 1f), Usb = new Color(1f, 0.6f, 0.1f);

        public static void Build()
        {
            Scenes.EnsurePregameManagers();
            var manager = Kit.Make<PregameMenuManager>("PregameMenuManager");
            var templates = Kit.Go("Templates", manager.transform, false).transform;

            Kit.Menu<ChooseModeMenu>(manager, BuildChooseMode);
            Kit.Menu<BoxConnectionList>(manager, menu =>
                Kit.Set(menu, "boxElementTemplate", Kit.Make<ConnectionElement>("boxElement", templates).gameObject));
            Kit.Menu<HumanMarkMenu>(manager, BuildHumanMark);
            Kit.Menu<HistoryMenu>(manager, menu =>
            {
                Kit.Set(menu, "ShotHistoryElement", Kit.Make<ShotHistoryElement>("session", templates).gameObject);
                // The practice tab is the one shown first.
                Kit.Get<Button>(menu, "btnPractice").interactable = false;
            });
            Kit.Menu<HistoryTableHumanMarkMenu>(manager, menu => BuildHistoryTable(menu, templates));
            Kit.Menu<NetworkConfigMenu>(manager, menu => BuildNetworkConfig(menu, templates));
            Kit.Menu<ResultWaitingMenu>(manager);
            Kit.Menu<CantConnectFAQMenu>(manager);
            Kit.Menu<HowConnectWifiMenu>(manager);
            Kit.Menu<HardwareConfigMenu>(manager, menu =>
            {
                var boxName = Kit.Get<GameObject>(menu, "goBoxName");
                var channel = Kit.Get<GameObject>(menu, "goWifiChannel");
                boxName.SetActive(false);
                channel.SetActive(false);
                Kit.Set(menu, "tmpInputField", Kit.Go("tmpInputField", boxName.transform).AddComponent<TMP_InputField>());
                var dropdown = Kit.Go("tmpDropdown", channel.transform).AddComponent<TMP_Dropdown>();
                dropdown.captionText = Kit.Tmp(dropdown.transform, "caption");
                Kit.Set(menu, "tmpDropdown", dropdown);
            });
            Kit.Menu<LevelAdjustmentMenu>(manager, menu => Kit.Set(menu, "alignmentErrorColor", new Color(1f, 0.2f, 0.2f)));
            Kit.Menu<AboutMenu>(manager, BuildAbout);
            Kit.Menu<TermsAndConditionReciteMenu>(manager);
            Kit.Menu<LogoutPromtMenu>(manager);
            Kit.Menu<ExitPromptMenu>(manager);
            Kit.Menu<ChallengePlayerModeMenu>(manager, ChallengeScene.BuildPlayerModeMenu);

            manager.gameObject.SetActive(true);
        }

        /// <summary>A text showing the phrase of the key in the current language.</summary>
        static LeanLocalizedTextMeshProUGUI Localized(Transform parent, string name, string key)
        {
            var localized = Kit.Tmp(parent, name).gameObject.AddComponent<LeanLocalizedTextMeshProUGUI>();
            localized.TranslationName = key;
            return localized;
        }

        /// <summary>
        /// The two game buttons (practice, challenge) under the mode choice, the three challenge
        /// modes under their hidden panel, the status text and the mode colours.
        /// </summary>
        static void BuildChooseMode(ChooseModeMenu menu)
        {
            var modes = Kit.Get<GameObject>(menu, "goChooseMode").transform;
            var games = new List<Button>();
            foreach (string key in new[] { "PRACTICE", "CHALLENGE" })
            {
                var button = Kit.Button(modes, "btn" + key);
                Localized(button.transform, "label", key);
                games.Add(button);
            }
            Kit.Set(menu, "btnToIngame", games);
            var challenges = Kit.Get<GameObject>(menu, "goChooseChallengeMode");
            challenges.SetActive(false);
            foreach (string key in new[] { "CLOSEST_TO_PIN", "LONGEST_DRIVE", "TARGET_MODE" })
                Localized(Kit.Button(challenges.transform, "btn" + key).transform, "label", key);

            Kit.Set(menu, "txtStatusLoc", Localized(menu.transform, "txtStatus", "LOOKING_FOR_CONNECTION"));
            Kit.Set(menu, "colorDirect", Direct);
            Kit.Set(menu, "colorNetwork", Network);
            Kit.Set(menu, "colorUSB", Usb);
        }

        /// <summary>
        /// The settings switches, each on its button; the labels of handedness and distance unit
        /// are phrases, and the language bar holds one toggle a language in one group.
        /// </summary>
        static void BuildHumanMark(HumanMarkMenu menu)
        {
            foreach (string field in new[] { "swPSCMode", "swHandedness", "swDistanceUnit", "swSpeedUnit", "swAutoConnectionMode" })
            {
                var button = Kit.Button(menu.transform, field);
                Kit.Set(menu, field, button.gameObject.AddComponent<SwitchManager>());
            }
            Kit.Set(menu, "TMPLeft", Localized(menu.transform, "TMPLeft", "LEFT_HANDED").GetComponent<TextMeshProUGUI>());
            Kit.Set(menu, "TMPRight", Localized(menu.transform, "TMPRight", "RIGHT_HANDED").GetComponent<TextMeshProUGUI>());
            Kit.Set(menu, "TMPYard", Localized(menu.transform, "TMPYard", "YARD").GetComponent<TextMeshProUGUI>());
            Kit.Set(menu, "TMPMeter", Localized(menu.transform, "TMPMeter", "METER").GetComponent<TextMeshProUGUI>());
            Localized(menu.transform, "txtMph", "MPH");
            Localized(menu.transform, "txtKmh", "KMH");

            var bar = Kit.Make<LanguageBarElement>("LanguageBar", menu.transform);
            var group = bar.gameObject.AddComponent<ToggleGroup>();
            foreach (string language in new[] { "English", "Japanese", "Korean", "Chinese" })
                Kit.Toggle(bar.transform, language, false, group);
            bar.gameObject.SetActive(true);
        }

        /// <summary>
        /// The table view: a club block (HistoryTableElement) template with the practice table's
        /// shot row and average row templates, and the unit labels over the speed and distance
        /// columns; the plot view as the practice table has it.
        /// </summary>
        static void BuildHistoryTable(HistoryTableHumanMarkMenu menu, Transform templates)
        {
            var element = Kit.Make<HistoryTableElement>("clubBlock", templates);
            Kit.Set(element, "historyTableRowTemplate", PracticeScene.Row(element.transform, "row", true));
            Kit.Set(element, "avgTableRowTemplate", PracticeScene.Row(element.transform, "avg", false));
            Kit.Set(menu, "shotHistoryElementTemplate", element.gameObject);

            var table = Kit.Get<GameObject>(menu, "goShotHistory").transform;
            Kit.Get<Transform>(menu, "tfContent").SetParent(table, false);
            var header = Kit.Go("header", table).transform;
            var speedUnits = new List<TextMeshProUGUI>();
            var distanceUnits = new List<TextMeshProUGUI>();
            foreach (var column in new[] { "BallSpeed", "ClubSpeed" }) speedUnits.Add(Kit.Tmp(header, column));
            foreach (var column in new[] { "Side", "MaxHeight", "Carry", "Run", "Total" }) distanceUnits.Add(Kit.Tmp(header, column));
            Kit.Set(menu, "txtSpeedUnit", speedUnits);
            Kit.Set(menu, "txtDistanceUnit", distanceUnits);

            PracticeScene.BuildPlotting(menu);
        }

        /// <summary>
        /// The wizard's four steps: 0 the mode choice, 1 the router wizard, 2 the scan with the
        /// network list, the picked network and the password, 3 direct mode.
        /// </summary>
        static void BuildNetworkConfig(NetworkConfigMenu menu, Transform templates)
        {
            var steps = new List<GameObject>();
            for (int i = 0; i < 4; i++) steps.Add(Kit.Go("step" + i, menu.transform));
            Kit.Set(menu, "stepGameobjects", steps);
            Transform scan = steps[2].transform, direct = steps[3].transform;

            Kit.Set(menu, "fieldPassword", Kit.Input(scan, "fieldPassword"));
            Kit.Set(menu, "btnScanNetwork", Kit.Button(scan, "btnScanNetwork"));
            var picked = Kit.Button(scan, "btnSelectedNetwork");
            Kit.Label(picked.transform, "name");
            Kit.Set(menu, "btnSelectedNetwork", picked);
            var wifiList = Kit.Go("wifiList", scan, false);
            Kit.Set(menu, "wifiList", wifiList);
            Kit.Set(menu, "tfContent", Kit.Go("content", wifiList.transform).transform);
            Kit.Set(menu, "wifiElementTemplate", Kit.Make<ConnectionElement>("network", templates).gameObject);
            foreach (string field in new[] { "goBtnBack", "btnDirectConnectEnable", "btnDirectConnectDisable" })
                Kit.Set(menu, field, Kit.Button(field == "goBtnBack" ? menu.transform : direct, field).gameObject);

            Kit.Set(menu, "txtStatus", Localized(menu.transform, "txtStatus", "").GetComponent<TextMeshProUGUI>());
            Kit.Get<GameObject>(menu, "btnProcessing").SetActive(false);
            Kit.Get<GameObject>(menu, "LoadingCircle").SetActive(false);
            Kit.Set(menu, "colorDirect", Direct);
            Kit.Set(menu, "colorNetwork", Network);
            Kit.Set(menu, "colorUSB", Usb);
        }

        /// <summary>
        /// The version text asset, the two update notes and the result texts (hidden until the
        /// code shows them), and the progress slider, hidden until an upgrade starts.
        /// </summary>
        static void BuildAbout(AboutMenu menu)
        {
            Kit.Set(menu, "assetVersion", new TextAsset(VERSION));
            Kit.Set(menu, "txtLatestVersion", Kit.Tmp(menu.transform, "txtLatestVersion", "Latest version"));
            Kit.Set(menu, "txtOldVersion", Kit.Tmp(menu.transform, "txtOldVersion", "New version available"));
            foreach (var (field, text) in new[] { ("txtUpgradeSuccess", "Upgrade succeeded"), ("txtUpgradeFailed", "Upgrade failed") })
            {
                var result = Kit.Tmp(menu.transform, field, text);
                result.gameObject.SetActive(false);
                Kit.Set(menu, field, result);
            }
            Kit.Get<Slider>(menu, "sliderUpdateProgress").gameObject.SetActive(false);
        }
    }
}
