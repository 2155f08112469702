/*
 * Defines the SQLite row types for stored shot data: a session (SQLClubResultList), a club within
 * a session (SQLClubResult), a single shot (SQLResultData) and a challenge score
 * (SQLChallengeScore). Each type has an empty constructor for the SQLite library, a constructor
 * that copies from the in-memory object, and a method that converts back. Parent ids are copied at
 * construction time: a SQLClubResult takes its session's id, and a SQLResultData takes both the
 * session id and the club row's id. A parent therefore has to be inserted, and receive its
 * AutoIncrement id, before its children are built. Distances and speeds are stored in meters and
 * meters per second, times as DateTime ticks, and point lists as pipe-separated strings.
 */
using UnityEngine;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Sensor;

namespace Core.Logic
{
	public class SQLResultData
	{
		/// <summary>
		/// Get-only and [Ignore]d, so it is set only by the copying constructor and is null on rows
		/// loaded from the database.
		/// </summary>
		[Ignore]
		public SQLClubResult parent{ get; }

		[PrimaryKey][AutoIncrement]
		public int id { get; set; }
		/// <summary>
		/// Starts at -1 but is overwritten by the copying constructor. challengeScoreId keeps -1
		/// unless a caller assigns it, because nothing in this class sets it.
		/// </summary>
		public int clubSetId{ get; set; } = -1;
		public int sessionId { get; set; }
		public int challengeScoreId { get; set; } = -1;

		//Speed parameters:
		public double totalSpeed { get; set; }
		public float totalSpeedConfidence { get; set; }
		public float launchAngle { get; set; }
		public float launchAngleConfidence { get; set; }
		public float horizontalAngle { get; set; }
		public float horizontalAngleConfidence { get; set; }
		public BoxBallPositionType startBallPositionStatus { get; set; }

		//Spin parameters:
		public float totalSpin { get; set; }
		public float backSpin { get; set; }
		public float sideSpin { get; set; }
		public float spinAxis { get; set; }
		public float measurementConfidence { get; set; }

		//Flight parameters:
		public double carry { get; set; }
		public double side { get; set; }
		public double maxHeight { get; set; }
		public float flightDuration { get; set; }
		public int validPointCount { get; set; }
		/// <summary>
		/// Four numbers per point, in the order x|y|z|time, with all points joined by the same
		/// separator. For example, two points become "1|2|3|0.1|4|5|6|0.2".
		/// </summary>
		public string pts { get; set; }

		//Additional parameters:
		public double run { get; set; }
		public double totalDistance { get; set; }
		public double pinDistance { get; set; }
		public double clubSpeed { get; set; }

		//Line points:
		public string linePoints { get; set; }

		//Positon id
		public int carryPosId { get; set; }
		public int totalPosId { get; set; }


		public SQLResultData() { }

		public SQLResultData(SQLClubResult _sqlClubResult, ResultData _resultData)
		{
			// The parent must be non-null, because the lines below read its ids.
			parent = _sqlClubResult;

			//Id
			sessionId = parent.sessionID;
			// Copies the parent's id at this moment. If the parent has not been inserted yet, its
			// id is still 0.
			clubSetId = parent.id;

			//Speed parameters:
			totalSpeed = _resultData.speedParams.totalSpeed.TotalMeterPerSecond;
			totalSpeedConfidence = _resultData.speedParams.totalSpeedConfidence;
			launchAngle = _resultData.speedParams.launchAngle;
			launchAngleConfidence = _resultData.speedParams.launchAngleConfidence;
			horizontalAngle = _resultData.speedParams.horizontalAngle;
			horizontalAngleConfidence = _resultData.speedParams.horizontalAngleConfidence;
			startBallPositionStatus = _resultData.speedParams.startBallPositionStatus;

			//Spin parameters:
			totalSpin = _resultData.spinParams.totalSpin;
			backSpin = _resultData.spinParams.backSpin;
			sideSpin = _resultData.spinParams.sideSpin;
			spinAxis = _resultData.spinParams.spinAxis;
			measurementConfidence = _resultData.spinParams.measurementConfidence;

			//Flight parameters:
			carry = _resultData.flightParams.carry.TotalMeters;
			side = _resultData.flightParams.side.TotalMeters;
			maxHeight = _resultData.flightParams.maxHeight.TotalMeters;
			flightDuration = _resultData.flightParams.flightDuration;
			validPointCount = _resultData.flightParams.validPointCount;
			// Written with string.Format and read back with float.Parse, so both sides use the
			// current culture's number format.
			pts = string.Join("|", _resultData.flightParams.pts.Select(x => string.Format("{0}|{1}|{2}|{3}", x.point.x, x.point.y, x.point.z, x.time)));

			//Additional parameters:
			run = _resultData.additionalParams.run.TotalMeters;
			totalDistance = _resultData.additionalParams.totalDistance.TotalMeters;
			pinDistance = _resultData.additionalParams.pinDistance.TotalMeters;
			clubSpeed = _resultData.additionalParams.clubSpeed.TotalMeterPerSecond;

			//Line points
			linePoints = string.Join("|", _resultData.linePoints.Select(x => string.Format("{0}|{1}|{2}", x.x, x.y, x.z)));

			carryPosId = _resultData.carryPosId;
			totalPosId = _resultData.totalPosId;
		}

		/// <summary>
		/// Rebuilds the in-memory shot, with the caller supplying the parent ClubResult. The row's
		/// own id, sessionId and challengeScoreId are not copied back.
		/// </summary>
		public ResultData ToResultData(ClubResult clubResult)
		{
			ResultData rs = new ResultData();

			rs.parent = clubResult;
			rs.clubSetId = this.clubSetId;

			rs.speedParams = new SpeedParams ();
			rs.speedParams.totalSpeed = Speed.FromMeterPerSecond (this.totalSpeed);
			rs.speedParams.totalSpeedConfidence = this.totalSpeedConfidence;
			rs.speedParams.launchAngle = this.launchAngle;
			rs.speedParams.launchAngleConfidence = this.launchAngleConfidence;
			rs.speedParams.horizontalAngle = this.horizontalAngle;
			rs.speedParams.horizontalAngleConfidence = this.horizontalAngleConfidence;
			rs.speedParams.startBallPositionStatus = this.startBallPositionStatus;

			rs.spinParams = new SpinParams ();
			rs.spinParams.totalSpin = this.totalSpin;
			rs.spinParams.backSpin = this.backSpin;
			rs.spinParams.sideSpin = this.sideSpin;
			rs.spinParams.spinAxis = this.spinAxis;
			rs.spinParams.measurementConfidence = this.measurementConfidence;

			rs.flightParams = new FlightParams();
			rs.flightParams.carry = Distance.FromMeters (this.carry);
			rs.flightParams.side = Distance.FromMeters (this.side);
			rs.flightParams.maxHeight = Distance.FromMeters (this.maxHeight);
			rs.flightParams.flightDuration = this.flightDuration;
			rs.flightParams.validPointCount = this.validPointCount;
			rs.flightParams.pts = GenerateListPoint ();

			rs.additionalParams = new AdditionalParams ();
			rs.additionalParams.run = Distance.FromMeters (this.run);
			rs.additionalParams.totalDistance = Distance.FromMeters (this.totalDistance);
			rs.additionalParams.pinDistance = Distance.FromMeters (this.pinDistance);
			rs.additionalParams.clubSpeed = Speed.FromMeterPerSecond (this.clubSpeed);

			rs.linePoints = GenerateLinePoints ();

			rs.carryPosId = this.carryPosId;
			rs.totalPosId = this.totalPosId;

			return rs;
		}

		/// <summary>
		/// Walks the split fields four at a time. For example, "1|2|3|0.5" gives one point at
		/// (1,2,3) with time 0.5. A field count that is not a multiple of four makes ElementAt
		/// throw, and a null pts throws before the loop starts.
		/// </summary>
		List<Point> GenerateListPoint()
		{
			List<Point> ptList = new List<Point> ();
			// Empty fields are dropped, so an empty pts (a shot with no points) gives no points.
			var parts = pts.Split (new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Count (); i += 4) {
				Vector3 newP = new Vector3 (float.Parse(parts.ElementAt(i)), float.Parse(parts.ElementAt(i + 1)), float.Parse(parts.ElementAt(i + 2)));
				Point pt = new Point () { point = newP, time=float.Parse(parts.ElementAt(i+3))};
				ptList.Add (pt);
			}
			return ptList;
		}

		/// <summary>
		/// Same decoding as GenerateListPoint, but three fields per point. An empty string gives an
		/// empty list.
		/// </summary>
		List<Vector3> GenerateLinePoints()
		{
			List<Vector3> ptList = new List<Vector3> ();
			var parts = linePoints.Split (new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Count (); i += 3) {
				Vector3 newP = new Vector3 (float.Parse(parts.ElementAt(i)), float.Parse(parts.ElementAt(i + 1)), float.Parse(parts.ElementAt(i + 2)));
				ptList.Add (newP);
			}
			return ptList;
		}

		public override string ToString()
		{
			return string.Format("[SQLResultData: id={0}, sessionId={1}, clubSetId={2}, challengeScoreId={3}", id, sessionId, clubSetId, challengeScoreId) + string.Format(", totalSpeed={0}, totalSpeedConfidence={1}, launchAngle={2}, launchAngleConfidence={3}", totalSpeed, totalSpeedConfidence, launchAngle, launchAngleConfidence) + string.Format(", horizontalAngle={0}, horizontalAngleConfidence={1}, startBallPositionStatus={2}", horizontalAngle, horizontalAngleConfidence, startBallPositionStatus) + string.Format(", totalSpin={0}, backSpin={1}, sideSpin={2}, spinAxis={3}, measurementConfidence={4}", totalSpin, backSpin, sideSpin, spinAxis, measurementConfidence) + string.Format(", carry={0}, side={1}, maxHeight={2}, flightDuration={3}, validPointCount={4}, pts={5}", carry, side, maxHeight, flightDuration, validPointCount, pts) + string.Format(", run={0}, totalDistance={1}, pinDistance={2}, clubSpeed={3}", run, totalDistance, pinDistance, clubSpeed) + string.Format(", linePoints={0}], carryPosId={1}, totalPosId={2}", linePoints, carryPosId, totalPosId);
		}
	}

	/// <summary>
	/// One club's group of shots within a session.
	/// </summary>
	public class SQLClubResult
	{
		[PrimaryKey][AutoIncrement]
		public int id { get; set;}
		public int sessionID { get; set;}
		public CLUB_TYPE club_type { get; set;}
		[Ignore]
		public List<SQLResultData> resultSets { get; set; }
		[Ignore]
		public SQLClubResultList parent { get; }

		public SQLClubResult() { }
		public SQLClubResult(SQLClubResultList _sqlClubResultList, ClubResult clubResult)
		{
			parent = _sqlClubResultList;
			club_type = clubResult.club_type;

			// Takes the session row's id, so the SQLClubResultList must be inserted before this
			// object is constructed.
			sessionID = parent.id;
		}

		/// <summary>
		/// Carries over only the club type. The shot rows are not converted here.
		/// </summary>
		public ClubResult ToClubResult()
		{
			ClubResult cr = new ClubResult();
			cr.club_type = club_type;

			return cr;
		}

		public override string ToString()
		{
			return string.Format("[SQLClubResult: id={0}, sessionID={1}, club_type={2}]", id, sessionID, club_type);
		}
	}

	/// <summary>
	/// One recorded session, with its start and stop times.
	/// </summary>
	public class SQLClubResultList
	{
		[PrimaryKey][AutoIncrement]
		public int id { get; set;}
		public long startTime { get; set;}
		public SESSION_TYPE sessionType { get; set;}
		public long stopTime { get; set;}

		/// <summary>
		/// Neither the constructors nor GetClubResultList set or copy this value; only ToString
		/// reads it.
		/// </summary>
		public int playerId;

		public SQLClubResultList() { }
		public SQLClubResultList(ClubResultList clubResultList)
		{
			// Stored as ticks. new DateTime(ticks) restores the instant but with
			// DateTimeKind.Unspecified, so the original Kind is lost.
			startTime = clubResultList.startTime.Ticks;
			sessionType = clubResultList.sessionType;
			stopTime = clubResultList.stopTime.Ticks;
		}

		public ClubResultList GetClubResultList()
		{
			ClubResultList crl = new ClubResultList();
			crl.startTime = new DateTime(startTime);
			crl.sessionType = sessionType;
			crl.stopTime = new DateTime(stopTime);

			return crl;
		}

		public override string ToString()
		{
			return string.Format("[SQLClubResultList: id={0}, startTime={1}, sessionType={2}, stopTime={3}, playerId={4}]", id, startTime, sessionType, stopTime, playerId);
		}
	}

	/// <summary>
	/// One challenge result, optionally linked to the shot row it came from.
	/// </summary>
	public class SQLChallengeScore
	{
		[PrimaryKey][AutoIncrement]
		public int id { get; set;}
		/// <summary>
		/// Neither constructor sets sessionId, so it stays 0 unless a caller assigns it.
		/// </summary>
		public int sessionId { get; set;}
		public int resultDataId { get; set;}
		public long dateTime { get; set;}
		public float result { get; set;}
		public SESSION_TYPE sessionType { get; set;}
		/// <summary>
		/// The ball position is split into three floats and joined again into a Vector3 by
		/// GetChallengeScore.
		/// </summary>
		public float ballPosX;
		public float ballPosY;
		public float ballPosZ;

		public SQLChallengeScore() { }

		public SQLChallengeScore(ChallengeScore challengeScore)
		{
			dateTime = challengeScore.dateTime.Ticks;
			result = challengeScore.result;
			sessionType = challengeScore.sessionType;
			ballPosX = challengeScore.ballPos.x;
			ballPosY = challengeScore.ballPos.y;
			ballPosZ = challengeScore.ballPos.z;
		}

		public SQLChallengeScore(SQLResultData _sqlResultData, ChallengeScore challengeScore)
		{
			dateTime = challengeScore.dateTime.Ticks;
			result = challengeScore.result;
			sessionType = challengeScore.sessionType;
			ballPosX = challengeScore.ballPos.x;
			ballPosY = challengeScore.ballPos.y;
			ballPosZ = challengeScore.ballPos.z;

			// Copies the shot row's id, so that row must already be inserted for this link to be
			// nonzero.
			resultDataId = _sqlResultData.id;
		}

		/// <summary>
		/// Ids and the shot link are not carried over. Only the time, result, session type and ball
		/// position are restored.
		/// </summary>
		public ChallengeScore GetChallengeScore()
		{
			ChallengeScore cs = new ChallengeScore ();
			cs.dateTime = new DateTime(dateTime);
			cs.result = result;
            cs.sessionType = sessionType;
			cs.ballPos = new UnityEngine.Vector3 (ballPosX, ballPosY, ballPosZ);
			return cs;
		}

		public override string ToString()
		{
			return string.Format("[SQLChallengeScore: id={0}, sessionId={1}, resultDataId={2}, dateTime={3}, result={4}", id, sessionId, resultDataId, dateTime, result) + string.Format(", sessionType={0}, ballPosX={1}, ballPosY={2}, ballPosZ={3}]", sessionType, ballPosX, ballPosY, ballPosZ);
		}
	}
}
