/*
 * Declares P/Invoke bindings to the native library GS: enums and sequential structs that mirror
 * native data layouts, plus extern functions that share one opaque handle. GBTInit writes that
 * handle into the caller's variable and registers the event callback from GBTInitType. Every later
 * call passes the handle by value until GBTDeInit takes it back by reference. Functions that
 * return data take an IntPtr to caller-allocated unmanaged memory, which the caller reads back
 * with Marshal.PtrToStructure and then frees.
 */
using System;
using System.Runtime.InteropServices;

public class GBT
{
	/// <summary>
	/// Resolved by the runtime's native library probing, so renaming it changes which file is
	/// loaded, for example GS.dll on Windows.
	/// </summary>
	private const string library = "GS";
	private const int NAME_LEN_MAX = 256;
	/// <summary>
	/// With ByValTStr the marshaler reserves a fixed 33-character buffer and keeps at most 32
	/// characters plus a terminating null, so longer text is truncated.
	/// </summary>
	private const int LENGTH_STR_SSID = 33;
	private const int LENGTH_STR_PASSWORD = 33;
	/// <summary>
	/// Ansi converts strings to single-byte text in the current code page, so characters outside it
	/// can be lost in SSIDs, passwords and node IDs.
	/// </summary>
	private const CharSet charset = CharSet.Ansi;
	/// <summary>
	/// Cdecl must match how the native exports were built, or the stack is left unbalanced after
	/// each call and callback.
	/// </summary>
	private const CallingConvention callingConvention = CallingConvention.Cdecl;

	/// <summary>
	/// Marshaled to a native function pointer through GBTInitType; the delegate instance must stay
	/// referenced from managed code for as long as native code may call it, or it can be collected.
	/// </summary>
	[UnmanagedFunctionPointer(callingConvention)]
	public delegate void fnCallBack(System.IntPtr _handle, GBTEventType _latest_event);

	/// <summary>
	/// Values are numbered implicitly from 0, so SUCCESS is 0 and TIME_OUT is 7; reordering members
	/// changes the codes that native returns map to.
	/// </summary>
	public enum GBTErrType
	{
		GBT_ERR_SUCCESS = 0,
		GBT_ERR_RESOURCE_ERROR,
		GBT_ERR_BUSY,
		GBT_ERR_PARAMETER_INVALID,
		GBT_ERR_UNAVAILABLE,
		GBT_ERR_BOX_NOT_CONNECTED,
		GBT_ERR_FAIL_UNKNOWN,
		GBT_ERR_TIME_OUT
	};

	/// <summary>
	/// Implicit numbering gives NONE 0 through BOX_NO_ACTIVATION 20, so ERROR = 21 continues the
	/// run; adding a member before it would silently give two members the value 21.
	/// </summary>
	public enum GBTEventType
	{
		GBT_EVT_SDK_NONE = 0,
		GBT_EVT_SDK_BOX_CONNECTED,
		GBT_EVT_SDK_BOX_DISCONNECTED,
		GBT_EVT_SDK_BOX_STATIC_UPDATE,
		GBT_EVT_SDK_BOX_STATUS_UPDATE,
		GBT_EVT_SDK_BALL_AVAILABLE,
		GBT_EVT_SDK_TRIGGERDETECTED,
		GBT_EVT_SDK_DATA_SPEEDREADY,
		GBT_EVT_SDK_DATA_SPINREADY,
		GBT_EVT_SDK_DATA_CARRYREADY,
		GBT_EVT_SDK_DATA_FLMREADY,
		GBT_EVT_SDK_DATA_PERFORMANCEREADY,
		GBT_EVT_SDK_WAIT_TIME_OUT,
		GBT_EVT_SDK_FW_UPGRADE_AVAILABLE,
		GBT_EVT_SDK_FW_UPGRADE_SUCCESS,
		GBT_EVT_SDK_FW_UPGRADE_ERROR,
		GBT_EVT_SDK_COMM_DISCOVER_UPDATE,
		GBT_EVT_SDK_RECV_IMG_SUCCESS,
		GBT_EVT_SDK_RECV_IMG_ERROR,
		GBT_EVT_SDK_INCOMPATIBLE,
		GBT_EVT_SDK_BOX_NO_ACTIVATION,
		GBT_EVT_SDK_ERROR = 21,
	};

	public enum GBTHandnessModeType
	{
		GBT_HANDNESS_MODE_RIGHTY = 0,
		GBT_HANDNESS_MODE_LEFTY = 1
	};

	public enum GBTNWConfigureModeType
	{
		GBT_AP_MODE = 0,
		GBT_NW_MODE
	};

	public enum GBTNWEncryptType
	{
		GBT_NW_ENCRYPT_NONE = 0,
		GBT_NW_ENCRYPT_WEP_OPEN,
		GBT_NW_ENCRYPT_WEP_SHARED,
		GBT_NW_ENCRYPT_WPA,
		GBT_NW_ENCRYPT_WPA2,
		GBT_NW_ENCRYPT_WPA_WPA2
	};

	public enum GBTBoxChargingStateType
	{
		GBT_BATT_NOT_CHARGING = 0,
		GBT_BATT_CHARGING = 1,
	};

	/// <summary>
	/// Passed by value to GBTInit, so native receives a copy whose callBack field is a function
	/// pointer; the flag is an int so the field stays four bytes wide in the native layout.
	/// </summary>
	public struct GBTInitType
	{
		public System.IntPtr handle;
		public fnCallBack callBack;
		public int generateFlightData; //Flag for generating flight data
	};

	/// <summary>
	/// Default sequential layout, so field order here must match the native struct exactly.
	/// </summary>
	public struct GBTBoxParamsType
	{
		public GBTBoxChargingStateType chargingState;
		public float batteryPercent;
		public float boxRoll;
		public float boxTilt;
	};

	/// <summary>
	/// The version is embedded inline as two floats, and the serial number buffer holds at most 15
	/// characters plus the null.
	/// </summary>
	public struct GBTBoxStaticParamsType
	{
		public GBTVersion boxFWVersionInfo;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string boxSerialNumber;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = LENGTH_STR_SSID)]
		public string boxSSID;
	};

	/// <summary>
	/// Both strings are fixed 33-character buffers inside the struct, so SSID and password are each
	/// limited to 32 characters when copied to unmanaged memory.
	/// </summary>
	public struct GBTNWConfigType
	{
		public GBTNWConfigureModeType mode;
		public int nodeToConfig; //signed

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = LENGTH_STR_SSID)]
		public string ssID;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = LENGTH_STR_PASSWORD)]
		public string password;

		public GBTNWEncryptType encryptType;
	};

	/// <summary>
	/// nextNode is a raw pointer to another native node; following it means reading that address
	/// with Marshal.PtrToStructure, and data holds at most 255 characters.
	/// </summary>
	[Serializable]
	public struct GBTNodeParams
	{
		[MarshalAs(UnmanagedType.LPStruct)]
		public System.IntPtr nextNode;

		public ulong nodeID;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = NAME_LEN_MAX)]
		public string data;
	};

	public struct GBTPointInSpaceType
	{
		public float x;				//x coordinate
		public float y;				//y coordinate
		public float z;				//z coordinate
	};

	/// <summary>
	/// The point array is always 3000 elements of 12 bytes, 36000 bytes, so the whole struct is
	/// 36024 bytes; only the first validPointCount points carry a plot.
	/// </summary>
	public struct GBTFlightModalParamsType
	{
		public float carry;						//in yards
		public float side;						//in yards
		public float maxHeight;					//in yards
		public float flightDuration;			//in seconds
		public int validPointCount;				//Number of valid points
		public int number_packet;				//Pagination packet number
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3000)]
		public GBTPointInSpaceType[] pts;		//points of 3d flight plot
	};

	public struct GBTSpeedParamsType
	{
		public float totalSpeed;				//in mph
		public float totalSpeedConfidence;				//value between 0-100, indicating measurement accuracy
		public float launchAngle;				//in degrees
		public float launchAngleConfidence;				//value between 0-100, indicating measurement accuracy
		public float horizontalAngle;
		public float horizontalAngleConfidence;				//value between 0-100, indicating measurement accuracy
	};

	public struct GBTSpinParamsType
	{
		public float totalSpin;					//in RPM
		public float backSpin;					//in RPM
		public float sideSpin;					//in RPM
		public float spinAxis;					//in Deg
		public float measurementConfidence;				//value between 0-100, indicating measurement accuracy
	};

	/// <summary>
	/// Two floats, so the struct is 8 bytes whether returned by value from GBTGetBoxFWVersion or
	/// embedded in GBTBoxStaticParamsType.
	/// </summary>
	public struct GBTVersion
	{
		public float majorVer;
		public float minorVer;
	};

	public struct GBTPerformanceMetricsParamsType
	{
		public float speedPerformanceMeasurement;
		public float spinPerformanceMeasurement;
	};


	/// <summary>
	/// The handle is passed by reference so native code can write the new handle into the caller's
	/// variable.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTInit")]
	public static extern GBTErrType GBTInit([In, Out] ref System.IntPtr handle, GBTInitType initData);

	/// <summary>
	/// Passed by reference so native code can write back to the caller's handle variable.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTDeInit")]
	public static extern void GBTDeInit([In, Out]ref System.IntPtr handle);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetBoxFWVersion")]
	public static extern GBTVersion GBTGetBoxFWVersion([In]System.IntPtr handle);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTFWUpgrade")]
	public static extern GBTErrType GBTFWUpgrade([In]System.IntPtr handle);

	/// <summary>
	/// Progress is written into the caller's int through the reference.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetFWUpgradeProgress")]
	public static extern GBTErrType GBTGetFWUpgradeProgress([In]System.IntPtr handle, [In, Out] ref int progressValue);


	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTStart")]
	public static extern GBTErrType GBTStart([In]System.IntPtr handle);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTStop")]
	public static extern GBTErrType GBTStop([In]System.IntPtr handle);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTPause")]
	public static extern GBTErrType GBTPause([In]System.IntPtr handle);

	/// <summary>
	/// The node ID is passed as a null-terminated ANSI string.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTResume")]
	public static extern GBTErrType GBTResume([In]System.IntPtr handle, [MarshalAs(UnmanagedType.LPStr), In]string boxNodeID);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTBoxActivate")]
	public static extern GBTErrType GBTBoxActivate([In]System.IntPtr handle);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTBoxDeactivate")]
	public static extern GBTErrType GBTBoxDeactivate([In]System.IntPtr handle);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTBoxDiscover")]
	public static extern GBTErrType GBTBoxDiscover([In]System.IntPtr handle);

	/// <summary>
	/// Only the address of the first GBTNodeParams node is returned; the list is walked through
	/// each node's nextNode.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetDiscoveredBoxList")]
	public static extern GBTErrType GBTGetDiscoveredBoxList([In]System.IntPtr handle, out System.IntPtr boxHeadNode);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTBoxConnect")]
	public static extern GBTErrType GBTBoxConnect([In]System.IntPtr handle, [MarshalAs(UnmanagedType.LPStr), In] string boxNodeID);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTBoxDisconnect")]
	public static extern GBTErrType GBTBoxDisconnect([In]System.IntPtr handle);

	/// <summary>
	/// Takes a pointer, not a struct, so the configuration must be copied into unmanaged memory
	/// first, for example with Marshal.StructureToPtr.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTBoxSetNetworkConfig")]
	public static extern GBTErrType GBTBoxSetNetworkConfig([In]System.IntPtr handle, [In]System.IntPtr networkConfigData);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTBoxSetWirelessModeNetwork")]
	public static extern GBTErrType GBTBoxSetWirelessModeNetwork([In]System.IntPtr handle, GBTNWConfigureModeType networkMode);

	/// <summary>
	/// The IntPtr itself is passed by value, so results arrive in the buffer it points to and not
	/// in the variable; the buffer must be at least Marshal.SizeOf of the struct that is read back.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetBoxStaticData")]
	public static extern GBTErrType GBTGetBoxStaticData([In]System.IntPtr handle, [Out, MarshalAs(UnmanagedType.LPStruct)]System.IntPtr boxStaticParams);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetBoxStatusData")]
	public static extern GBTErrType GBTGetBoxStatusData([In]System.IntPtr handle, [Out, MarshalAs(UnmanagedType.LPStruct)]System.IntPtr boxParams);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetSpeedReadyData")]
	public static extern GBTErrType GBTGetSpeedReadyData([In]System.IntPtr handle, [Out, MarshalAs(UnmanagedType.LPStruct)]System.IntPtr speedParams);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetSpinReadyData")]
	public static extern GBTErrType GBTGetSpinReadyData([In]System.IntPtr handle, [Out, MarshalAs(UnmanagedType.LPStruct)]System.IntPtr spinParams);

	/// <summary>
	/// A buffer for GBTFlightModalParamsType needs at least 36024 bytes because of the fixed
	/// 3000-point array.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetFlightDataReady")]
	public static extern GBTErrType GBTGetFlightDataReady([In]System.IntPtr handle, [Out, MarshalAs(UnmanagedType.LPStruct)]System.IntPtr flightParams);

	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTGetPerformanceMetrics")]
	public static extern GBTErrType GBTGetPerformanceMetrics([In]System.IntPtr handle, [Out, MarshalAs(UnmanagedType.LPStruct)]System.IntPtr performanceMetricsParam);

	/// <summary>
	/// The enum is passed as its int value, 0 for righty and 1 for lefty.
	/// </summary>
	[DllImport(library, CharSet = charset, CallingConvention = callingConvention, EntryPoint = "GBTSetUserHandnessMode")]
	public static extern GBTErrType GBTSetUserHandnessMode([In]System.IntPtr handle, GBTHandnessModeType handMode);
}
