/*
 * Drives the pregame scene headlessly and checks what it shows. Game.Start opens a scene with no
 * server, Game.Frames and Game.Until advance simulated time, Game.Do calls a handler by name, and
 * Game.Line, Game.Screen and Game.Menus read back widget text and the stack of open menus.
 * StartConnected gives most tests a box that is already connected. Seed writes sessions straight
 * into UserRecordMgr so the records pages have data to page through. The tests share the "Player"
 * xUnit collection, so xUnit does not run them in parallel with each other.
 */
using System;
using System.IO;
using System.Linq;
using Core.Logic;
using Core.Logic.Managers;
using Core.UI;
using Host;
using Sensor;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The PREGAME scene on the player: the sensor connection, the app settings, records of past
    /// sessions, the box's network and hardware setup, levelling, about, log out and quit.
    /// </summary>
    [Collection("Player")]
    public class PregameTests
    {
        /// <summary>
        /// Starts the scene and waits 1.5 s, long enough for the box list to open (the first test
        /// sees it at 1.4 s). It then picks box 0 and waits 0.5 s for the connection, so later
        /// steps find "Direct mode" and enabled buttons.
        /// </summary>
        static void StartConnected()
        {
            Game.Start("PREGAME", noServer: true);
            Game.Frames(1.5f);
            Game.Do("BoxConnectionList.OnBoxSelected", "0");
            Game.Frames(0.5f);
        }

        /// <summary>
        /// Counts the lines of the screen dump that contain the text, so a line that holds it twice
        /// still counts once.
        /// </summary>
        static int Count(string text) => Game.Screen().Split('\n').Count(l => l.Contains(text));

        [Fact]
        public void FindsTheBoxesListsThemAndConnectsThePickedOne()
        {
            Game.Start("PREGAME", noServer: true);
            Game.Frames(0.2f);
            // At 0.2 s the search is still running, so the animator shows finding and the main
            // button is disabled.
            Assert.Equal("[animator finding]", Game.Line("ChooseModeMenu/animator"));
            Assert.Equal("Looking for the sensor...", Game.Line("ChooseModeMenu/txtStatus"));
            Assert.Equal("[button disabled]", Game.Line("mainButton"));
            // Pressing the sensor button during the search opens no further menu.
            Game.Do("ChooseModeMenu.OnSensorButtonPressed");
            Assert.Equal(new[] { "ChooseModeMenu" }, Game.Menus());

            // By 1.4 s in all, the search has ended and the box list is open with three boxes.
            Game.Frames(1.2f);
            Assert.Equal(new[] { "ChooseModeMenu", "BoxConnectionList" }, Game.Menus());
            Assert.Equal(3, Count("boxElement(Clone)/wifiName"));
            // Refresh closes the list and searches again; one more second brings back the same
            // three boxes.
            Game.Do("BoxConnectionList.OnRefreshPressed");
            Game.Frames(0.5f);
            Assert.Equal(new[] { "ChooseModeMenu" }, Game.Menus());
            Game.Frames(1f);
            Assert.Equal(3, Count("boxElement(Clone)/wifiName"));

            // Picking index 1 connects the second box. Its name, not the first box's, becomes the
            // sensor manager's current box, and the mode buttons become enabled.
            Game.Do("BoxConnectionList.OnBoxSelected", "1");
            Game.Frames(0.5f);
            Assert.Equal(new[] { "ChooseModeMenu" }, Game.Menus());
            Assert.Equal("[animator connect]", Game.Line("ChooseModeMenu/animator"));
            Assert.Equal("[button]", Game.Line("mainButton"));
            Assert.Equal("[button]", Game.Line("levelButton"));
            Assert.Equal("[button]", Game.Line("btnPRACTICE"));
            Assert.Equal("Direct mode", Game.Line("ChooseModeMenu/txtStatus"));
            Assert.Equal("TEST GSENSE1", ServiceLocator.Get<SensorMgr>().currentBoxInfo.name);
        }

        /// <summary>
        /// Sessions stored through the store's own calls, the newest last, each shot read from a
        /// recorded shot file; returns the id of the last.
        /// </summary>
        static int Seed(SESSION_TYPE type, int sessions, int shots)
        {
            var store = ServiceLocator.Get<UserRecordMgr>();
            string[] files = Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "testData", "Skytrak"), "*.dat");
            int id = 0;
            for (int s = 0; s < sessions; s++)
            {
                // Each session starts one hour later per session already stored, of any type,
                // which keeps seeded sessions in time order. For example, with 22 sessions stored,
                // the next starts 22 hours after the base time.
                var start = new DateTime(2024, 5, 1, 9, 0, 0).AddHours(store.CountAllSesstion(Enum.GetValues<SESSION_TYPE>().ToList()));
                id = store.AddSession(new ClubResultList { startTime = start, stopTime = start.AddMinutes(25), sessionType = type });
                int club = store.AddClub(id, new ClubResult { club_type = CLUB_TYPE.IRON7 });
                for (int i = 0; i < shots; i++)
                {
                    // Shot i reads file i modulo the file count, so the files are reused in turn
                    // once they run out.
                    var data = JsonUtility.FromJson<TestData>(File.ReadAllText(files[i % files.Length]));
                    FlightParams flight = data.flight.GetParams();
                    SpeedParams speed = data.speed.GetParams();
                    // Roll is 8% of carry and the total is carry plus roll; a 150 m carry gives 12
                    // m roll and 162 m total. The last speed is the total speed divided by 1.4, so
                    // 70 m/s gives 50 m/s.
                    var roll = Distance.FromMeters(flight.carry.TotalMeters * 0.08);
                    store.AddShot(club, new ResultData
                    {
                        speedParams = speed,
                        spinParams = data.spin.GetParams(),
                        flightParams = flight,
                        additionalParams = new AdditionalParams(roll, flight.carry + roll, default, Speed.FromMeterPerSecond(speed.totalSpeed.TotalMeterPerSecond / 1.4)),
                        linePoints = flight.pts.Select(p => p.point).ToList(),
                    });
                }
            }
            // Only the last session's id is returned; the earlier ids are dropped.
            return id;
        }

        [Fact]
        public void RecordsPageByTenPerTabAndDeletingShotsEmptiesTheClubAndSession()
        {
            StartConnected();
            // This makes 22 + 1 = 23 practice sessions, 3 pages of 10 with 3 on the last, plus 2
            // longest drive sessions. The newest has 3 shots, the others 1 each.
            Seed(SESSION_TYPE.PRACTICE, 22, 1);
            Seed(SESSION_TYPE.LONGEST_DRIVE, 2, 1);
            int newest = Seed(SESSION_TYPE.PRACTICE, 1, 3);
            Game.Do("ChooseModeMenu.OnBtnHumanMarkPressed");
            Game.Do("HumanMarkMenu.OnBtnHistoryPressed");
            Assert.Equal("Page 1 of 3", Game.Line("txtPage"));
            Assert.Equal(10, Count("session(Clone)/txtMode"));
            // Prev on the first page stays on page 1.
            Game.Do("HistoryMenu.OnBtnPrevPressed");
            Assert.Equal("Page 1 of 3", Game.Line("txtPage"));
            // Three Next presses from page 1 stop at the last page rather than going past it.
            Game.Do("HistoryMenu.OnBtnNextPressed");
            Game.Do("HistoryMenu.OnBtnNextPressed");
            Game.Do("HistoryMenu.OnBtnNextPressed");
            Assert.Equal("Page 3 of 3", Game.Line("txtPage"));
            Assert.Equal(3, Count("session(Clone)/txtMode"));
            // The "false" state shows the other tab, which holds just the two longest drive
            // sessions on one page.
            Game.Do("HistoryMenu.OnBtnChangeStatePressed", "false");
            Assert.Equal("Page 1 of 1", Game.Line("txtPage"));
            Assert.Equal(2, Count("txtMode: Longest Drive"));
            Assert.Equal("[button]", Game.Line("btnPractice"));
            Game.Do("HistoryMenu.OnBtnChangeStatePressed", "true");

            // Opening a session shows three rows, the three shots of the newest session.
            Game.Do("HistoryMenu.btnSession");
            Assert.Equal(3, Count("clubBlock(Clone)/row(Clone)/txtID"));
            // With the second row picked, the plot shows a single top line.
            Game.Do("HistoryTableHumanMarkMenu.row(Clone)#2");
            Game.Do("HistoryTableHumanMarkMenu.OnNavigatePlottingButtonPressed");
            Assert.Equal(1, Count("topLine(Clone): [line"));
            Game.Do("HistoryTableHumanMarkMenu.OnNavigateTableButtonPressed");
            var store = ServiceLocator.Get<UserRecordMgr>();
            // Each delete removes one row. After two deletes the club holds one shot; after the
            // third the club is gone, and so is the session, which leaves 22 practice sessions.
            Game.Do("HistoryTableElement.OnBtnDelete", "row(Clone)");
            Game.Do("HistoryTableElement.OnBtnDelete", "row(Clone)");
            Assert.Equal(1, store.GetClubResults(newest).Single().Count());
            Game.Do("HistoryTableElement.OnBtnDelete", "row(Clone)");
            Assert.Empty(store.GetClubResults(newest));
            Assert.Equal(22, store.CountAllSesstion(new() { SESSION_TYPE.PRACTICE }));
        }

        [Fact]
        public void SettingsAreSavedOnHideAndKeptAfterARestartWhereAutoConnectTakesTheFirstBox()
        {
            StartConnected();
            Game.Do("ChooseModeMenu.OnBtnHumanMarkPressed");
            // The device name shown is the connected simulated box's.
            Assert.Equal("XXX", Game.Line("TMPDeviceName"));
            Game.Do("HumanMarkMenu.PSCModeOff", "swPSCMode");
            Game.Do("HumanMarkMenu.OnToggleHandedness", "false", "swHandedness");
            Game.Do("HumanMarkMenu.OnDistanceUnitToggle", "true", "swDistanceUnit");
            Game.Do("HumanMarkMenu.OnSpeedUnitToggle", "true", "swSpeedUnit");
            Game.Do("HumanMarkMenu.OnAutoConnectionModeToggle", "false", "swAutoConnectionMode");
            // The switches are only saved when the menu hides; the 0.5 s wait lets that finish
            // before the restart.
            Game.Do("HumanMarkMenu.Hide");
            Game.Frames(0.5f);

            Game.Restart("PREGAME");
            Game.Frames(1.5f);
            // After the restart no box list opens, yet the sensor manager already holds the first
            // box.
            Assert.Equal(new[] { "ChooseModeMenu" }, Game.Menus());
            Assert.Equal("TEST GSENSE", ServiceLocator.Get<SensorMgr>().currentBoxInfo.name);
            Game.Do("ChooseModeMenu.OnBtnHumanMarkPressed");
            // Every switch reads back the state set before the restart, in the same widget text
            // format.
            foreach (var (widget, state) in new[] { ("swPSCMode", "off"), ("swHandedness", "off"), ("swDistanceUnit", "on"), ("swSpeedUnit", "on"), ("swAutoConnectionMode", "off") })
                Assert.Equal("[button] [switch " + state + "]", Game.Line(widget));

            // A language toggle that is switched off changes nothing.
            var bar = UnityEngine.Object.FindObjectOfType<LanguageBarElement>();
            bar.OnJapToggle(bar.transform.Find("Japanese").GetComponent<UnityEngine.UI.Toggle>());
            Assert.Equal("Practice", Game.Line("btnPRACTICE/label"));
            // Through Game.Do the Japanese toggle changes the mode label, the status text and the
            // handedness label, and turns the English toggle off.
            Game.Do("LanguageBarElement.OnJapToggle", "Japanese");
            Assert.Equal("練習", Game.Line("btnPRACTICE/label"));
            Assert.Equal("ダイレクトモード", Game.Line("ChooseModeMenu/txtStatus"));
            Assert.Equal("左打ち", Game.Line("TMPLeft"));
            Assert.Equal("[toggle off]", Game.Line("LanguageBar/English"));
            // The English toggle brings the English labels back.
            Game.Do("LanguageBarElement.OnEngToggle", "English");
            Assert.Equal("Left-handed", Game.Line("TMPLeft"));
        }

        [Fact]
        public void NetworkSetupSwitchesToTheScannedRouterThenBackToDirect()
        {
            StartConnected();
            Game.Do("ChooseModeMenu.OnSensorButtonPressed");
            Game.Frames(0.1f);
            // The box from StartConnected is in direct mode, so the status reads "Direct mode".
            Assert.Equal("Direct mode", Game.Line("NetworkConfigMenu/txtStatus"));
            // While already in direct mode, step 3 offers no button to enable it.
            Game.Do("NetworkConfigMenu.DirectModePressed");
            Assert.Null(Game.Line("step3/btnDirectConnectEnable"));
            Game.Do("NetworkConfigMenu.BackStepBtnPressed");

            Game.Do("NetworkConfigMenu.RouterModePressed");
            Game.Do("NetworkConfigMenu.NetworkWizardPressed");
            // During the scan a waiting menu is on top and the scan button stays disabled; 1.2 s
            // later there are 50 networks and the button works again.
            Game.Do("NetworkConfigMenu.ScanNetworkPressed");
            Assert.Equal("ResultWaitingMenu", Game.Menus().Last());
            Assert.Equal("[button disabled]", Game.Line("btnScanNetwork"));
            Game.Frames(1.2f);
            Assert.Equal(50, Count("network(Clone)/wifiName"));
            Assert.Equal("[button]", Game.Line("btnScanNetwork"));
            // Picking a network shows its name on the selected button and hides the scan list.
            Game.Do("NetworkConfigMenu.OnWifiSelect", "3");
            Assert.Equal("WIFI 3", Game.Line("btnSelectedNetwork/name"));
            Assert.Equal(0, Count("network(Clone)/wifiName"));
            // After connecting to the router, 2.5 s brings back the box list; picking box 0 gives
            // network mode.
            Game.Do("NetworkConfigMenu.ConnectNetworkPressed");
            Game.Frames(2.5f);
            Game.Do("BoxConnectionList.OnBoxSelected", "0");
            Game.Frames(0.5f);
            Assert.Equal("Network mode", Game.Line("ChooseModeMenu/txtStatus"));

            Game.Do("ChooseModeMenu.OnSensorButtonPressed");
            Game.Frames(0.1f);
            // Now that the box is on the router, the direct-mode enable button is shown.
            Game.Do("NetworkConfigMenu.DirectModePressed");
            Assert.Equal("[button]", Game.Line("step3/btnDirectConnectEnable"));
            // Going back to direct mode returns to the main menu searching again; after another
            // 1.2 s the box list opens, and connecting shows direct mode and the status image
            // colour.
            Game.Do("NetworkConfigMenu.ConnectDirectModePressed");
            Game.Frames(1.2f);
            Assert.Equal(new[] { "ChooseModeMenu" }, Game.Menus());
            Assert.Equal("[animator finding]", Game.Line("ChooseModeMenu/animator"));
            Game.Frames(1.2f);
            Game.Do("BoxConnectionList.OnBoxSelected", "0");
            Game.Frames(0.5f);
            Assert.Equal("Direct mode", Game.Line("ChooseModeMenu/txtStatus"));
            Assert.Equal("[image RGBA(0.200, 0.800, 0.300, 1.000)]", Game.Line("imgStatus1"));
        }

        [Fact]
        public void HardwareConfigShowsTheBoxNameAndChannelAndSendsNewOnes()
        {
            // Uses the SDK sensor. Its events come from another thread, so the steps wait on
            // conditions with Game.Until rather than fixed time.
            Game.Start("PREGAME", sdkSensor: true, noServer: true);
            Game.Until(() => Game.Menus().Contains("BoxConnectionList"));
            Game.Do("BoxConnectionList.OnBoxSelected", "0");
            Game.Until(() => Game.Line("levelButton") != null);
            Game.Do("ChooseModeMenu.OnBtnHumanMarkPressed");
            Game.Do("HumanMarkMenu.OnBtnHardwareConfigPressed");
            Game.Do("HardwareConfigMenu.OnBoxNameBtnPressed");
            Game.Do("HardwareConfigMenu.OnWifiChannelBtnPressed");
            // Both fields open filled with the box's current name and channel choices.
            Assert.Equal("[input \"Dalvirel-0123\"]", Game.Line("tmpInputField"));
            Assert.Equal("[dropdown 5 6]", Game.Line("tmpDropdown"));

            // The argument sets the field's value before apply is called; applying closes the name
            // input.
            Game.Do("HardwareConfigMenu.OnBoxNameApplyBtnPressed", "tmpInputField=Range-2");
            Game.Do("HardwareConfigMenu.OnWifiChannelApplyBtnPressed", "tmpDropdown=11");
            Assert.Null(Game.Line("tmpInputField"));
            var sensorMgr = ServiceLocator.Get<SensorMgr>();
            // The new name and channel reach the sensor only later, so the test waits until it
            // reports both.
            Game.Until(() => sensorMgr.GetDeviceName() == "Range-2" && sensorMgr.GetWifiChannel() == 11);
        }

        [Fact]
        public void LevelAdjustmentShowsRollAndTiltAndMarksAnAngleBeyondFiveDegrees()
        {
            StartConnected();
            Game.Do("ChooseModeMenu.OnBtnLevelAdjustPressed");
            Game.Frames(0.1f);
            // With the simulated box level, roll reads 0.0° and no roll indicator is shown.
            Assert.Equal("0.0°", Game.Line("txtRoll"));
            Assert.Null(Game.Line("imgRollIndicator"));
            Game.Do("LevelAdjustmentMenu.OnBackPressed");

            // Sets the private field on the sensor singleton; the menu is reopened so it reads the
            // new values. Roll -7.5 is beyond five degrees even though it is negative, so it gets
            // the red indicator; tilt 4.9 stays within and gets none.
            Kit.Set(GSenseSensor.instance, "boxParams", new BoxParams { roll = -7.5f, tilt = 4.9f });
            Game.Do("ChooseModeMenu.OnBtnLevelAdjustPressed");
            Game.Frames(0.1f);
            Assert.Equal("-7.5°", Game.Line("txtRoll"));
            Assert.Equal("4.9°", Game.Line("txtTilt"));
            Assert.Equal("[image RGBA(1.000, 0.200, 0.200, 1.000)]", Game.Line("imgRollIndicator"));
            Assert.Null(Game.Line("imgTiltIndicator"));
        }

        [Fact]
        public void AboutShowsTheVersionsAndTheUpgradeEndsInSuccessOrFailure()
        {
            StartConnected();
            Game.Do("ChooseModeMenu.OnBtnHumanMarkPressed");
            Game.Do("HumanMarkMenu.OnBtnAboutPressed");
            Game.Frames(0.1f);
            // The software version comes from PregameScene.VERSION; the serial and firmware
            // version come from the simulated box.
            Assert.Equal(PregameScene.VERSION, Game.Line("txtSoftwareVersion"));
            Assert.Equal("XXX", Game.Line("txtSerialNumber"));
            Assert.Equal("1.0.8", Game.Line("txtFirmwareVersion"));
            Assert.NotNull(Game.Line("txtOldVersion"));
            // After one second the upgrade slider stands at 0.99 and success is shown.
            Game.Do("AboutMenu.onUpgradeButtonPressed");
            Game.Frames(1f);
            Assert.Equal("[slider 0.99]", Game.Line("sliderUpdateProgress"));
            Assert.Equal("Upgrade succeeded", Game.Line("txtUpgradeSuccess"));

            // With upgradeSuccess set to false the next upgrade shows only the failure text.
            Kit.Set(GSenseSensor.instance, "upgradeSuccess", false);
            Game.Do("AboutMenu.onUpgradeButtonPressed");
            Game.Frames(0.2f);
            Assert.Null(Game.Line("txtUpgradeSuccess"));
            Assert.Equal("Upgrade failed", Game.Line("txtUpgradeFailed"));

            // With no newer firmware the upgrade button is disabled.
            Game.Do("AboutMenu.Hide");
            Game.Frames(0.5f);
            // With upgradeAvailable false, reopening About still shows the latest version but
            // disables the upgrade button.
            Kit.Set(GSenseSensor.instance, "upgradeAvailable", false);
            Game.Do("HumanMarkMenu.OnBtnAboutPressed");
            Assert.NotNull(Game.Line("txtLatestVersion"));
            Assert.Equal("[button disabled]", Game.Line("btnUpgrade"));
        }

        [Fact]
        public void LogoutClearsTheLoginAndExitEndsTheProgramNoClosesEachPrompt()
        {
            StartConnected();
            // A saved login gives logout something to clear.
            ServerAPIMgr.SaveLogin("KEY-1");
            Game.Do("ChooseModeMenu.OnBtnHumanMarkPressed");
            Game.Do("HumanMarkMenu.OnBtnLogoutPressed");
            // No closes just the prompt, leaving the settings menu open.
            Game.Do("LogoutPromtMenu.BtnNoPressed");
            Assert.Equal(new[] { "ChooseModeMenu", "HumanMarkMenu" }, Game.Menus());
            Game.Do("HumanMarkMenu.OnBtnLogoutPressed");
            // Yes switches to the LOGIN scene and clears the saved login.
            Game.Do("LogoutPromtMenu.BtnYesPressed");
            Game.Frames(0.2f);
            Assert.Equal("LOGIN", Game.Scene);
            Assert.False(ServerAPIMgr.IsLogginIn());

            // The scene changed, so the pregame scene is started again for the exit prompt.
            StartConnected();
            Game.Do("ChooseModeMenu.OnCloseBtnPressed");
            Game.Do("ExitPromptMenu.BtnNoPressed");
            Assert.Equal(new[] { "ChooseModeMenu" }, Game.Menus());
            // No leaves the quit flag unset; only Yes sets it.
            Assert.False(Player.QuitRequested);
            Game.Do("ChooseModeMenu.OnCloseBtnPressed");
            Game.Do("ExitPromptMenu.BtnYesPressed");
            Assert.True(Player.QuitRequested);
        }
    }
}
