using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

/*!
* @class RIPE RIPE.cs
* @see RIPESDK API Reference in Windows
* @brief Velvania IoT Plaform Engine SDK c# Wrapper class, RIPE.cs
* 
* Wrapper class for RIPE SDK API. Includes all methods/events/types/structs defined in RIPE SDK C++ library.
*
* Documentation: RIPE_SDK_API_Reference_x.x.x_with_Type_cs.chm
*/
public class RIPE
{
    /*!
     * @brief Enumeration representing the different types of errors that may occur within the RIPE SDK.
     * @see ripesdk_common_types.h
     * @see ripesdk_common_types.py
     */
    public enum RIPEErrType
    {
        /// <summary>
        /// The imports return this enum as a 32-bit int. A native value outside 0..6 still
        /// converts, just without a name, so a switch over these members needs a default branch.
        /// RIPE_ERR_SUCCESS is the only zero value.
        /// </summary>
        RIPE_ERR_SUCCESS = 0,                //!< Success
        RIPE_ERR_RESOURCE_ERROR,             //!< Internal Resource Error such as memory allocation, process handling 
        RIPE_ERR_BUSY,                       //!< Currently executing a previous RIPE SDK command
        RIPE_ERR_PARAMETER_INVALID,          //!< Parameter passed in is invalid
        RIPE_ERR_UNAVAILABLE,                //!< Function/member/data is/are not available
        RIPE_ERR_BOX_NOT_CONNECTED,          //!< Currently the Box is not connected 
        RIPE_ERR_FAIL_UNKNOWN,               //!< Unknown Failure 
        /// <summary>
        /// RIPE_ERR_LAST is 7, one past the last error. Treat it as a bound, not as a result.
        /// </summary>
        RIPE_ERR_LAST
    };


    /*!
     * @brief Represents the manner in which the Box is connecting by the player.
     * @see ripesdk_common_types.h
     * @see ripesdk_common_types.py
     */
    public enum RIPEAdapterType
    {
        /// <summary>
        /// WIRELESS is 0, so a zeroed RIPECommBoxDataParamsType reports a wireless adapter until
        /// RIPEGetBoxData fills it.
        /// </summary>
        RIPE_INTERFACE_WIRELESS = 0,         //!< Device is connected to the Box through wireless networking adapter.
        RIPE_INTERFACE_ETHERNET,             //!< Device is connected to the Box through ethernet adapter.
        RIPE_INTERFACE_USB,                  //!< Device is connected to the Box through USB cable. Android and iOS do not support this connection type.
        /// <summary>
        /// UNKNOWN is 3 here, while in RIPEBoxConnectionType UNKNOWN is 0. Do not convert between
        /// the two enums by number.
        /// </summary>
        RIPE_INTERFACE_UNKNOWN,              //!< Box was unable to determine the connection type.
        /// <summary>
        /// RIPE_INTERFACE_LAST is 4, one past the last adapter type.
        /// </summary>
        RIPE_INTERFACE_LAST
    };


    /*!
    * @brief An enumeration representing different command type the Box accepts from the mobile device.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public enum RIPEBoxCmdType
    {
        /// <summary>
        /// NONE is 0, so default(RIPEBoxCmdType) and a zeroed field both hold NONE.
        /// </summary>
        RIPE_CMD_NONE = 0,                     //!< No command. Default value.
        RIPE_CMD_SHUTDOWNBOX,                  //!< Command to shutdown the Box.
        RIPE_CMD_RESTART,                      //!< Command to restart the Box with reseting active configuration files.
        RIPE_CMD_SHOT_MODE_NORMAL,             //!< Command to put RIF in normal data collection mode(default).
        RIPE_CMD_SHOT_MODE_PUTTING,            //!< Command to put RIF in putting mode when golfer is performing putting.
        RIPE_CMD_MODE_NORMAL,                  //!< Command to switch the Box operation mode to 'normal'. 
        RIPE_CMD_MODE_CALIBRATE,               //!< Command to switch the Box operation mode to Camera 'Calibration'. 
        RIPE_CMD_MODE_DEBUG,                   //!< Command to switch the Box operation mode to Debug. 
        RIPE_CMD_BOOT_FORCE_NETWORKCONNECT,    //!< Command to Box to restart and connect as an Access Point Mode.
        RIPE_CMD_BOOT_FORCE_DIRECTCONNECT,     //!< Command to Box to restart and connect as an Direct Mode.
        RIPE_CMD_UPGRADE_FIRMWARE,             //!< Command to inform the Box to start the firmware upgrade process.
        RIPE_CMD_PLAYER_HAND_LEFT,             //!< Command to Box to set Left hand mode.
        RIPE_CMD_PLAYER_HAND_RIGHT,            //!< Command to Box to set Right hand mode.
        RIPE_CMD_ASSIST_ALIGNMENT_ON,          //!< Command to Box to start Assist mode.
        RIPE_CMD_ASSIST_ALIGNMENT_OFF,         //!< Command to Box to stop Assist mode.
        /// <summary>
        /// Sent to native as 15. DISARM follows as 16.
        /// </summary>
        RIPE_CMD_ARM,                          //!< Command to Box to put RIF in an armed state. Note: This api was renamed from RIPE_CMD_ENABLE_SENSING
        RIPE_CMD_DISARM,                       //!< Command to Box to put RIF in diarmed state. Note: This api was renamed from RIPE_CMD_DISABLE_SENSING
        RIPE_CMD_SET_NWCONFIG,                 //!< Command to change Box network configuration. When issuing this command, RIPEBoxSetNetworkConfig should be called to pass configuration data.
        /// <summary>
        /// The write goes through RIPEBoxSetUserPersistentData, which takes the access key as its
        /// uint argument.
        /// </summary>
        RIPE_CMD_SET_USERPERSISTENTDATA,       //!< Command to write User data in Box memory. (Access Key Requred)
        /// <summary>
        /// The ready event is RIPE_EVT_DATA_USERPERSISTENTDATA_READY, value 34.
        /// </summary>
        RIPE_CMD_GET_USERPERSISTENTDATA,       //!< Command to read User data from Box memory. Result will be returned in event callback through RIPE_EVT_DATA_USERPERSISTENTDATA_READY event. (Access Key Requred)
        RIPE_CMD_ENABLE_REFERENCE_LASER,       //!< Command to enable reference laser
        RIPE_CMD_ENABLE_PSC_JP_MODE,           //!< Command to enable Putting Surface Change Jp mode
        RIPE_CMD_DISABLE_PSC_JP_MODE,          //!< Command to disable Putting Surface Change Jp mode
        /// <summary>
        /// Value 23. Results are read with RIPEGetNetworkScanList after
        /// RIPE_EVT_NETWORK_SCAN_LIST_UPDATE (43).
        /// </summary>
        RIPE_CMD_GET_NETWORK_SCAN_LIST_RESULT, //!< Command to obtain Network Scan List results
        /// <summary>
        /// The explicit 24 equals the value the sequence would reach anyway, which pins the
        /// reserved entries. A member inserted above would push GET_NETWORK_SCAN_LIST_RESULT onto
        /// 24, leaving two names with one value. C# allows that silently.
        /// </summary>
        RIPE_CMD_BIT_RESERVED_4 = 24,          //!< Reserved bit. Do not send command.
        /// <summary>
        /// Pinned to 25 for the same reason as RESERVED_4.
        /// </summary>
        RIPE_CMD_BIT_RESERVED_5 = 25,          //!< Reserved bit. Do not send command.
        /// <summary>
        /// RIPE_CMD_LAST is 26, the same number as RIPE_EVT_BOX_CONNECTED. Command values 0..25 and
        /// event values 26..46 therefore never overlap.
        /// </summary>
        RIPE_CMD_LAST
    };


    /*!
     * @brief An enumeration representing different state representing if Velvania Box is recharging or not.
     * @see ripesdk_common_types.h
     * @see ripesdk_common_types.py
     */
    public enum RIPEBoxChargingStateType
    {
        /// <summary>
        /// NOT_CHARGING is 0, so a zeroed RIPEBoxParamsType reads as not charging.
        /// </summary>
        RIPE_BATT_NOT_CHARGING = 0,                 //!< Current battery state of the Box indicates it is not charging.
        /// <summary>
        /// This enum has no LAST member. Only 0 and 1 are named, and any other native value
        /// converts without a name.
        /// </summary>
        RIPE_BATT_CHARGING,                         //!< Current battery state of the Box indicates it is charging.
    };


    /*!
     * @brief An enumeration representing different connection types of Velvania Box.
     * @see ripesdk_common_types.h
     * @see ripesdk_common_types.py
     */
    public enum RIPEBoxConnectionType
    {
        /// <summary>
        /// UNKNOWN is 0, so a zeroed RIPEBoxStaticParamsType or RIPECommBoxDataParamsType reports
        /// no connection until native code fills it.
        /// </summary>
        RIPE_BOX_CONNECTION_UNKNOWN = 0,           //!< No active connection or unkonwn connection type.
        /// <summary>
        /// DIRECT_MODE is 1 and NETWORK_MODE is 2. RIPEBoxParamsType.isBoxInAPMode uses 0 for
        /// direct and 1 for network, so the two encodings are not interchangeable.
        /// </summary>
        RIPE_BOX_CONNECTION_DIRECT_MODE,           //!< Direct mode only device <-> Box connection.
        RIPE_BOX_CONNECTION_NETWORK_MODE,          //!< Network mode. Multiple device can be attached to the Box.
        RIPE_BOX_CONNECTION_USB_MODE,              //!< USB mode. Android and iOS do not support this connection type.
        /// <summary>
        /// RIPE_BOX_CONNECTION_LAST is 4, one past USB_MODE (3).
        /// </summary>
        RIPE_BOX_CONNECTION_LAST
    };


    /*!
    * @brief An enumeration representing the different events the RIPE SDK recognizes.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public enum RIPEEventType
    {
        //General event
        RIPE_EVT_BOX_CONNECTED = 26,                    //!< An event represents that client application has connected to the Box.
        /// <summary>
        /// Event values follow from the explicit 26 above: 27 here, 28 for STATUS_UPDATE, 31 for
        /// TRIGGERDETECTED, 32 for SPEEDREADY, 33 for SPINREADY, 34 for USERPERSISTENTDATA_READY.
        /// The callback receives these as raw ints, so members must not be reordered or inserted.
        /// </summary>
        RIPE_EVT_BOX_DISCONNECTED,                      //!< An event represents that client application has disconnected from the Box.
        RIPE_EVT_BOX_STATUS_UPDATE,                     //!< An event represents that Box status (battery, tilt etc) has been changed.

        //Warning event
        RIPE_EVT_BOX_BATTLOW,                           //!< An event represents that the battery level of the Box is low.
        RIPE_EVT_BOX_TILTED,                            //!< An event represents that the Box is tilted to a threshold which can affect data capturing.

        //Data event
        RIPE_EVT_DATA_TRIGGERDETECTED,                  //!< An event represents that the Box detected a new shot. This may take some time to compute final results.
        RIPE_EVT_DATA_SPEEDREADY,                       //!< An event represents that the impact and launch calculations are ready.
        RIPE_EVT_DATA_SPINREADY,                        //!< An event represents that the spin calculations are ready.
        RIPE_EVT_DATA_USERPERSISTENTDATA_READY,         //!< An event represents that the requested User data is ready.

        //Firmware event
        RIPE_EVT_FW_UPGRADE_AVAILABLE,                  //!< An event representing that the Box has a firmware upgrade available. Client application should call data API to count how many bytes are needed to be uploaded and confirm the user before moving forward.
        RIPE_EVT_FW_SDK_INCOMPATIBLE,                   //!< An event represents that the client application SDK version is incompatible with the Firmware version
        RIPE_EVT_FW_SDK_CUSTOMERCODE_INCOMPATIBLE,      //!< An event represents that the client application SDK customer code is incompatible with the Firmware
        RIPE_EVT_FW_UPGRADE_SUCCESS,                    //!< An event represents that the firmware file was successfully uploaded into the device. 
        /// <summary>
        /// FW_UPGRADE_ERROR is 39, one below the explicit 40 that follows. A member added between
        /// here and there would take 40 and collide with RIPE_EVT_COMM_DISCOVER_UPDATE.
        /// </summary>
        RIPE_EVT_FW_UPGRADE_ERROR,                      //!< An event represents that upon the firmware file transfer into the device, the client application detected an error. This could be due to invalid firmware file or network issue.

        //Device event
        RIPE_EVT_COMM_DISCOVER_UPDATE = 40,             //!< An event represents the change of status in discover function. When this event is rised, call RIPEGetDiscoveredBoxList() to get the latest status of the Box.

        //Static parematers
        RIPE_EVT_BOX_STATIC_UPDATE,                     //!< An event represents the Box static parameters are updated. Call RIPEGetBoxStaticData() function to obtain updated Box static data.
        /// <summary>
        /// Value 42, after the 40 and 41 above.
        /// </summary>
        RIPE_EVT_BOX_ERROR,                             //!< An event represents the Box does not produce result while performing data process sequence.
        /// <summary>
        /// Value 43.
        /// </summary>
        RIPE_EVT_NETWORK_SCAN_LIST_UPDATE,              //!< An event represents a change in network scan list. Use the RIPEGetNetworkScanList() to get the latest network scan list.
        /// <summary>
        /// Values 44, 45 and 46 for the three reserved entries. Only a default branch in an event
        /// switch would see them.
        /// </summary>
        RIPE_EVT_BIT_RESERVED_2,                        //!< Reserved bit. RIPEUnity should not receive.
        RIPE_EVT_BIT_RESERVED_3,                        //!< Reserved bit. RIPEUnity should not receive.
        RIPE_EVT_BIT_RESERVED_4,                        //!< Reserved bit. RIPEUnity should not receive.
        /// <summary>
        /// RIPE_EVT_LAST is 47. Valid events lie in 26..46.
        /// </summary>
        RIPE_EVT_LAST
    };


    /*!
     * @brief An enumeration represents the different sensing mode of the RIF.
     * @see ripesdk_common_types.h
     * @see ripesdk_common_types.py
     */
    public enum RIPEBoxBallPositionType
    {
        /// <summary>
        /// OK is 0, so a zeroed RIPESpeedParamsType reports a normal ball position.
        /// </summary>
        RIPE_BALL_POSITION_OK = 0,              //!< Ball was in normal position for the trigger.
        RIPE_BALL_POSITION_NEAR,                //!< Ball was too close but still within an operable range.
        RIPE_BALL_POSITION_FAR,                 //!< Ball was too far but still within an operable range.
        /// <summary>
        /// UNKNOWN is 3 and is the last member. This enum has no separate LAST bound.
        /// </summary>
        RIPE_BALL_POSITION_UNKNOWN
    };


    /*!
    * @brief An enumeration representing handedness of Velvania Box.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public enum RIPEBoxHandednessStateType
    {
        /// <summary>
        /// RIGHT is 0, so a default RIPEBoxParamsType reports right-handed. The commands run the
        /// other way: RIPE_CMD_PLAYER_HAND_LEFT is 11 and RIGHT is 12. A state cannot be turned
        /// into a command by adding an offset.
        /// </summary>
        RIPE_HANDEDNESS_RIGHT = 0,              //!< Velvania Box is positioned in real handedness as shown in RIPESDK_UserManual_Magnet_location.pdf
        RIPE_HANDEDNESS_LEFT,                   //!< Velvania Box is positioned flipped handedness as shown in RIPESDK_UserManual_Magnet_location.pdf         
        /// <summary>
        /// RIPE_HANDEDNESS_LAST is 2.
        /// </summary>
        RIPE_HANDEDNESS_LAST
    };


    /*!
    * @brief An enumeration representing the operation mode of RIPE SDK.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public enum RIPEOperationModeType
    {
        /// <summary>
        /// DEFAULT is 0 and is the only mode, so a zero-initialized RIPEInitType already selects
        /// it.
        /// </summary>
        RIPE_MODE_DEFAULT = 0,                  //!< Default mode                                          
        /// <summary>
        /// RIPE_MODE_LAST is 1, one past the only valid mode.
        /// </summary>
        RIPE_MODE_LAST
    };


    /*! 
    * @details Parameter type detailing the Box information with the RIPESDK.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public struct RIPEBoxParamsType
    {
        /*! \var public RIPEBoxHandednessStateType handednessState;
         *  \brief Handedness state of velvania Box. \see #RIPEBoxHandednessStateType
         */
        public RIPEBoxHandednessStateType handednessState;

        /*! \var public RIPEBoxChargingStateType chargingState;
         *  \brief Charging state of Velvania Box. \see #RIPEBoxChargingStateType
         */
        public RIPEBoxChargingStateType chargingState;

        /*! \var public float batteryPercent;
         *  \brief Battery charge percentage of the Box. 
         */
        public float batteryPercent;

        /*! \var public float boxRoll;
         *  \brief Box roll angle. 
         */
        public float boxRoll;

        /*! \var public float boxTilt;
         *  \brief Box tilt angle. 
         */
        public float boxTilt;

        /*! \var public int isBoxInAPMode;
         *  \brief Is connection AP/Network mode? (0 = Direct, 1 = Network mode). 
         */
        public int isBoxInAPMode;

        /*! \var public int rssiLevel;
         *  \brief The wireless signal strength of the Box. \see #RIPEConvertRSSIToPercent
         */
        public int rssiLevel;
    };


    /*!
    * @details Parameter type detailing the static information of the Box.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public struct RIPEBoxStaticParamsType
    {
        /*! \var public RIPEVersion boxFWVersionInfo;
         *  \brief An Embeded software's version information in a structure type. Major and minor versions are stored as a floating point. \see #RIPEVersion
         */
        public RIPEVersion boxFWVersionInfo;

        /*! \var public string boxSerialNumber;
         *  \brief Serial number of the connected Box.
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string boxSerialNumber;

        /*! \var public string boxSSID;
         *  \brief SSID of the connected Box.
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string boxSSID;

        /*! \var public RIPEBoxConnectionType boxConnectionType;
         *  \brief Connection type of the Box and client application. \see #RIPEBoxConnectionType
         */
        public RIPEBoxConnectionType boxConnectionType;

        /*! \var public int boxChannelNum;
         *  \brief Connection channel number Box is operating in.
         */
        public int boxChannelNum;
    };


    /*!
    * @details Parameter type detailing the communication information with the RIPESDK.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public struct RIPECommBoxDataParamsType
    {
        /*! \var public string boxName;
         *  \brief Advertised name of the Box. Client application can use this in the UI for the player to configure the box.
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string boxName;

        /*! \var public string boxIP;
         *  \brief The Box's IP address
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string boxIP;

        /*! \var public string adapterName;
         *  \brief adapter name of ther attached client machine.
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string adapterName;

        /*! \var public string adapterIP;
         *  \brief IP address of attached client machine.
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string adapterIP;

        /*! \var public RIPEAdapterType adapterType;
         *  \brief Interface type (RIPE_INTERFACE_WIRELESS, RIPE_INTERFACE_USB). 
         */
        public RIPEAdapterType adapterType;

        /*! \var public RIPEBoxConnectionType boxConnectionType;
         *  \brief Connection type of the Box and client application. \see #RIPEBoxConnectionType
         */
        public RIPEBoxConnectionType boxConnectionType;
    };


    /*!
    * @details Parameter type detailing the Engine config parameters of the RIPESDK.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public struct RIPEEngineParamsType
    {
        /*! \var public int isBallDiameterDataValid;
         *  \brief Ball diameter number validity. If not active, default size will be used (range: 0 or 1)
         */
        public int isBallDiameterDataValid;

        /*! \var public float ballDiameterData;
         *  \brief Reported ball diameter length.
         */
        public float ballDiameterData;
    };


    /*!
    * @details Parameter type detailing the SDK initialization parameters.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    * @{
    */
    public struct RIPEInitType
    {
        /*! \var public IntPtr handle;
         *  \brief (Out) Returned unique RIPE SDK Interface Id.
         *  @{
         */
        public System.IntPtr handle;

        /*! 
         * \var public fnCallBack callback;
         * \brief User defined global callback function. RIPE SDK will call this function when a new result is available or an internal event occurs.
         */
        public fnCallBack callback;

        /*! 
         * \var RIPEOperationModeType operationMode;
         * \brief User defined operation mode.
         */
        public RIPEOperationModeType operationMode;

        /*! 
         * \var public int generateFlightData;
         * \brief Option to generate flight data or not (Range: 0~1). If yes, please call \see #RIPEGetExtendedFlightDataAtIndex to retrieve data after calling \see #RIPEGetSpinReadyData .
         */
        public int generateFlightData;

        /*!
         * \var public string dataFolderPath;
         * \brief Data folder path. RIPE SDK component will use this as the root folder name. Folder will be created if not exists. Writable access rights is required.
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string dataFolderPath;

        /*!
        * \var public int debugLevel;
        * \brief debug Level.
        */
        public int debugLevel;
    };


    /*!
    * @details Parameter type used to pass network configuration data to the Box.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public struct RIPENetworkConfigType
    {
        /*! \var public int nodeToConfig;
         *  \brief Node to Config index. Must not be less than zero and must not be greater than the last node index.
         */
        public int nodeToConfig;

        /*! \var public string SSID;
         *  \brief SSID to configure.
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string SSID;

        /*! \var public string password;
         *  \brief Password to configure.
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string password;

        /*! \var public string securityType;
         *  \brief security type to configure. Valid values are "WPA", "WPA2", "OPEN", "NONE", "WEP", "WEP40", "WEP128" and "WPA-Enterprise".
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string securityType;

        /*! \var public int isChannelNumConfigValid;
         *  \brief Indicates if the channelNum is valid or not.(Range: 0 = invalid, 1 = valid )
         */
        public int isChannelNumConfigValid;

        /*! \var public int channelNum;
         *  \brief Channel Number to configure.
         */
        public int channelNum;
    };

    /*!
   * @details Parameter type used to store network scan results.
   * @see ripesdk_common_types.h
   * @see ripesdk_common_types.py
   */
    public struct RIPENetworkScanListParamsType
    {
        /*! \var public string SSIDName;
         *  \brief network SSID name
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string SSIDName;

        /*! \var public float signalLevel;
         *  \brief network signal level
         */
        public float signalLevel;

        /*! \var public string securityType;
         *  \brief Network security type (WPA, WPA2, OPEN, NONE, WEP, WEP40, WEP128 and WPA-Enterprise)
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string securityType;

        /*! \var public byte isSupported;
         *  \brief Indicates whether the network can be connected (0 = Not Supported, 1 = Supported)
         */
        public byte isSupported;
    };

    /*! 
    * @details Parameter type detailing the individual object's information stored in a linked-list.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    [System.Serializable]
    public struct RIPENodeParamsType
    {
        /*! \var public IntPtr nextNode;
         *  \brief Next node entity address
         */
        public System.IntPtr nextNode;

        /*! \var public uint nodeID;
         *  \brief ClientID for detected device.
         */
        public UInt32 nodeID;

        /*! \var public IntPtr data;
         *  \brief can be casted to RIPEBoxInfo.
         */
        public System.IntPtr data;
    };

    /*!
    * @details Parameter type detailing the metrics of RIPE SDK.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public struct RIPESDKPerformanceMetrics
    {
        /*! \var public float speedReadyTime;
         *  \brief Time it took to get speed ready.
         */
        public float speedReadyTime;

        /*! \var public float spinReadyTime;
         *  \brief Time it took to get spin ready.
         */
        public float spinReadyTime;
    };


    /*!
    * @details Parameter type reporting SDK Version information.
    * @see ripesdk_common_types.h
    * @see ripesdk_common_types.py
    */
    public struct RIPEVersion
    {
        /*! \var public float majorVer;
         *  \brief Hardware, SDK version Major Version Information
         */
        public float majorVer;

        /*! \var public float minorVer;
         *  \brief Hardware, SDK version Minor Version Information
         */
        public float minorVer;
    };

    /*!
   * @details Parameter type detailing a three-dimensional point in space.
   * @see ripesdk_common_types.h
   * @see ripesdk_common_types.py
   */
    [System.Serializable]
    public struct RIPEPointInSpaceType
    {
        /*! \var public double x;
        *  \brief x axis of point
        */
        public double x;
        /*! \var public double y;
        *  \brief y axis of point
        */
        public double y;
        /*! \var public double z;
        *  \brief z axis of point
        */
        public double z;
        /*! \var double time;
        *  \brief Indicates the time in which x,y and z axes were recorded based off time.
        */
        public double time;
    };

    /*!
   * @details Parameter type detailing flight parameters.
   * @see ripesdk_common_types.h
   * @see ripesdk_common_types.py
   */
    [System.Serializable]
    public struct RIPEFlightParamsType
    {
        /*! \var public float carry;
         *  \brief Indicates the calculated distance that a golfer hits the ball in the air. Range: 0(>0)
         */
        public float carry;

        /*! \var public float side;
         *  \brief Indicates a left or right position of a calculated width of the ball at a specific distance ahead. Range: Any
         */
        public float side;

        /*! \var public float maxHeight;
         *  \brief Indicates the highest height calculated during the path of the ball. (Unit: Meter)
         */
        public float maxHeight;

        /*! \var public float flightDuration;
         *   \brief Indicates the total time the ball stays in the air. (Unit: Second)
         */
        public float flightDuration;


        /*! \var public int validPointCount;
         *   \brief Indicates the number of valid points in the 'pts' array.
         */
        public int validPointCount;

        /*! \var public RIPEPointInSpaceType[] pts;
        *   \brief Indicates the point that the ball is located at every time based in seconds
        */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2010)]
        public RIPEPointInSpaceType[] pts;
    };

    /*!
   * @details Parameter type detailing Speed result parameters.
   * @see ripesdk_common_types.h
   * @see ripesdk_common_types.py
   */
    [System.Serializable]
    public struct RIPESpeedParamsType
    {
        /*! \var public float totalSpeed;
         *  \brief Indicates the speed of the ball when moving away from the impact array. Range: 0(>0)
         */
        public float totalSpeed;

        /*! \var pulbic float totalSpeedConfidence;
         *  \brief Indicates the confidence of the totalSpeed. Range: 0(>0)
         */
        public float totalSpeedConfidence;

        /*! \var public float launchAngle;
         *  \brief Indicates the flight angle of the ball when moving away from impact array plane. Range: 0(>0)
         */
        public float launchAngle;

        /*! \var pulbic float launchAngleConfidence;
         *  \brief Indicates the confidence of the launchAngle. Range: 0(>0)
         */
        public float launchAngleConfidence;

        /*! \var public float horizontalAngle;
         *  \brief Indicates the flight angle of ball impacted in the impact array plane. This represents a golfer hitting from the right is to the Left hook and from the left is to the Right Hook relative to the center of the impact array.
         */
        public float horizontalAngle;

        /*! \var pulbic float horizontalAngleConfidence;
         *  \brief Indicates the confidence of the horizontalAngle. Range: 0(>0)
         */
        public float horizontalAngleConfidence;

        /*! \var public RIPEBoxBallPositionType startBallPositionStatus;
         *  \brief See #RIPEBoxBallPositionType.
         */
        public RIPEBoxBallPositionType startBallPositionStatus;
    };

    /*!
* @details Parameter type detailing Spin result parameters.
* @see ripesdk_common_types.h
* @see ripesdk_common_types.py
*/
    [System.Serializable]
    public struct RIPESpinParamsType
    {
        /*! \var public float totalSpin;
         *  \brief Indicates the rotational speed of a golf ball when hit. Range 0(>0).
         */
        public float totalSpin;

        /*! \var public float backSpin;
         *  \brief Component of the Total Spin that represents the reverse rotation of the direction the ball moves toward.Range 0(>0).
         */
        public float backSpin;

        /*! \var public float sideSpin;
         *  \brief Component of the Total Spin that represents the rotation direction on the horizontal axis.Range 0(>0)
         */
        public float sideSpin;

        /*! \var public float spinAxis;
         *  \brief Indicates the slight change in the angle of the Spin Axis on how a Golfer hits the ball. This direction can be seen when viewing from behind the golfer. Range: Any
         */
        public float spinAxis;

        /*! \var public float measurementConfidence;
         *  \brief Indicates the confidence of the backSpin and sideSpin. Range: 0(>0)
         */
        public float measurementConfidence;
    };
    /** @}*/
    /** @}*/

    /*!
    * @var fnCallBack
    * @brief Global callback function pointer type for client application. 
    *        The argument shall contain the general data type, which indicates the type of result, the time stamp, the client handle and interface version.
    * @param[in] _handle The requested RIPE SDK Interface Id.
    * @param[in] _latest_event The requested event.
    */
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void fnCallBack(IntPtr _handle, RIPEEventType _latest_event);


    /// begin API declarations
    const string library = "platform_lib";
    /// <summary>
    /// Ansi marshals the string parameters of these imports as single-byte, null-terminated text.
    /// The ByValTStr fields in the structs take their character set from the struct layout, and the
    /// C# default there is also Ansi, so SizeConst counts bytes. SizeConst = 33 holds at most 32
    /// characters plus the terminator, and longer strings are cut to 32.
    /// </summary>
    const System.Runtime.InteropServices.CharSet charset = System.Runtime.InteropServices.CharSet.Ansi;
    /// <summary>
    /// StdCall must match both the native exports and the fnCallBack delegate, which declares the
    /// same convention. On 32-bit x86 a mismatch leaves the stack unbalanced after every call. On
    /// x64 and ARM the runtime ignores the setting, so a mismatch may show up only in 32-bit
    /// builds.
    /// </summary>
    const System.Runtime.InteropServices.CallingConvention callingConvention = System.Runtime.InteropServices.CallingConvention.StdCall;

    /*! @fn 
     * @brief RIPEInit
     * @param[in] ripeHnd      com handle
     * @param[in] initData     ripe setting
     * @return error type      see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEInit")]
    public static extern RIPEErrType RIPEInit([In, Out] ref System.IntPtr ripeHnd, [In] System.IntPtr initData);


    /*! @fn 
     * @brief RIPEDeInit
     * @param[in] ripeHnd      com handle
     * @return error type      see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEDeInit")]
    public static extern RIPEErrType RIPEDeInit([In]System.IntPtr ripeHnd);

    /*! @fn
    * @brief RIPEStart
    * @param[in] ripeHnd      com handle
    * @return error type      see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEStart")]
    public static extern RIPEErrType RIPEStart([In]System.IntPtr ripeHnd);


    /*! @fn
     * @brief RIPEStop
     * @param[in] ripeHnd      com handle
     * @return error type      see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEStop")]
    public static extern RIPEErrType RIPEStop([In]System.IntPtr ripeHnd);


    /*! @fn RIPE_Errtype RIPEPause(handle)
     * @brief RIPEPause
    * @param[in] ripeHnd      com handle
     * @return error type      see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEPause")]
    public static extern RIPEErrType RIPEPause([In]System.IntPtr ripeHnd);


    /*! @fn RIPE_Errtype RIPEResume(handle)
     * @brief RIPEResume
     * @param[in] ripeHnd        com handle
     * @return error type      see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEResume")]
    public static extern RIPEErrType RIPEResume([In]System.IntPtr ripeHnd);



    /*! @fn RIPEDiscover(System.IntPtr handle)
    * @brief RIPEDiscover
    * @param[in] ripeHnd      com handle
    * @return error type      see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEDiscover")]
    public static extern RIPEErrType RIPEDiscover([In]System.IntPtr ripeHnd);


    /*! @fn RIPEGetDiscoveredBoxList(System.IntPtr handle, out System.IntPtr boxHeadNode)
    * @brief Obtain boxlist
    * @param[in] ripeHnd      com handle
    * @param[out] headNode    sdk storage. do not destroy in application level.
    * @return error type      see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetDiscoveredBoxList")]
    public static extern RIPEErrType RIPEGetDiscoveredBoxList(
        [In] System.IntPtr ripeHnd,
        out System.IntPtr boxHeadNode
        );

    /*! @fn RIPEGetNetworkScanList(System.IntPtr handle, out System.IntPtr networkHeadNode)
    * @brief Obtain network scan list
    * @param[in] ripeHnd      com handle
    * @param[out] networkHeadNode    sdk storage. do not destroy in application level.
    * @return error type      see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint = "RIPEGetNetworkScanList")]
    public static extern RIPEErrType RIPEGetNetworkScanList(
        [In] System.IntPtr ripeHnd,
        out System.IntPtr networkHeadNode
        );

    /*! @fn RIPEBoxConnect(System.IntPtr handle, UInt32 boxNodeID)
     * @brief RIPE SDK will start a new thread using this function with a passed box node id (i.e. client id obtained from the discovered device list in RIPEGetDiscoveredBoxList) and connect the Box for the communication.
     * @param[in] ripeHnd        com handle
     * @param[in] boxNodeID      target box node id, which is obtained from discovered devices list
     * @return error type        see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEBoxConnect")]
    public static extern RIPEErrType RIPEBoxConnect([In] System.IntPtr ripeHnd, [In] uint boxNodeID);


    /*! @fn RIPEBoxDisconnect(System.IntPtr handle)
    * @brief RIPEBoxDisconnect
    * @param[in] ripeHnd      com handle
    * @return error type      see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEBoxDisconnect")]
    public static extern RIPEErrType RIPEBoxDisconnect([In] System.IntPtr ripeHnd);

    /*! @fn RIPESendBoxCommand(handle, postCmd)
     * @brief RIPESendBoxCommand
     * @param[in] ripeHnd     com handle
     * @param[in] postCmd       \see #RIPEBoxCmdType, example: RIPE_CMD_RESTART
     * @return error type       see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPESendBoxCommand")]
    public static extern RIPEErrType RIPESendBoxCommand([In] System.IntPtr ripeHnd, [In] RIPEBoxCmdType postCmd);

    
    /*! @fn RIPESetEngineParams(handle, array)
    * @brief RIPESetEngineParams
    * @param[in] handle        com handle
    * @param[in] array         input engine parameter data    
    * @return error type       see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPESetEngineParams")]
    public static extern RIPEErrType RIPESetEngineParams([In] System.IntPtr ripeHnd, [In,MarshalAs(UnmanagedType.LPStruct)] RIPEEngineParamsType engData);


    /*! @fn RIPEBoxSetUserPersistentData(handle, data, accessKey)
     * @brief RIPEBoxSetUserPersistentData
     * @param[in] ripeHnd        com handle
     * @param[in] data           pointer of a byte array value which will be stored in Box memory.
     * @param[in] accessKey      the key to secure read/write process. Having valid key will give write access to the Box.
     * @return error type       see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEBoxSetUserPersistentData")]
    public static extern RIPEErrType RIPEBoxSetUserPersistentData([In]System.IntPtr ripeHnd, [In]byte[] data, [In] uint accessKey);


    /*! @fn RIPEBoxGetUserPersistentData(handle, out data)
     * @brief RIPEBoxGetUserPersistentData
     * @param[in] ripeHnd        com handle
     * @param[in,out] data       pointer of byte value where the requested data will be stored.
     * @return error type        see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEBoxGetUserPersistentData")]
    public static extern RIPEErrType RIPEBoxGetUserPersistentData([In] System.IntPtr ripeHnd, [In,Out] ref byte data);


    /*! @fn RIPEBoxSetNetworkConfig(System.IntPtr handle, System.IntPtr networkConfigData)
    * @brief RIPEBoxSetNetworkConfig
    * @param[in] ripeHnd      com handle
    * @param[in] networkConfigData A structure containing the target network configuration data.
    * @return error type      see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEBoxSetNetworkConfig")]
    public static extern RIPEErrType RIPEBoxSetNetworkConfig([In] System.IntPtr ripeHnd, [In] System.IntPtr networkConfigData);
    /**@}*/


    /*! @fn RIPEGetSDKVersionInfo(handle, version info)
    * @brief RIPEGetSDKVersionInfo
    * @param[in] ripeHnd        com handle
    * @param[out] versionInfo    SDK version struct. \see #RIPEVersion, example: RIPEVersion [0]
    * @return error type         see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetSDKVersionInfo")]
    public static extern RIPEErrType RIPEGetSDKVersionInfo([In] System.IntPtr ripeHnd, [MarshalAs(UnmanagedType.LPStruct)] out RIPEVersion versionInfo);


    /*! @fn RIPEGetBoxStaticData(handle, boxStaticParams)
    * @brief RIPEGetBoxStaticData
    * @param[in] ripeHnd        com handle
    * @param[out] boxStaticParams The structure representing the static data of the Box. \see #RIPEBoxStaticParamsType, example: RIPEBoxStaticParamsType
    * @return error type        see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetBoxStaticData")]
    public static extern RIPEErrType RIPEGetBoxStaticData([In] System.IntPtr ripeHnd, [Out]System.IntPtr boxStaticParams);


    /*! @fn RIPEGetBoxStatusData(handle, boxParams)
     * @brief RIPEGetBoxStatusData
     * @param[in] ripeHnd        com handle
     * @param[out] boxParams      The structure representing the status of the Box. \see #RIPEBoxParamsType, example: RIPEBoxParamsType
     * @return error type        see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetBoxStatusData")]
    public static extern RIPEErrType RIPEGetBoxStatusData([In]System.IntPtr ripeHnd, [Out]System.IntPtr boxParams);


    /*! @fn RIPEGetSpeedReadyData(handle, speedParams)
     * @brief RIPEGetSpeedReadyData
     * @param[in] ripeHnd        com handle
     * @param[out] speedParams    The structure representing impact and launch calculation results.
     * \see ripesdk_common_types.h, #RIPESpeedParamsType
     * \see ripesdk_common_types.py, RIPESpeedParamsType
     * @return error type         see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetSpeedReadyData")]
    public static extern RIPEErrType RIPEGetSpeedReadyData([In]System.IntPtr ripeHnd, [Out]System.IntPtr speedParams);

    /*! @fn RIPEGetSpinReadyData(handle, spinParams)
    * @brief RIPEGetSpinReadyData
    * @param[in] ripeHnd        com handle
    * @param[out] spinParams     The structure representing spin calculation results.
    *\see ripesdk_common_types.h, #RIPESpinParamsType
    *\see ripesdk_common_types.py, RIPESpinParamsType
    * @return error type         see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetSpinReadyData")]
    public static extern RIPEErrType RIPEGetSpinReadyData([In]System.IntPtr ripeHnd, [Out]System.IntPtr spinParams);

    /*! @fn RIPEGetFlightDataSpeedOnly(handle, flight_data)
     * @brief RIPEGetFlightDataSpeedOnly
     * @param[in] ripeHnd       com handle
     * @param[out] flight_data  Get flight data. Can handle maximum of 20 seconds data.
     * \see ripesdk_common_types.h, #RIPEFlightParamsType
     * \see ripesdk_common_types.py, RIPEFlightParamsType
     * @return error type        see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetFlightDataSpeedOnly")]
    public static extern RIPEErrType RIPEGetFlightDataSpeedOnly([In] System.IntPtr ripeHnd, [Out, MarshalAs(UnmanagedType.LPStruct)] out RIPEFlightParamsType flightParams);


    /*! @fn RIPEGetFlightDataSpeedAndSpin(handle, flight_data)
     * @brief RIPEGetFlightDataSpeedAndSpin
     * @param[in] ripeHnd        com handle
     * @param[out] flight_data    Get flight data. Can handle maximum of 20 seconds data.
     * \see ripesdk_common_types.h, #RIPEFlightParamsType
     * \see ripesdk_common_types.py, RIPEFlightParamsType
     * @return error type        see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetFlightDataSpeedAndSpin")]
    public static extern RIPEErrType RIPEGetFlightDataSpeedAndSpin([In] System.IntPtr ripeHnd, [Out] System.IntPtr _flight_data);

    /*! @fn RIPEGetExtendedFlightDataAtIndex(handle, index, carry, side, maxHeight, flightDuration, speedAtIndex, spinAtIndex)
        * @brief RIPEGetExtendedFlightDataAtIndex
        * @param[in] ripeHnd        com handle
        * @param[in] index               flight data index
        * @param[out] carry              carry
        * @param[out] side               side
        * @param[out] maxHeight          maxheight
        * @param[out] flightDuration     flisght duration
        * @param[out] speedAtIndex      Result in RIPESpeedParamsType for the group of points at provided index.
        *\see ripesdk_common_types.h, #RIPESpeedParamsType
        *\see ripesdk_common_types.py, RIPESpeedParamsType
        * @param[out] spinAtIndex       Result in RIPESpinParamsType for the group of points at provided index.
        *\see ripesdk_common_types.h, #RIPESpinParamsType
        *\see ripesdk_common_types.py, RIPESpinParamsType
        * @return error type        see RIPE_Errtype
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetExtendedFlightDataAtIndex")]
    public static extern RIPEErrType RIPEGetExtendedFlightDataAtIndex(
        [In] System.IntPtr ripeHnd,
        [In]Int32 index,
        [In, Out]ref float carry,
        [In, Out]ref float side,
        [In, Out]ref float maxHeight,
        [In, Out]ref float flightDuration,
        [In, Out]ref RIPESpeedParamsType speedAtIndex,
        [In, Out]ref RIPESpinParamsType spinAtIndex
        );

    /*! \ @fn RIPEGetFirmwareUpgradeProgress(handle, out progressPercent)
     * @brief RIPEGetFirmwareUpgradeProgress
     * @param[in] ripeHnd      com handle
     * @param[out] progressPercent     Progress percentage marked as a double value.
     * @return error type      see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetFirmwareUpgradeProgress")]
    public static extern RIPE.RIPEErrType RIPEGetFirmwareUpgradeProgress(
        [In]System.IntPtr ripeHnd,
        [In,Out] ref uint progressPercent);


    /*! @fn void RIPEGetBoxData(data, ref RIPECommBoxDataParamsType pBoxData)
    * @brief RIPEGetBoxData
    * @param[in] node data from node list
    * @param[out] pBoxData box data
    */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint = "RIPEGetBoxData")]
    public static extern void RIPEGetBoxData([In] System.IntPtr pNode, [In, Out, MarshalAs(UnmanagedType.LPStruct)] ref RIPECommBoxDataParamsType pBoxData);

    /*! @fn System.UInt64 RIPEGetBoxNodeID(data)
     * @brief RIPEGetBoxNodeID
     * @param[in] pNode      node data from node list
     * @return node id of the box
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetBoxNodeID")]
    public static extern System.UInt64 RIPEGetBoxNodeID([In]System.IntPtr pNode);

    /*! @fn System.IntPtr RIPEGetNextNode(data)
     * @brief RIPEGetNextNode
     * @param[in] pNode      pNode
     * @return node data
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEGetNextNode")]
    public static extern System.IntPtr RIPEGetNextNode (System.IntPtr pNode);

    /*! @fn System.Int32 RIPEIsNodeNULL(data)
     * @brief RIPEIsNodeNULL
     * @param[in] node list data
     * @return 1 for NULL
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEIsNodeNULL")]
    public static extern System.Int32 RIPEIsNodeNULL([In] System.IntPtr pNode);

    /*! @fn RIPEConvertRSSIToPercent(rssi)
     * @brief RIPEConvertRSSIToPercent
     * @param[in] RSSI value (Received Signal Strength Indicator)
     * @return converted value (in percent)
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEConvertRSSIToPercent")]
    public static extern float RIPEConvertRSSIToPercent([In] Int32 rssi);

    /*! @fn RIPE_Errtype RIPEStartSaving(handle, pathAndFileName)
     * @brief RIPEStartSaving
     * @param[in] ripeHnd                        com handle
     * @param[in,out] pathAndFileName            Pointer to array of char for the desired/actual saved file location
     * @return error type                       see RIPE_Errtype
     */
    [DllImport(library,CallingConvention = callingConvention, CharSet = charset,EntryPoint = "RIPEStartSaving")] public static extern RIPE.RIPEErrType RIPEStartSaving([In] System.IntPtr ripeHnd, [MarshalAs(UnmanagedType.LPStr)][In] string pathAndFileName);

    /*! @fn RIPE_Errtype RIPEStopSaving(handle)
     * @brief RIPEStopSaving
     * @param[in] ripeHnd                        com handle
     * @return error type                       see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint = "RIPEStopSaving")]
    public static extern RIPE.RIPEErrType RIPEStopSaving([In] System.IntPtr ripeHnd);

    /*! @fn RIPEFeedOfflineRifData(handle, fileNameAndPath)
     * @brief RIPEFeedOfflineRifData
     * @param[in] ripeHnd                        com handle
     * @param[in] fileNameAndPath                File name and path
     * @return error type                       see RIPE_Errtype
     */
    [DllImport(library, CallingConvention = callingConvention, CharSet = charset, EntryPoint="RIPEFeedOfflineRifData")] public static extern RIPE.RIPEErrType RIPEFeedOfflineRifData([In] System.IntPtr ripeHnd, [MarshalAs(UnmanagedType.LPStr)][In] string fileNameAndPath);
}

/*!
* @class MonoPInvokeCallbackAttribute
* @brief addtibute for the mono-based callback method
*/
public class MonoPInvokeCallbackAttribute : System.Attribute
{
    /// <summary>
    /// Unity's AOT toolchain looks for an attribute with this name on the static method that is
    /// handed to native code as a callback. Construct it with the delegate type, e.g.
    /// [MonoPInvokeCallback(typeof(RIPE.fnCallBack))]. The delegate instance given to native code
    /// must stay referenced for as long as native code can call it, or the garbage collector may
    /// collect it.
    /// </summary>
    private System.Type type;
    /// <summary>
    /// The attribute only needs to be present and to carry the delegate type. The stored Type is
    /// never read by this class.
    /// </summary>
    public MonoPInvokeCallbackAttribute(System.Type t) { type = t; }
}

/*!
* @class MultiKeyDictionary
* @brief Multi-Keyed dictionary to support multiple device in cross platform environment
*/
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /*!
    * @brief override the indexer to create missing instances rather than to throw
    */
    new public Dictionary<T2, T3> this[T1 key]
    {
        // This indexer hides the base one with new, not override. It applies only when the static
        // type is MultiKeyDictionary. Through a Dictionary<T1, Dictionary<T2, T3>> reference, a
        // missing key still throws KeyNotFoundException.
        get
        {
            // Reading an unseen key adds an empty inner dictionary, so a plain lookup grows Count
            // by one. Because a read can write, concurrent readers need the same locking as
            // writers. A null key throws ArgumentNullException here.
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            // The getter has no matching setter, so writes go through the returned inner
            // dictionary, e.g. dict[handle][id] = value.
            Dictionary<T2, T3> ret;
            // After the Add above, this lookup always finds the key. ret is null only if a null
            // inner dictionary was stored through the base Add.
            TryGetValue(key, out ret);
            return ret;
        }
    }

    /*!
    * @brief override the ContainsKey method to include the sub dictionary null checks.
    * @param[in] key1      handle: a pointer (junk-key) for the stored item referenced in  Device referenced by 'this' instance
    * @param[in] key2      uint: device id referenced by 'this' instance
    * @return bool         true if both object consided by its read-only property
    */
    public bool ContainsKey(T1 key1, T2 key2)
    {
        // This two-key check never adds entries, unlike the indexer, so use it to probe without
        // growing the outer dictionary. The base single-key ContainsKey remains available and
        // checks only the outer key.
        Dictionary<T2, T3> ret;
        // A null key1 throws ArgumentNullException. A missing key1 leaves ret null.
        TryGetValue(key1, out ret);

        // Covers both an absent outer key and a null inner dictionary stored under it.
        if (ret == null) return false;
        // A null key2 throws when T2 is a reference type.
        return ret.ContainsKey(key2);
    }
}
