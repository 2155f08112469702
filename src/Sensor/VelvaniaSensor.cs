/*
 * Drives a sensor box through the native RIPE SDK by P/Invoke. InitSensor creates the SDK handle
 * and registers the static SDKCallback. The SDK then reports events through that callback, which
 * reads the matching data into fields of the static instance and queues a SensorEventType into
 * eventQueue for consumers to poll. Most public methods only send a box command on the handle, and
 * their outcome arrives later as a callback event. The other calls rely on pRipeHandle and
 * instance, which a successful init sets. PushTest fills the same data fields from JSON files
 * instead of the box.
 */
using static RIPE;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using System.IO;
using System.Linq;


namespace Sensor
{
    public class VelvaniaSensor : ISensor
    {
        /// <summary>
        /// Used only as the type argument of MonoPInvokeCallback on SDKCallback, so it must keep
        /// the same signature as that method.
        /// </summary>
        private delegate void SDKCallbackDelegate(IntPtr _handle, RIPEEventType _latest_event);
        /// <summary>
        /// Copied into unmanaged memory in InitSensor, and that block's address is given to the SDK
        /// as the init handle.
        /// </summary>
        public struct _HANDLE_OF_EVENT
        {
            public uint _code;
        }

        /// <summary>
        /// Set only when InitSensor succeeds. SDKCallback is static and reaches all per-sensor
        /// state and the event queue through this field.
        /// </summary>
        public static VelvaniaSensor instance;
        public static VelvaniaSensor._HANDLE_OF_EVENT HandleObjeEvent
        {
            get
            {
                return handleOfEvent;
            }
        }

        /// <summary>
        /// The callback fills this list and GetSensorList reads it, so each access takes a lock on
        /// the list itself.
        /// </summary>
        List<BoxInfo> boxInfos = new List<BoxInfo>();
        List<WifiNetwork> wifiNetworks = new List<WifiNetwork>();
        int countdownInQueue = 0;
        /// <summary>
        /// Set by the firmware events in SDKCallback: true after an available or error event, false
        /// after a success event.
        /// </summary>
        bool isUpdateAvailable = false;
        private const string TAG = "DalvirelWrapper";
        BoxStaticParams boxStaticParams;
        BoxParams boxParams;
        SpeedParams speedParams;
        SpinParams spinParams;
        FlightParams flightParams;
        TestData testData;
        /// <summary>
        /// Index of the next test file PushTest loads; it wraps back to 0 after the last file.
        /// </summary>
        int testIdx;
        /// <summary>
        /// Static, so once any instance has initialised, InitSensor on any instance returns at once
        /// until DeinitSensor clears it.
        /// </summary>
        static bool isInit = false;
        private static readonly string TESTDATA_PATH = Application.streamingAssetsPath + "/testData/Dalvirel/";

        private static VelvaniaSensor._HANDLE_OF_EVENT handleOfEvent;

        private static fnCallBack sdkCallback;

        /// <summary>
        /// Written by RIPEInit through ref and passed to every later SDK call.
        /// </summary>
        private IntPtr pRipeHandle;

        /// <summary>
        /// Handle of the running 30-second laser countdown, kept so EnableLaser can stop it before
        /// starting another.
        /// </summary>
        private Coroutine _pscCountdownCoroutine;

        public override void InitSensor()
        {
            if (isInit) return;

            // A copy of handleOfEvent goes into unmanaged memory so its address can travel in the
            // init struct.
            IntPtr pHandleOfEvent = Marshal.AllocHGlobal(Marshal.SizeOf(handleOfEvent));
            Marshal.StructureToPtr(handleOfEvent, pHandleOfEvent, false);

            RIPEInitType ripeInitParam = new RIPEInitType();
            ripeInitParam.handle = pHandleOfEvent;
            ripeInitParam.operationMode = RIPEOperationModeType.RIPE_MODE_DEFAULT;
            // Kept in a static field: native code calls it for as long as the SDK runs, so the
            // garbage collector must not take it.
            sdkCallback = new fnCallBack(SDKCallback);
            ripeInitParam.callback = sdkCallback;
            ripeInitParam.generateFlightData = 1;

            // The init struct itself is marshalled to an unmanaged block, because RIPEInit takes a
            // pointer to it.
            IntPtr pRipeInitParam = Marshal.AllocHGlobal(Marshal.SizeOf(ripeInitParam));
            Marshal.StructureToPtr(ripeInitParam, pRipeInitParam, false);

            RIPEErrType err = RIPEInit(ref pRipeHandle, pRipeInitParam);

            // The SDK is started only when init reports success.
            if (err == RIPEErrType.RIPE_ERR_SUCCESS) RIPEStart(pRipeHandle);

            DorteviaLog.Info(TAG, "InitSensor called result: " + (err == RIPEErrType.RIPE_ERR_SUCCESS).ToString());

            // Sensor state is set and SDK_INIT_DONE is queued only when the error value converts
            // to 0.
            if ((int)err == 0)
            {
                instance = this;
                isInit = true;
                eventQueue.Enqueue(SensorEventType.SDK_INIT_DONE);
            }


            // Both unmanaged blocks are freed whether init succeeded or not, once RIPEInit has
            // returned.
            Marshal.FreeHGlobal(pHandleOfEvent);
            Marshal.FreeHGlobal(pRipeInitParam);
        }

        public override void DeinitSensor()
        {
            // The queue is cleared even when the SDK was never initialised. Resetting isInit lets
            // InitSensor run again; instance keeps its value.
            eventQueue.Clear();
            if (isInit)
            {
                RIPEDeInit(pRipeHandle);
                isInit = false;
            }
        }

        void OnApplicationQuit()
        {
            DeinitSensor();
        }

        public override void FindSensor()
        {
            // Old results are cleared first, so the list holds only boxes reported by this
            // discovery. New entries arrive later through the discover-update event, which also
            // queues FIND_DONE. FINDING is queued whatever the discover call returns.
            lock (boxInfos) boxInfos.Clear();
            DorteviaLog.Info(TAG, "DiscoverSensor called");
            RIPEErrType err = RIPEDiscover(pRipeHandle);
            DorteviaLog.Info(TAG, "DiscoverSensor called result: " + (err == RIPEErrType.RIPE_ERR_SUCCESS).ToString());
            eventQueue.Enqueue(SensorEventType.FINDING);
        }

        public override bool ConnectToSensor(BoxInfo box)
        {
            DorteviaLog.Info(TAG, "ConnectToSensor called id: " + box.id);
            // True only means the SDK accepted the request; the callback queues CONNECT_DONE when
            // the box reports the connection.
            return RIPEBoxConnect(pRipeHandle, box.id) == RIPEErrType.RIPE_ERR_SUCCESS;
        }

        public override void Disconnect()
        {
            Debug.Log("<color='red'>DISCONNECT</color>");
            RIPEBoxDisconnect(pRipeHandle);
        }

        public override BoxInfo[] GetSensorList()
        {
            // ToArray under the lock gives the caller a snapshot the callback cannot change.
            lock (boxInfos) return boxInfos.ToArray();
        }

        /// <summary>
        /// These getters return whatever the last callback handler or PushTest stored; none of them
        /// queries the box.
        /// </summary>
        public override BoxParams GetBoxParams()
        {
            return boxParams;
        }

        public override BoxStaticParams GetBoxStaticParams()
        {
            return boxStaticParams;
        }

        public override void ToggleLevelAdjustment(bool isActive)
        {
            RIPESendBoxCommand(pRipeHandle, isActive == true ? RIPEBoxCmdType.RIPE_CMD_ASSIST_ALIGNMENT_ON : RIPEBoxCmdType.RIPE_CMD_ASSIST_ALIGNMENT_OFF);
        }

        public override SpeedParams GetSpeedParams()
        {
            return speedParams;
        }

        public override SpinParams GetSpinParams()
        {
            return spinParams;
        }

        public override FlightParams GetFlightParams()
        {
            return flightParams;
        }

        public override FlightParams GetFlightParams(IDataPreprocessor dataPreprocessor)
        {
            return dataPreprocessor.GetFightParams(this);
        }

        public override bool SwitchHandedness(bool isRightHanded)
        {
            // Left is the default; only true selects the right hand.
            RIPEBoxCmdType cmd = RIPEBoxCmdType.RIPE_CMD_PLAYER_HAND_LEFT;

            if (isRightHanded == true)
            {
                cmd = RIPEBoxCmdType.RIPE_CMD_PLAYER_HAND_RIGHT;
            }

            RIPEErrType err = RIPESendBoxCommand(pRipeHandle, cmd);
            DorteviaLog.Info(TAG, "SwitchHandedness called: " + err.ToString());
            return err == RIPEErrType.RIPE_ERR_SUCCESS;
        }

        public override void AppReady()
        {
            Debug.Log("<color='red'>APPREADY</color>");
            RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_ARM);
        }

        public override void ScanNetwork()
        {
            // Asks the box for its scan list. The entries arrive through the scan-list event and
            // are collected by HandlingNetworkScan.
            RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_GET_NETWORK_SCAN_LIST_RESULT);
        }

        /// <summary>
        /// Drains the collected networks, so each scan result is returned once; a second call gives
        /// an empty array until the next scan event.
        /// </summary>
        public override WifiNetwork[] GetNetworkScanned()
        {
            WifiNetwork[] wifiNetworks = this.wifiNetworks.ToArray();
            this.wifiNetworks.Clear();
            return wifiNetworks;
        }

        public override bool EnablePSCMode()
        {
            RIPEErrType err = RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_ENABLE_PSC_JP_MODE);
            if ((int)err == 0)
            {
                isPSCActive = true;
                eventQueue.Enqueue(SensorEventType.PSC_ENABLE);
                // Re-arming the laser now that PSC is active starts its 30-second countdown.
                EnableLaser();
                return true;
            }
            return false;
        }

        public override bool DisablePSCMode()
        {
            RIPEErrType err = RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_DISABLE_PSC_JP_MODE);
            if ((int)err == 0)
            {
                isPSCActive = false;
                eventQueue.Enqueue(SensorEventType.PSC_DISABLE);
                // With isPSCActive now false, EnableLaser stops any running countdown and starts
                // no new one, so the laser stays on with no timer.
                EnableLaser();
                return true;
            }
            return false;
        }

        /// <summary>
        /// isLaserOn and LASER_ON change only when the box accepts the command, but the countdown
        /// is reset in either case. Each call restarts the timer while PSC is active: PSC enabled
        /// at t=0 and this called again at t=20 gives LASER_OFF at t=50, not t=30.
        /// </summary>
        public override void EnableLaser()
        {
            RIPEErrType err = RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_ENABLE_REFERENCE_LASER);
            if ((int)err == 0)
            {
                isLaserOn = true;
                eventQueue.Enqueue(SensorEventType.LASER_ON);
            }

            if (_pscCountdownCoroutine != null)
            {
                StopCoroutine(_pscCountdownCoroutine);
            }
            _pscCountdownCoroutine = null;
            if (isPSCActive == false)
            {
                return;
            }
            _pscCountdownCoroutine = StartCoroutine(PSCCountdown());
        }

        /// <summary>
        /// Only clears the local flag and queues LASER_OFF; no command is sent to the box.
        /// </summary>
        private IEnumerator PSCCountdown()
        {
            yield return new WaitForSeconds(30);
            isLaserOn = false;
            eventQueue.Enqueue(SensorEventType.LASER_OFF);
        }

        public override bool CheckForUpdate()
        {
            return this.isUpdateAvailable;
        }

        public override void UpdateFirmware()
        {
            RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_UPGRADE_FIRMWARE);
        }

        /// <summary>
        /// Walks the SDK's linked list of discovered boxes. Each node's data is read as an ANSI
        /// name, its nodeID becomes the box id, and nextNode leads on until a zero pointer ends the
        /// list.
        /// </summary>
        void HandlingCommUpdate()
        {
            IntPtr pnParam = new IntPtr();
            RIPEErrType err = RIPEGetDiscoveredBoxList(pRipeHandle, out pnParam);
            if (err != RIPEErrType.RIPE_ERR_SUCCESS)
            {
                DorteviaLog.Error(TAG, string.Format("Discover Failed : {0}", err));
                if (pnParam != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pnParam);
                }
                // A failed call's list is not walked.
                pnParam = IntPtr.Zero;
            }
            while (pnParam != IntPtr.Zero)
            {
                RIPENodeParamsType type = (RIPENodeParamsType)Marshal.PtrToStructure(pnParam, typeof(RIPENodeParamsType));
                BoxInfo boxInfo = new BoxInfo()
                {
                    name = Marshal.PtrToStringAnsi(type.data),
                    id = type.nodeID,
                };
                lock (boxInfos) boxInfos.Add(boxInfo);
                pnParam = type.nextNode;
            }
        }


        void HandlingBoxStaticUpdate()
        {
            // The SDK writes into this buffer. PtrToStructure copies the struct out, so the buffer
            // can be freed right after. A failed read leaves the last parameters as they were.
            IntPtr pnParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RIPEBoxStaticParamsType)));
            var err = RIPEGetBoxStaticData(pRipeHandle, pnParam);
            Debug.Log($"<color='red'>{err}</color>");
            if (err == RIPEErrType.RIPE_ERR_SUCCESS) boxStaticParams = new BoxStaticParams((RIPEBoxStaticParamsType)Marshal.PtrToStructure(pnParam, typeof(RIPEBoxStaticParamsType)));

            // Logs the channel count even after a failed read, in which case it shows the previous
            // value.
            Debug.Log("DORTEVIA Get: " + boxStaticParams.boxChannelNum);
            Marshal.FreeHGlobal(pnParam);
        }

        void HandlingBoxStatusUpdate()
        {
            IntPtr pnParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RIPEBoxParamsType)));
            // The return code is not checked here; the buffer is copied into boxParams whatever
            // the call returned.
            RIPEGetBoxStatusData(pRipeHandle, pnParam);
            boxParams = new BoxParams((RIPEBoxParamsType)Marshal.PtrToStructure(pnParam, typeof(RIPEBoxParamsType)));
            Marshal.FreeHGlobal(pnParam);
        }

        public override bool IsSupportRouterMode()
        {
            return true;
        }

        public override void SetRouterNetworkMode(NetworkConfigType networkConfigType)
        {
            RIPENetworkConfigType ripeNetworkConfigType = networkConfigType.RIPENetworkConfigType();
            // The config struct is marshalled to an unmanaged block, passed by pointer, and freed
            // after both calls. The config call comes first, then the SET_NWCONFIG command; errors
            // from either are only logged.
            IntPtr PSSID = Marshal.AllocHGlobal(Marshal.SizeOf(ripeNetworkConfigType));
            Marshal.StructureToPtr(ripeNetworkConfigType, PSSID, false);
            var err = RIPEBoxSetNetworkConfig(pRipeHandle, PSSID);
            Debug.Log("DORTEVIA: " + err);
            err = RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_SET_NWCONFIG);
            Debug.Log("DORTEVIA: " + err);
            Marshal.FreeHGlobal(PSSID);
        }

        public override void SetDirectMode()
        {
            RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_BOOT_FORCE_DIRECTCONNECT);
        }

        public override void SetNetworkMode()
        {
            RIPESendBoxCommand(pRipeHandle, RIPEBoxCmdType.RIPE_CMD_BOOT_FORCE_NETWORKCONNECT);
        }

        public override void PushTest()
        {
            // A trigger event is queued before any data, in the same order the box's own callback
            // events come in.
            instance.eventQueue.Enqueue(SensorEventType.TRIGGER_DONE);
            // Keeps files whose extension contains ".dat", ignoring case and names starting with a
            // dot, in the order Directory.GetFiles returns them.
            string[] files = Directory.GetFiles(TESTDATA_PATH).Where((path) =>
            {
                string fileName = Path.GetFileName(path);
                if (fileName.StartsWith("."))
                {
                    return false;
                }
                return Path.GetExtension(path).ToLower().Contains(".dat");
            }).ToArray();
            if (files.Length > 0)
            {
                string json = File.ReadAllText(files[testIdx]);
                testData = JsonUtility.FromJson<TestData>(json);

                speedParams = testData.speed.GetParams();
                spinParams = testData.spin.GetParams();
                flightParams = testData.flight.GetParams();

                instance.eventQueue.Enqueue(SensorEventType.DATA_DONE);
                // Cycles through the files: with 3 files, successive calls load files 0, 1, 2,
                // then 0 again.
                testIdx++;
                if (testIdx == files.Length)
                {
                    testIdx = 0;
                }
            }

        }

        void HandlingSpeedUpdate()
        {
            
            IntPtr pnParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RIPESpeedParamsType)));
            RIPESpeedParamsType type = new RIPESpeedParamsType();
            // A failed read leaves the zero-initialised struct, so speedParams is built from
            // default values. No event is queued here; DATA_DONE follows the spin event.
            if (RIPEGetSpeedReadyData(pRipeHandle, pnParam) == 0)
            {
                type = (RIPESpeedParamsType)Marshal.PtrToStructure(pnParam, typeof(RIPESpeedParamsType));
            }

            if (pnParam != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pnParam);
            }
            speedParams = new SpeedParams(type);
        }

        /// <summary>
        /// Spin and flight are read together on spin-ready. The callback queues DATA_DONE only
        /// after this returns, so consumers see all three sets filled; a failed read leaves its
        /// set empty, as a failed speed read does.
        /// </summary>
        void HandlingSpinUpdate()
        {
            IntPtr pnParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RIPESpinParamsType)));
            RIPESpinParamsType type = new RIPESpinParamsType();
            if (RIPEGetSpinReadyData(pRipeHandle, pnParam) == RIPEErrType.RIPE_ERR_SUCCESS)
            {
                type = (RIPESpinParamsType)Marshal.PtrToStructure(pnParam, typeof(RIPESpinParamsType));
            }
            spinParams = new SpinParams(type);
            Marshal.FreeHGlobal(pnParam);

            pnParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RIPEFlightParamsType)));
            RIPEFlightParamsType type2 = new RIPEFlightParamsType();
            if (RIPEGetFlightDataSpeedAndSpin(pRipeHandle, pnParam) == RIPEErrType.RIPE_ERR_SUCCESS)
            {
                type2 = (RIPEFlightParamsType)Marshal.PtrToStructure(pnParam, typeof(RIPEFlightParamsType));
            }
            flightParams = new FlightParams(type2);
            Marshal.FreeHGlobal(pnParam);
        }

        void HandlingNetworkScan()
        {
            // The box's scan list comes back as the same node list used for discovery, but each
            // node's data points to a scan-list struct instead of a name. Entries are appended
            // without clearing, so they build up until GetNetworkScanned drains them.
            IntPtr pnParam = new IntPtr();
            RIPEErrType err = RIPEGetNetworkScanList(pRipeHandle, out pnParam);
            if (err != RIPEErrType.RIPE_ERR_SUCCESS)
            {
                DorteviaLog.Error(TAG, string.Format("Discover Failed : {0}", err));
                if (pnParam != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pnParam);
                }
                // A failed call's list is not walked.
                pnParam = IntPtr.Zero;
            }
            while (pnParam != IntPtr.Zero)
            {
                RIPENodeParamsType type = (RIPENodeParamsType)Marshal.PtrToStructure(pnParam, typeof(RIPENodeParamsType));
                RIPENetworkScanListParamsType param = (RIPENetworkScanListParamsType)Marshal.PtrToStructure(type.data, typeof(RIPENetworkScanListParamsType));
                WifiNetwork network = new WifiNetwork(param);
                wifiNetworks.Add(network);

                pnParam = type.nextNode;
            }
        }

        /// <summary>
        /// Static so the native SDK can call it; the MonoPInvokeCallback attribute marks it for
        /// ahead-of-time platforms. Events not listed in the switch are ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(SDKCallbackDelegate))]
        private static void SDKCallback(IntPtr _handle, RIPEEventType _latest_event)
        {
            Debug.Log($"<color='red'>SDKCallback</color>: <color='green'>{_latest_event}</color>");
            switch (_latest_event)
			{
                case RIPEEventType.RIPE_EVT_BOX_CONNECTED:
                    instance.eventQueue.Enqueue(SensorEventType.CONNECT_DONE);
                    break;
                case RIPEEventType.RIPE_EVT_BOX_DISCONNECTED:
                    instance.eventQueue.Enqueue(SensorEventType.DISCONNECT_DONE);
                    break;
                case RIPEEventType.RIPE_EVT_DATA_TRIGGERDETECTED:
                    instance.eventQueue.Enqueue(SensorEventType.TRIGGER_DONE);
                    break;
                case RIPEEventType.RIPE_EVT_DATA_SPEEDREADY:
                    // No event is queued for speed alone; consumers wait for DATA_DONE after spin.
                    instance.HandlingSpeedUpdate();
                    break;
                case RIPEEventType.RIPE_EVT_DATA_SPINREADY:
                    instance.HandlingSpinUpdate();
                    instance.eventQueue.Enqueue(SensorEventType.DATA_DONE);
                    break;
                case RIPEEventType.RIPE_EVT_COMM_DISCOVER_UPDATE:
                    instance.HandlingCommUpdate();
                    instance.eventQueue.Enqueue(SensorEventType.FIND_DONE);
                    break;
                case RIPEEventType.RIPE_EVT_BOX_STATIC_UPDATE:
                    instance.HandlingBoxStaticUpdate();
                    instance.eventQueue.Enqueue(SensorEventType.BOXDATA_DONE);
                    break;
                case RIPEEventType.RIPE_EVT_BOX_STATUS_UPDATE:
                    instance.HandlingBoxStatusUpdate();
                    instance.eventQueue.Enqueue(SensorEventType.BOXDATA_UPDATE_DONE);
                    break;
                case RIPEEventType.RIPE_EVT_NETWORK_SCAN_LIST_UPDATE:
                    instance.HandlingNetworkScan();
                    instance.eventQueue.Enqueue(SensorEventType.NETWORK_SCAN_DONE);
                    break;
                case RIPEEventType.RIPE_EVT_FW_UPGRADE_AVAILABLE:
                    instance.isUpdateAvailable = true;
                    break;
                case RIPEEventType.RIPE_EVT_FW_UPGRADE_SUCCESS:
                    instance.isUpdateAvailable = false;
                    break;
                // An upgrade error marks the update as still available, so GetUpgradeResult
                // reports failure.
                case RIPEEventType.RIPE_EVT_FW_UPGRADE_ERROR:
                    instance.isUpdateAvailable = true;
                    break;
            }
        } // SDKCallback

        /// <summary>
        /// Returns the SDK's progress value, or -1 when the progress call fails.
        /// </summary>
        public override int GetProgressPercent()
        {
            uint pu32Progress = 0;
            if ((int)RIPEGetFirmwareUpgradeProgress(pRipeHandle, ref pu32Progress) == 0)
            {
                return (int)pu32Progress;
            }
            return -1;
        }

        public override void GetUpgradeResult()
        {
            // Only the SDK's success event clears isUpdateAvailable; an error leaves it set.
            eventQueue.Enqueue(isUpdateAvailable ? SensorEventType.UPGRAGE_FAILED : SensorEventType.UPGRADE_SUCCESS);
        }
    }
}
