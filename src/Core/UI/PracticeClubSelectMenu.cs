/*
 * Lets the player pick a practice club, rename the club already picked and choose trajectory
 * thickness. Show opens the menu, fetches PracticeLogic if it is missing and calls Init. Init
 * starts from the current club, ties each button to a club type by its list position and draws
 * names, colours and the highlight. Clicking the highlighted club opens PracticeClubRenameMenu and
 * stores the name it returns. Clicking another club only changes the pending choice, which reaches
 * callers when Hide resolves the promise. The thickness toggles apply to PracticeLogic at once.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Logic;
using Core.Logic.Managers;
using Core.Logic.Practice;
using Core.UI.Element;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
    public class PracticeClubSelectMenu : Menu<PracticeClubSelectMenu>
    {
        [SerializeField] private List<GameObject> goClubButtons;
        [SerializeField] private AudioSource audioSource;

        [Header("Option")]
        [SerializeField] private GameObject goOption;
        [SerializeField] private Button btnDelete;
        [SerializeField] private Button btnRename;
        [SerializeField] private Button btnCancel;

        [SerializeField] private RectTransform rtTrajectoryThickness;

        /// <summary>
        /// The choice held while the menu is open. Callers receive it only through Hide.
        /// </summary>
        private CLUB_TYPE temporarySelectedClubType;
        private TaskCompletionSource<CLUB_TYPE> resultPromise;

        private PracticeLogic practiceLogic;
        private SettingMgr settingMgr;

        private void Start()
        {
            if (!practiceLogic)
            {
                practiceLogic = ServiceLocator.Get<PracticeLogic>();
            }
        }

        public static TaskCompletionSource<CLUB_TYPE> Show()
        {
            Open();
            if (!Instance.practiceLogic)
            {
                Instance.practiceLogic = ServiceLocator.Get<PracticeLogic>();
            }
            return Instance.Init();
        }

        public void Hide()
        {
            resultPromise.SetResult(temporarySelectedClubType);
            Close();
        }

        private TaskCompletionSource<CLUB_TYPE> Init()
        {
            settingMgr = ServiceLocator.Get<SettingMgr>();

            temporarySelectedClubType = practiceLogic.clubType;

            resultPromise = new TaskCompletionSource<CLUB_TYPE>();

            ClubColorData clubColorData = ServiceLocator.Get<ClubColorData>();

            // Buttons map to club types in list order: the first is DRIVER1, the next is the
            // following enum value, and so on. The list order must therefore match the enum order.
            CLUB_TYPE shotType = CLUB_TYPE.DRIVER1;
            foreach (var child in goClubButtons)
            {
                Button myButton = child.GetComponent<Button>();
                // A per-iteration copy. shotType is declared outside the loop, so a lambda
                // capturing it would see its final value on every button.
                CLUB_TYPE captureType = shotType;
                // Listeners of an earlier Init on this instance are dropped first, so one click runs
                // the handler once.
                myButton.onClick.RemoveAllListeners();
                myButton.onClick.AddListener(() => { OnClubButtonPressed(child.transform, captureType); });
                HighlightClubSelection(child.transform, captureType);
                shotType++;
            }

            // The thickness enum's integer value is used as the child index of the toggle
            // container. SetIsOnWithoutNotify marks the toggle without calling the OnThickness
            // handlers.
            rtTrajectoryThickness.GetChild((int)settingMgr.settingInfo.trajectoryThickness)
                .GetComponent<Toggle>().SetIsOnWithoutNotify(true);

            return resultPromise;
        }

        private void OnClubButtonPressed(Transform tfButton, CLUB_TYPE type)
        {
            // A second click on the club that is already chosen opens renaming instead of
            // reselecting.
            if (type == temporarySelectedClubType)
            {
                RenameClub(tfButton, type);
            }
            else
            {
                OnClubSelected(tfButton, type);
            }
        }

        public void OnClubSelected(Transform tfButton, CLUB_TYPE selectedType)
        {
            temporarySelectedClubType = selectedType;
            // Every button is redrawn so the previous highlight is cleared. tfButton itself is not
            // used.
            CLUB_TYPE index = CLUB_TYPE.DRIVER1;
            foreach (var child in goClubButtons)
            {
                CLUB_TYPE clubType = index;
                HighlightClubSelection(child.transform, clubType);
                index++;
            }
        }

        private void HighlightClubSelection(Transform tfButton, CLUB_TYPE type)
        {
            ClubColorData clubColorData = ServiceLocator.Get<ClubColorData>();
            string clubName = settingMgr.settingInfo.GetClubNameWithType(type);
            // The colour list is indexed by the enum's integer value.
            Color clubColor = clubColorData.clubColors[(int)type];
            if (type == temporarySelectedClubType)
            {
                tfButton.GetComponent<Image>().color = Color.gray;
            }
            else
            {
                tfButton.GetComponent<Image>().color = Color.black;
            }
            tfButton.GetComponentInChildren<TextMeshProUGUI>().text = clubName;
            tfButton.GetChild(0).gameObject.SetActive(true);
            tfButton.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color = clubColor;
        }

        public void RenameClub(Transform club, CLUB_TYPE type)
        {
            string clubName = settingMgr.settingInfo.GetClubNameWithType(type);
            TaskCompletionSource<(CLUB_TYPE clubType, string name)> promise = PracticeClubRenameMenu.Show((type, clubName));
            // Runs after the rename menu resolves. Whatever name comes back is saved to settings
            // and shown on this button, including the unchanged name on cancel and the default
            // name on reset.
            promise.Task.GetAwaiter().OnCompleted(() =>
            {
                settingMgr.settingInfo.SetClubNameWithType(type, promise.Task.Result.name);
                club.GetComponentInChildren<TextMeshProUGUI>().text = promise.Task.Result.name;
            });
        }

        /// <summary>
        /// Reverse lookup by colour: the button's swatch colour is compared with every entry from
        /// UNDEFINED up. The last match wins, and DRIVER6 is returned if nothing matches.
        /// </summary>
        public CLUB_TYPE GetClubKey(Transform tfClub)
        {
            CLUB_TYPE clubType = CLUB_TYPE.DRIVER6;
            ClubColorData clubColorData = ServiceLocator.Get<ClubColorData>();

            for (CLUB_TYPE i = CLUB_TYPE.UNDEFINED; i < (CLUB_TYPE)clubColorData.clubColors.Count; i++)
            {
                if (tfClub.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color == clubColorData.clubColors[(int)i])
                {
                    clubType = i;
                }
            }

            return clubType;
        }

        public void OnThicknessThin(bool isOn)
        {
            // Only the call reporting a toggle turning on changes thickness; calls for a toggle
            // turning off return here.
            if (!isOn)
            {
                return;
            }
            practiceLogic.SetTrajectoryThickness(TRAJECTORY_THICKNESS.THIN);
        }

        public void OnThicknessMedium(bool isOn)
        {
            if (!isOn)
            {
                return;
            }
            practiceLogic.SetTrajectoryThickness(TRAJECTORY_THICKNESS.NORMAL);
        }

        public void OnThicknessThick(bool isOn)
        {
            if (!isOn)
            {
                return;
            }
            practiceLogic.SetTrajectoryThickness(TRAJECTORY_THICKNESS.THICK);
        }
    }
}
