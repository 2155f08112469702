using System;
using System.Collections.Generic;
using System.Linq;
using Core.Logic;
using Core.Logic.Managers;
using Core.Logic.Practice;
using Core.UI;
using Core.UI.Element;
using Lean.Localization;
using Michsky.UI.ModernUIPack;
using Test;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// PRACTICE: the range (ground, centre line, range markers, camera), the ball with its template
    /// body, the practice logic, and the scene's menu manager with the practice board first and a
    /// prefab for every menu the practice opens.
    /// </summary>
    public static class PracticeScene
    {
        /// <summary>A golf ball's radius in metres.</summary>
        const float BALL_RADIUS = 0.02135f;

        /// <summary>The camera animator's states, in CAMERA_ANGLE order.</summary>
        static readonly string[] CAMERA_STATES = { "FirstPerson", "FirstPersonFar", "Dynamic", "Downrange", "FollowBall", "Degree45" };

        /// <summary>The camera choices practice offers (all but FOLLOW_BALL) and the tracer counts.</summary>
        static readonly CAMERA_ANGLE[] PRACTICE_ANGLES = { CAMERA_ANGLE.FIRST_PERSON, CAMERA_ANGLE.FIRST_PERSON_FAR, CAMERA_ANGLE.DYNAMIC, CAMERA_ANGLE.DOWNRANGE, CAMERA_ANGLE.DEGREE45 };
        static readonly int[] LINE_COUNTS = { 1, 5, 50 };

        static readonly string[] SWITCHES = { "swShowRangeMarkers", "swShowCenterLine", "swShowDispersion", "swShowCarryDistance", "swShowCarryDispersion", "swHandedness", "swShowSpinAxis" };

        /// <summary>The practice board's elements by slot, as ResultData.GetPracticeResultSet fills them.</summary>
        static readonly string[] BOARD = { "heroTotal", "heroCarry", "avgTotal", "side", "launchAngle", "backSpin", "ballSpeed", "clubSpeed", "sideSpin", "horizontalAngle", "total", "carry", "spinAxis", "avgCarry" };

        /// <summary>The session table's columns, as ResultData.GetPracticeHistoryResultSet fills them.</summary>
        static readonly string[] COLUMNS = { "ballSpeed", "clubSpeed", "launchAngle", "backSpin", "sideSpin", "horizontalAngle", "side", "height", "carry", "run", "total" };

        /// <summary>Angles are shown with one decimal.</summary>
        static readonly string[] DECIMAL = { "launchAngle", "horizontalAngle", "spinAxis", "LaunchAngle", "ClubAttackAngle", "BallSpinImage" };

        public static void Build()
        {
            Scenes.EnsurePregameManagers();
            var logic = Kit.Make<PracticeLogic>("PracticeLogic");
            BuildRange(logic);
            Kit.Set(logic, "trajectoryWidthMultiplierNormal", 1f);
            Kit.Set(logic, "trajectoryWidthMultiplierFar", 3f);

            var manager = Kit.Make<MenuManager>("PracticeMenuManager");
            Kit.Menu<PracticeMenu>(manager, BuildPracticeMenu);
            Kit.Menu<SideMenu>(manager);
            Kit.Menu<NumericMenu>(manager, BuildNumeric);
            Kit.Menu<HistoryTableMenu>(manager, BuildHistoryTable);
            Kit.Menu<PracticeExportMenu>(manager, BuildExport);
            Kit.Menu<SettingMenu>(manager, BuildSetting);
            Kit.Menu<DistanceConfigMenu>(manager, BuildDistanceConfig);
            Kit.Menu<PracticeClubSelectMenu>(manager, BuildClubSelect);
            Kit.Menu<PracticeClubRenameMenu>(manager, menu =>
            {
                var field = Kit.Input(menu.transform, "inputField");
                field.gameObject.AddComponent<InputFieldExtension>();
                Kit.Set(menu, "inputField", field);
            });
            Kit.Menu<PracticeExitPromtMenu>(manager);

            logic.gameObject.SetActive(true);
            manager.gameObject.SetActive(true);
        }

        /// <summary>
        /// The ground is a box whose top is at y = 0; the ball's template body waits inactive under
        /// the balls' parent at the tee, with the golf ball's size and a trail.
        /// </summary>
        internal static void BuildRange(MonoBehaviour logic)
        {
            var camera = Kit.Go("MainCamera").AddComponent<Animator>();
            Kit.Set(logic, "cameraAnimator", camera);
            Kit.Set(logic, "cameraStates", CAMERA_STATES.ToList());

            var grass = new PhysicMaterial { name = "Grass", bounciness = 0.3f };
            var ground = Kit.Go("Ground").AddComponent<BoxCollider>();
            ground.size = new Vector3(200f, 1f, 700f);
            ground.center = new Vector3(0f, -0.5f, 300f);
            ground.material = grass;

            var centerLine = Kit.Go("CenterLine");
            centerLine.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
            if (logic is PracticeLogic) Kit.Set(logic, "goCenterLine", centerLine);
            var markers = Kit.Go("RangeMarkers");
            for (int i = 1; i <= 6; i++)
            {
                Kit.Tmp(markers.transform, "marker", (i * 50).ToString());
            }
            Kit.Set(logic, "goRangeMarkers", markers);

            var balls = Kit.Go("Balls");
            var template = Kit.Go("BallTemplate", balls.transform, false);
            template.AddComponent<Rigidbody>().mass = 0.0459f;
            template.AddComponent<SphereCollider>().radius = BALL_RADIUS;
            var trail = template.AddComponent<TrailRenderer>();
            Kit.Set(template.AddComponent<BallSimulator>(), "trailRenderer", trail);

            var ball = Kit.Make<BallBehavior>("BallBehavior");
            Kit.Set(ball, "templateBallSimulationBody", template);
            Kit.Set(ball, "grassPhysics", grass);
            Kit.Set(ball, "ballMaterial", new PhysicMaterial { name = "Ball", bounciness = 0.6f });
            Kit.Set(ball, "ballWedgeShortMaterial", new PhysicMaterial { name = "BallWedgeShort", bounciness = 0.3f });
            Kit.Set(ball, "ballAfterContactMaterial", new PhysicMaterial { name = "BallAfterContact", bounciness = 0.2f });
            // 70 % of the path's exit speed is kept when physics takes over; the trail is widest at
            // 30 m of height.
            Kit.Set(ball, "percentage", 0.7f);
            Kit.Set(ball, "trajectoryWidthCurveMin", 0.2f);
            Kit.Set(ball, "trajectoryWidthCurveMax", 1f);
            Kit.Set(ball, "trajectoryMaxHeight", 30f);
            ball.gameObject.SetActive(true);
            Kit.Set(logic, "ballBehavior", ball);
        }

        /// <summary>
        /// The board's 14 result elements, the replay buttons, the club button and the top-down
        /// lines: the hidden line template and the dispersion ellipse share one parent.
        /// </summary>
        static void BuildPracticeMenu(PracticeMenu menu)
        {
            var board = Kit.Go("results_board", menu.transform);
            Kit.Set(menu, "results_board", board);
            Kit.Set(menu, "resultElements", BOARD.Select(name => Result(board.transform, name)).ToList());

            var replay = Kit.Go("replay_board", menu.transform);
            Kit.Button(replay.transform, "btnReplay");
            Kit.Button(replay.transform, "btnDelete");
            Kit.Set(menu, "replay_board", replay);
            Kit.Set(menu, "btnSideMenu", Kit.Button(menu.transform, "btnSideMenu").gameObject);
            var club = Kit.Button(menu.transform, "btnClubSelection");
            club.gameObject.AddComponent<Image>();
            Kit.Set(menu, "btnClubSelection", club.gameObject);
            string clubName = ServiceLocator.Get<SettingMgr>().settingInfo.GetClubNameWithType(CLUB_TYPE.DRIVER1);
            Kit.Set(menu, "txtClubName", Kit.Tmp(club.transform, "txtClubName", clubName));
            Kit.Set(menu, "colorBatteryDead", Color.red);

            var trails = Kit.Go("trails", menu.transform);
            var template = Kit.Go("uiTrailTemplate", trails.transform, false);
            template.AddComponent<UILineRenderer>();
            Kit.Set(menu, "uiTrailTemplate", template);
            Kit.Set(menu, "ellipse", Kit.Make<EllipseTesting>("ellipse", trails.transform));
        }

        /// <summary>The numeric view: 14 values (the last one the club's name), the bars and the line.</summary>
        internal static void BuildNumeric(NumericMenu menu)
        {
            var values = Kit.Go("values", menu.transform);
            var elements = new List<IResultElement>();
            foreach (ResultData.standardResultName slot in Enum.GetValues(typeof(ResultData.standardResultName)))
            {
                if (slot == ResultData.standardResultName.TargetClub)
                {
                    elements.Add(Kit.Tmp(values.transform, slot.ToString()).gameObject.AddComponent<ResultTMPElement>());
                }
                else
                {
                    elements.Add(Result(values.transform, slot.ToString()));
                }
            }
            Kit.Set(menu, "resultElements", elements);

            // Bars and ruler are 350 high, the GRAPH_MAX_YD the code scales by: one unit a yard.
            var graph = (RectTransform)Kit.Go("graph", menu.transform).transform;
            graph.sizeDelta = new Vector2(100f, 350f);
            Kit.Set(menu, "graphCarry", Kit.Go("graphCarry", graph).AddComponent<Image>());
            Kit.Set(menu, "graphTotal", Kit.Go("graphTotal", graph).AddComponent<Image>());
            var ruler = (RectTransform)Kit.Go("rtRulerGraph", menu.transform).transform;
            ruler.sizeDelta = new Vector2(350f, 350f);
            Kit.Set(menu, "rtRulerGraph", ruler);
            var lineParent = Kit.Go("uiLineRendererParent", menu.transform);
            Kit.Set(menu, "uiLineRendererParent", lineParent.transform);
            Kit.Set(menu, "uILineRenderer", Kit.Go("uILineRenderer", lineParent.transform).AddComponent<UILineRenderer>());
            Kit.Set(menu, "goDeletelastShots", new List<GameObject> { Kit.Button(menu.transform, "btnDeleteLastShot").gameObject });

            var club = Kit.Button(menu.transform, "btnClubSelection");
            Kit.Set(menu, "btnClubSelection", club.gameObject);
            Kit.Set(menu, "imgClub", club.gameObject.AddComponent<Image>());
            Kit.Set(menu, "txtClubName", Kit.Tmp(club.transform, "txtClubName"));
        }

        /// <summary>
        /// The session table: unit labels over the columns, the content list with the club block
        /// template (its row and average row templates inside it), and the plot view.
        /// </summary>
        static void BuildHistoryTable(HistoryTableMenu menu)
        {
            var table = Kit.Go("goShotHistory", menu.transform);
            Kit.Set(menu, "goShotHistory", table);
            var header = Kit.Go("header", table.transform);
            Kit.Set(menu, "txtSpeedUnit", COLUMNS.Take(2).Select(c => Kit.Tmp(header.transform, c)).ToList());
            Kit.Set(menu, "txtDistanceUnit", COLUMNS.Skip(6).Select(c => Kit.Tmp(header.transform, c)).ToList());

            var content = Kit.Go("Content", table.transform);
            content.AddComponent<VerticalLayoutGroup>();
            Kit.Set(menu, "Content", (RectTransform)content.transform);
            Kit.Set(menu, "tfContent", content.transform);

            var block = Kit.Go("clubBlock", content.transform, false);
            var element = block.AddComponent<HistoryTableElement>();
            Kit.Set(element, "historyTableRowTemplate", Row(block.transform, "row", true));
            Kit.Set(element, "avgTableRowTemplate", Row(block.transform, "avgRow", false));
            OnWake(element, e =>
            {
                Kit.Get<HistoryTableElement.OnElementChangedEvent>(e, "onElementChanged").AddListener(() => HistoryTableMenu.Instance.OnHistoryElementChanged(e));
                Kit.Get<GameObject>(e, "btnSelectall").GetComponent<Button>().onClick.AddListener(e.OnSelectAll);
                Kit.Get<GameObject>(e, "btnDeselectall").GetComponent<Button>().onClick.AddListener(e.OnDeselectAll);
                Kit.Get<GameObject>(e, "btnShowall").GetComponent<Button>().onClick.AddListener(() => e.OnToggleShowAll(true));
                Kit.Get<GameObject>(e, "btnShowAvg").GetComponent<Button>().onClick.AddListener(() => e.OnToggleShowAll(false));
            });
            Kit.Set(menu, "shotHistoryElementTemplate", block);

            BuildPlotting(menu);
        }

        /// <summary>
        /// A table row: pressed, it is selected (and counted by its club block); a shot row also
        /// gets its delete button when it is made.
        /// </summary>
        internal static GameObject Row(Transform block, string name, bool canDelete)
        {
            var go = Kit.Go(name, block, false);
            var background = go.AddComponent<Image>();
            go.AddComponent<Button>();
            var row = go.AddComponent<HistoryTableRow>();
            Kit.Set(row, "normalColor", Color.white);
            Kit.Set(row, "seletedColor", new Color(1f, 0.85f, 0.2f));
            Kit.Set(row, "resultElements", COLUMNS.Select(c => Result(go.transform, c, false)).ToList());
            Kit.Set(row, "backgroundImgs", new List<Image> { background });
            OnWake(row, r =>
            {
                var element = r.GetComponentInParent<HistoryTableElement>();
                r.GetComponent<Button>().onClick.AddListener(() =>
                {
                    r.OnSelect();
                    element.OnRowSelected(r);
                });
                if (canDelete)
                {
                    Kit.Button(r.transform, "btnDelete").onClick.AddListener(() => element.OnBtnDelete(r));
                }
            });
            return go;
        }

        /// <summary>
        /// A table menu's plot: side and top views (scaled together for yards) with their line
        /// templates, each ending in a dot; the list of club headers and shot buttons; the ellipse
        /// in the top view. The plot is built (its lines found by GetComponentInChildren) beside
        /// the menu's plot panel, which starts off, so the views are active when the menu fills them.
        /// </summary>
        internal static void BuildPlotting(Component menu)
        {
            var plotting = Kit.Go("plotting", menu.transform);
            Kit.Set(menu, "goShotPlotting", Kit.Go("goShotPlotting", plotting.transform, false));
            var side = Kit.Go("sideView", plotting.transform);
            var top = Kit.Go("topView", plotting.transform);
            var list = Kit.Go("shots", plotting.transform);
            var header = Kit.Go("clubHeader", list.transform, false);
            Kit.Go("swatch", Kit.Go("ring", Kit.Go("frame", header.transform).transform).transform).AddComponent<Image>();
            Kit.Tmp(header.transform, "club");
            var shot = Kit.Go("shot", list.transform, false);
            shot.AddComponent<Image>();
            shot.AddComponent<Button>();
            Kit.Tmp(shot.transform, "id");
            Kit.Tmp(shot.transform, "total");

            var component = plotting.AddComponent<HistoryPlotting>();
            Kit.Set(component, "sideLineTemplate", PlotLine(side.transform, "sideLine"));
            Kit.Set(component, "topLineTemplate", PlotLine(top.transform, "topLine"));
            Kit.Set(component, "clubHeaderTemplate", header);
            Kit.Set(component, "shotTemplate", shot);
            Kit.Set(component, "originalLineWidth", 2f);
            Kit.Set(component, "highlightLineWidth", 4f);
            Kit.Set(component, "sideButtonHighlight", new Color(1f, 0.85f, 0.2f));
            Kit.Set(component, "sideButtonUnHighlight", Color.white);
            Kit.Set(component, "tfScalers", new List<Transform> { side.transform, top.transform });
            Kit.Set(component, "ellipse", Kit.Make<EllipseTesting>("ellipse", top.transform));
            Kit.Set(menu, "historyPlotting", component);
        }

        static GameObject PlotLine(Transform parent, string name)
        {
            var go = Kit.Go(name, parent, false);
            go.AddComponent<UILineRenderer>();
            Kit.Go("dot", go.transform).AddComponent<Image>();
            return go;
        }

        /// <summary>
        /// The export dialog: the format switch (on is PDF), whose label shows the chosen format and
        /// whose change is the menu's format toggle.
        /// </summary>
        static void BuildExport(PracticeExportMenu menu)
        {
            var go = Kit.Go("formatSwitch", menu.transform);
            go.AddComponent<Button>();
            var formatSwitch = go.AddComponent<SwitchButton>();
            Kit.Get<TextMeshProUGUI>(formatSwitch, "txtOn").text = "PDF";
            Kit.Get<TextMeshProUGUI>(formatSwitch, "txtOn").transform.SetParent(Kit.Get<Image>(formatSwitch, "imgOn").transform, false);
            Kit.Get<TextMeshProUGUI>(formatSwitch, "txtOff").text = "CSV";
            Kit.Get<TextMeshProUGUI>(formatSwitch, "txtOff").transform.SetParent(Kit.Get<Image>(formatSwitch, "imgOff").transform, false);
            formatSwitch.onSwitchValueChanged = new SwitchButton.OnSwitchValueChanged();
            Kit.Set(menu, "formatSwitch", formatSwitch);
            OnWake(menu, m => Kit.Get<SwitchButton>(m, "formatSwitch").onSwitchValueChanged.AddListener(m.OnFormatExportToggle));
        }

        /// <summary>
        /// The practice settings: the dropdowns with their items (each item a button that picks it),
        /// the switches, the course condition slider from 50 to 150 %, and one toggle a ball type in
        /// DISTANCE_CONFIG_TYPE order; each widget is wired to its handler.
        /// </summary>
        internal static void BuildSetting(SettingMenu menu)
        {
            Kit.Set(menu, "dropdownCameraAngle", Dropdown(Kit.Make<CustomDropdown>("dropdownCameraAngle", menu.transform), PRACTICE_ANGLES.Select(a => a.ToString())));
            Kit.Set(menu, "dropdownLineCount", Dropdown(Kit.Make<CustomDropdownNoTranslate>("dropdownLineCount", menu.transform), LINE_COUNTS.Select(c => c.ToString())));
            var slider = Kit.Slider(menu.transform, "slCourseCondition", 50f, 150f, 50f);
            Kit.Set(menu, "slCourseCondition", slider);
            foreach (string field in SWITCHES)
            {
                var go = Kit.Go(field, menu.transform);
                go.AddComponent<Button>();
                Kit.Set(menu, field, go.AddComponent<SwitchManager>());
            }
            var group = Kit.Get<ToggleGroup>(menu, "tgDistanceConfiguration");
            foreach (DISTANCE_CONFIG_TYPE type in Enum.GetValues(typeof(DISTANCE_CONFIG_TYPE)))
            {
                Kit.Toggle(group.transform, type.ToString(), type == DISTANCE_CONFIG_TYPE.PRACTICE, group);
            }

            OnWake(menu, m =>
            {
                Switch(m, "swShowRangeMarkers", m.OnToggleRangeMarkers);
                Switch(m, "swShowCenterLine", m.OnToggleCenterLine);
                Switch(m, "swShowDispersion", _ => m.OnDispersionSettingChanged());
                Switch(m, "swShowCarryDistance", _ => m.OnMainCarryChanged());
                Switch(m, "swShowCarryDispersion", _ => m.OnDispersionChanged());
                Switch(m, "swHandedness", m.OnToggleHandedness);
                Switch(m, "swShowSpinAxis", _ => m.OnSpinDisplayChanged());
                Kit.Get<Slider>(m, "slCourseCondition").onValueChanged.AddListener(_ => m.OnCourseConditionChanged());
                foreach (Toggle toggle in Kit.Get<ToggleGroup>(m, "tgDistanceConfiguration").GetComponentsInChildren<Toggle>())
                {
                    toggle.onValueChanged.AddListener(_ => m.OnMainDistanceConfigurationChanged());
                }
                Kit.Get<CustomDropdown>(m, "dropdownCameraAngle").dropdownEvent.AddListener(i => m.OnCameraAngleChanged((int)PRACTICE_ANGLES[i]));
                Kit.Get<CustomDropdown>(m, "dropdownLineCount").dropdownEvent.AddListener(i => m.OnTracersCountChanged(LINE_COUNTS[i]));
            });
        }

        /// <summary>A switch's on and off events both go to the handler, with the new state.</summary>
        static void Switch(SettingMenu menu, string field, Action<bool> handler)
        {
            var sw = Kit.Get<SwitchManager>(menu, field);
            sw.OnEvents.AddListener(() => handler(true));
            sw.OffEvents.AddListener(() => handler(false));
        }

        /// <summary>A dropdown's items, each with a button named after it that picks it.</summary>
        static CustomDropdown Dropdown(CustomDropdown dropdown, IEnumerable<string> items)
        {
            foreach (string item in items)
            {
                dropdown.dropdownItems.Add(new CustomDropdown.Item { itemName = item });
                Kit.Button(dropdown.transform, item);
            }
            OnWake(dropdown, d =>
            {
                for (int i = 0; i < d.dropdownItems.Count; i++)
                {
                    int index = i;
                    d.transform.Find(d.dropdownItems[i].itemName).GetComponent<Button>().onClick.AddListener(() => d.SelectItem(index));
                }
            });
            dropdown.gameObject.SetActive(true);
            return dropdown;
        }

        /// <summary>The band editor: a slider from 0 to 200 % a band, its label following its value.</summary>
        static void BuildDistanceConfig(DistanceConfigMenu menu)
        {
            var bands = Kit.Go("bands", menu.transform);
            var band = Kit.Go("band", bands.transform, false);
            var slider = band.AddComponent<Slider>();
            slider.maxValue = 200f;
            slider.wholeNumbers = true;
            var config = band.AddComponent<DistanceConfigSlider>();
            Kit.Set(config, "slider", slider);
            OnWake(config, c => Kit.Get<Slider>(c, "slider").onValueChanged.AddListener(_ => c.OnValueChanged()));
            Kit.Set(menu, "distanceConfigSliderTemplate", band);
        }

        /// <summary>
        /// The club picker: a button a club from DRIVER1 in enum order, named after it, with its
        /// colour swatch at child 0/0/0 and its name label; the trajectory thickness toggles in
        /// TRAJECTORY_THICKNESS order.
        /// </summary>
        static void BuildClubSelect(PracticeClubSelectMenu menu)
        {
            var grid = Kit.Go("clubs", menu.transform);
            var buttons = new List<GameObject>();
            for (CLUB_TYPE type = CLUB_TYPE.DRIVER1; type <= CLUB_TYPE.LW2; type++)
            {
                var button = Kit.Button(grid.transform, type.ToString());
                button.gameObject.AddComponent<Image>();
                var frame = Kit.Go("frame", button.transform, false);
                Kit.Go("swatch", Kit.Go("ring", frame.transform).transform).AddComponent<Image>();
                Kit.Tmp(button.transform, "name");
                buttons.Add(button.gameObject);
            }
            Kit.Set(menu, "goClubButtons", buttons);

            var thickness = Kit.Get<RectTransform>(menu, "rtTrajectoryThickness");
            var group = thickness.gameObject.AddComponent<ToggleGroup>();
            foreach (TRAJECTORY_THICKNESS value in Enum.GetValues(typeof(TRAJECTORY_THICKNESS)))
            {
                Kit.Toggle(thickness, value.ToString(), value == TRAJECTORY_THICKNESS.NORMAL, group);
            }
            OnWake(menu, m =>
            {
                var toggles = Kit.Get<RectTransform>(m, "rtTrajectoryThickness");
                toggles.GetChild(0).GetComponent<Toggle>().onValueChanged.AddListener(m.OnThicknessThin);
                toggles.GetChild(1).GetComponent<Toggle>().onValueChanged.AddListener(m.OnThicknessMedium);
                toggles.GetChild(2).GetComponent<Toggle>().onValueChanged.AddListener(m.OnThicknessThick);
            });
        }

        /// <summary>
        /// A result element with its "value" text (one decimal for angles) and its "unit" text,
        /// translated from the unit's key.
        /// </summary>
        internal static ResultElement Result(Transform parent, string name, bool withUnit = true)
        {
            var element = Kit.Make<ResultElement>(name, parent);
            var value = Kit.Tmp(element.transform, "value");
            if (DECIMAL.Contains(name)) value.tag = "Decimal";
            Kit.Set(element, "txtValue", value);
            if (withUnit)
            {
                var unit = Kit.Tmp(element.transform, "unit");
                Kit.Set(element, "txtUnit", unit);
                Kit.Set(element, "leanLocalized", unit.gameObject.AddComponent<LeanLocalizedTextMeshProUGUI>());
            }
            else
            {
                Kit.Set(element, "txtUnit", null);
                Kit.Set(element, "leanLocalized", null);
            }
            element.gameObject.SetActive(true);
            return element;
        }

        /// <summary>
        /// Makes the calls the editor keeps on a prefab's widgets (a button's OnClick, a switch's
        /// events) again on each copy as it wakes, so they reach the copy's own objects.
        /// </summary>
        internal static void OnWake<T>(T component, Action<T> wire) where T : Component =>
            component.gameObject.AddComponent<Calls>().wire = go => wire(go.GetComponent<T>());

        class Calls : MonoBehaviour
        {
            public Action<GameObject> wire;

            void Awake() => wire(gameObject);
        }
    }
}
