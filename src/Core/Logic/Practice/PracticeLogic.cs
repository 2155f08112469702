using System;
using System.Collections.Generic;
using System.Linq;
using Core.Logic.Managers;
using Core.UI;
using Sensor;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Core.Logic.Practice
{
    /// <summary>
    /// The practice range: each shot from the sensor is flown with the ball, filed in the session
    /// under the current club, stored, shown on the practice board and drawn as a line. The
    /// practice counterpart of ChallengeLogicBase.
    /// </summary>
    public class PracticeLogic : MonoBehaviour, IngameLogicInterface, IDataPreprocessor
    {
        [Header("SETTING")]
        [SerializeField] List<string> cameraStates;             // state names of camera
        [SerializeField] Animator cameraAnimator;

        [SerializeField] BallBehavior ballBehavior;

        [SerializeField] GameObject goCenterLine;
        [SerializeField] GameObject goRangeMarkers;

        [Header("LINE SETTING")]
        [SerializeField] float trajectoryWidthMultiplierNormal;
        [SerializeField] float trajectoryWidthMultiplierFar;
        private int trajectoryPeakIndex;
        private float trajectoryPeakHeight;

        private SensorMgr sensorMgr;
        private SettingMgr settingMgr;
        private UserRecordMgr userRecordMgr;
        private ClubColorData clubColorData;

        public CLUB_TYPE clubType { get; set; } = CLUB_TYPE.DRIVER1;
        public ClubResultList clubResultList { get; private set; } = new ClubResultList();
        public DateTime sessionDateTime { get; private set; }

        SpeedParams speed;
        SpinParams spin;
        FlightParams flight;

        [ReadOnly]
        [SerializeField] ResultData tempResultData;

        PracticeMenu practiceMenu;

        int sessionId;
        /// <summary>
        /// The stored id of each club group and of each shot of the session.
        /// </summary>
        Dictionary<ClubResult, int> clubIds = new Dictionary<ClubResult, int>();
        Dictionary<ResultData, int> shotIds = new Dictionary<ResultData, int>();

        bool isReplay;
        int currentHighlight = -1;

        private void Awake()
        {
            ServiceLocator.Add<PracticeLogic>(this);
            ServiceLocator.Add<IngameLogicInterface>(this);
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            settingMgr = ServiceLocator.Get<SettingMgr>();
            userRecordMgr = ServiceLocator.Get<UserRecordMgr>();
            clubColorData = ServiceLocator.Get<ClubColorData>();
        }

        private void Start()
        {
            sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;

            ballBehavior.onBallDone += OnBallDone;
            ballBehavior.onBallMoved += OnBallMoved;
            ballBehavior.onGroundContacted += OnGroundContacted;

            SetActiveCenterLine(settingMgr.settingInfo.showCenterLine);
            SetActiveRangeMarkers(settingMgr.settingInfo.showRangeMarkers);
            SetCameraType(settingMgr.settingInfo.cameraAngle);

            StartSession();

            // Arms the sensor for the first shot.
            sensorMgr.golfSensor.AppReady();
        }

        private void OnDestroy()
        {
            ballBehavior.onBallDone -= OnBallDone;
            ballBehavior.onBallMoved -= OnBallMoved;
            ballBehavior.onGroundContacted -= OnGroundContacted;
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;

            ServiceLocator.Remove<PracticeLogic>(this);
            ServiceLocator.Remove<IngameLogicInterface>(this);

            StopSession();
        }

        private void StartSession()
        {
            clubResultList.startTime = DateTime.Now;
            clubResultList.sessionType = SESSION_TYPE.PRACTICE;
            sessionDateTime = clubResultList.startTime;
            sessionId = userRecordMgr.AddSession(clubResultList);
            clubIds.Clear();
            shotIds.Clear();
            currentHighlight = -1;
        }

        private void StopSession()
        {
            clubResultList.stopTime = DateTime.Now;
            userRecordMgr.UpdateSession(sessionId, clubResultList);
        }

        private PracticeMenu Menu
        {
            get
            {
                if (practiceMenu == null)
                {
                    practiceMenu = Menu<PracticeMenu>.Instance;
                }
                return practiceMenu;
            }
        }

        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            if (ballBehavior.ballFlyState == BallBehavior.BALL_FLY_STATE.FLY)
            {
                return;
            }
            switch (e)
            {
                case SensorEventType.TRIGGER_DONE:
                    Menu.DoStartResultValueUpdate();
                    break;
                case SensorEventType.DATA_DONE:
                    Menu.DoStopResultValueUpdate();
                    OnReceiveData();
                    break;
            }
        }

        public void ShootTest()
        {
            sensorMgr.golfSensor.PushTest();
        }

        /// <summary>
        /// The sensor's path is rebuilt with the flight model from the shot's speed and spin, then
        /// scaled by the ball type's distance band.
        /// </summary>
        public FlightParams GetFightParams(ISensor sensor)
        {
            return SimplifyAndSpeedUp(new FlightParams(sensor.GetFlightParams()));
        }

        /// <summary>
        /// Points at or below ground level are dropped, and on curves with more than 10 points the
        /// last 5 are cut off; the duration assumes 10 ms per point. Downrange and offline are
        /// scaled by the percent of the band the model's carry falls in.
        /// </summary>
        private FlightParams SimplifyAndSpeedUp(FlightParams srcFlight)
        {
            var _lastPts = FlightInterpolator.OnShotDataAvaliable(this.speed, this.spin);
            srcFlight.pts = _lastPts.Where(pt => pt.point.y > 0).ToList();
            if (srcFlight.pts.Count > 10)
                srcFlight.pts = srcFlight.pts.GetRange(0, srcFlight.pts.Count - 5);
            srcFlight.validPointCount = srcFlight.pts.Count;

            double carryYards = FlightInterpolator.flightmodel.GetCarry();
            float scale = GetDistancePercent(carryYards) / 100f;
            srcFlight.pts = srcFlight.pts.ConvertAll(pt => new Point
            {
                point = new Vector3(pt.point.x * scale, pt.point.y, pt.point.z * scale),
                time = pt.time
            });
            srcFlight.carry = Distance.FromYards(carryYards * scale);
            srcFlight.flightDuration = (float)(srcFlight.validPointCount) * 0.01f;
            return srcFlight;
        }

        /// <summary>
        /// The percent of the band of the current ball type that holds the distance in whole
        /// yards; 100 when no band holds it.
        /// </summary>
        public int GetDistancePercent(double yards)
        {
            int distance = (int)Math.Round(yards);
            foreach (DistanceRangeConfig band in settingMgr.settingInfo.GetCurrentDistanceConfig())
            {
                if (distance >= band.min && distance <= band.max)
                {
                    return band.percent;
                }
            }
            return 100;
        }

        private void OnReceiveData()
        {
            ISensor sensor = sensorMgr.golfSensor;
            speed = sensor.GetSpeedParams();
            spin = sensor.GetSpinParams();
            flight = sensor.GetFlightParams(this);

            // Shots whose path has fewer than 10 points are ignored; the sensor is armed again.
            if (flight.validPointCount < 10)
            {
                sensor.AppReady();
                return;
            }

            Menu.HideMenuForShooting();
            HideUIForShooting();

            // Only the club speed is known before flight; the distances are filled in as the ball
            // moves.
            var additionalParams = new AdditionalParams(Distance.FromMeters(0), Distance.FromMeters(0), Distance.FromMeters(0), FlightInterpolator.GetClubSpeed(speed.totalSpeed, spin.backSpin));

            PrepareNewDataSet();
            tempResultData.speedParams = speed;
            tempResultData.spinParams = spin;
            tempResultData.flightParams = flight;
            tempResultData.additionalParams = additionalParams;
            clubResultList.AddResult(clubType, tempResultData);

            isReplay = false;
            Shoot();
        }

        /// <summary>
        /// Flies the latest shot again with a new ball and line; the shot keeps its place in the
        /// session and the store.
        /// </summary>
        public void RequestReplayShot()
        {
            ResultData replayed = clubResultList.previousResultData;
            if (replayed == null || ballBehavior.ballFlyState == BallBehavior.BALL_FLY_STATE.FLY)
            {
                return;
            }
            HideUIForShooting();
            replayed.Destroy();
            tempResultData = replayed;
            PrepareVisuals();
            isReplay = true;
            Shoot();
        }

        private void HideUIForShooting()
        {
            Menu.HideMenuButton();
            Menu.HideReplayUI();
        }

        private void PrepareNewDataSet()
        {
            tempResultData = new ResultData();
            PrepareVisuals();
        }

        private void PrepareVisuals()
        {
            tempResultData.linePoints = new List<Vector3>();
            tempResultData.ball = ballBehavior.Ready();
            tempResultData.lineRenderer = Menu.GetNewLineRenderer();
            tempResultData.lineRenderer.Points = new Vector2[0];

            // A replayed shot keeps the colour of the club it was filed under.
            CLUB_TYPE shotClub = tempResultData.parent != null ? tempResultData.parent.club_type : clubType;
            Color clubColor = clubColorData.clubColors[(int)shotClub];
            tempResultData.lineRenderer.color = clubColor;
            ballBehavior.SetTrajectoryColor(clubColor);

            trajectoryPeakHeight = 0;
            trajectoryPeakIndex = 0;
        }

        private void Shoot()
        {
            ballBehavior.Shoot(tempResultData.spinParams, tempResultData.flightParams, settingMgr.settingInfo.courseConditionPercentage / 100f);
            ballBehavior.SetTrailWidthMultiplier(GetLineWidth(settingMgr.settingInfo.cameraAngle));
        }

        /// <summary>
        /// Carry keeps updating only while the ball is airborne, so after landing run = total -
        /// carry. Distances are measured from the tee at the origin.
        /// </summary>
        private void OnBallMoved(bool isGround, Vector3 prevPos, Vector3 pos)
        {
            tempResultData.linePoints.Add(pos);

            if (trajectoryPeakHeight < pos.y)
            {
                trajectoryPeakHeight = pos.y;
                trajectoryPeakIndex = tempResultData.linePoints.Count - 1;
            }
            if (tempResultData.linePoints.Count > 1)
            {
                ballBehavior.SetTrajectoryPeak((float)trajectoryPeakIndex / (tempResultData.linePoints.Count - 1), trajectoryPeakHeight);
            }

            Distance totalDistance = Distance.FromMeters(new Vector2(pos.x, pos.z).magnitude);
            if (!isGround)
            {
                tempResultData.flightParams.carry = totalDistance;
                tempResultData.carryPosId = tempResultData.linePoints.Count - 1;
            }
            tempResultData.additionalParams.totalDistance = totalDistance;
            tempResultData.additionalParams.run = totalDistance - tempResultData.flightParams.carry;
            tempResultData.flightParams.side = Distance.FromMeters(pos.x);

            tempResultData.lineRenderer.Points = tempResultData.linePoints.ConvertAll(p => new Vector2(p.x, p.z)).ToArray();
            Menu.SetResult(tempResultData);
        }

        private void OnGroundContacted(bool isGround)
        {
            tempResultData.carryPosId = tempResultData.linePoints.Count - 1;
        }

        private void OnBallDone()
        {
            tempResultData.totalPosId = tempResultData.linePoints.Count - 1;

            if (!isReplay)
            {
                StoreShot(tempResultData);
            }

            Menu.SetResult(tempResultData, true);
            Menu.ShowResultsUI();
            Menu.ShowReplayUI();
            Menu.ShowMenuButton();

            currentHighlight = clubResultList.GetResultNumber(tempResultData);
            Menu.SetHighlightShot(currentHighlight, clubResultList.ShotCount());

            UpdateLineDisplay();
            UpdateDispersion();
            DrawEllipseOnMenuUI();

            // Armed again for the next shot.
            sensorMgr.golfSensor.AppReady();
            if (sensorMgr.golfSensor.isPSCActive)
            {
                sensorMgr.golfSensor.EnableLaser();
            }
        }

        /// <summary>
        /// A shot is stored under the club group it was filed in; a new group is stored first.
        /// </summary>
        private void StoreShot(ResultData resultData)
        {
            ClubResult clubResult = resultData.parent;
            int clubId;
            if (!clubIds.TryGetValue(clubResult, out clubId))
            {
                clubId = userRecordMgr.AddClub(sessionId, clubResult);
                clubIds[clubResult] = clubId;
            }
            shotIds[resultData] = userRecordMgr.AddShot(clubId, resultData);
        }

        public void RequestDeleteLatestShot()
        {
            ResultData latest = clubResultList.previousResultData;
            if (latest == null || ballBehavior.ballFlyState == BallBehavior.BALL_FLY_STATE.FLY)
            {
                return;
            }
            clubResultList.RemoveResult(latest);
            ForgetRemovedShots();
            Menu.ResetResult();
            IncrementHighlight(0);
            UpdateDispersion();
            DrawEllipseOnMenuUI();
        }

        /// <summary>
        /// Removes from the store the shots and club groups the session no longer holds.
        /// </summary>
        private void ForgetRemovedShots()
        {
            List<ResultData> kept = clubResultList.resultDatas;
            foreach (var shot in shotIds.Where(x => !kept.Contains(x.Key)).ToList())
            {
                userRecordMgr.DeleteShot(shot.Value);
                shotIds.Remove(shot.Key);
            }
            foreach (var club in clubIds.Where(x => !clubResultList.clubResults.Contains(x.Key)).ToList())
            {
                userRecordMgr.DeleteClub(club.Value);
                clubIds.Remove(club.Key);
            }
        }

        /// <summary>
        /// Moves the highlight through the session's shots, wrapping at both ends; 0 shows the
        /// current one again. The board shows the highlighted shot.
        /// </summary>
        public void IncrementHighlight(int increment)
        {
            List<ResultData> results = clubResultList.resultDatas;
            int total = results.Count;
            if (total == 0)
            {
                currentHighlight = -1;
                Menu.SetHighlightShot(-1, 0);
                Menu.ResetResult();
                return;
            }
            if (currentHighlight < 0 || currentHighlight >= total)
            {
                currentHighlight = total - 1;
            }
            currentHighlight = ((currentHighlight + increment) % total + total) % total;

            for (int i = 0; i < total; i++)
            {
                if (results[i].ball != null)
                {
                    results[i].ball.GetComponent<BallSimulator>().HighLight(i == currentHighlight);
                }
            }
            Menu.SetResult(results[currentHighlight]);
            Menu.SetHighlightShot(currentHighlight, total);
        }

        public void OnSpeedUnitToggling()
        {
            // Toggles between MPH and metres per second.
            settingMgr.settingInfo.speedUnit = settingMgr.settingInfo.speedUnit == Speed.UNIT.MPH ? Speed.UNIT.MPS : Speed.UNIT.MPH;
            IncrementHighlight(0);
        }

        public List<ClubResult> GetShotsList()
        {
            return new List<ClubResult>(clubResultList.clubResults);
        }

        /// <summary>
        /// Takes back the session table's edits: shots deleted there leave the session and the
        /// store.
        /// </summary>
        public void UpdateShotsList(List<ClubResult> clubResults)
        {
            clubResultList.UpdateShotsList(clubResults.Where(x => !x.IsEmpty()).ToList());
            ForgetRemovedShots();
            UpdateLineDisplay();
            UpdateDispersion();
            DrawEllipseOnMenuUI();
        }

        public void NewSession()
        {
            StopSession();
            clubResultList.NewSession();
            StartSession();
            Menu.ResetResult();
            Menu.SetHighlightShot(-1, 0);
            Menu.DisplayEllipseUI(false);
        }

        public void SetTrajectoryThickness(TRAJECTORY_THICKNESS thickness)
        {
            settingMgr.settingInfo.trajectoryThickness = thickness;
            foreach (var result in clubResultList.resultDatas)
            {
                if (result.ball != null)
                {
                    result.ball.GetComponent<BallSimulator>().ResetTrailWidthMultiplier();
                }
            }
        }

        List<Vector3> dispersionPoints = new List<Vector3>();

        /// <summary>
        /// The points the dispersion ellipse is fitted around: where each shot landed, or where it
        /// stopped, in the top-down view of the lines.
        /// </summary>
        public void UpdateDispersion()
        {
            bool isCarry = settingMgr.settingInfo.showCarryDispersion;
            dispersionPoints = clubResultList.resultDatas
                .Where(x => x.linePoints != null && x.linePoints.Count > 0)
                .Select(x => x.linePoints[Mathf.Clamp(isCarry ? x.carryPosId : x.totalPosId, 0, x.linePoints.Count - 1)])
                .Select(p => new Vector3(p.x, p.z, 0))
                .ToList();
        }

        public void DrawEllipseOnMenuUI()
        {
            if (settingMgr.settingInfo.showDispersion && dispersionPoints.Count > 0)
            {
                Menu.DrawEllipse(dispersionPoints);
            }
            else
            {
                Menu.DisplayEllipseUI(false);
            }
        }

        #region interface
        public BallBehavior GetBallBehavior()
        {
            return ballBehavior;
        }

        public ResultData GetPreviousResultData()
        {
            return clubResultList.previousResultData;
        }

        public ResultData GetCurrentResultData()
        {
            return tempResultData;
        }

        public void SetCameraType(CAMERA_ANGLE cam)
        {
            settingMgr.settingInfo.cameraAngle = cam;
            cameraAnimator.Play(cameraStates[(int)cam]);
            ballBehavior.SetTrailWidthMultiplier(GetLineWidth(cam));
        }

        private float GetLineWidth(CAMERA_ANGLE cam)
        {
            return cam == CAMERA_ANGLE.DOWNRANGE || cam == CAMERA_ANGLE.DEGREE45 ? trajectoryWidthMultiplierFar : trajectoryWidthMultiplierNormal;
        }

        /// <summary>
        /// Keeps the balls and lines of the last lineCount shots on screen and hides the older
        /// ones.
        /// </summary>
        public void UpdateLineDisplay()
        {
            List<ResultData> results = clubResultList.resultDatas;
            for (int i = 0; i < results.Count; i++)
            {
                bool isShown = i >= results.Count - settingMgr.settingInfo.lineCount;
                if (results[i].ball != null)
                {
                    results[i].ball.SetActive(isShown);
                }
                if (results[i].lineRenderer != null)
                {
                    results[i].lineRenderer.gameObject.SetActive(isShown);
                }
            }
        }

        public void SetActiveCenterLine(bool isActive)
        {
            goCenterLine.SetActive(isActive);
        }

        public void SetActiveRangeMarkers(bool isActive)
        {
            goRangeMarkers.SetActive(isActive);
            UpdateRangeMarkerUnit(settingMgr.settingInfo.distanceUnit);
        }
        #endregion

        /// <summary>
        /// Places the child markers every 50 units of the current unit along z.
        /// </summary>
        private void UpdateRangeMarkerUnit(Distance.UNIT unit)
        {
            float meterUnit = (float)Distance.InitValueAs(50, unit).TotalMeters;
            int index = 1;
            foreach (Transform t in goRangeMarkers.transform)
            {
                t.position = new Vector3(0, t.position.y, index * meterUnit);
                index++;
            }
        }
    }
}
