/*
 * Exercises the practice session export from the session table. The Export helper seeds a live
 * session with three fixed result rows, opens the export dialog, optionally presses the format
 * switch to pick PDF, and feeds the folder prompt through redirected console input. One test
 * checks the CSV's per-club blocks and averages in a freshly created folder and that the dialog
 * closes. The other checks that a PDF lands in the temporary cache path, under a name built from
 * the session start time, and that the PDF choice is kept in settings and on the switch.
 */
using System;
using System.IO;
using System.Linq;
using Core.Logic;
using Core.Logic.Managers;
using Core.Logic.Practice;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Classes in the same xUnit collection run one after another, which matters because every
    /// Game.Start resets the one static player.
    /// </summary>
    [Collection("Player")]
    public class ExportTests
    {
        /// <summary>
        /// This is looked up on each access, so after Game.Start it reads the settings of the newly
        /// started program.
        /// </summary>
        static SettingInfo Settings => ServiceLocator.Get<SettingMgr>().settingInfo;

        /// <summary>
        /// Two driver shots and an iron shot in the session, the session table's export dialog open
        /// and started; the folder prompt is answered with the given lines.
        /// </summary>
        static void Export(bool pdf, string answers)
        {
            Game.Start("PRACTICE", noServer: true);
            ClubResultList session = ServiceLocator.Get<PracticeLogic>().clubResultList;
            // Row(200, 220) means carry 200 and total 220, which gives a run of 20 yards.
            session.AddResult(CLUB_TYPE.DRIVER1, PracticeTests.Row(200, 220));
            session.AddResult(CLUB_TYPE.DRIVER1, PracticeTests.Row(220, 240));
            session.AddResult(CLUB_TYPE.IRON7, PracticeTests.Row(150, 160));
            Game.Do("HistoryTableMenu.Show");
            Game.Do("HistoryTableMenu.OnExportPressed");
            // Runs a tenth of a second of frames so the export menu opened by the previous command
            // is present before its own commands are sent.
            Game.Frames(0.1f);
            if (pdf)
            {
                Game.Do("PracticeExportMenu.formatSwitch");
            }
            // Standard input must be replaced before the export command runs, because that command
            // reads its folder answers from it line by line.
            Console.SetIn(new StringReader(answers));
            Game.Do("PracticeExportMenu.OnExportPressed");
        }

        /// <summary>
        /// Each call gives a new, empty, existing folder under the system temp path, named by a
        /// dash-free GUID, so nothing else can be found in it.
        /// </summary>
        static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "golf-tests", Guid.NewGuid().ToString("N"))).FullName;

        [Fact]
        public void CsvHasABlockPerClubWithItsAverageAndGoesToTheFolderTyped()
        {
            string folder = NewFolder();
            Export(false, folder + "\n");

            // Single throws if the export wrote no file or more than one into the folder.
            string file = Directory.GetFiles(folder).Single();
            Assert.EndsWith(".csv", file);
            string header = "SHOT,BALL,CLUB,LAUNCH,SIDE,BACK,SIDE,OFFLINE,HEIGHT,CARRY,RUN,TOTAL", units = "#,MS,MS,DEG,DEG,RPM,RPM,YD,YD,YD,YD,YD";
            // Each club gets a quoted name line, the header, the units, one row per shot numbered
            // from 1 within the block, an AVG row and a blank line. For the driver, carry averages
            // (200 + 220) / 2 = 210 and total averages (220 + 240) / 2 = 230.
            Assert.Equal(new[]
            {
                "\"Driver 1\"", header, units,
                "1,60.0,45.0,12.0,1.0,3000.0,100.0,2.0,30.0,200.0,20.0,220.0",
                "2,60.0,45.0,12.0,1.0,3000.0,100.0,2.0,30.0,220.0,20.0,240.0",
                "AVG,60.0,45.0,12.0,1.0,3000.0,100.0,2.0,30.0,210.0,20.0,230.0",
                "",
                "\"Iron 7\"", header, units,
                "1,60.0,45.0,12.0,1.0,3000.0,100.0,2.0,30.0,150.0,10.0,160.0",
                "AVG,60.0,45.0,12.0,1.0,3000.0,100.0,2.0,30.0,150.0,10.0,160.0",
                "",
            }, File.ReadAllLines(file));
            // The switch was never pressed, so the stored format stays non-PDF.
            Assert.False(Settings.isExportToPDF);
            Assert.DoesNotContain("PracticeExportMenu", Game.Menus());
        }

        [Fact]
        public void PdfFormatIsKeptAndACancelledPromptLeavesTheFileWhereItWasWritten()
        {
            // A folder that does not exist is asked again; the empty line cancels.
            Export(true, "no-such-folder-here\n\n");

            DateTime start = ServiceLocator.Get<PracticeLogic>().sessionDateTime;
            // The name comes from the session start time in yyyyMMdd_HHmmss form, inside the
            // temporary cache path where the file was written before the prompt.
            string file = Path.Combine(Application.temporaryCachePath, string.Format("Practice_{0:yyyyMMdd_HHmmss}.pdf", start));
            // Only the first five characters are compared, which is the PDF header signature.
            Assert.StartsWith("%PDF-", File.ReadAllText(file).Substring(0, 5));
            Assert.True(Settings.isExportToPDF);
            // Reopening the dialog must show PDF on the switch, which reads the saved choice back.
            Game.Do("HistoryTableMenu.OnExportPressed");
            Game.Frames(0.1f);
            Assert.Equal("PDF", Game.Line("formatSwitch/imgOn/txtOn"));
            // The file lies outside the per-test folders, so it is removed here.
            File.Delete(file);
        }
    }
}
