/*
 * Exports a practice session's club results as PDF or CSV and then moves the file into a folder
 * the user picks. Show opens the menu, and Init displays the session start date and sets the
 * format switch from the saved setting. Toggling the switch writes the choice back to settings.
 * OnExportPressed writes the file with the chosen exporter, closes the menu and then opens a
 * folder dialog.
 */
using UnityEngine.UI.Extensions;
using TMPro;
using UnityEngine;
using Core.Logic.Practice;
using Core.Logic;
using System.IO;
using System;
using SFB;
using Core.Logic.Managers;
using Lean.Localization;
using Core.UI.Element;

namespace Core.UI
{
    public class PracticeExportMenu : Menu<PracticeExportMenu>
    {
        [SerializeField] private Color highlightColor;
        [SerializeField] private Color normalColor;
        [SerializeField] private SwitchButton formatSwitch;

        [SerializeField] private TextMeshProUGUI txtDate;
        [SerializeField] private TMP_InputField txtName;
        [SerializeField] private TMP_InputField txtComment;

        private DateTime sessionDate;
        private ClubResultList clubResultList;

        private ExportCSV exportCSV = new ExportCSV();
        private ExportPDF exportPDF = new ExportPDF();

        public static void Show(ClubResultList clubResultList)
        {
            Open();
            Instance.Init(clubResultList);
        }

        public void Hide()
        {
            Close();
        }

        private void Init(ClubResultList clubResultList)
        {
            this.clubResultList = clubResultList;
            sessionDate = this.clubResultList.startTime;
            // A 12-hour hour with AM/PM, so 14:05 comes out as "02:05 PM".
            string dateString = sessionDate.ToString("yyyy/MM/dd hh:mm tt");
            txtDate.text = LeanLocalization.GetTranslationText("DATE") + ": " + dateString;
            SettingMgr settingMgr = ServiceLocator.Get<SettingMgr>();
            formatSwitch.IsOn(settingMgr.settingInfo.isExportToPDF);
        }

        public void OnFormatExportToggle()
        {
            SettingMgr settingMgr = ServiceLocator.Get<SettingMgr>();
            settingMgr.settingInfo.isExportToPDF = formatSwitch.isOn;
        }

        public void OnExportPressed()
        {
            string tempFilePath = "";
            // Switch on means PDF and off means CSV, the same meaning that isExportToPDF stores.
            if (formatSwitch.isOn)
            {
                tempFilePath = exportPDF.ExportData(clubResultList);
            }
            else
            {
                tempFilePath = exportCSV.ExportData(clubResultList);
            }
            Debug.Log("filePath: " + tempFilePath);

            // The menu closes before the folder dialog opens.
            Hide();

            // Extract the file name from tempFilePath
            string fileName = Path.GetFileName(tempFilePath);

            // Open folder explorer and move the file to the chosen directory
            var paths = StandaloneFileBrowser.OpenFolderPanel("Save file", Directory.GetCurrentDirectory(), false);
            // If the dialog is cancelled, the exported file stays wherever the exporter wrote it.
            if (paths == null || paths.Length == 0)
            {
                return;
            }
            // The exporter's file name is kept. File.Move throws if a file with that name already
            // exists in the chosen folder.
            string destinationPath = Path.Combine(paths[0], fileName);
            File.Move(tempFilePath, destinationPath);
        }

    }
}
