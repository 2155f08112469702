/*
 * Runs a step-by-step setup wizard that fills the shared ChallengeData before the challenge scene
 * loads. Setting the step property shows only the form whose position in formList equals the
 * step's enum value, then reloads that form's controls from challengeData. Each UI callback below
 * changes challengeData and then assigns step to move on. The multiplayer path goes from player
 * mode to player count, handedness and round settings, while the single path jumps from player
 * mode straight to single settings; OnBackStepPressed walks the same paths in reverse. Name fields
 * tween a container up out of the virtual keyboard's way, and the range-width handlers keep the
 * single and multi sliders in sync.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;
using Core.Logic.Managers;
using Core.Logic;
using System.Collections.Generic;
using Core.UI.Element;
using Lean.Localization;
using System;
using DG.Tweening;

namespace Core.UI
{
    public class ChallengePlayerModeMenu : Menu<ChallengePlayerModeMenu>
    {
        /// <summary>
        /// The enum values double as indices into formList, so the forms in formList must be listed
        /// in this same order: index 0 is player mode and index 4 is single settings.
        /// </summary>
        enum STEP
        {
            PLAYER_MODE = 0,
            PLAYER_COUNT,
            PLAYER_HANDEDNESS,
            ROUND_SETTING,
            SINGLE_SETTING,
        }
        /// <summary>
        /// Serialized for the inspector, but Start replaces it with the instance registered in
        /// ServiceLocator, so every handler works on that shared object.
        /// </summary>
        [SerializeField] private ChallengeData challengeData;

        [SerializeField] private List<GameObject> formList;
        [SerializeField] private LeanLocalizedTextMeshProUGUI locHeader;

        [SerializeField] private Sprite logoPin;
        [SerializeField] private Sprite logoDrive;
        [SerializeField] private Sprite logoTarget;
        [SerializeField] private Image imgLogo;

        /// <summary>
        /// Container whose anchored Y is tweened up by the keyboard height while a player-name
        /// field is edited, and back to 0 when the keyboard closes.
        /// </summary>
        [SerializeField] private RectTransform rtKeyboardDodger;

        [Header("-----MULTI")]
        [SerializeField] private GameObject goClosestToPinSetting;
        [SerializeField] private GameObject goLongDriveSetting;
        [SerializeField] private GameObject goTargetSetting;
        [SerializeField] private GameObject goDistToBullseyeSetting;
        /// <summary>
        /// Each entry's child 0 is the Toggle that includes a player and child 1 is the InputField
        /// for that player's name; the code below indexes the children this way.
        /// </summary>
        [SerializeField] private List<Transform> tfPlayerToggles;
        /// <summary>
        /// Switch i belongs to playerGameInfos[i], and its child 0 Text shows that player's name.
        /// </summary>
        [SerializeField] private List<SwitchButton> handednessSwitches;
        [SerializeField] private Slider sldMultiPlayerDistToPin;
        [SerializeField] private Slider sldMultiPlayerDistToRangesWidth;
        [SerializeField] private Slider sldMultiPlayerDistToBullseye;
        [SerializeField] private Transform tfMultiWidthRangeToggles;
        [SerializeField] private SwitchButton swMultiShotsPerRound;

        [SerializeField] private Button btnPlayerCountDone;

        /// <summary>
        /// These three toggles carry their target size as their GameObject name, which int.Parse
        /// reads; a name that is not a number makes int.Parse throw FormatException.
        /// </summary>
        [SerializeField] private Toggle toggleMultiBullseyeWidthLarge;
        [SerializeField] private Toggle toggleMultiBullseyeWidthMedium;
        [SerializeField] private Toggle toggleMultiBullseyeWidthSmall;

        [Header("-----SINGLE")]
        [SerializeField] private GameObject goSingleClosestToPinSetting;
        [SerializeField] private GameObject goSingleLongDriveSetting;
        [SerializeField] private GameObject goSingleTargetSetting;
        [SerializeField] private GameObject goSingleDistToBullseyeSetting;
        [SerializeField] private SwitchButton singleHandednessSwitch;
        [SerializeField] private Slider sldSinglePlayerDistToPin;
        [SerializeField] private Slider sldSinglePlayerDistToBullseye;
        [SerializeField] private Slider sldSinglePlayerDistToRangesWidth;
        [SerializeField] private Transform tfSingleWidthRangeToggles;
        [SerializeField] private SwitchButton swSingleShotsPerRound;

        [SerializeField] private Toggle toggleSingleBullseyeWidthLarge;
        [SerializeField] private Toggle toggleSingleBullseyeWidthMedium;
        [SerializeField] private Toggle toggleSingleBullseyeWidthSmall;

        /// <summary>
        /// Given as the name of the fields in rows 0 and 3; OnVirtualKeyboardAppear compares
        /// InputField names against it to raise the container less for those fields.
        /// </summary>
        private readonly string IGNORE_SLIDE_UP_FLAG = "IgnoreSlideUpInputField";
        

        private STEP _step;
        /// <summary>
        /// Assigning step, even to its current value, shows the matching form and reruns that
        /// step's setup, so moving back or forward always refreshes the controls from
        /// challengeData.
        /// </summary>
        private STEP step
        {
            get => _step;
            set {
                _step = value;
                int curStep = (int)_step;
                for (int i = 0; i < formList.Count; i++)
                {
                    formList[i].SetActive(i == curStep);
                }

                switch (step)
                {

                    case STEP.PLAYER_COUNT:
                        {
                            // toggleIdx is the row's position, used both to pick the rows that get
                            // the reduced slide-up and to number the default names.
                            int toggleIdx = 0;
                            foreach (var tfPlayerToggle in tfPlayerToggles)
                            {
                                // OnMultiPressed clears the toggles' listeners before the first
                                // entry, and OnSelectPlayerCountDone clears them on leaving, so
                                // each entry attaches one OnPlayerToggle per toggle.
                                tfPlayerToggle.GetChild(0).GetComponent<Toggle>().onValueChanged.AddListener(OnPlayerToggle);
                                InputField iField = tfPlayerToggle.GetChild(1).GetComponent<InputField>();
                                InputFieldExtension extension = iField.GetComponent<InputFieldExtension>();
                                // Handlers of an earlier entry are removed first, here and in
                                // OnSelectPlayerCountDone, so one keyboard event starts one tween.
                                extension.onVirtualKeyboardAppear -= OnVirtualKeyboardAppear;
                                extension.onVirtualKeyboardDisappear -= OnVirtualKeyboardDisappear;
                                extension.onVirtualKeyboardAppear += OnVirtualKeyboardAppear;
                                extension.onVirtualKeyboardDisappear += OnVirtualKeyboardDisappear;
                                if (toggleIdx == 0 || toggleIdx == 3)
                                {
                                    iField.name = IGNORE_SLIDE_UP_FLAG;
                                }
                                // Typed text is cleared on each entry, so the placeholder holds
                                // the name that OnSelectPlayerCountDone falls back to when the
                                // field stays empty.
                                iField.text = "";
                                // Coming back from the handedness step, playerCount still holds
                                // the earlier count, so the earlier names become placeholders by
                                // list position. Entering from OnMultiPressed, the count is 0, so
                                // every row gets the default name; row index 2, for example, gets
                                // the PLAYER translation followed by 3.
                                if (toggleIdx < challengeData.playerCount)
                                {
                                    iField.placeholder.GetComponent<Text>().text
                                    = challengeData.playerGameInfos[toggleIdx].name;
                                }
                                else
                                {
                                    iField.placeholder.GetComponent<Text>().text
                                    = LeanLocalization.GetTranslation("PLAYER").Data + string.Format("{0}", toggleIdx + 1);
                                }

                                toggleIdx++;
                            }
                        }
                        break;

                    case STEP.PLAYER_HANDEDNESS:
                        // Only the first playerCount switches are shown, and switch i is set from
                        // and labelled with playerGameInfos[i]; the rest are hidden.
                        for (int i = 0; i < handednessSwitches.Count; i++)
                        {
                            if (i < challengeData.playerCount)
                            {
                                handednessSwitches[i].gameObject.SetActive(true);
                                handednessSwitches[i].GetComponent<SwitchButton>().IsOn(
                                    challengeData.playerGameInfos[i].isRightHanded);
                                handednessSwitches[i].transform.GetChild(0).GetComponent<Text>().text
                                    = challengeData.playerGameInfos[i].name;
                            }
                            else
                            {
                                handednessSwitches[i].gameObject.SetActive(false);
                            }
                        }
                        break;

                    case STEP.ROUND_SETTING:
                        // The switch is on only for a stored count of 6, matching
                        // OnShotsPerRoundChanged, which stores 6 or 3.
                        swMultiShotsPerRound.IsOn(challengeData.shotsPerRound == 6);
                        switch (challengeData.challengeType)
                        {
                            case SESSION_TYPE.CLOSEST_TO_PIN:
                                goClosestToPinSetting.SetActive(true);
                                goLongDriveSetting.SetActive(false);
                                goTargetSetting.SetActive(false);
                                goDistToBullseyeSetting.SetActive(false);
                                sldMultiPlayerDistToPin.value = (float)challengeData.rangeToPin;
                                break;
                            case SESSION_TYPE.LONGEST_DRIVE:
                                goClosestToPinSetting.SetActive(false);
                                goLongDriveSetting.SetActive(true);
                                goTargetSetting.SetActive(false);
                                goDistToBullseyeSetting.SetActive(false);
                                sldMultiPlayerDistToRangesWidth.value = (float)challengeData.rangeWidth;
                                // Turns on the width toggle whose name matches the stored
                                // rangeWidth.
                                SetupWidthRangeToggles(tfMultiWidthRangeToggles);
                                break;
                            case SESSION_TYPE.TARGET_MODE:
                                goClosestToPinSetting.SetActive(false);
                                goLongDriveSetting.SetActive(false);
                                goTargetSetting.SetActive(true);
                                goDistToBullseyeSetting.SetActive(true);
                                sldMultiPlayerDistToBullseye.value = challengeData.distToBullseye;
                                // Entering this step also writes targetSize from whichever size
                                // toggle is on, checking large and then medium. Small is the
                                // fallback even if it is off too, so challengeData matches the
                                // toggles without waiting for a toggle event.
                                if (toggleMultiBullseyeWidthLarge.isOn)
                                {
                                    challengeData.targetSize = int.Parse(toggleMultiBullseyeWidthLarge.gameObject.name);
                                }
                                else if (toggleMultiBullseyeWidthMedium.isOn)
                                {
                                    challengeData.targetSize = int.Parse(toggleMultiBullseyeWidthMedium.gameObject.name);
                                }
                                else
                                {
                                    challengeData.targetSize = int.Parse(toggleMultiBullseyeWidthSmall.gameObject.name);
                                }

                                break;
                        }
                        break;
                    case STEP.SINGLE_SETTING:
                        // Same setup as the round-setting step, but applied to the single-player
                        // copies of the controls.
                        swSingleShotsPerRound.IsOn(challengeData.shotsPerRound == 6);
                        switch (challengeData.challengeType)
                        {
                            case SESSION_TYPE.CLOSEST_TO_PIN:
                                goSingleClosestToPinSetting.SetActive(true);
                                goSingleLongDriveSetting.SetActive(false);
                                goSingleTargetSetting.SetActive(false);
                                goSingleDistToBullseyeSetting.SetActive(false);
                                sldSinglePlayerDistToPin.value = (float)challengeData.rangeToPin;
                                break;
                            case SESSION_TYPE.LONGEST_DRIVE:
                                goSingleClosestToPinSetting.SetActive(false);
                                goSingleLongDriveSetting.SetActive(true);
                                goSingleTargetSetting.SetActive(false);
                                goSingleDistToBullseyeSetting.SetActive(false);
                                sldSinglePlayerDistToRangesWidth.value = (float)challengeData.rangeWidth;
                                SetupWidthRangeToggles(tfSingleWidthRangeToggles);
                                break;
                            case SESSION_TYPE.TARGET_MODE:
                                goSingleClosestToPinSetting.SetActive(false);
                                goSingleLongDriveSetting.SetActive(false);
                                goSingleTargetSetting.SetActive(true);
                                goSingleDistToBullseyeSetting.SetActive(true);
                                sldSinglePlayerDistToBullseye.value = challengeData.distToBullseye;
                                if (toggleSingleBullseyeWidthLarge.isOn)
                                {
                                    challengeData.targetSize = int.Parse(toggleSingleBullseyeWidthLarge.gameObject.name);
                                }
                                else if (toggleSingleBullseyeWidthMedium.isOn)
                                {
                                    challengeData.targetSize = int.Parse(toggleSingleBullseyeWidthMedium.gameObject.name);
                                }
                                else
                                {
                                    challengeData.targetSize = int.Parse(toggleSingleBullseyeWidthSmall.gameObject.name);
                                }
                                break;
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Toggle children are named after their width value, so a rangeWidth of 90 turns on the
        /// child named "90". Children with other names are left as they are, and nothing is turned
        /// on when no name matches.
        /// </summary>
        public void SetupWidthRangeToggles(Transform tfToggles)
        {
            foreach (Transform tfToggle in tfToggles)
            {

                if(tfToggle.name == string.Format("{0}", challengeData.rangeWidth))
                {
                    tfToggle.GetComponent<Toggle>().isOn = true;
                }
                
            }
        }

        public static void Show()
        {
            Open();
        }

        // Start is called before the first frame update
        void Start()
        {
            // Reads the ChallengeData that ChooseModeMenu.ShowChallengeChooseMode fetches or
            // creates and registers before its challenge-type buttons open this menu.
            challengeData = ServiceLocator.Get<ChallengeData>();

            //setup header
            switch (challengeData.challengeType)
            {
                case SESSION_TYPE.CLOSEST_TO_PIN:
                    imgLogo.sprite = logoPin;
                    imgLogo.preserveAspect = true;
                    locHeader.TranslationName = "CLOSEST_TO_PIN_HEADER";
                    break;
                case SESSION_TYPE.LONGEST_DRIVE:
                    imgLogo.sprite = logoDrive;
                    imgLogo.preserveAspect = true;
                    locHeader.TranslationName = "LONGEST_DRIVE_HEADER";
                    break;
                case SESSION_TYPE.TARGET_MODE:
                    imgLogo.sprite = logoTarget;
                    imgLogo.preserveAspect = true;
                    // Only the target logo is shrunk to 60 percent on X and Y; the other cases
                    // leave the scale as it is.
                    imgLogo.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                    locHeader.TranslationName = "TARGET_HEADER";
                    break;
            }

            // Assigning through the property shows the first form and hides the rest.
            step = STEP.PLAYER_MODE;
        }

        public void OnBackStepPressed()
        {
            // Each step returns to the one before it on its own path: single settings go back to
            // player mode rather than to round settings, and back from player mode closes the
            // menu.
            switch (step)
            {
                case STEP.PLAYER_MODE:
                    Close();
                    break;
                case STEP.PLAYER_COUNT:
                    step = STEP.PLAYER_MODE;
                    break;
                case STEP.PLAYER_HANDEDNESS:
                    step = STEP.PLAYER_COUNT;
                    break;
                case STEP.ROUND_SETTING:
                    step = STEP.PLAYER_HANDEDNESS;
                    break;
                case STEP.SINGLE_SETTING:
                    step = STEP.PLAYER_MODE;
                    break;
            }
        }

        public void OnExitPressed()
        {
            Close();
        }

        public void OnSinglePressed()
        {
            // The single path replaces any earlier players with one default-named player with id
            // 0. Its handedness is read later in OnStartGamePressed, because this path skips the
            // handedness step.
            challengeData.playerCount = 1;

            challengeData.playerGameInfos.Clear();
            challengeData.playerGameInfos.Add(new PlayerGameInfo() { playerId = 0, name = LeanLocalization.GetTranslation("PLAYER").Data + "1" });

            step = STEP.SINGLE_SETTING;
        }

        public void OnMultiPressed()
        {
            // The count restarts at 0, and listeners are removed before the toggles are turned
            // off, so switching them off doesn't call OnPlayerToggle and push the count below 0;
            // the step setter then adds the listener again.
            challengeData.playerCount = 0;
            foreach (var tfPlayerToggle in tfPlayerToggles)
            {
                tfPlayerToggle.GetChild(0).GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
                tfPlayerToggle.GetChild(0).GetComponent<Toggle>().isOn = false;
            }
            step = STEP.PLAYER_COUNT;
            // Done stays disabled until OnPlayerToggle has counted at least two players.
            btnPlayerCountDone.interactable = false;
        }

        /// <summary>
        /// playerCount follows the toggles by counting on and off events. Turning on two rows gives
        /// 2 and enables Done; turning one off again gives 1 and disables it.
        /// </summary>
        public void OnPlayerToggle(bool isOn)
        {
            if (isOn)
                challengeData.playerCount++;
            else
                challengeData.playerCount--;
            btnPlayerCountDone.interactable = (challengeData.playerCount > 1);
        }

        public void OnSelectPlayerCountDone()
        {
            int nameIdx = 0;
            // Rebuilds the player list from the rows whose toggle is on and numbers the ids 0, 1
            // and so on in row order, so turning on rows 0 and 2 gives ids 0 and 1.
            challengeData.playerGameInfos.Clear();
            foreach (var tfPlayerToggle in tfPlayerToggles)
            {
                Toggle toggle = tfPlayerToggle.GetChild(0).GetComponent<Toggle>();
                // Listeners are removed so that later toggle changes outside this step leave
                // playerCount alone.
                toggle.onValueChanged.RemoveAllListeners();
                if (toggle.isOn)
                {
                    InputField iField = tfPlayerToggle.GetChild(1).GetComponent<InputField>();
                    InputFieldExtension extension = iField.GetComponent<InputFieldExtension>();
                    extension.onVirtualKeyboardAppear -= OnVirtualKeyboardAppear;
                    extension.onVirtualKeyboardDisappear -= OnVirtualKeyboardDisappear;
                    extension.onVirtualKeyboardAppear += OnVirtualKeyboardAppear;
                    extension.onVirtualKeyboardDisappear += OnVirtualKeyboardDisappear;
                    // A blank or whitespace-only field takes its placeholder instead, which is the
                    // name written when this step was entered.
                    string playerName = iField.text.Trim();
                    if (playerName.Length == 0)
                    {
                        playerName = iField.placeholder.GetComponent<Text>().text.Trim();
                    }
                    challengeData.playerGameInfos.Add(new PlayerGameInfo() { playerId = nameIdx, name = playerName});
                    nameIdx++;
                }
            }

            step = STEP.PLAYER_HANDEDNESS;
        }

        public void OnSelectPlayerHandednessDone()
        {
            // Copies switch i into player i for the first playerCount players, relying on both
            // lists having at least that many entries.
            for (int i = 0; i < challengeData.playerCount; i++)
            {
                challengeData.playerGameInfos[i].isRightHanded 
                    = handednessSwitches[i].isOn;
            }
            step = STEP.ROUND_SETTING;
        }

        public void OnDistToPinChanged(Slider slider)
        {
            // Rounds to the nearest whole number, so 42.6 is stored as 43; the label is the third
            // child of the slider's parent.
            challengeData.rangeToPin = Mathf.RoundToInt(slider.value);
            slider.transform.parent.GetChild(2).GetComponent<TextMeshProUGUI>().text = string.Format("{0}", challengeData.rangeToPin);
        }

        public void OnButtonDistToPinIncreasePressed(Slider slider)
        {
            // Only moves the slider, kept within 0 to 300; challengeData is not touched here.
            slider.value = Mathf.Clamp(slider.value + 1, 0, 300);
        }

        public void OnButtonDistToPinDecreasePressed(Slider slider)
        {
            slider.value = Mathf.Clamp(slider.value - 1, 0, 300);
        }

        public void OnWidthRangesToggled(Toggle toggle)
        {
            if (toggle.isOn)
            {
                // Ignores the toggle turning off, so only the newly selected toggle's name, such
                // as "60", becomes the width.
                onUpdateValueAndSynUIRangesWidth(int.Parse(toggle.gameObject.name));
            }
        }

        public void OnShotsPerRoundChanged(SwitchButton switchButton)
        {
            // On means 6 shots per round, off means 3.
            challengeData.shotsPerRound = switchButton.isOn ? 6 : 3;
        }

        public void OnShotOrderChanged(SwitchButton switchButton)
        {
            // On means alternating shots between players, off means consecutive shots.
            challengeData.shotOrder = switchButton.isOn ? ChallengeData.SHOT_ORDER.ALTERNATIVE
                : ChallengeData.SHOT_ORDER.CONSECUTIVE;
        }

        public void OnStartGamePressed()
        {
            // Single-player handedness is taken here because that path never passes through
            // OnSelectPlayerHandednessDone.
            if(challengeData.playerCount == 1)
            {
                challengeData.playerGameInfos[0].isRightHanded = singleHandednessSwitch.isOn;
            }

            SceneTransitor.LoadSceneAsync(SCENE.CHALLENGE);
        }

        public void OnDistToBullseyeChanged(Slider slider)
        {
            challengeData.distToBullseye = Mathf.RoundToInt(slider.value);
            slider.transform.parent.GetChild(2).GetComponent<TextMeshProUGUI>().text = string.Format("{0}", challengeData.distToBullseye);
        }

        public void OnButtonDistToBullseyeIncreasePressed(Slider slider)
        {
            slider.value = Mathf.Clamp(slider.value + 1, 0, 300);
        }

        public void OnButtonDistToBullseyeDecreasePressed(Slider slider)
        {
            slider.value = Mathf.Clamp(slider.value - 1, 0, 300);
        }

        public void OnWidthBullseyeToggled(Toggle toggle)
        {
            if (toggle.isOn)
            {
                // Only a toggle turning on counts, and its GameObject name is parsed as the target
                // size.
                challengeData.targetSize = int.Parse(toggle.gameObject.name);
            }
        }

        private void OnVirtualKeyboardAppear(InputField inputField)
        {
            // With a keyboard area 800 pixels high, most fields raise the container to 800 and the
            // two flagged fields to 640; the tween runs for 0.2 seconds.
            float area = TouchScreenKeyboard.area.height;
            if (0 == string.Compare(IGNORE_SLIDE_UP_FLAG, inputField.name))
            {
                area = TouchScreenKeyboard.area.height * 0.8f;
            }
                            
            rtKeyboardDodger.DOAnchorPosY(
                area,
                0.2f);
        }

        private void OnVirtualKeyboardDisappear(InputField inputField)
        {
            // Returns the container to Y 0 over 0.2 seconds, whichever field closed the keyboard.
            rtKeyboardDodger.DOAnchorPosY(
                    0f,
                    0.2f);
        }

        public void OnDistToRangesWidthChanged(Slider slider)
        {
            onUpdateValueAndSynUIRangesWidth(Mathf.RoundToInt(slider.value));
        }
        public void OnButtonDistToRangesWidthIncreasePressed(Slider slider)
        {
            // The width buttons keep the slider within 30 to 150.
            slider.value = Mathf.Clamp(slider.value + 1, 30, 150);
        }
        public void OnButtonDistToRangesWidthDecreasePressed(Slider slider)
        {
            slider.value = Mathf.Clamp(slider.value - 1, 30, 150);
        }
        /// <summary>
        /// Stores the value unclamped but clamps it for both sliders. A toggle named "200" gives a
        /// rangeWidth of 200, both sliders at 150 and both labels showing 200. The label is child 1
        /// of each slider's parent, unlike the distance labels at child 2.
        /// </summary>
        public void onUpdateValueAndSynUIRangesWidth(int value)
        {
            challengeData.rangeWidth = value;
            sldSinglePlayerDistToRangesWidth.value = Mathf.Clamp(value, 30, 150);
            sldSinglePlayerDistToRangesWidth.transform.parent.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}", challengeData.rangeWidth);
            sldMultiPlayerDistToRangesWidth.value = Mathf.Clamp(value, 30, 150);
            sldMultiPlayerDistToRangesWidth.transform.parent.GetChild(1).GetComponent<TextMeshProUGUI>().text = string.Format("{0}", challengeData.rangeWidth);
        }
    }
}
