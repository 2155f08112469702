/*
 * Serves as the mode-selection screen: it keeps the screen awake, follows the golf sensor's events
 * to show search and connection state, and routes to the practice scene or to the challenge flow.
 * Start subscribes to the sensor once and either shows the existing connection or starts a search;
 * later sensor events replay the status animation and colours. The challenge panel swaps in for
 * the mode panel. ShowChallengeChooseMode must run before the challenge-type buttons, because it
 * fetches or creates the challengeData that they and ChallengePlayerModeMenu use.
 */
using Core.Logic.Managers;
using Lean.Localization;
using Core.Logic;
using Sensor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


namespace Core.UI
{
    public class ChooseModeMenu : Menu<ChooseModeMenu>
    {
        /// <summary>
        /// enableGameModeButton reads entries 0 and 1, so this list needs at least two buttons.
        /// </summary>
        [SerializeField] private List<Button> btnToIngame;
        [SerializeField] private Button mainButton;
        [SerializeField] private Animator animator;
        [SerializeField] private LeanLocalizedTextMeshProUGUI txtStatusLoc;
        [SerializeField] private Color colorDirect;
        [SerializeField] private Color colorNetwork;
        [SerializeField] private Color colorUSB;
        [SerializeField] private Image imgStatus1;
        [SerializeField] private Image imgStatus2;
        [SerializeField] private Button levelButton;

        //Challenge
        [SerializeField] private GameObject goChooseMode;
        [SerializeField] private GameObject goChooseChallengeMode;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button monitorToggleButton;
        private SensorMgr sensorMgr;
        /// <summary>
        /// Set only in ShowChallengeChooseMode; the challenge-type handlers rely on it afterwards.
        /// </summary>
        private ChallengeData challengeData;

        private HUDVirtualScreen virtualScreen;

        private void Start()
        {
            // Keeps the device from dimming or sleeping while the app runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            virtualScreen = ServiceLocator.Get<HUDVirtualScreen>();
            
            // Removing before adding keeps the handler from being attached twice; OnDestroy
            // removes it again so the sensor stops calling into a destroyed menu.
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;
            levelButton.gameObject.SetActive(false);
            
            DefaultClubKeyName.InitDefaultClubKeyName();
            CheckConnectionState();
            enableGameModeButton(true);
            closeButton.gameObject.SetActive(true);
            monitorToggleButton.gameObject.SetActive(true);

        }

        private void CheckConnectionState()
        {
            // When isConnecting is true, the existing connection is shown at once with the connect
            // animation jumped to its end. Otherwise a new sensor search starts and the level
            // button stays hidden.
            if (sensorMgr.isConnecting)
            {
                SetConnectedEffect(false);
            }
            else
            {
                sensorMgr.golfSensor.FindSensor();
                levelButton.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroy()
        {
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            base.OnDestroy();
        }

        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            switch (e)
            {
                case SensorEventType.FINDING:
                    animator.Play("finding");
                    mainButton.interactable = false;
                    txtStatusLoc.TranslationName = "LOOKING_FOR_CONNECTION";
                    break;
                case SensorEventType.FIND_DONE:
                    // The box list opens only when the search found at least one sensor; with
                    // none, nothing changes here.
                    if (sensorMgr.golfSensor.GetSensorList().Length > 0)
                    {
                        BoxConnectionList.Show();
                    }
                    break;
                case SensorEventType.CONNECT_DONE:
                    break;
                case SensorEventType.BOXDATA_DONE:
                    // Only this event replays the connect animation from its start; CONNECT_DONE
                    // alone changes nothing.
                    SetConnectedEffect(true);
                    break;
                case SensorEventType.DISCONNECT_DONE:
                    // Re-checking starts a new search when isConnecting is false.
                    CheckConnectionState();
                    break;
            }

        }

        private void SetConnectedEffect(bool playAnim)
        {
            // Called from Start when a connection already exists and again after box data arrives.
            sensorMgr.golfSensor.AppReady();

            switch (sensorMgr.GetConnectionType())
            {
                case BoxConnectionType.CONNECTION_UNKNOWN:
                    imgStatus1.color = Color.white;
                    imgStatus2.color = Color.white;
                    break;

                case BoxConnectionType.CONNECTION_DIRECT_MODE:
                    imgStatus1.color = colorDirect;
                    imgStatus2.color = colorDirect;
                    break;
                case BoxConnectionType.CONNECTION_NETWORK_MODE:
                    imgStatus1.color = colorNetwork;
                    imgStatus2.color = colorNetwork;
                    break;
                case BoxConnectionType.CONNECTION_USB_MODE:
                    imgStatus1.color = colorUSB;
                    imgStatus2.color = colorUSB;
                    break;
            }

            // Normalized time 0 plays the animation from the start, and 1 jumps to its last frame,
            // which is used when the menu opens over an existing connection.
            animator.Play("connect", 0, playAnim ? 0:1);

            mainButton.interactable = true;
            // The end of the "connect" animation shows the mode's text and the level button.
            SetGamesButtonActive();
        }

        public void SetGamesButtonActive()
        {
            // An unknown connection type leaves the status text as it was, such as
            // LOOKING_FOR_CONNECTION from a search; the level button is shown for every type.
            switch (sensorMgr.GetConnectionType())
            {
                case BoxConnectionType.CONNECTION_DIRECT_MODE:
                    txtStatusLoc.TranslationName = "DIRECT_MODE";
                    break;
                case BoxConnectionType.CONNECTION_NETWORK_MODE:
                    txtStatusLoc.TranslationName = "NETWORK_MODE";
                    break;
                case BoxConnectionType.CONNECTION_USB_MODE:
                    txtStatusLoc.TranslationName = "USB_MODE";
                    break;
                case BoxConnectionType.CONNECTION_UNKNOWN:
                    break;
            }
            levelButton.gameObject.SetActive(true);
        }

        public void OnSensorButtonPressed()
        {
            // Network settings open only while isConnecting is true; otherwise the button does
            // nothing.
            if (sensorMgr.isConnecting)
            {
                NetworkConfigMenu.Open();
            }
        }

        public void OnPracticeButtonPressed()
        {
            SceneTransitor.LoadSceneAsync(SCENE.PRACTICE);
        }

        public void OnChallengeButtonPressed()
        {
            ShowChallengeChooseMode();
        }

        public void OnBtnLevelAdjustPressed()
        {
            LevelAdjustmentMenu.Open();
        }

        //Challenge
        public void ClosestToPinPressed()
        {
            // Needs challengeData from ShowChallengeChooseMode; the type set here decides the
            // header, logo and settings that ChallengePlayerModeMenu shows.
            challengeData.challengeType = SESSION_TYPE.CLOSEST_TO_PIN;
            ChallengePlayerModeMenu.Show();
        }

        public void LongestDrivePressed()
        {
            challengeData.challengeType = SESSION_TYPE.LONGEST_DRIVE;
            ChallengePlayerModeMenu.Show();
        }

        public void TargetPressed()
        {
            challengeData.challengeType = SESSION_TYPE.TARGET_MODE;
            ChallengePlayerModeMenu.Show();
        }

        public void OnChallengeBackBtnPressed()
        {
            goChooseMode.SetActive(true);
            goChooseChallengeMode.SetActive(false);
        }

        public void ShowChallengeChooseMode()
        {
            // The first visit creates and registers a ChallengeData, and later visits reuse the
            // registered one, so values set in an earlier challenge setup are still there.
            challengeData = ServiceLocator.Get<ChallengeData>();
            if(challengeData == null)
            {
                challengeData = new ChallengeData();
                ServiceLocator.Add<ChallengeData>(challengeData);
            }

            goChooseMode.SetActive(false);
            goChooseChallengeMode.SetActive(true);
        }

        public void enableGameModeButton(bool enable)
        {
            btnToIngame[0].interactable = enable;
            btnToIngame[1].interactable = enable;
        }

        public void OnBtnHumanMarkPressed()
        {
            HumanMarkMenu.Show();
        }


        public void OnCloseBtnPressed()
        {
            ExitPromptMenu.Show();
        }
    }
}
