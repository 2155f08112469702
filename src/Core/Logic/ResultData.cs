/*
 * Holds one golf shot's measured speed, spin, flight and extra values together with its on-screen
 * ball and trajectory line, and turns them into positional arrays for history rows, file exports
 * and result panels. ClubResultList.AddResult groups shots into runs of consecutive same-club
 * hits, creating or reusing the last ClubResult and linking each shot back through parent, so a
 * shot can reach its club group and the whole session for averages. GetPracticeResultSet follows
 * both links without a null check, while GetNumericResultSet falls back to zero and the UNDEFINED
 * club name when parent is null. Each Default builder returns zero placeholders with the same
 * behaviour types and unit labels at the same indices as its live counterpart. Shots are removed
 * through ClubResultList.RemoveResult, which destroys their scene objects and drops a club group
 * once it is empty. ChallengeScore is a separate timestamped score record for a player.
 */
using System;
using System.Collections.Generic;

namespace Core.Logic
{
    using UnityEngine;
    using UnityEngine.UI.Extensions;
    using Core.Logic.Managers;

    /// <summary>
    /// A new instance gets a fresh GUID string as ID, which GetResultNumber uses to find it; the
    /// four parameter groups start unset and must be assigned before any result-set builder is
    /// called, since each builder reads them without a null check.
    /// </summary>
    [Serializable]
    public class ResultData
    {
        /// <summary>
        /// Slots of GetNumericResultSet, in its order.
        /// </summary>
        public enum standardResultName
        {
            Side,
            HeroTotal,
            HeroCarry,
            ClubAverageTotal,
            BallSpeed,
            ClubSpeed,
            LaunchAngle,
            BackSpin,
            SideSpin,
            /// <summary>
            /// Filled from speedParams.horizontalAngle.
            /// </summary>
            ClubAttackAngle,
            /// <summary>
            /// Holds the same total distance as HeroTotal, just as Carry repeats HeroCarry.
            /// </summary>
            TotalFloor,
            Carry,
            /// <summary>
            /// Filled with the spin axis in degrees.
            /// </summary>
            BallSpinImage,
            TargetClub
        }

        /// <summary>
        /// Columns of GetPracticeHistoryResultSet, in its order; Count is the number of columns.
        /// </summary>
        public enum PracticeHistoryCSVColName
        {
            BallSpeed,
            ClubSpeed,
            LaunchAngle,
            BackSpin,
            SideSpin,
            HorizontalAngle,
            Side,
            MaxHeight,
            Carry,
            Run,
            Total,
            /// <summary>
            /// Equals 11, the length of the row GetPracticeHistoryResultSet writes and the highest
            /// index plus one that GetResultSetFromPracticeHistorySet reads.
            /// </summary>
            Count
        }

        /// <summary>
        /// SerializeField lets Unity's serializer write and restore this private field, so a saved
        /// shot keeps its stored identifier.
        /// </summary>
        [SerializeField]
        private string _ID;

        public string ID
        {
            get { return _ID; }
        }

        /// <summary>
        /// Club group holding this shot; ClubResult.AddResultData sets it, and the numeric and
        /// practice builders follow it to reach club and session averages.
        /// </summary>
        public ClubResult parent;
        [SerializeField]
        private Sensor.SpeedParams _speedParams;
        [SerializeField]
        private Sensor.SpinParams _spinParams;
        [SerializeField]
        private Sensor.FlightParams _flightParams;
        [SerializeField]
        private AdditionalParams _additionalParams;

        /// <summary>
        /// Destroy empties this list but keeps the list object itself.
        /// </summary>
        public List<Vector3> linePoints;

        public GameObject ball;
        public UILineRenderer lineRenderer;

        public int carryPosId;
        public int totalPosId;
        public int clubSetId;

        /// <summary>
        /// The setter stores a new SpeedParams built from the argument rather than the argument
        /// itself; the getter hands out the stored object, so writing through it, as
        /// GetResultSetFromPracticeHistorySet does, changes this shot.
        /// </summary>
        public Sensor.SpeedParams speedParams
        {
            get { return _speedParams; }
            set { _speedParams = new Sensor.SpeedParams(value); }
        }

        /// <summary>
        /// Same as speedParams: the setter stores a new instance built from the value.
        /// </summary>
        public Sensor.SpinParams spinParams
        {
            get { return _spinParams; }
            set { _spinParams = new Sensor.SpinParams(value); }
        }

        /// <summary>
        /// Same as speedParams: the setter stores a new instance built from the value.
        /// </summary>
        public Sensor.FlightParams flightParams
        {
            get { return _flightParams; }
            set { _flightParams = new Sensor.FlightParams(value); }
        }

        /// <summary>
        /// Same as speedParams: the setter stores a new instance built from the value.
        /// </summary>
        public AdditionalParams additionalParams
        {
            get { return _additionalParams; }
            set { _additionalParams = new AdditionalParams(value); }
        }

        /// <summary>
        /// Destroys the line renderer's GameObject and the ball when present and empties
        /// linePoints; the references stay set, and Unity removes the objects only at the end of
        /// the frame.
        /// </summary>
        public void Destroy()
        {
            if (lineRenderer != null)
            {
                UnityEngine.Object.Destroy(lineRenderer.gameObject);
            }
            if (ball != null)
            {
                UnityEngine.Object.Destroy(ball.gameObject);
            }
            
            if (linePoints != null)
            {
                linePoints.Clear();    
            }
        }

        public ResultData()
        {
            _ID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Rebuilds a shot from one practice-history row laid out as PracticeHistoryCSVColName, the
        /// inverse of GetPracticeHistoryResultSet. Speeds and distances are built with the given
        /// units, angles and spins are taken as raw numbers, and backspin is negated on the way in:
        /// a stored 3000 becomes -3000 here and comes back out as 3000 through Math.Abs. An array
        /// with fewer than 11 entries throws; spinAxis and pinDistance are left as the fresh
        /// objects hold them.
        /// </summary>
        public static ResultData GetResultSetFromPracticeHistorySet(float[] result, Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var resultData = new ResultData();
            // Each group gets an instance first because the field writes below go through the
            // getters and would otherwise hit null.
            resultData.speedParams = new Sensor.SpeedParams();
            resultData.spinParams = new Sensor.SpinParams();
            resultData.flightParams = new Sensor.FlightParams();
            resultData.additionalParams = new AdditionalParams();

            resultData.speedParams.totalSpeed = Sensor.Speed.SetValueAs(result[0], speedUnit);
            resultData.speedParams.launchAngle = result[2];
            resultData.spinParams.backSpin = -result[3];
            resultData.spinParams.sideSpin = result[4];
            resultData.speedParams.horizontalAngle = result[5];

            resultData.flightParams.side = Sensor.Distance.InitValueAs(result[6], distanceUnit);
            resultData.flightParams.carry = Sensor.Distance.InitValueAs(result[8], distanceUnit);

            resultData.additionalParams.run = Sensor.Distance.InitValueAs(result[9], distanceUnit);
            resultData.additionalParams.totalDistance = Sensor.Distance.InitValueAs(result[10], distanceUnit);
            resultData.flightParams.maxHeight = Sensor.Distance.InitValueAs(result[7], distanceUnit);
            resultData.additionalParams.clubSpeed = Sensor.Speed.SetValueAs(result[1], speedUnit);

            return resultData;
        }

        /// <summary>
        /// Produces the row GetResultSetFromPracticeHistorySet reads, indexed as
        /// PracticeHistoryCSVColName; distances and speeds are converted to the requested units and
        /// backspin is written as its magnitude.
        /// </summary>
        public float[] GetPracticeHistoryResultSet(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            // The zeros at indices 1 and 7 are placeholders that are filled right after the
            // initializer.
            var result = new float[11] { 
                (float)speedParams.totalSpeed.GetValueAs(speedUnit),
                0,
                speedParams.launchAngle,
                Math.Abs(spinParams.backSpin),
                spinParams.sideSpin,
                speedParams.horizontalAngle,
                (float)flightParams.side.GetValueAs(distanceUnit),
                0,
                (float)flightParams.carry.GetValueAs(distanceUnit),
                (float)additionalParams.run.GetValueAs(distanceUnit),
                (float)additionalParams.totalDistance.GetValueAs(distanceUnit),
            };

            result[7] = (float)flightParams.maxHeight.GetValueAs(distanceUnit);
            result[1] = (float)additionalParams.clubSpeed.GetValueAs(speedUnit);

            return result;
        }

        /// <summary>
        /// Zero-valued counterpart of GetPracticeResultSet with the same behaviour type and unit
        /// label at each index, so a panel can be laid out before any shot exists; unlike the live
        /// version it needs no parent.
        /// </summary>
        public ResultInfoBehaviourBase[] GetPracticeDefaultResultSet(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var result = new ResultInfoBehaviourBase[14];

            result[0] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[1] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[6] = new ResultSpeedInfoBehaviour() {unit = speedUnit, value = new Sensor.Speed(0)};
            result[4] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "DEG"};
            result[5] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "RPM"};
            result[8] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "RPM"};
            result[9] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "DEG"};

            result[3] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[10] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[11] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};

            result[12] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "DEG"};
            result[7] = new ResultSpeedInfoBehaviour() {unit = speedUnit, value = new Sensor.Speed(0)};

            result[2] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[13] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};

            return result;
        }

        /// <summary>
        /// Index layout: 0 and 10 total, 1 and 11 carry, 3 side, 4 launch angle, 5 backspin
        /// magnitude, 6 ball speed, 7 club speed, 8 sidespin, 9 horizontal angle, 12 spin axis, and
        /// 2 and 13 the session-wide average total and carry.
        /// </summary>
        public ResultInfoBehaviourBase[] GetPracticeResultSet(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var result = new ResultInfoBehaviourBase[14];

            result[0] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = additionalParams.totalDistance};
            result[1] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = flightParams.carry};
            result[6] = new ResultSpeedInfoBehaviour() {unit = speedUnit, value = speedParams.totalSpeed};
            
            result[4] = new ResultFloatUnitInfoBehaviour() {value = speedParams.launchAngle, unit = "DEG"};
            result[5] = new ResultFloatUnitInfoBehaviour() {value = Math.Abs(spinParams.backSpin), unit = "RPM"};
            result[8] = new ResultFloatUnitInfoBehaviour() {value = spinParams.sideSpin, unit = "RPM"};
            result[9] = new ResultFloatUnitInfoBehaviour() {value = speedParams.horizontalAngle, unit = "DEG"};
            
            result[3] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = flightParams.side};
            result[10] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = additionalParams.totalDistance};
            result[11] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = flightParams.carry};
            
            result[12] = new ResultFloatUnitInfoBehaviour() {value = spinParams.spinAxis, unit = "DEG"};
            result[7] = new ResultSpeedInfoBehaviour() {unit = speedUnit, value = additionalParams.clubSpeed};

            // parent.parent is the whole ClubResultList, so these averages span every club in the
            // session; both links must be set, as ClubResultList.AddResult does, or this line
            // throws a NullReferenceException.
            result[2] = new ResultDistanceInfoBehaviour() { unit = distanceUnit, value = parent.parent.GetAVGTotal() };
            result[13] = new ResultDistanceInfoBehaviour() { unit = distanceUnit, value = parent.parent.GetAVGCarry() };

            return result;
        }

        /// <summary>
        /// Export row of boxed values in the order ball speed, club speed, launch angle, horizontal
        /// angle, backspin magnitude, sidespin, side, max height, carry, run, total; horizontal
        /// angle sits at 3 here but at 5 in the practice-history row. Every null in the initializer
        /// is overwritten below.
        /// </summary>
        public object[] GetFileResultSet(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var result = new object[11] { 
                (float)speedParams.totalSpeed.GetValueAs(speedUnit),
                null,
                speedParams.launchAngle,
                null,
                Math.Abs(spinParams.backSpin),
                spinParams.sideSpin,
                null,
                null,
                null,
                null,
                null
            };

            result[3] = speedParams.horizontalAngle;
            result[6] = (float)flightParams.side.GetValueAs(distanceUnit);
            result[8] = (float)flightParams.carry.GetValueAs(distanceUnit);
            result[9] = (float)additionalParams.run.GetValueAs(distanceUnit);
            result[10] = (float)additionalParams.totalDistance.GetValueAs(distanceUnit);
            result[7] = (float)flightParams.maxHeight.GetValueAs(distanceUnit);
            result[1] = (float)additionalParams.clubSpeed.GetValueAs(speedUnit);

            return result;
        }

        /// <summary>
        /// Same order and unit conversions as GetFileResultSet, as a plain float array without
        /// boxing.
        /// </summary>
        public float[] GetFileResultSetAsFloat(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var result = new float[11] {
                (float)speedParams.totalSpeed.GetValueAs(speedUnit),
                0,
                (float)speedParams.launchAngle,
                0,
                (float)Math.Abs(spinParams.backSpin),
                (float)spinParams.sideSpin,
                0,
                0,
                0,
                0,
                0
            };

            result[3] = (float)speedParams.horizontalAngle;
            result[6] = (float)flightParams.side.GetValueAs(distanceUnit);
            result[8] = (float)flightParams.carry.GetValueAs(distanceUnit);
            result[9] = (float)additionalParams.run.GetValueAs(distanceUnit);
            result[10] = (float)additionalParams.totalDistance.GetValueAs(distanceUnit);
            result[7] = (float)flightParams.maxHeight.GetValueAs(distanceUnit);
            result[1] = (float)additionalParams.clubSpeed.GetValueAs(speedUnit);

            return result;
        }

        /// <summary>
        /// Same order as GetFileResultSet, with each value converted to the requested unit first
        /// and then rounded by Mathf.RoundToInt, which sends halves to the even neighbour: 2.5
        /// becomes 2 and 3.5 becomes 4.
        /// </summary>
        public int[] GetFileResultSetAsInt(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var result = new int[11] {
                Mathf.RoundToInt((float)speedParams.totalSpeed.GetValueAs(speedUnit)),
                0,
                Mathf.RoundToInt(speedParams.launchAngle),
                0,
                Mathf.RoundToInt(Math.Abs(spinParams.backSpin)),
                Mathf.RoundToInt(spinParams.sideSpin),
                0,
                0,
                0,
                0,
                0
            };

            result[3] = Mathf.RoundToInt(speedParams.horizontalAngle);
            result[6] = Mathf.RoundToInt((float)flightParams.side.GetValueAs(distanceUnit));
            result[8] = Mathf.RoundToInt((float)flightParams.carry.GetValueAs(distanceUnit));
            result[9] = Mathf.RoundToInt((float)additionalParams.run.GetValueAs(distanceUnit));
            result[10] = Mathf.RoundToInt((float)additionalParams.totalDistance.GetValueAs(distanceUnit));
            result[7] = Mathf.RoundToInt((float)flightParams.maxHeight.GetValueAs(distanceUnit));
            result[1] = Mathf.RoundToInt((float)additionalParams.clubSpeed.GetValueAs(speedUnit));

            return result;
        }

        /// <summary>
        /// Zero placeholders matching GetNumericResultSet index for index; slot 13 shows the club
        /// name SettingMgr gives for CLUB_TYPE.UNDEFINED, so SettingMgr must already be registered
        /// with ServiceLocator.
        /// </summary>
        public ResultInfoBehaviourBase[] GetNumericDefaultResultSet(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var SettingMgr = ServiceLocator.Get<SettingMgr>();
            var result = new ResultInfoBehaviourBase[14];

            result[0] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[10] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[11] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};

            result[3] = (parent != null) ? new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)} : new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};

            result[4] = new ResultSpeedInfoBehaviour() {unit = speedUnit, value = new Sensor.Speed(0)};
            result[5] = new ResultSpeedInfoBehaviour() {unit = speedUnit, value = new Sensor.Speed(0)};
            result[6] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "DEG"};
            result[7] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "RPM"};
            result[8] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "RPM"};
            result[9] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "DEG"};

            result[13] = new ResultStringInfoBehaviour() { value =  SettingMgr.settingInfo.GetClubNameWithType(CLUB_TYPE.UNDEFINED) };

            result[1] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[2] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};
            result[12] = new ResultFloatUnitInfoBehaviour() {value = 0, unit = "DEG"};

            return result;
        }

        /// <summary>
        /// Fills the slots named by standardResultName. Only slots 3 and 13 depend on parent: with
        /// a club group they show that group's average total and its club name, without one a zero
        /// distance and the UNDEFINED club name. Slot 3 averages only the current run of same-club
        /// shots, not the whole session.
        /// </summary>
        public ResultInfoBehaviourBase[] GetNumericResultSet(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var SettingMgr = ServiceLocator.Get<SettingMgr>();
            var result = new ResultInfoBehaviourBase[14];

            result[0] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = flightParams.side};
            result[10] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = additionalParams.totalDistance};
            result[11] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = flightParams.carry};

            result[3] = (parent != null) ? new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = parent.GetAVGTotal()} : new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)};

            result[4] = new ResultSpeedInfoBehaviour() {unit = speedUnit, value = speedParams.totalSpeed};
            result[5] = new ResultSpeedInfoBehaviour() {unit = speedUnit, value = additionalParams.clubSpeed};
            result[6] = new ResultFloatUnitInfoBehaviour() { value = speedParams.launchAngle, unit = "DEG"};
            result[7] = new ResultFloatUnitInfoBehaviour() {value = Math.Abs(spinParams.backSpin), unit = "RPM"};
            result[8] = new ResultFloatUnitInfoBehaviour() {value = spinParams.sideSpin, unit = "RPM"};
            result[9] = new ResultFloatUnitInfoBehaviour() {value = speedParams.horizontalAngle, unit = "DEG"};
            
            result[13] = (parent != null)
                    ? new ResultStringInfoBehaviour() { value =  SettingMgr.settingInfo.GetClubNameWithType(parent.club_type)} 
                    : new ResultStringInfoBehaviour() { value =  SettingMgr.settingInfo.GetClubNameWithType(CLUB_TYPE.UNDEFINED) };
            result[1] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = additionalParams.totalDistance};
            result[2] = new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = flightParams.carry};
            result[12] = new ResultFloatUnitInfoBehaviour() {value = spinParams.spinAxis, unit = "DEG"};

            return result;
        }

        /// <summary>
        /// Zero placeholders with the same eleven behaviour types and unit labels as
        /// GetChallengeResultSet, position for position.
        /// </summary>
        public ResultInfoBehaviourBase[] GetChallengeDefaultResultSet(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var result = new ResultInfoBehaviourBase[]{
                new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)},
                new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = new Sensor.Distance(0)},
                new ResultFloatUnitInfoBehaviour() { value = 0, unit = "DEG"},
                new ResultFloatUnitInfoBehaviour() {value = 0, unit = "RPM"},

                new ResultSpeedInfoBehaviour() {unit = speedUnit, value = new Sensor.Speed(0)},
                new ResultSpeedInfoBehaviour() {unit = speedUnit, value = new Sensor.Speed(0)},
                new ResultFloatUnitInfoBehaviour() {value = 0, unit = "RPM"},
                new ResultFloatUnitInfoBehaviour() {value = 0, unit = "DEG"},
                new ResultFloatUnitInfoBehaviour() {value = 0, unit = "DEG"},
                new ResultDistanceInfoBehaviour() {value = new Sensor.Distance(0), unit = distanceUnit},
                new ResultDistanceInfoBehaviour() {value = new Sensor.Distance(0), unit = distanceUnit},
            };

            return result;
        }

        /// <summary>
        /// Positional layout: 0 total, 1 side, 2 launch angle, 3 backspin magnitude, 4 ball speed,
        /// 5 club speed, 6 sidespin, 7 spin axis, 8 horizontal angle, 9 pin distance, 10 total
        /// again. It reads no parent link.
        /// </summary>
        public ResultInfoBehaviourBase[] GetChallengeResultSet(Sensor.Distance.UNIT distanceUnit, Sensor.Speed.UNIT speedUnit)
        {
            var result = new ResultInfoBehaviourBase[]{
                new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = additionalParams.totalDistance},
                new ResultDistanceInfoBehaviour() {unit = distanceUnit, value = flightParams.side},
                new ResultFloatUnitInfoBehaviour() { value = speedParams.launchAngle, unit = "DEG"},
                new ResultFloatUnitInfoBehaviour() {value = Math.Abs(spinParams.backSpin), unit = "RPM"},

                new ResultSpeedInfoBehaviour() {unit = speedUnit, value = speedParams.totalSpeed},
                new ResultSpeedInfoBehaviour() {unit = speedUnit, value = additionalParams.clubSpeed},
                new ResultFloatUnitInfoBehaviour() {value = spinParams.sideSpin, unit = "RPM"},
                new ResultFloatUnitInfoBehaviour() {value = spinParams.spinAxis, unit = "DEG"},
                new ResultFloatUnitInfoBehaviour() {value = speedParams.horizontalAngle, unit = "DEG"},
                new ResultDistanceInfoBehaviour() {value = additionalParams.pinDistance, unit = distanceUnit},
                new ResultDistanceInfoBehaviour() {value = additionalParams.totalDistance, unit = distanceUnit},
            };

            return result;
        }
    }

    /// <summary>
    /// One run of consecutive shots hit with the same club_type, created by
    /// ClubResultList.GetCurrentClubResult; parent points back to the owning list so shots can
    /// reach session averages.
    /// </summary>
    [Serializable]
    public class ClubResult
    {
        public ClubResultList parent { get; set; }
        [SerializeField]
        private List<ResultData> _resultSets = new List<ResultData>();

        public CLUB_TYPE club_type { get; set; }

        /// <summary>
        /// Stores the given list itself, so later changes to that list show up here, and does not
        /// set each shot's parent, unlike AddResultData.
        /// </summary>
        public void SetResultSets(List<ResultData> resultDatas)
        {
            _resultSets = resultDatas;
        }

        /// <summary>
        /// Reading gives a read-only view of the live list; assigning copies the items into a new
        /// list and, like SetResultSets, leaves their parent unchanged.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ResultData> resultSets
        {
            get { return _resultSets.AsReadOnly(); }
            set { _resultSets = new List<ResultData>(value); }
        }

        /// <summary>
        /// Setting parent here is what lets the shot's builders find its averages and lets
        /// ClubResultList.RemoveResult find this group.
        /// </summary>
        public void AddResultData(ResultData result)
        {
            result.parent = this;
            _resultSets.Add(result);
        }

        /// <summary>
        /// The shot's scene objects are destroyed before removal; a shot not in this group is still
        /// destroyed, while List.Remove just returns false.
        /// </summary>
        public void RemoveResultData(ResultData result)
        {
            result.Destroy();
            _resultSets.Remove(result);
        }

        public bool IsEmpty()
        {
            return _resultSets.Count == 0;
        }

        public int Count()
        {
            return _resultSets.Count;
        }

        /// <summary>
        /// Mean of totalDistance over this group, summed from a zero-yard start: shots of 200 and
        /// 220 yards give 210. With no shots the counter stays 0 and the sum is divided by 0f, so
        /// the result then rests on Distance's division operator.
        /// </summary>
        public Sensor.Distance GetAVGTotal()
        {
            Sensor.Distance result = Sensor.Distance.FromYards(0);
            int shotCount = 0;

            foreach (var res in _resultSets)
            {
                result += res.additionalParams.totalDistance;
                shotCount++;
            }

            result /= (float)shotCount;

            return result;
        }

        /// <summary>
        /// Same averaging as GetAVGTotal, applied to carry.
        /// </summary>
        public Sensor.Distance GetAVGCarry()
        {
            Sensor.Distance result = Sensor.Distance.FromYards(0);
            int shotCount = 0;

            foreach (var res in _resultSets)
            {
                result += res.flightParams.carry;
                shotCount++;
            }

            result /= (float)shotCount;

            return result;
        }

        /// <summary>
        /// Destroys every shot's scene objects and empties the list; parent and club_type keep
        /// their values.
        /// </summary>
        public void Destroy()
        {
            foreach (var res in _resultSets)
            {
                res.Destroy();
            }
            _resultSets.Clear();
        }
    }

    /// <summary>
    /// A session: the ordered club groups, start and stop times, its type and the most recently
    /// added shot.
    /// </summary>
    [Serializable]
    public class ClubResultList
    {
        [SerializeField]
        private List<ClubResult> _clubResults = new List<ClubResult>();

        public DateTime startTime { get; set; }
        public SESSION_TYPE sessionType { get; set; }
        public DateTime stopTime { get; set; }

        public System.Collections.ObjectModel.ReadOnlyCollection<ClubResult> clubResults
        {
            get { return _clubResults.AsReadOnly(); }
            private set { _clubResults = new List<ClubResult>(value); }
        }

        /// <summary>
        /// Builds a new flat list on each read, in group order then shot order, which is the order
        /// GetResultNumber counts in.
        /// </summary>
        public List<ResultData> resultDatas
        {
            get
            {
                var result = new List<ResultData>();
                foreach (var cr in _clubResults)
                {
                    result.AddRange(cr.resultSets);
                }
                return result;
            }
        }

        public void SetResultClubs(List<ClubResult> clubResults)
        {
            _clubResults = clubResults;
        }

        /// <summary>
        /// Total shots across all groups; equals resultDatas.Count without building the list.
        /// </summary>
        public int ShotCount()
        {
            int result = 0;

            foreach (var sr in _clubResults)
            {
                result += sr.Count();
            }

            return result;
        }

        /// <summary>
        /// Most recent shot added through AddResult; NewSession clears it, and removing that shot
        /// clears it too rather than moving it back to an earlier shot.
        /// </summary>
        public ResultData previousResultData { get; private set; }

        /// <summary>
        /// Destroys every group's scene objects, empties the session and restarts its clock;
        /// stopTime and sessionType are left unchanged.
        /// </summary>
        public void NewSession()
        {
            foreach (var cr in _clubResults)
            {
                cr.Destroy();
            }
            _clubResults.Clear();
            previousResultData = null;
            startTime = DateTime.Now;
        }

        /// <summary>
        /// Reuses the last group only when its club matches, so grouping follows consecutive hits:
        /// clubs A, A, B, A give three groups, A with two shots, then B, then A again. A new group
        /// gets parent set so its shots can reach session averages.
        /// </summary>
        private ClubResult GetCurrentClubResult(CLUB_TYPE clubType)
        {
            if (_clubResults.Count == 0 || _clubResults[_clubResults.Count - 1].club_type != clubType)
            {
                _clubResults.Add(new ClubResult() { parent = this, club_type = clubType });
            }

            return _clubResults[_clubResults.Count - 1];
        }

        public void AddResult(CLUB_TYPE clubType, ResultData resultData)
        {
            GetCurrentClubResult(clubType).AddResultData(resultData);
            previousResultData = resultData;
        }

        /// <summary>
        /// Needs resultData.parent set, as AddResult ensures; the shot's scene objects are
        /// destroyed and its group is dropped once empty, so a removal never leaves a group with
        /// zero shots behind.
        /// </summary>
        public void RemoveResult(ResultData resultData)
        {
            if (previousResultData == resultData)
            {
                previousResultData = null;
            }

            ClubResult clubResult = resultData.parent;
            clubResult.RemoveResultData(resultData);
            if (clubResult.IsEmpty())
            {
                _clubResults.Remove(clubResult);
            }
        }

        #region Legacy Methods

        /// <summary>
        /// Replaces the groups with the given list itself, as SetResultClubs does, without touching
        /// parent links or previousResultData.
        /// </summary>
        public void UpdateShotsList(List<ClubResult> _resultSets)
        {
            _clubResults = _resultSets;
        }

        #endregion

        /// <summary>
        /// Averages the per-group averages rather than the shots, and the counter here counts
        /// groups: groups with 200 and 220 yards plus one 150-yard shot give (210 + 150) / 2 = 180,
        /// not the shot mean of 190. With no groups the sum is divided by 0f.
        /// </summary>
        public Sensor.Distance GetAVGTotal()
        {
            Sensor.Distance result = Sensor.Distance.FromYards(0);
            int shotCount = 0;

            foreach (var res in _clubResults)
            {
                result += res.GetAVGTotal();
                shotCount++;
            }

            result /= (float)shotCount;

            return result;
        }

        /// <summary>
        /// Same group-weighted averaging as GetAVGTotal, over each group's carry average.
        /// </summary>
        public Sensor.Distance GetAVGCarry()
        {
            Sensor.Distance result = Sensor.Distance.FromYards(0);
            int shotCount = 0;

            foreach (var res in _clubResults)
            {
                result += res.GetAVGCarry();
                shotCount++;
            }

            result /= (float)shotCount;

            return result;
        }

        /// <summary>
        /// Subtracting two DateTime values always yields a TimeSpan, so the pattern always matches;
        /// a stop time at or before the start, such as both times left at their default, gives 0.
        /// </summary>
        public double GetDurationMinutes()
        {
            return stopTime - startTime is TimeSpan ts && ts.TotalMinutes > 0 ? ts.TotalMinutes : 0;
        }

        /// <summary>
        /// Zero-based position of the shot in resultDatas, matched by ID. If nothing matches, the
        /// loop ends at the count minus one, so an empty session gives -1 and otherwise the last
        /// index is returned.
        /// </summary>
        public int GetResultNumber(ResultData resultData)
        {
            var resultNumber = -1;
            foreach (var rs in resultDatas)
            {
                resultNumber++;
                if (resultData.ID == rs.ID)
                {
                    return resultNumber;
                }
            }
            return resultNumber; 
        }
    }

    /// <summary>
    /// A single challenge result for a player, stamped with its creation time.
    /// </summary>
    [Serializable]
    public class ChallengeScore
    {
        public DateTime dateTime { get; set; }
        public float result { get; set; }
        public SESSION_TYPE sessionType { get; set; }
        /// <summary>
        /// NonSerialized keeps ballPos out of serialized data, so a restored score holds a zero
        /// vector here.
        /// </summary>
        [NonSerialized]
        public Vector3 ballPos;
        public PlayerGameInfo player;

        public ChallengeScore()
        {
            dateTime = DateTime.Now;
        }

        /// <summary>
        /// Copies every field, including ballPos and the source timestamp, so the copy keeps the
        /// time the source was made rather than taking a new one.
        /// </summary>
        public ChallengeScore(ChallengeScore score)
        {
            ballPos = score.ballPos;
            dateTime = score.dateTime;
            player = score.player;
            result = score.result;
            sessionType = score.sessionType; 
        }
    }
}
