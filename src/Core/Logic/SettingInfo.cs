/*
 * Holds the user's serializable settings: display toggles, units, camera angle, trajectory
 * thickness, and three distance correction tables (practice, course, normal). Each table is a list
 * of integer ranges with a percentage, and distanceConfig picks the one GetCurrentDistanceConfig
 * returns. Club names first check per-user overrides kept in a lazily created dictionary, then
 * fall back to DefaultClubKeyName. For a type with no override,
 * DefaultClubKeyName.InitDefaultClubKeyName must already have run. GetDefaultValue builds the
 * starting settings, and the small helpers turn settings into UI choice indexes and a render
 * scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;

namespace Core.Logic
{
	[System.Serializable]
	public struct DistanceRangeConfig
	{
		public int min;
		public int max;
		public int percent;

		public DistanceRangeConfig(int _min, int _max, int _percent)
		{
			min = _min;
			max = _max;
			percent = _percent;
		}

		/// <summary>
		/// Copy constructor. Because this is a struct, plain assignment copies it the same way.
		/// </summary>
		public DistanceRangeConfig(DistanceRangeConfig drc)
		{
			min = drc.min;
			max = drc.max;
			percent = drc.percent;
		}
	}

	[System.Serializable]
	public class SettingInfo
	{
		public CAMERA_ANGLE cameraAngle;
		public int lineCount;
		public bool showRangeMarkers;
		public bool showCenterLine;
		public bool showDispersion;
		public bool showCarryDistance;
		public bool showCarryDispersion;
		public bool isRightHanded;
		public bool showBallSpinAxis;
		public int courseConditionPercentage;
		public bool isPSCModeOn;
		public TRAJECTORY_THICKNESS trajectoryThickness;

		/// <summary>
		/// The tables are kept in these public fields; the properties below only wrap them.
		/// </summary>
		public List<DistanceRangeConfig> _practiceDistanceConfig;
		public List<DistanceRangeConfig> _courseDistanceConfig;
		public List<DistanceRangeConfig> _normalDistanceConfig;
		public List<DistanceRangeConfig> practiceDistanceConfig {
			get {
				// Returns a new list each time. Editing the returned list, or its struct items,
				// leaves the stored table unchanged; to apply changes, assign the list back
				// through the setter. The setter keeps the given list itself, not a copy. A null
				// field makes the List constructor throw ArgumentNullException.
				var newDistanceConfig = new List<DistanceRangeConfig>(_practiceDistanceConfig);
				return newDistanceConfig;
			}
			set {
				_practiceDistanceConfig = value;
			}
		}
		public List<DistanceRangeConfig> courseDistanceConfig {
			get {
				var newDistanceConfig = new List<DistanceRangeConfig>(_courseDistanceConfig);
				return newDistanceConfig;
			}
			set {
				_courseDistanceConfig = value;
			}
		}
		public List<DistanceRangeConfig> normalDistanceConfig {
			get {
				var newDistanceConfig = new List<DistanceRangeConfig>(_normalDistanceConfig);
				return newDistanceConfig;
			}
			set {
				_normalDistanceConfig = value;
			}
		}

		/// <summary>
		/// Returns a copy of the table picked by distanceConfig. Any enum value other than the
		/// three handled here throws.
		/// </summary>
		public List<DistanceRangeConfig> GetCurrentDistanceConfig()
		{
			switch (distanceConfig)
			{
				case DISTANCE_CONFIG_TYPE.COURSE:
					return courseDistanceConfig;
				case DISTANCE_CONFIG_TYPE.NORMAL:
					return normalDistanceConfig;
				case DISTANCE_CONFIG_TYPE.PRACTICE: 
					return practiceDistanceConfig;
			}

			throw new Exception("ERROR");
		}

        public DISTANCE_CONFIG_TYPE distanceConfig;
        public Sensor.Distance.UNIT distanceUnit;
        public Sensor.Speed.UNIT speedUnit;

		public bool isAutoConnect;
		public bool isExportToPDF;

		public int GetCameraAngleChoiceIndex()
		{
			return (int)cameraAngle;
		}

		/// <summary>
		/// Values above 3 move down by one (4 becomes 3, 5 becomes 4), while 0 through 3 are
		/// returned unchanged.
		/// </summary>
		public int GetCameraAngleChoiceIndexForPractice()
		{
			if ((int)cameraAngle > 3) {
				return (int)cameraAngle - 1;
			}
			return (int)cameraAngle;
		}

		/// <summary>
		/// A count of 1 maps to 0 and 5 maps to 1. Any other count, including the default of 50,
		/// maps to 2.
		/// </summary>
		public int GetLineCountChoiceIndex()
		{
			switch (lineCount)
			{
				case 1:
					return 0;
				case 5:
					return 1;
				default:
					return 2;
			}
		}

        /// <summary>
        /// Created on the first call to GetClubNameDictionary, so every reader goes through that
        /// method rather than this field.
        /// </summary>
        private Dictionary<CLUB_TYPE, string> clubKeyNameDictionary;
		Dictionary<CLUB_TYPE, string> GetClubNameDictionary()
		{
            if (clubKeyNameDictionary == null)
            {
                clubKeyNameDictionary = new Dictionary<CLUB_TYPE, string>();
			}
			return clubKeyNameDictionary;
		}

		/// <summary>
		/// A user override wins. Otherwise the default name is returned, which throws for a type
		/// missing from the default map.
		/// </summary>
		public string GetClubNameWithType(CLUB_TYPE type)
		{
			var dict = GetClubNameDictionary();
			if (dict.ContainsKey(type)) {
				return dict[type];
			} else {
				return DefaultClubKeyName.GetDefaultClubNameWithType (type);
			}
		}

		/// <summary>
		/// Adds the name or replaces an existing one. The name is not checked against other types,
		/// so two types can end up with the same name.
		/// </summary>
		public void SetClubNameWithType(CLUB_TYPE type, string name)
		{
			var dict = GetClubNameDictionary ();
			if (dict.ContainsKey (type)) {
				dict [type] = name;
			} else {
				dict.Add (type, name);
			}
		}

		/// <summary>
		/// First throws InvalidOperationException when no override matches. The catch then falls
		/// back to the default lookup, which returns the enum's zero value if that also finds
		/// nothing.
		/// </summary>
		public CLUB_TYPE FindClubTypeWithName(string name)
		{
			var dict = GetClubNameDictionary ();
			try {
				CLUB_TYPE keyValue = dict.First(x => x.Value == name).Key;
				return keyValue;
			} catch (System.Exception) {
				return DefaultClubKeyName.FindClubTypeWithName (name);
			}
		}

		/// <summary>
		/// Fields not set here keep their C# defaults, so isExportToPDF is false and the club name
		/// overrides start empty. The tables are assigned straight to the backing fields.
		/// </summary>
		public static SettingInfo GetDefaultValue()
        {
			var si = new SettingInfo();
			si.cameraAngle = CAMERA_ANGLE.FIRST_PERSON;
			si.lineCount = 50;
			si.showRangeMarkers = true;
			si.showCenterLine = true;
			si.showDispersion = false;
			si.showCarryDistance = true;
			si.showCarryDispersion = true;
			si.isRightHanded = true;
			si.showBallSpinAxis = true;
			si.isPSCModeOn = true;
			si.isAutoConnect = false;
            si.courseConditionPercentage = 100;
            si._practiceDistanceConfig = GetDefaultPracticeDistanceConfig();
			si._courseDistanceConfig = GetDefaultCourseDistanceConfig();
			si._normalDistanceConfig = GetDefaultNormalDistanceConfig();
			si.distanceConfig = DISTANCE_CONFIG_TYPE.PRACTICE;
			si.distanceUnit = Sensor.Distance.UNIT.YARD;
			si.speedUnit = Sensor.Speed.UNIT.MPS;
			si.trajectoryThickness = TRAJECTORY_THICKNESS.NORMAL;
			return si;
        }

		/// <summary>
		/// Sixteen ranges, the last one open up to int.MaxValue. Percentages stay at 100 up to 140,
		/// then climb to 114.
		/// </summary>
		public static List<DistanceRangeConfig> GetDefaultPracticeDistanceConfig()
		{
			List<DistanceRangeConfig> drcList = new List<DistanceRangeConfig>();
			drcList.Add(new DistanceRangeConfig(1, 10, 100));
			drcList.Add(new DistanceRangeConfig(11, 20, 100));
			drcList.Add(new DistanceRangeConfig(21, 40, 100));
			drcList.Add(new DistanceRangeConfig(41, 60, 100));
			drcList.Add(new DistanceRangeConfig(61, 80, 100));
			drcList.Add(new DistanceRangeConfig(81, 100, 100));
			drcList.Add(new DistanceRangeConfig(101, 120, 100));
			drcList.Add(new DistanceRangeConfig(121, 140, 100));
			drcList.Add(new DistanceRangeConfig(141, 160, 105));
			drcList.Add(new DistanceRangeConfig(161, 180, 107));
			drcList.Add(new DistanceRangeConfig(181, 200, 110));
			drcList.Add(new DistanceRangeConfig(201, 220, 111));
			drcList.Add(new DistanceRangeConfig(221, 240, 111));
			drcList.Add(new DistanceRangeConfig(241, 260, 112));
			drcList.Add(new DistanceRangeConfig(261, 280, 112));
			drcList.Add(new DistanceRangeConfig(281, int.MaxValue, 114));

			return drcList;
		}

		/// <summary>
		/// Same ranges as the practice table, with its own percentages, which peak at 105.
		/// </summary>
		public static List<DistanceRangeConfig> GetDefaultCourseDistanceConfig()
		{
			List<DistanceRangeConfig> drcList = new List<DistanceRangeConfig>();
			drcList.Add(new DistanceRangeConfig(1, 10, 100));
			drcList.Add(new DistanceRangeConfig(11, 20, 100));
			drcList.Add(new DistanceRangeConfig(21, 40, 100));
			drcList.Add(new DistanceRangeConfig(41, 60, 100));
			drcList.Add(new DistanceRangeConfig(61, 80, 100));
			drcList.Add(new DistanceRangeConfig(81, 100, 100));
			drcList.Add(new DistanceRangeConfig(101, 120, 100));
			drcList.Add(new DistanceRangeConfig(121, 140, 104));
			drcList.Add(new DistanceRangeConfig(141, 160, 105));
			drcList.Add(new DistanceRangeConfig(161, 180, 105));
			drcList.Add(new DistanceRangeConfig(181, 200, 103));
			drcList.Add(new DistanceRangeConfig(201, 220, 103));
			drcList.Add(new DistanceRangeConfig(221, 240, 103));
			drcList.Add(new DistanceRangeConfig(241, 260, 103));
			drcList.Add(new DistanceRangeConfig(261, 280, 105));
			drcList.Add(new DistanceRangeConfig(281, int.MaxValue, 105));

			return drcList;
		}

		/// <summary>
		/// Same ranges, with every percentage at 100.
		/// </summary>
		public static List<DistanceRangeConfig> GetDefaultNormalDistanceConfig()
		{
			List<DistanceRangeConfig> drcList = new List<DistanceRangeConfig>();
			drcList.Add(new DistanceRangeConfig(1, 10, 100));
			drcList.Add(new DistanceRangeConfig(11, 20, 100));
			drcList.Add(new DistanceRangeConfig(21, 40, 100));
			drcList.Add(new DistanceRangeConfig(41, 60, 100));
			drcList.Add(new DistanceRangeConfig(61, 80, 100));
			drcList.Add(new DistanceRangeConfig(81, 100, 100));
			drcList.Add(new DistanceRangeConfig(101, 120, 100));
			drcList.Add(new DistanceRangeConfig(121, 140, 100));
			drcList.Add(new DistanceRangeConfig(141, 160, 100));
			drcList.Add(new DistanceRangeConfig(161, 180, 100));
			drcList.Add(new DistanceRangeConfig(181, 200, 100));
			drcList.Add(new DistanceRangeConfig(201, 220, 100));
			drcList.Add(new DistanceRangeConfig(221, 240, 100));
			drcList.Add(new DistanceRangeConfig(241, 260, 100));
			drcList.Add(new DistanceRangeConfig(261, 280, 100));
			drcList.Add(new DistanceRangeConfig(281, int.MaxValue, 100));

			return drcList;
		}

		/// <summary>
		/// Returns a localization id. Any value other than PRACTICE or COURSE, including NORMAL,
		/// gives "NORMAL_BALL".
		/// </summary>
		public static string DistanceConfigEnumToLOCID(DISTANCE_CONFIG_TYPE en)
		{
			switch (en)
			{
				case DISTANCE_CONFIG_TYPE.PRACTICE:
					return "PRACTICE_BALL";
				case DISTANCE_CONFIG_TYPE.COURSE:
					return "COURSE_BALL";
				default:
					return "NORMAL_BALL";
			}
		}

		/// <summary>
		/// THIN, NORMAL and THICK give 1, 2 and 4. Any other value falls back to 2, the same as
		/// NORMAL.
		/// </summary>
		public float GetTrajectoryThicknessScale()
		{
			switch (trajectoryThickness) {
			case TRAJECTORY_THICKNESS.THIN:
				return 1f;
			case TRAJECTORY_THICKNESS.NORMAL:
				return 2f;
			case TRAJECTORY_THICKNESS.THICK:
				return 4f;
			default:
				return 2f;
			}
		}
	}
}
