/*
 * Runs one challenge session (closest to pin, longest drive or target) in a Unity scene. It
 * registers itself and a fresh score manager with the service locator, sets up the board, pin or
 * bullseye for the session type, and subscribes to sensor and ball events. A shot flows from the
 * sensor's DATA_DONE event through OnReceiveData, which reads speed and spin, rebuilds a trimmed
 * flight path, estimates club speed and launches the ball. OnBallMoved records path and distances
 * each step, and OnBallDone scores the resting spot and schedules the next turn. GetReady and
 * NextShotCoroutine alternate until every player has taken shotsPerRound shots, then Endgame shows
 * the leaderboard.
 */
using Core.Logic.Input;
using Core.Logic.Managers;
using Core.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Sensor;
using UnityEngine.UI;
using System;
using Cinemachine;
using DG.Tweening;

using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using UnityEngine.UI.Extensions;

namespace Core.Logic.Challenge
{
    public class ChallengeLogicBase : MonoBehaviour, IngameLogicInterface
    {
        /// <summary>
        /// Ground-plane projection (x, z) of each ball step for the current shot; cleared in
        /// GetReady and appended in OnBallMoved.
        /// </summary>
        private List<Vector2> linePoints = new List<Vector2>();

        [Header("SETTING")]
        [SerializeField] List<string> cameraStates;             // state names of camera 
        /// <summary>
        /// Paired by index with cameraStates; StartCamera retargets entries 2, 3 and 4 at the ball
        /// for each shot.
        /// </summary>
        [SerializeField] List<CinemachineVirtualCamera> virtualCameras; // virtual cameras

        [SerializeField] Animator cameraAnimator;

        [SerializeField] BallBehavior ballBehavior;
        [SerializeField] ChallengeArrow challengeArrow;

        [SerializeField] GameObject goClosestToPinBoard;
        [SerializeField] GameObject goLongestDriveBoard;
        [SerializeField] GameObject goTargetBoard;

        [SerializeField] GameObject pinFlag;

        [SerializeField] GameObject goRangeMarkers;

        [Header("LINE SETTING")]
        [SerializeField] float trajectoryWidthMultiplierNormal;
        [SerializeField] float trajectoryWidthMultiplierFar;
        /// <summary>
        /// Index into tempResultData.linePoints of the highest point seen so far; reset with the
        /// peak height in PrepareNewDataSet so each shot tracks its own peak.
        /// </summary>
        private int trajectoryPeakIndex;
        private float trajectoryPeakHeight;
        /// <summary>
        /// Multiplies the landing z of the flight path to place the dynamic result camera along the
        /// range.
        /// </summary>
        [SerializeField] float zOffset;

        [Header("   ")]
        private SensorMgr sensorMgr;
        private SettingMgr settingMgr;
        private UserRecordMgr userRecordMgr;

        /// <summary>
        /// Overwritten in Awake with the instance from the service locator, so the serialized value
        /// is not what the session uses.
        /// </summary>
        [SerializeField] ChallengeData challengeData;

        SpeedParams speed;
        SpinParams spin;
        FlightParams flight;
        AdditionalParams additionalParams;

        /// <summary>
        /// Session and club records handed to userRecordMgr in Start; their returned ids are what
        /// later calls use.
        /// </summary>
        ClubResultList clubResultList = new ClubResultList();
        ClubResult clubResult = new ClubResult();

        /// <summary>
        /// The shot in flight or the last finished one; a non-null value makes GetReady offer
        /// replay, and PrepareNewDataSet destroys and replaces it before each launch.
        /// </summary>
        [ReadOnly]
        [SerializeField] ResultData tempResultData;

        ChallengeMenu challengeMenu;

        const double mBallDiam = 0.14;
        const double mBallWeight = 1.62; //ounces

        /// <summary>
        /// Taken in Awake before Start forces a session camera angle, refreshed in GetReady each
        /// turn, and written back to the settings in OnApplicationQuit.
        /// </summary>
        CAMERA_ANGLE cacheCamAngle;

        /// <summary>
        /// Set by Endgame; afterwards OnReceiveData only re-arms the sensor and never launches a
        /// ball.
        /// </summary>
        bool isEndgame;

        ChallengeBullseye challengeBullseye;

        /// <summary>
        /// Created in ChallengeMenuInited; its Testshot action fires a simulated sensor shot.
        /// </summary>
        Core.Logic.Input.IngameInput inputActions;

        /// <summary>
        /// Registration happens in Awake so other components can look this object and the score
        /// manager up from their own Start; the score manager must exist before Start clears it.
        /// </summary>
        private void Awake()
        {
            challengeScoreMgr = new ChallengeScoreMgr();
            ServiceLocator.Add<ChallengeScoreMgr>(challengeScoreMgr);
            ServiceLocator.Add<ChallengeLogicBase>(this);
            ServiceLocator.Add<IngameLogicInterface>(this);
            challengeData = ServiceLocator.Get<ChallengeData>();
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            settingMgr = ServiceLocator.Get<SettingMgr>();
            userRecordMgr = ServiceLocator.Get<UserRecordMgr>();

            // Captures the user's camera angle before the session type overrides it in Start.
            cacheCamAngle = settingMgr.settingInfo.cameraAngle;
        }

        private void Start()
        {
            // Each session type forces a camera angle and enables only its own board.
            switch (challengeData.challengeType)
            {
                case SESSION_TYPE.CLOSEST_TO_PIN:
                    settingMgr.settingInfo.cameraAngle = CAMERA_ANGLE.DYNAMIC;

                    goClosestToPinBoard.SetActive(true);
                    // rangeToPin is in yards and is divided by METER_2_YARD to get scene meters
                    // along z; with the standard 1.0936 yards per meter, a 110-yard pin sits about
                    // 100.6 units from the tee.
                    pinFlag.transform.position = new Vector3(0, 0, (float)(challengeData.rangeToPin / Sensor.Distance.METER_2_YARD));

                    // The arrow points from the tee at the origin to the pin.
                    challengeArrow.SetArrow(Vector3.zero, pinFlag.transform.position);
                    break;
                case SESSION_TYPE.TARGET_MODE:
                    settingMgr.settingInfo.cameraAngle = CAMERA_ANGLE.DYNAMIC;

                    goTargetBoard.SetActive(true);
                    challengeBullseye = goTargetBoard.GetComponent<ChallengeBullseye>();
                    challengeBullseye.SetPosition(challengeData.distToBullseye);
                    challengeBullseye.SetBullseyeWidth(challengeData.targetSize);

                    goRangeMarkers.SetActive(true);
                    // Places the distance markers for the current unit; markers are only turned on
                    // as a group in target mode.
                    UpdateRangeMarkerUnit(settingMgr.settingInfo.distanceUnit);

                    break;
                case SESSION_TYPE.LONGEST_DRIVE:
                    settingMgr.settingInfo.cameraAngle = CAMERA_ANGLE.FOLLOW_BALL;

                    goLongestDriveBoard.SetActive(true);
                    // UpdateRangeMarkerUnit also activates each marker child, even though the
                    // marker parent is not activated in this branch.
                    UpdateRangeMarkerUnit(settingMgr.settingInfo.distanceUnit);
                    goLongestDriveBoard.GetComponent<ChallengeWidthRange>().SetRangeWidth(Distance.UNIT.YARD, challengeData.rangeWidth);
                    break;
            }

            // These subscriptions are undone in OnDestroy.
            sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;

            ballBehavior.onBallDone += OnBallDone;
            ballBehavior.onBallMoved += OnBallMoved;

            // Starts the score history empty before the first shot is counted.
            challengeScoreMgr.ClearResult();

            clubResultList.startTime = DateTime.Now;
            clubResultList.sessionType = challengeData.challengeType;
            // sessionId is used again in OnDestroy to stamp the stop time; clubId links every
            // stored shot to this session.
            sessionId = userRecordMgr.AddSession(clubResultList);
            clubId = userRecordMgr.AddClub(sessionId, clubResult);
        }

        int sessionId;
        int clubId;
        int lastShotId;

        /// <summary>
        /// Called from the menu once it exists; challengeMenu is only assigned here, and both the
        /// sensor handler and GetReady dereference it, so this must run before the first shot.
        /// </summary>
        public void ChallengeMenuInited()
        {
            challengeMenu = Menu<ChallengeMenu>.Instance;

            // A fresh input action set whose Testshot binding routes to ShootTest.
            inputActions = new Core.Logic.Input.IngameInput();
            inputActions.Enable();
            inputActions.Ingame.Testshot.performed += OnInputShootTest;

            // The date display is shown only in single-player sessions.
            challengeMenu.ShowDateForSinglePlayer(challengeData.playerCount == 1);
            ShowChallengeInfo();
        }
        /// <summary>
        /// Puts back the camera angle the session forced; OnDestroy does not do this.
        /// </summary>
        private void OnApplicationQuit()
        {
            settingMgr.settingInfo.cameraAngle = cacheCamAngle;
        }
        /// <summary>
        /// Tears down in the reverse of setup: input, ball and sensor handlers, service
        /// registrations, then closes the stored session record.
        /// </summary>
        private void OnDestroy()
        {
            inputActions.Disable();
            ballBehavior.onBallDone -= OnBallDone;
            ballBehavior.onBallMoved -= OnBallMoved;
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;

            ServiceLocator.Remove<ChallengeScoreMgr>(challengeScoreMgr);
            ServiceLocator.Remove<ChallengeLogicBase>(this);
            ServiceLocator.Remove<IngameLogicInterface>(this);

            inputActions.Ingame.Testshot.performed -= OnInputShootTest;
            inputActions.Disable();
            inputActions = null;

            // Re-reads the stored session by id and saves it with the current time as stop time.
            var clubResultList = userRecordMgr.GetSession(sessionId);
            clubResultList.stopTime = DateTime.Now;
            userRecordMgr.UpdateSession(sessionId, clubResultList);
        }


        /// <summary>
        /// Shows the first turn and, for one player, the stored best scores, then starts the turn
        /// cycle.
        /// </summary>
        private void ShowChallengeInfo()
        {
            challengeMenu.SetPlayerTurn(challengeData.shotsPerRound, challengeScoreMgr.CurrentPlayer(),
                challengeScoreMgr.GetPlayerResults(challengeScoreMgr.CurrentPlayer()));

            if (challengeData.playerCount == 1)
            {
                // Closest to pin is a distance where smaller is better, so its records sort
                // ascending; the other modes sort descending.
                if (challengeData.challengeType == SESSION_TYPE.CLOSEST_TO_PIN)
                {
                    challengeMenu.SetPlayerRecord(userRecordMgr.GetChallengeScores(challengeData.challengeType)
                        .OrderBy(o => o.result).ToList());
                }
                else
                {
                    challengeMenu.SetPlayerRecord(userRecordMgr.GetChallengeScores(challengeData.challengeType)
                        .OrderByDescending(o => o.result).ToList());
                }
            }

            StartCoroutine(GetReady());
        }

        /// <summary>
        /// Prepares each turn: hides the out-of-bounds notice, clears the path, updates the turn UI
        /// and board, then tells the sensor the app is ready so it can report the next shot.
        /// </summary>
        private IEnumerator GetReady()
        {
            challengeMenu.SetOOBShow(false);
            linePoints.Clear();

            cacheCamAngle = settingMgr.settingInfo.cameraAngle;

            //Set player turn UI
            challengeMenu.SetPlayerTurn(challengeData.shotsPerRound, challengeScoreMgr.CurrentPlayer(),
                challengeScoreMgr.GetPlayerResults(challengeScoreMgr.CurrentPlayer()));

            //Multiplayer
            if (challengeData.playerCount > 1)
            {
                // Shot index is zero-based, so 1 is added for display; the name comes from the
                // current player's entry in playerGameInfos.
                challengeMenu.ShowTurnNotice(challengeScoreMgr.CurrentShotIdx() + 1, challengeData.playerGameInfos[challengeScoreMgr.CurrentPlayerIdx()].name);

                // Keeps the turn notice on screen for 3.5 seconds before the info board and sensor
                // are readied.
                yield return new WaitForSeconds(3.5f);

                switch (challengeData.challengeType)
                {
                    case SESSION_TYPE.CLOSEST_TO_PIN:
                        challengeMenu.ShowInfoBoard(challengeData.rangeToPin, true);
                        break;
                    case SESSION_TYPE.LONGEST_DRIVE:
                        challengeMenu.ShowInfoBoard(challengeData.rangeWidth, false);
                        break;
                    case SESSION_TYPE.TARGET_MODE:
                        challengeMenu.ShowInfoBoard(challengeData.targetSize, false);
                        break;
                }
            }
            else
            {
                if (challengeData.challengeType == SESSION_TYPE.CLOSEST_TO_PIN)
                {
                    challengeMenu.SetPlayerRecord(userRecordMgr.GetChallengeScores(challengeData.challengeType).OrderBy(o => o.result).ToList());
                }
                else
                {
                    challengeMenu.SetPlayerRecord(userRecordMgr.GetChallengeScores(challengeData.challengeType).OrderByDescending(o => o.result).ToList());
                }

                switch (challengeData.challengeType)
                {
                    case SESSION_TYPE.CLOSEST_TO_PIN:
                        challengeMenu.ShowInfoBoard(challengeData.rangeToPin, true);
                        break;
                    case SESSION_TYPE.LONGEST_DRIVE:
                        challengeMenu.ShowInfoBoard(challengeData.rangeWidth, false);
                        break;
                    case SESSION_TYPE.TARGET_MODE:
                        challengeMenu.ShowInfoBoard(challengeData.targetSize, false);
                        break;
                }
            }


            // Replay is offered only once a shot has been played in this session.
            if(tempResultData != null)
            {
                challengeMenu.ShowReplayUI();
            }

            challengeMenu.ShowMenuButton();
            challengeMenu.HideTurnNotice();

            sensorMgr.golfSensor.AppReady();

            // The sensor is switched to the current player's handedness before each turn.
            sensorMgr.golfSensor.SwitchHandedness(challengeData.playerGameInfos[challengeScoreMgr.CurrentPlayerIdx()].isRightHanded);
            if (sensorMgr.golfSensor.isPSCActive)
            {
                sensorMgr.golfSensor.EnableLaser();
                sensorMgr.golfSensor.EnableLaser();
            }

            // Puts the aiming arrow back at the tee, or clears the last ring highlight, for the
            // next shot.
            switch (challengeData.challengeType)
            {
                case SESSION_TYPE.CLOSEST_TO_PIN:
                    challengeArrow.SetArrow(Vector3.zero, pinFlag.transform.position);
                    break;
                case SESSION_TYPE.TARGET_MODE:
                    challengeBullseye.UnHighLight();
                    break;
            }
        }

        /// <summary>
        /// Replaces the shot record: the previous ResultData is destroyed, a new one gets an empty
        /// point list, the ball from ballBehavior.Ready() and the current parameter fields, so
        /// those fields must be set before this call.
        /// </summary>
        private void PrepareNewDataSet()
        {
            if (tempResultData != null)
            {
                tempResultData.Destroy();
            }
            tempResultData = new ResultData();
            tempResultData.linePoints = new List<Vector3>();
            tempResultData.ball = ballBehavior.Ready();

            tempResultData.speedParams = speed;
            tempResultData.spinParams = spin;
            tempResultData.flightParams = flight;
            tempResultData.additionalParams = additionalParams;

            // Resets peak tracking so OnBallMoved measures this shot from zero.
            trajectoryPeakHeight = 0;
            trajectoryPeakIndex = 0;
        }

        /// <summary>
        /// Ignores the points in srcFlight and rebuilds them from FlightInterpolator using the
        /// speed and spin fields, so those fields must be set first. Points at or below y = 0 are
        /// dropped, and when more than 10 remain the last 5 are cut. Example: 300 airborne points
        /// leave 295, giving a duration of 2.95 s at 0.01 s per point; carry comes from the flight
        /// model in yards.
        /// </summary>
        private FlightParams SimplifyAndSpeedUp(FlightParams srcFlight)
        {
            var _lastPts = FlightInterpolator.OnShotDataAvaliable(this.speed, this.spin);
            srcFlight.pts = _lastPts.Where(pt => pt.point.y > 0).ToList();
            if (srcFlight.pts.Count > 10)
                srcFlight.pts = srcFlight.pts.GetRange(0, srcFlight.pts.Count - 5);
            srcFlight.validPointCount = srcFlight.pts.Count;
            srcFlight.carry = Distance.FromYards(FlightInterpolator.flightmodel.GetCarry());
            srcFlight.flightDuration = (float)(srcFlight.validPointCount) * 0.01f;
            return srcFlight;
        }

        /// <summary>
        /// Sensor events are ignored while the ball is flying; only DATA_DONE is acted on, and only
        /// after the menu has finished animating.
        /// </summary>
        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            if (ballBehavior.ballFlyState == BallBehavior.BALL_FLY_STATE.FLY)
            {
                return;
            }
            if (e != SensorEventType.TRIGGER_DONE && e == SensorEventType.DATA_DONE && challengeMenu.IsMenuFinishAnimation())
            {
                OnReceiveData();
            }
        }

        /// <summary>
        /// Asks the sensor for a simulated shot, which then arrives through the normal sensor event
        /// path.
        /// </summary>
        public void ShootTest()
        {
            sensorMgr.golfSensor.PushTest();
        }

        public void OnInputShootTest(InputAction.CallbackContext callbackContext)
        {
            ShootTest();
        }

        /// <summary>
        /// Clears stats, turn, menu, replay, score and info UI so the flight view is unobstructed;
        /// used for both new and replayed shots.
        /// </summary>
        void HideUIForShooting()
        {
            challengeMenu.SetStatsShow(false);
            challengeMenu.SetTurnShow(false);

            challengeMenu.HideMenuButton();
            challengeMenu.HideReplayUI();
            challengeMenu.HideScoreBoards();
            challengeMenu.HideInfoBoard();
        }

        /// <summary>
        /// Handles a finished sensor reading: after the game ends it just re-arms the sensor, and a
        /// flight with fewer than 10 usable points is rejected the same way without scoring.
        /// Otherwise it reads speed and spin before rebuilding the flight, because
        /// SimplifyAndSpeedUp reads those fields.
        /// </summary>
        private void OnReceiveData()
        {
            if (isEndgame)
            {
                sensorMgr.golfSensor.AppReady();
                return;
            }

            challengeMenu.HideMenuForShooting();

            ISensor sensor = sensorMgr.golfSensor;
            speed = sensor.GetSpeedParams();
            spin = sensor.GetSpinParams();
            flight = SimplifyAndSpeedUp(sensor.GetFlightParams());

            // Too short a path to animate or score, so the sensor is made ready for another try
            // and the turn does not advance.
            if (flight.validPointCount < 10)
            {
                sensorMgr.golfSensor.AppReady();
                return;
            }
            challengeArrow.gameObject.SetActive(false);

            HideUIForShooting();

            // The three distances start at zero and are filled in by OnBallMoved; only the
            // estimated club speed is known at launch.
            additionalParams = new AdditionalParams(Distance.FromMeters(0), Distance.FromMeters(0), Distance.FromMeters(0), GetClubSpeed(speed.totalSpeed, spin.backSpin));

            // Must follow the parameter assignments above, since it copies them into the new
            // record.
            PrepareNewDataSet();

            // The camera is set up after the launch so StartCamera can target the new ball.
            ballBehavior.Shoot(this.spin, this.flight, 1f);

            StartCamera();
        }

        //called by the menu
        public void RequestReplayShot()
        {
            challengeScoreMgr.DeletePreviousShotFromHistory();
            userRecordMgr.DeleteShot(lastShotId);

            HideUIForShooting();

            PrepareNewDataSet();
            StartCamera();
            ballBehavior.Shoot(this.spin, this.flight);
        }

        /// <summary>
        /// Runs on each ball step: appends the position, tracks the peak height and its relative
        /// place in the path, and updates the distance fields.
        /// </summary>
        private void OnBallMoved(bool isGround, Vector3 prevPos, Vector3 pos)
        {
            tempResultData.linePoints.Add(pos);

            if (trajectoryPeakHeight < pos.y)
            {
                trajectoryPeakHeight = pos.y;
                trajectoryPeakIndex = tempResultData.linePoints.Count - 1;
            }

            // The peak position is passed as a fraction of the path; a peak at index 40 of 101
            // points gives 40 / 100 = 0.4.
            ballBehavior.SetTrajectoryPeak((float)trajectoryPeakIndex / (float)(tempResultData.linePoints.Count - 1), trajectoryPeakHeight);

            linePoints.Add(new Vector2((float)pos.x, pos.z));

            // Distance is measured from the tee at the origin and includes height.
            Distance previousTotalDistance = Distance.FromMeters(pos.magnitude);
            if (!isGround)
            {
                // Carry is updated only while airborne, so it freezes at the last airborne
                // distance and run becomes total minus that.
                tempResultData.flightParams.carry = previousTotalDistance;
            }

            tempResultData.additionalParams.totalDistance = previousTotalDistance;
            tempResultData.additionalParams.run = tempResultData.additionalParams.totalDistance - tempResultData.flightParams.carry;
            // Pin distance is measured from the pin flag in every session type.
            tempResultData.additionalParams.pinDistance = Distance.FromMeters((pos - pinFlag.transform.position).magnitude);
        }

        /// <summary>
        /// Starts the camera hold, scores the resting spot through HandleResult, then reads that
        /// score back to display it.
        /// </summary>
        void OnBallDone()
        {
            StopCamera();

            HandleResult();

            float result = challengeScoreMgr.GetCurrentScore().result;
            switch (challengeData.challengeType)
            {
                case SESSION_TYPE.CLOSEST_TO_PIN:
                    challengeMenu.ShowClosestToPinScore(result);
                    challengeArrow.SetArrow(tempResultData.ball.transform.position, pinFlag.transform.position);
                    break;
                case SESSION_TYPE.LONGEST_DRIVE:
                    // HandleResult stores -1 for a ball outside the range width, so anything under
                    // 1 is shown as out of bounds instead of a distance.
                    if (result < 1)
                    {
                        challengeMenu.SetOOBShow(true);
                    }
                    else
                    {
                        challengeMenu.ShowLongestDriveScore(result);
                    }
                    break;
                case SESSION_TYPE.TARGET_MODE:
                    int ring = challengeBullseye.GetContactRing(tempResultData.ball.transform.position);
                    // A negative ring means the ball missed the target, so 0 is shown.
                    if (ring >= 0)
                    {
                        challengeMenu.ShowTargetScore(challengeBullseye.GetScore(ring));
                    }
                    else
                    {
                        challengeMenu.ShowTargetScore(0);
                    }

                    challengeBullseye.UnHighLight();
                    challengeBullseye.Highlight(ring);
                    break;
            }

            // Incremented after scoring so NextShot compares against the total number of shots
            // taken.
            challengeScoreMgr.shotIdx++;

            challengeMenu.SetStatsShow(true);
            challengeMenu.ResetStats();
            challengeMenu.SetStats(tempResultData, true);

            StartCoroutine(NextShotCoroutine());
        }

        private bool NextShot()
        {
            // The session ends when every player has taken every shot, e.g. 2 players with 3 shots
            // each end when shotIdx reaches 6.
            if (challengeScoreMgr.shotIdx == challengeData.playerCount * challengeData.shotsPerRound)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Waits before the next turn (7 seconds for closest to pin, matching its camera hold,
        /// otherwise 3), then updates the leaderboard, saves the shot and either starts the next
        /// turn or ends the game.
        /// </summary>
        private IEnumerator NextShotCoroutine()
        {
            if (challengeData.challengeType == SESSION_TYPE.CLOSEST_TO_PIN)
            {
                yield return new WaitForSeconds(7.0f);
            }
            else
            {
                yield return new WaitForSeconds(3.0f);
            }

            challengeMenu.HideScoreBoards();
            challengeMenu.SetStatsShow(false);
            challengeMenu.SetTurnShow(true);

            if (challengeData.challengeType == SESSION_TYPE.CLOSEST_TO_PIN)
            {
                challengeArrow.SetArrow(Vector3.zero, pinFlag.transform.position);
            }

            if (challengeData.playerCount > 1)
            {
                challengeMenu.SetLeaderBoard(challengeScoreMgr.GetSortedChallengeResults());
                // Indicators showing where each ball landed relative to the pin appear only in
                // multiplayer closest-to-pin sessions.
                if (challengeData.challengeType == SESSION_TYPE.CLOSEST_TO_PIN)
                {
                    challengeMenu.ShowIndicators(challengeScoreMgr.GetChallengeResults());
                }
            }

            // The shot is saved only after the wait, and its id is kept so RequestReplayShot can
            // delete it.
            lastShotId = userRecordMgr.AddShot(clubId,tempResultData, challengeScoreMgr.GetCurrentScore());

            if (NextShot())
            {
                StartCoroutine(GetReady());
            }
            else
            {
                Endgame();
            }
        }

        /// <summary>
        /// Computes the score for the ball's resting position and adds it for the current player.
        /// </summary>
        private void HandleResult()
        {
            float result = 0;
            Vector3 pos = tempResultData.ball.transform.position;
            switch (challengeData.challengeType)
            {
                case SESSION_TYPE.CLOSEST_TO_PIN:
                    // The pin point is taken at the ball's own height, so this is the horizontal
                    // distance; a pin at 100 m and a ball at (3, 0, 96) gives sqrt(9 + 16) = 5 m,
                    // then converted to yards if yards are selected.
                    result = Vector3.Magnitude(new Vector3(0f, pos.y, challengeData.rangeToPin / (float)Distance.METER_2_YARD) - pos);
                    if (settingMgr.settingInfo.distanceUnit == Distance.UNIT.YARD)
                        result *= (float)Distance.METER_2_YARD;
                    break;
                case SESSION_TYPE.LONGEST_DRIVE:
                    // rangeWidth is in yards, as the board width is set, and is converted to
                    // scene meters.
                    if (Mathf.Abs(pos.x) > challengeData.rangeWidth / (float)Distance.METER_2_YARD / 2f)
                    {
                        result = -1;
                    }
                    else
                    {
                        // The drive score is the straight distance from the tee, height included.
                        result = pos.magnitude;
                        if (settingMgr.settingInfo.distanceUnit == Distance.UNIT.YARD)
                            result *= (float)Distance.METER_2_YARD;
                    }
                    break;
                case SESSION_TYPE.TARGET_MODE:
                    int ring = challengeBullseye.GetContactRing(pos);
                    result = challengeBullseye.GetScore(ring);
                    break;
            }

            challengeScoreMgr.AddShot(challengeData.challengeType, result, pos, challengeScoreMgr.CurrentPlayer());
        }

        /// <summary>
        /// Blocks further shots via isEndgame and shows the final leaderboard.
        /// </summary>
        private void Endgame()
        {
            isEndgame = true;
            ChallengeLeaderboardMenu.Show(true, challengeScoreMgr.GetChallengeResults());
        }

        /// <summary>
        /// Switches the animator to the flight camera for the current angle and sets the trail
        /// width; the final call applies the width for every angle.
        /// </summary>
        private void StartCamera()
        {
            var defaultLineWidth = trajectoryWidthMultiplierNormal;

            switch (settingMgr.settingInfo.cameraAngle)
            {
                case CAMERA_ANGLE.FOLLOW_BALL:
                    cameraAnimator.Play(cameraStates[4]);
                    virtualCameras[4].Follow = tempResultData.ball.transform;
                    virtualCameras[4].LookAt = virtualCameras[4].Follow;
                    break;
                case CAMERA_ANGLE.DYNAMIC:
                    cameraAnimator.Play(cameraStates[2]);
                    virtualCameras[2].LookAt = tempResultData.ball.transform;
                    Vector3 _resultCamPos = virtualCameras[2].transform.position;
                    // The last point of the trimmed flight path is used as the landing spot.
                    var position = flight.pts[flight.pts.Count - 1].point;

                    // The result camera is placed 7 units to the side matching the sign of the
                    // spin axis, and keeps its current x when the axis is exactly zero.
                    _resultCamPos.z = position.z + 3;
                    if (this.spin.spinAxis < 0)
                    {
                        _resultCamPos.x = position.x - 7f;
                    }
                    else if (this.spin.spinAxis > 0)
                    {
                        _resultCamPos.x = position.x + 7f;
                    }
                    // This replaces the z set three lines above, so the final camera z is the
                    // landing z times zOffset.
                    _resultCamPos.z = position.z * this.zOffset;
                    virtualCameras[2].transform.position = _resultCamPos;


                    virtualCameras[4].Follow = tempResultData.ball.transform;
                    virtualCameras[4].LookAt = virtualCameras[4].Follow;
                    break;
                case CAMERA_ANGLE.DOWNRANGE:
                    cameraAnimator.Play(cameraStates[3]);
                    virtualCameras[3].LookAt = tempResultData.ball.transform;
                    defaultLineWidth = trajectoryWidthMultiplierFar;
                    ballBehavior.SetTrailWidthMultiplier(defaultLineWidth);
                    break;
                case CAMERA_ANGLE.DEGREE45:
                    defaultLineWidth = trajectoryWidthMultiplierFar;
                    break;
            }

            ballBehavior.SetTrailWidthMultiplier(defaultLineWidth);
        }

        /// <summary>
        /// Holds the flight view before returning to the rest camera: 7 seconds for closest to pin
        /// unless the 45-degree view is used, 3 seconds for dynamic, downrange and follow-ball
        /// views; other angles are left as they are.
        /// </summary>
        private void StopCamera()
        {
            if (challengeData.challengeType == SESSION_TYPE.CLOSEST_TO_PIN &&
                settingMgr.settingInfo.cameraAngle != CAMERA_ANGLE.DEGREE45)
            {
                StartCoroutine(_StopCamera(7.0f));
                return;
            }

            switch (settingMgr.settingInfo.cameraAngle)
            {
                case CAMERA_ANGLE.DYNAMIC:
                case CAMERA_ANGLE.DOWNRANGE:
                case CAMERA_ANGLE.FOLLOW_BALL:
                    StartCoroutine(_StopCamera(3.0f));
                    return;
            }
        }

        /// <summary>
        /// After the delay, returns to the first camera state and the normal trail width.
        /// </summary>
        private IEnumerator _StopCamera(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            var defaultLineWidth = trajectoryWidthMultiplierNormal;
            cameraAnimator.Play(cameraStates[0]);
            ballBehavior.SetTrailWidthMultiplier(defaultLineWidth);
        }
        /// <summary>
        /// Estimates club speed from ball speed in feet per second and back spin. A spin term IA is
        /// removed from the ball's momentum to get ClubSpeed, which sets an angle y in degrees
        /// through atan. Club speed is then IA times the summed terms over sin(y). The result is
        /// scaled by verifyClubSpeed and then by a ball-speed band factor.
        /// </summary>
        private Speed GetClubSpeed(Speed _ballSpeed, double backSpin)
        {
            double ballCOR = 200;
            double Cd, ClubSpeed;
            double IA;
            double ClubSpeedMPS;
            double ballSpeedMPS;


            double ballSpeed_fps = _ballSpeed.TotalFPS;


            double ballWeight_pounds = mBallWeight / 16.0 / 32.174048; // pounds
            double ballRadius_feet = mBallDiam / 12.0 / 2.0; // feet


            // Inertia
            double Ib = (2.0 / 5.0) * ballWeight_pounds * ballRadius_feet * ballRadius_feet;

            // COR
            double COR = ballCOR / 28.349 / 16.0 / 32.174048;

            //  Use 2011 model for Drag

            Cd = 1 - 0.0011 * ballSpeed_fps * 3600.0 / 5280.0;

            // The 2π / 60 factor converts revolutions per minute to radians per second.
            IA = backSpin * (2 * Mathf.PI / 60.0) * Ib / ballRadius_feet;

            ClubSpeed = Mathd.Sqrt(ballWeight_pounds * ballSpeed_fps
                * (ballWeight_pounds * ballSpeed_fps) - IA * IA);
            double y = ((1.0 + Cd) * IA * (1.0 / COR + 1.0 / ballWeight_pounds + (ballRadius_feet * ballRadius_feet) / Ib));
            y /= (ClubSpeed * (1.0 / COR + 1.0 / ballWeight_pounds));
            y = Math.Atan(y) * 180.0 / Mathf.PI;

            var clubSpeed2 = Speed.FromFPS(IA * (1.0 / COR + 1.0 / ballWeight_pounds + (ballRadius_feet * ballRadius_feet) / Ib) / Mathd.Sin(y / 180.0 * Mathf.PI));
            ballSpeedMPS = _ballSpeed.TotalMeterPerSecond;
            ClubSpeedMPS = verifyClubSpeed(clubSpeed2.TotalMeterPerSecond);
            // Bands are exclusive at the low end and inclusive at the high end; between 30 and 35
            // m/s and above 95 m/s no band factor applies.
            if (ballSpeedMPS > 35.0 && ballSpeedMPS <= 50.0)
            {
                ClubSpeedMPS *= 1.07;
            }
            else if (ballSpeedMPS > 50.0 && ballSpeedMPS <= 60.0)
            {
                ClubSpeedMPS *= 1.06;
            }
            else if (ballSpeedMPS > 60.0 && ballSpeedMPS <= 70.0)
            {
                ClubSpeedMPS *= 1.07;
            }
            else if (ballSpeedMPS > 70.0 && ballSpeedMPS <= 75.0)
            {
                ClubSpeedMPS *= 1.08;
            }
            else if (ballSpeedMPS > 75.0 && ballSpeedMPS <= 80.0)
            {
                ClubSpeedMPS *= 1.1;
            }
            else if (ballSpeedMPS > 80.0 && ballSpeedMPS <= 95.0)
            {
                ClubSpeedMPS *= 1.13;
            }
            // These two checks are separate from the bands above, so 65 m/s gets 1.07 and then
            // 0.958, about 1.025 in total.
            if (ballSpeedMPS <= 30.0)
            {
                ClubSpeedMPS *= 1.128;
            }
            if (ballSpeedMPS >= 55.0)
            {
                ClubSpeedMPS *= 0.958;
            }
            var clubSpeed3 = Speed.FromMeterPerSecond(ClubSpeedMPS);
            return clubSpeed3;
        }
        /// <summary>
        /// Applies a factor from the first band whose lower bound the speed exceeds, checked from
        /// the top; faster estimates are scaled down and slower ones up. Example: 42 m/s falls in
        /// the over-40 band and becomes 42.42, while exactly 40 falls into the over-35 band and
        /// becomes 42.8.
        /// </summary>
        private double verifyClubSpeed(double clubSpeedMPS)
        {
            if (clubSpeedMPS > 65.0)
            {
                clubSpeedMPS *= 0.95;
            }
            else if (clubSpeedMPS > 60.0)
            {
                clubSpeedMPS *= 0.96;
            }
            else if (clubSpeedMPS > 55.0)
            {
                clubSpeedMPS *= 0.97;
            }
            else if (clubSpeedMPS > 50.0)
            {
                clubSpeedMPS *= 0.98;
            }
            else if (clubSpeedMPS > 45.0)
            {
                clubSpeedMPS *= 0.99;
            }
            else if (clubSpeedMPS > 40.0)
            {
                clubSpeedMPS *= 1.01;
            }
            else if (clubSpeedMPS > 35.0)
            {
                clubSpeedMPS *= 1.07;
            }
            else if (clubSpeedMPS > 30.0)
            {
                clubSpeedMPS *= 1.12;
            }
            else if (clubSpeedMPS > 25.0)
            {
                clubSpeedMPS *= 1.21;
            }
            else if (clubSpeedMPS > 20.0)
            {
                clubSpeedMPS *= 1.23;
            }
            else if (clubSpeedMPS > 15.0)
            {
                clubSpeedMPS *= 1.4;
            }
            else if (clubSpeedMPS > 10.0)
            {
                clubSpeedMPS *= 1.43;
            }
            else if (clubSpeedMPS > 5.0)
            {
                clubSpeedMPS *= 1.44;
            }
            else
            {
                clubSpeedMPS *= 1.45;
            }

            return clubSpeedMPS;
        }

        public BallBehavior GetBallBehavior()
        {
            return ballBehavior;
        }

        /// <summary>
        /// Returns the same object as GetCurrentResultData: the shot in flight or the last finished
        /// one.
        /// </summary>
        public ResultData GetPreviousResultData()
        {
            return tempResultData;
        }

        ChallengeScoreMgr challengeScoreMgr;

        public ResultData GetCurrentResultData()
        {
            return tempResultData;
        }

        public List<ChallengeScore> GetChallengeResults()
        {
            return challengeScoreMgr.GetChallengeResults();
        }

        /// <summary>
        /// Stores the angle and moves the animator to the rest view for it. DEGREE45 uses its
        /// numeric enum value as the index into cameraStates, so the list must have an entry there.
        /// </summary>
        public void SetCameraType(CAMERA_ANGLE cam)
        {
            settingMgr.settingInfo.cameraAngle = cam;
            var defaultLineWidth = trajectoryWidthMultiplierNormal;
            switch (cam)
            {
                case CAMERA_ANGLE.FIRST_PERSON:
                case CAMERA_ANGLE.DYNAMIC:
                case CAMERA_ANGLE.DOWNRANGE:
                case CAMERA_ANGLE.FOLLOW_BALL:
                    cameraAnimator.Play(cameraStates[0]);
                    break;
                case CAMERA_ANGLE.FIRST_PERSON_FAR:
                    cameraAnimator.Play(cameraStates[1]);
                    break;
                case CAMERA_ANGLE.DEGREE45:
                    defaultLineWidth = trajectoryWidthMultiplierFar;
                    cameraAnimator.Play(cameraStates[(int)cam]);
                    break;
            }

            ballBehavior.SetTrailWidthMultiplier(defaultLineWidth);
        }

        #region interface
        public void UpdateLineDisplay()
        {

        }

        public void SetActiveCenterLine(bool isActive)
        {
        }

        public void SetActiveRangeMarkers(bool isActive)
        {
        }

        /// <summary>
        /// Only markers are moved; scores are converted to the unit in effect when HandleResult
        /// ran.
        /// </summary>
        public void OnDistanceUnitChanged(Distance.UNIT unit)
        {
            settingMgr.settingInfo.distanceUnit = unit;
            UpdateRangeMarkerUnit(unit);
        }

        public void OnSpeedUnitToggling()
        {
            // Casts 0 when the current speed unit is MPH and 1 otherwise.
            OnSpeedUnitChanged((Speed.UNIT)((settingMgr.settingInfo.speedUnit == Speed.UNIT.MPH) ? 0 : (1)));
        }

        public void OnSpeedUnitChanged(Speed.UNIT unit)
        {
            settingMgr.settingInfo.speedUnit = unit;
        }



        public void RequestDeleteLatestShot()
        {
        }

        /// <summary>
        /// Spaces the marker children 50 of the given unit apart along z, starting at 50, with x
        /// set to 0 and y kept. In yards each step is 45.72 m, giving 45.72, 91.44 and so on; in
        /// meters 50, 100 and so on. Each child is also activated.
        /// </summary>
        private void UpdateRangeMarkerUnit(Distance.UNIT unit)
        {
            Distance distance = Distance.InitValueAs(50, unit);
            float meterUnit = (float)distance.TotalMeters;

            int index = 1;

            foreach (Transform t in goRangeMarkers.transform)
            {
                t.gameObject.SetActive(true);
                t.transform.position = new Vector3(0, t.transform.position.y, index * meterUnit);

                index++;
            }
        }

        #endregion

        public void UpdateDispersion()
        {

        }
    }
}
