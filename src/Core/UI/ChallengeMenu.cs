/*
 * Drives the challenge HUD: the battery gauge, the per-player turn board with its shot slots, the
 * leaderboard rows, shot stats, distance and score boards, and ball-position markers. Start
 * registers this menu as the GameMenuInterface in the ServiceLocator, fetches the sensor,
 * challenge and setting managers, subscribes to sensor events and then tells the challenge logic
 * the menu is ready; OnDestroy undoes the subscription and the registration. From then on the
 * challenge logic pushes data in through the public Set, Show and Hide methods. Button handlers
 * call back into the challenge object. Distances and speeds are formatted in the units held by
 * SettingMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Sensor;
using UnityEngine.UI;
using Lean.Localization;
using Core.Logic;
using Core.Logic.Managers;
using Core.Logic.Challenge;
using UnityEngine.UI.Extensions;
using System;

namespace Core.UI
{
    public class ChallengeMenu : Menu<ChallengeMenu>, GameMenuInterface
    {
        [SerializeField]
        GameObject btnSideMenu;
        [SerializeField]
        GameObject btnReplay;
        [Header("BOARDS")]
        [SerializeField]
        List<Element.ResultElement> resultElements;
        [SerializeField]
        GameObject goStats_board;
        [SerializeField]
        GameObject goTurn_board;

        [Header("BATTERY")]
        [SerializeField]
        Color colorBatteryDead;
        [SerializeField]
        Image imgBatteryFiller;
        [SerializeField]
        Image imgBatteryCharging;
        [SerializeField]
        TextMeshProUGUI txtPercent;

        [Header("TURN BOARD")]
        [SerializeField]
        RectTransform goMain;
        [SerializeField]
        RectTransform goInfo;
        [SerializeField]
        RectTransform goTurn;
        [SerializeField]
        TextMeshProUGUI txtShot;
        [SerializeField]
        Text txtPlayer;
        [SerializeField]
        List<RectTransform> elements;
        [SerializeField]
        Transform tfTurnNoticeBoard;

        [Header("LEADER BOARD")]
        [SerializeField]
        List<Transform> tfScoreRow;
        [SerializeField]
        Button btnLeaderboard;
        [SerializeField]
        TextMeshProUGUI txtPlayerName;
        [SerializeField]
        TextMeshProUGUI txtDate;

        [Header("OOB BOARD")]
        [SerializeField]
        GameObject goOOBBoards;

        [Header("SCORE BOARD")]
        [SerializeField]
        GameObject goClosestToPinScore;
        [SerializeField]
        GameObject goLongestDriveScore;
        [SerializeField]
        GameObject goTargetScore;

        [SerializeField]
        GameObject goDistanceInfoBoard;
        [SerializeField]
        GameObject goRangeInfoBoard;

        [Header("INDICATORS BOARD")]
        [SerializeField]
        List<Sprite> spriteIndicators;
        [SerializeField]
        GameObject goIndicatorsBoard;
        [SerializeField]
        GameObject pfBallPosIndicator;

        private SensorMgr sensorMgr;

        private ChallengeLogicBase challenge;
        private SettingMgr settingMgr;

        /// <summary>
        /// Menu stack depth captured at the end of Start, used by HideMenuForShooting to know how
        /// many menus were opened above this one.
        /// </summary>
        private int preOpenMenu;

        public static void Show()
        {
            Open();
        }
        void Start()
        {
            // Registration comes first so the challenge logic can reach this menu through the
            // ServiceLocator once ChallengeMenuInited runs below.
            ServiceLocator.Add<GameMenuInterface>(this);

            sensorMgr = ServiceLocator.Get<SensorMgr>();
            challenge = ServiceLocator.Get<ChallengeLogicBase>();
            settingMgr = ServiceLocator.Get<SettingMgr>();

            // Removing before adding keeps the handler attached once, even if Start runs again on
            // a reused instance.
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;

            // These calls need sensorMgr and settingMgr, so they must stay after the lookups
            // above.
            UpdateBatteryLife();
            OnToggleMainDistanceDisplay();
            OnToggleBallSpinDisplay();
            SetStatsShow(false);
            SetTurnShow(true);

            challenge.ChallengeMenuInited();
            // Recorded after the challenge has been told the menu is ready, so any menus it opened
            // during that call count as part of the baseline.
            preOpenMenu = MenuManager.InstanceHasPrefab(typeof(ChallengeMenu).Name).getMenuStack().Count;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            ServiceLocator.Remove<GameMenuInterface>(this);
        }

        void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            // Only the box-data update refreshes the gauge; other sensor events are ignored.
            if (e == SensorEventType.BOXDATA_UPDATE_DONE)
            {
                UpdateBatteryLife();
            }
        }

        #region UIGESTURE
        /// <summary>
        /// Battery percent (0–100) maps to the fill amount; below 30% the filler turns the dead
        /// colour. Example: 25 gives fill 0.25, dead colour, label "25"; 80 gives 0.8, white, "80".
        /// </summary>
        public void UpdateBatteryLife()
        {
            var bparams = sensorMgr.golfSensor.GetBoxParams();

            imgBatteryFiller.fillAmount = bparams.batteryPercent / 100.0f;
            if (imgBatteryFiller.fillAmount < 0.3f)
            {
                imgBatteryFiller.color = colorBatteryDead;
            }
            else
            {
                imgBatteryFiller.color = Color.white;
            }
            txtPercent.text = bparams.batteryPercent.ToString("0");
            imgBatteryCharging.gameObject.SetActive(bparams.isCharging);
        }

        /// <summary>
        /// Fills the fixed rows in rank order with player names and scores; rows beyond the result
        /// count are blanked. Scores at or below zero show "0", others are rounded to whole
        /// numbers.
        /// </summary>
        public void SetLeaderBoard(List<ChallengeScore> results)
        {
            for (int i = 0; i < tfScoreRow.Count; i++)
            {
                Text txtName = tfScoreRow[i].GetChild(0).GetChild(0).GetComponent<Text>();
                TextMeshProUGUI txtScore = tfScoreRow[i].GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>();

                if (i < results.Count)
                {
                    txtName.text = results[i].player.name;
                    if (results[i].result > 0)
                    {
                        txtScore.text = $"{Mathd.RoundToInt(results[i].result)}";
                    }
                    else
                    {
                        txtScore.text = "0";
                    }
                }
                else
                {
                    txtName.text = "";
                    txtScore.text = "";
                }
            }
        }

        /// <summary>
        /// Same row layout as SetLeaderBoard, but the first column shows each score's calendar date
        /// as yyyy-MM-dd instead of a player name.
        /// </summary>
        public void SetPlayerRecord(List<ChallengeScore> challengeScores)
        {
            for (int i = 0; i < tfScoreRow.Count; i++)
            {
                Text txtDate = tfScoreRow[i].GetChild(0).GetChild(0).GetComponent<Text>();
                TextMeshProUGUI txtScore = tfScoreRow[i].GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>();

                if (i < challengeScores.Count)
                {
                    txtDate.text = challengeScores[i].dateTime.Date.ToString("yyyy-MM-dd");
                    if (challengeScores[i].result > 0)
                    {
                        txtScore.text = $"{Mathd.RoundToInt(challengeScores[i].result)}";
                    }
                    else
                    {
                        txtScore.text = "0";
                    }
                }
                else
                {
                    txtDate.text = "";
                    txtScore.text = "";
                }
            }
        }

        /// <summary>
        /// The shot label is one past the number of results already recorded, so with two results
        /// it reads as shot 3. Slots up to totalShot are shown, filled slots get the rounded score,
        /// unfilled ones show the empty box, and slots past totalShot are hidden.
        /// </summary>
        public void SetPlayerTurn(int totalShot, PlayerGameInfo playerGameInfo, List<ChallengeScore> results)
        {
            txtShot.text = string.Format("{0} {1}", LeanLocalization.GetTranslationText("SHOT"), results.Count + 1);
            txtPlayer.text = playerGameInfo.name;
            for (int i = 0; i < elements.Count; i++)
            {
                if (i < totalShot)
                {
                    GameObject goEmptyBox = elements[i].GetChild(1).GetChild(0).gameObject;
                    TextMeshProUGUI txt = elements[i].GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>();

                    elements[i].gameObject.SetActive(true);
                    if (i < results.Count)
                    {
                        goEmptyBox.SetActive(false);
                        if (results[i].result > 0)
                        {
                            txt.text = string.Format("{0}", Mathf.RoundToInt(results[i].result));
                        }
                        else
                        {
                            txt.text = "0";
                        }
                    }
                    else
                    {
                        goEmptyBox.SetActive(true);
                        txt.text = "";
                    }
                }
                else
                {
                    elements[i].gameObject.SetActive(false);
                }
            }

            GridLayoutGroup gridSolt = goTurn.GetComponent<GridLayoutGroup>();
            // More than three shots wrap onto a second grid row. Example with cell height 50 and
            // top and bottom padding of 10: two rows give 100 + 20 + 10 = 130, one row gives 50 +
            // 10 = 60.
            if (totalShot > 3)
            {
                goTurn.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    (gridSolt.cellSize.y * 2) + gridSolt.padding.vertical + gridSolt.padding.bottom);
            }
            else
            {
                goTurn.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    (gridSolt.cellSize.y) + gridSolt.padding.bottom);
            }
            // The outer panel is resized to the info header plus the turn grid, so it must run
            // after goTurn has been resized.
            goMain.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, goInfo.sizeDelta.y + goTurn.sizeDelta.y);
        }

        public void ResetStats()
        {
            ResetStats(new ResultData());
        }

        /// <summary>
        /// Fills every stat element with the default values in the current units. resultElements
        /// must have at least as many entries as the returned set, or indexing throws.
        /// </summary>
        public void ResetStats(ResultData resultSet, bool isAnimated = false)
        {
            var result = resultSet.GetChallengeDefaultResultSet(settingMgr.settingInfo.distanceUnit, settingMgr.settingInfo.speedUnit);
            for (int i = 0; i < result.Length; i++)
            {
                result[i].UpdateResultSetUI(resultElements[i], isAnimated);
            }
        }

        /// <summary>
        /// Same as ResetStats, but uses the values from resultSet; it has the same requirement on
        /// the length of resultElements.
        /// </summary>
        public void SetStats(ResultData resultSet, bool isAnimated = false)
        {
            var results = resultSet.GetChallengeResultSet(settingMgr.settingInfo.distanceUnit, settingMgr.settingInfo.speedUnit);
            for (int i = 0; i < results.Length; i++)
            {
                results[i].UpdateResultSetUI(resultElements[i], isAnimated);
            }
        }

        public void SetStatsShow(bool isShow)
        {
            goStats_board.SetActive(isShow);
        }

        public void SetTurnShow(bool isShow)
        {
            goTurn_board.SetActive(isShow);
        }


        public void OnTestBtnPressed()
        {
            challenge.ShootTest();
        }

        public void HideMenuButton()
        {
            btnSideMenu.SetActive(false);
            btnLeaderboard.gameObject.SetActive(false);
        }

        public void ShowMenuButton()
        {
            btnSideMenu.SetActive(true);
            btnLeaderboard.gameObject.SetActive(true);
        }

        /// <summary>
        /// True only while both the side-menu and leaderboard buttons are visible and the turn
        /// notice is hidden.
        /// </summary>
        public bool IsMenuFinishAnimation()
        {
            return btnSideMenu.activeSelf && btnLeaderboard.gameObject.activeSelf && !tfTurnNoticeBoard.gameObject.activeSelf;
        }

        public void HideReplayUI()
        {
            btnReplay.SetActive(false);
        }

        public void ShowReplayUI()
        {
            btnReplay.SetActive(true);
        }

        public void OnReplayPressed()
        {
            challenge.RequestReplayShot();
        }

        public void ShowSideMenu()
        {
            SideMenu.Show(true);
        }

        public void OnToggleMainDistanceDisplay()
        {
        }

        /// <summary>
        /// Elements 7 and 6 are mutually exclusive: the setting decides which of the two is shown.
        /// The setting is read from the ServiceLocator on each call, so a changed setting takes
        /// effect on the next toggle.
        /// </summary>
        public void OnToggleBallSpinDisplay()
        {
            if(ServiceLocator.Get<SettingMgr>().settingInfo.showBallSpinAxis)
            {
                resultElements[7].gameObject.SetActive(true);
                resultElements[6].gameObject.SetActive(false);
            }
            else
            {
                resultElements[7].gameObject.SetActive(false);
                resultElements[6].gameObject.SetActive(true);
            }
        }

        public void OnToggleHandedness()
        {
        }

        public void SetOOBShow(bool isShow)
        {
            goOOBBoards.SetActive(isShow);
        }

        public void HideInfoBoard()
        {
            goDistanceInfoBoard.SetActive(false);
            goRangeInfoBoard.SetActive(false);
        }

        /// <summary>
        /// value arrives in yards. It is converted only when the setting is meters; the label follows the setting.
        /// </summary>
        public void ShowInfoBoard(float value, bool isDistance)
        {
            goDistanceInfoBoard.transform.GetChild(3).GetComponent<LeanLocalizedTextMeshProUGUI>().enabled = true;
            if (settingMgr.settingInfo.distanceUnit == Distance.UNIT.METER)
            {
                // In meter mode the yard value is divided by Distance.METER_2_YARD before
                // rounding; in yard mode it is shown as passed in.
                value /= (float)Distance.METER_2_YARD;
                if (isDistance)
                {
                    Transform tf = goDistanceInfoBoard.transform.GetChild(1);
                    tf.GetComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = "METERS";
                    tf.GetComponent<TextMeshProUGUI>().text = LeanLocalization.GetTranslationText("METERS");
                }
                else
                {
                    Transform tf = goRangeInfoBoard.transform.GetChild(1);
                    tf.GetComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = "METERS";
                    tf.GetComponent<TextMeshProUGUI>().text = LeanLocalization.GetTranslationText("METERS");
                }
            }
            else
            {
                Transform tf = (isDistance ? goDistanceInfoBoard : goRangeInfoBoard).transform.GetChild(1);
                tf.GetComponent<LeanLocalizedTextMeshProUGUI>().TranslationName = "YARDS";
                tf.GetComponent<TextMeshProUGUI>().text = LeanLocalization.GetTranslationText("YARDS");
            }

            if (isDistance)
            {
                goDistanceInfoBoard.SetActive(true);
                // Child 0 holds the number, rounded to the nearest whole unit.
                goDistanceInfoBoard.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = $"{Mathf.RoundToInt(value)}";
            }
            else
            {
                goRangeInfoBoard.SetActive(true);
                goRangeInfoBoard.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = $"{Mathf.RoundToInt(value)}";
            }
        }

        /// <summary>
        /// Hides all three score boards; each Show method below re-enables only its own board.
        /// </summary>
        public void HideScoreBoards()
        {
            goClosestToPinScore.SetActive(false);
            goLongestDriveScore.SetActive(false);
            goTargetScore.SetActive(false);
        }

        public void ShowClosestToPinScore(float score)
        {
            goClosestToPinScore.SetActive(true);
            goClosestToPinScore.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = $"{Mathf.RoundToInt(score)}";
        }

        public void ShowLongestDriveScore(float score)
        {
            goLongestDriveScore.SetActive(true);
            goLongestDriveScore.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = $"{Mathf.RoundToInt(score)}";
        }

        public void ShowTargetScore(float score)
        {
            goTargetScore.SetActive(true);
            goTargetScore.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = $"{Mathf.RoundToInt(score)}";
        }

        public void HideIndicators()
        {
            goIndicatorsBoard.SetActive(false);
        }

        /// <summary>
        /// Rebuilds the marker set from scratch: existing children are destroyed, then one prefab
        /// is created per score. Unity defers Destroy to the end of the frame, so enumerating the
        /// holder while destroying its children is fine.
        /// </summary>
        public void ShowIndicators(List<ChallengeScore> results)
        {
            goIndicatorsBoard.SetActive(true);
    
            var tfHolder = goIndicatorsBoard.transform;
            foreach (Transform tf in tfHolder)
            {
                Destroy(tf.gameObject);
            }
            foreach (var score in results)
            {
                var size = Camera.main.WorldToViewportPoint(score.ballPos);

                {
                    Transform tf = Instantiate(pfBallPosIndicator, tfHolder).transform;
                    // The sprite is chosen by playerId, so spriteIndicators needs an entry for
                    // every player id that can appear in results.
                    tf.GetComponent<Image>().sprite = spriteIndicators[score.player.playerId];
                    // The marker's component gets the world ball position to track.
                    tf.GetComponentInParent<BallPosIndicator>().ballPos = score.ballPos;
                }
            }

            
        }

        public void OnLeadboardBtnPressed()
        {
            ChallengeLeaderboardMenu.Show(false, challenge.GetChallengeResults());
        }
        
        public void ShowTurnNotice(int round, string name)
        {
            tfTurnNoticeBoard.gameObject.SetActive(true);
            // The "ROUND" translation is expected to contain an {r} placeholder, which is replaced
            // with the round number.
            tfTurnNoticeBoard.GetChild(0).GetComponent<TextMeshProUGUI>().text 
                = ((string)LeanLocalization.GetTranslation("ROUND").Data).Replace("{r}", $"{round}");
            tfTurnNoticeBoard.GetChild(1).GetComponent<Text>().text = name;
        }

        public void HideTurnNotice()
        {
            tfTurnNoticeBoard.gameObject.SetActive(false);
        }

        /// <summary>
        /// Closes one top menu for each menu opened since Start recorded preOpenMenu; if nothing
        /// was opened since, the loop runs zero times.
        /// </summary>
        public void HideMenuForShooting()
        {
            int currentOpenMenu = MenuManager.InstanceHasPrefab(typeof(ChallengeMenu).Name).getMenuStack().Count;
            for (int i = 0; i < currentOpenMenu - preOpenMenu; i++)
            {
                MenuManager.Instances[1].CloseTopMenu();
            }
        }

        /// <summary>
        /// Single-player mode shows the date label and hides the player name; multiplayer does the
        /// opposite.
        /// </summary>
        public void ShowDateForSinglePlayer(bool isSinglePlayer)
        {
            txtDate.gameObject.SetActive(isSinglePlayer);
            txtPlayerName.gameObject.SetActive(!isSinglePlayer);
        }

        public void OnShowDispensionToggled()
        {

        }

        #endregion
    }
}
