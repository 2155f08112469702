/*
 * Drives the GBT native SDK from a background thread and reports outcomes through a single
 * callback. Callers queue SDK_COMMAND values with PushCommand. CommandThread wakes every 200 ms,
 * passes at most one queued SDK_RESULT to the callback, then runs at most one command; until init
 * succeeds it acts only on INIT. The SDK reports events to the static SDKCallback, which reaches
 * the live object through instance, reads discovery, box, speed, spin and flight data into fields,
 * and pushes results that the loop delivers later. Every access to either queue takes a lock,
 * because the loop, callers and the SDK callback touch them from different threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

namespace Sensor
{
    public class GSenseSensorThread : MonoBehaviour
    {
        private const string TAG = "GSenseSensorThread";
        /// <summary>
        /// Serves only as the type named by the MonoPInvokeCallback attribute on SDKCallback.
        /// </summary>
        private delegate void SDKCallbackDelegate(IntPtr _handle, RIPE.RIPEEventType _latest_event);
        /// <summary>
        /// Requests queued by PushCommand and taken one per loop pass. Any value other than INIT is
        /// acted on only after a successful init.
        /// </summary>
        public enum SDK_COMMAND 
        { 
            NONE, 
            INIT, 
            DEINIT, 
            FIND, 
            CONNECT, 
            DISCONNECT, 
            APPREADY
        }

        /// <summary>
        /// Outcomes passed to the callback with an argument. INIT carries true or false, DEINIT,
        /// TRIGGERED and DISCONNECT carry true, CONNECT carries the BoxStaticParams or null,
        /// SHOT_RESULT carries true or null, and FIND carries null.
        /// </summary>
        public enum SDK_RESULT
        {
            NONE,
            INIT,
            DEINIT,
            FIND,
            CONNECT,
            DISCONNECT,
            TRIGGERED,
            SHOT_RESULT
        }

        /// <summary>
        /// Only its size matters: InitSensor allocates that many unmanaged bytes as the handle it
        /// gives to GBTInit.
        /// </summary>
        public struct _HANDLE_OF_EVENT
        {
            public int dummy;
        }


        /// <summary>
        /// Commands go from callers to the loop, and results go from the SDK callback and the loop
        /// to the callback. Each queue is guarded by locking on the queue itself.
        /// </summary>
        Queue<KeyValuePair<SDK_COMMAND, object>> commandQueue = new Queue<KeyValuePair<SDK_COMMAND, object>>();
        Queue<KeyValuePair<SDK_RESULT, object>> resultQueue = new Queue<KeyValuePair<SDK_RESULT, object>>();

        public delegate void fnCallBack(SDK_RESULT sdkResult, object arg);

        /// <summary>
        /// Sentinel pairs: a NONE key means nothing was dequeued in the current pass.
        /// </summary>
        KeyValuePair<SDK_COMMAND, object> noneKey        = new KeyValuePair<SDK_COMMAND, object>(SDK_COMMAND.NONE,   null);
        KeyValuePair<SDK_RESULT, object> noneResult     = new KeyValuePair<SDK_RESULT, object>(SDK_RESULT.NONE,     null);

        /// <summary>
        /// Called on the command thread, not on Unity's main thread.
        /// </summary>
        fnCallBack callback;
        Thread commandThread;
        List<BoxInfo> boxInfos = new List<BoxInfo>();

        BoxStaticParams boxStaticParams;
        BoxParams boxParams;
        SpeedParams speedParams;
        SpinParams spinParams;
        FlightParams flightParams;

        /// <summary>
        /// Set by StartThread. Every SDK event is routed through it, so only the most recently
        /// started object receives events.
        /// </summary>
        public static GSenseSensorThread instance = null;
        static _HANDLE_OF_EVENT handleOfEvent = default(_HANDLE_OF_EVENT);
        static GBT.fnCallBack sdkCallback;

        /// <summary>
        /// Filled in by GBTInit and passed to every later GBT call.
        /// </summary>
        IntPtr pGBTHandle;
        public void StartThread(fnCallBack cb)
        {
            // The flag is set before Start so the new thread's loop condition already holds. INIT
            // is queued here, so callers do not push it themselves.
            isRunning = true;
            instance = this;
            commandThread = new Thread(new ThreadStart(CommandThread));
            commandThread.Start();

            callback = cb;
            PushCommand(SDK_COMMAND.INIT, null);
        }

        /// <summary>
        /// The thread exits after its current pass, once the sleep and any running command have
        /// finished. Nothing here joins the thread or shuts down the SDK.
        /// </summary>
        public void StopThread()
        {
            isRunning = false;
            commandThread = null;
        }

        private void CommandThread()
        {
            KeyValuePair<SDK_COMMAND, object> command = noneKey;
            KeyValuePair<SDK_RESULT, object> result = noneResult;

            // Each pass takes at most one result and one command. With the 200 ms sleep, a backlog
            // of five results takes about one second to deliver.
            while (isRunning)
            {
                try
                {
                    command = noneKey;
                    result = noneResult;

                    Thread.Sleep(200);

                    lock (resultQueue)
                    {
                        if (resultQueue.Count > 0)
                        {
                            result = resultQueue.Dequeue();
                        }
                    }

                    if (result.Key != SDK_RESULT.NONE)
                    {
                        // Called outside the lock, so a slow callback does not block SDKCallback
                        // from pushing new results.
                        callback?.Invoke(result.Key, result.Value);
                    }

                    lock (commandQueue)
                    {
                        if (commandQueue.Count > 0)
                        {
                            command = commandQueue.Dequeue();
                        }
                    }

                    // INIT is handled before the isInit check, because only this command can set
                    // isInit.
                    switch (command.Key)
                    {
                        case SDK_COMMAND.INIT:
                            InitSensor();
                            break;
                    }

                    // Until init succeeds, any other command taken off the queue is dropped, not
                    // kept for later.
                    if (!isInit) continue;

                    switch (command.Key)
                    {
                        case SDK_COMMAND.DEINIT:
                            this.DeinitSensor();
                            break;
                        case SDK_COMMAND.FIND:
                            this.FindSensor();
                            break;
                        case SDK_COMMAND.CONNECT:
                            // A refused connect is answered at once with no parameters; a
                            // successful one is answered when the box's static data arrives.
                            if (!this.ConnectToSensor((BoxInfo)command.Value)) PushResult(SDK_RESULT.CONNECT, null);
                            break;
                        case SDK_COMMAND.APPREADY:
                            this.AppReady();
                            break;
                    }
                }
                catch (Exception e)
                {
                    // A failing command or result is reported and the loop goes on with the next.
                    DorteviaLog.Error(TAG, e.ToString());
                }
            }
        }

      public void PushCommand(SDK_COMMAND command, object arg)
        {
            lock (commandQueue)
            {
                commandQueue.Enqueue(new KeyValuePair<SDK_COMMAND, object>(command, arg));
            }
        }

        void PushResult(SDK_RESULT command, object arg)
        {
            lock (resultQueue)
            {
                resultQueue.Enqueue(new KeyValuePair<SDK_RESULT, object>(command, arg));
            }
        }

        /// <summary>
        /// Static, so the values are shared by every instance of this class. DeinitSensor clears
        /// both, which ends the loop.
        /// </summary>
        static bool isRunning = false;
        static bool isInit = false;
        /// <summary>
        /// Only a successful GBTInit sets isInit; the INIT result says whether it succeeded, so a
        /// caller can push INIT again after a failure.
        /// </summary>
        public void InitSensor()
        {
            // Does nothing once the loop has been stopped.
            if (!isRunning)
            {
                return;
            }

            // Unmanaged block the size of _HANDLE_OF_EVENT, given to the SDK as its handle and
            // freed at the end of this method.
            IntPtr this_handle = System.Runtime.InteropServices.Marshal.AllocHGlobal(Marshal.SizeOf(handleOfEvent));
            GBT.GBTInitType gbtInitType = new GBT.GBTInitType();
            gbtInitType.handle = this_handle;
            // Kept in a static field: native code calls it for as long as the SDK runs, so the
            // garbage collector must not take it.
            sdkCallback = new GBT.fnCallBack(SDKCallback);
            gbtInitType.callBack = sdkCallback;
            gbtInitType.generateFlightData = 1;

            GBT.GBTErrType res = GBT.GBTInit(ref pGBTHandle, gbtInitType);
            DorteviaLog.Info(TAG, "InitSensor called result: " + res.ToString());
            // GBTStart is called whatever GBTInit returned; only GBTInit's result decides isInit
            // and the INIT result.
            GBT.GBTErrType err = GBT.GBTStart(pGBTHandle);
            DorteviaLog.Info(TAG, "GBTStart called result: " + err.ToString());
            if (res == GBT.GBTErrType.GBT_ERR_SUCCESS)
            {
                isInit = true;
                PushResult(SDK_RESULT.INIT, true);
            }
            else
            {
                PushResult(SDK_RESULT.INIT, false);
            }

            Marshal.FreeHGlobal(this_handle);
        }

        public void DeinitSensor()
        {        
            // Clearing isRunning also ends CommandThread after the current pass. It makes a later
            // InitSensor return at once until StartThread runs again.
            if (isRunning)
            {
                GBT.GBTDeInit(ref pGBTHandle);
                isRunning = false;
                isInit = false;
                PushResult(SDK_RESULT.DEINIT, true);
            }
        }

        public void FindSensor()
        {
            // The list is emptied before discovery starts. Entries arrive later through the SDK's
            // discover event in HandlingCommUpdate.
            lock (boxInfos) boxInfos.Clear();

            DorteviaLog.Info(TAG, "DiscoverSensor called");

            GBT.GBTErrType res = GBT.GBTBoxDiscover(pGBTHandle);
            DorteviaLog.Info(TAG, "DiscoverSensor called result: " + (res == GBT.GBTErrType.GBT_ERR_SUCCESS).ToString());
        }

        public bool ConnectToSensor(BoxInfo box)
        {
            DorteviaLog.Info(TAG, "ConnectToSensor called id: " + box.id.ToString());
            // Connects by the box's name; the id is used only in the log line.
            GBT.GBTErrType res = GBT.GBTBoxConnect(pGBTHandle, box.name);
            return (res == GBT.GBTErrType.GBT_ERR_SUCCESS);
        }

        public void Disconnect()
        {
            Debug.Log("<color='red'>DISCONNECT</color>");
            GBT.GBTErrType res = GBT.GBTBoxDisconnect(pGBTHandle);
        }

        public BoxInfo[] GetSensorList()
        {
            // Returns a copy taken under the lock, so callers can enumerate it while the SDK
            // callback appends.
            lock (boxInfos) return boxInfos.ToArray();
        }

        public BoxParams GetBoxParams()
        {
            return boxParams;
        }

        public BoxStaticParams GetBoxStaticParams()
        {
            return boxStaticParams;
        }

        public SpeedParams GetSpeedParams()
        {
            return speedParams;
        }

        public SpinParams GetSpinParams()
        {
            return spinParams;
        }

        public FlightParams GetFlightParams()
        {
            return flightParams;
        }

        /// <summary>
        /// Clears the last shot before activating the box, so the getters return empty values until
        /// the next accepted shot.
        /// </summary>
        public void AppReady()
        {
            speedParams = new SpeedParams();
            spinParams = new SpinParams();
            flightParams = new FlightParams();
            Debug.Log("<color='red'>APPREADY</color>");
            GBT.GBTBoxActivate(pGBTHandle);
        }

        /// <summary>
        /// Runs on the SDK's callback thread. The SDK returns a linked list of nodes that is walked
        /// through nextNode until a zero pointer. Each node becomes a BoxInfo, named by its data
        /// string and numbered by its nodeID.
        /// </summary>
        void HandlingCommUpdate()
        {
            IntPtr nodePtr = IntPtr.Zero;
            GBT.GBTErrType err = GBT.GBTGetDiscoveredBoxList(pGBTHandle, out nodePtr);
            if (err != GBT.GBTErrType.GBT_ERR_SUCCESS) 
            {
                DorteviaLog.Error(TAG, string.Format("Discover Failed : {0}", err));
                // On failure any returned list is freed and the walk is skipped. FIND is still
                // reported, and the list stays as FindSensor left it.
                if (nodePtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(nodePtr);
                    nodePtr = IntPtr.Zero;
                }
            }

            while (nodePtr != IntPtr.Zero)
            {
                GBT.GBTNodeParams nodeParam = (GBT.GBTNodeParams)Marshal.PtrToStructure(nodePtr, typeof(GBT.GBTNodeParams));

                BoxInfo box = new BoxInfo()
                {
                    name = nodeParam.data,
                    id = (uint)nodeParam.nodeID
                };

                Debug.Log(nodeParam.data + "  " + nodeParam.nodeID);

                lock (boxInfos) boxInfos.Add(box);

                nodePtr = nodeParam.nextNode;
            };

            // FIND carries no data; the callback reads the boxes with GetSensorList.
            instance.PushResult(SDK_RESULT.FIND, null);
        }

        void HandlingBoxStaticUpdate()
        {
            IntPtr pBoxStaticParams = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GBT.GBTBoxStaticParamsType)));
            GBT.GBTErrType err = GBT.GBTGetBoxStaticData(pGBTHandle, pBoxStaticParams);

            Debug.Log(string.Format("<color='red'>{0}</color>", err));
            // A failed read leaves the last parameters as they were.
            if (err == GBT.GBTErrType.GBT_ERR_SUCCESS) boxStaticParams = new BoxStaticParams((GBT.GBTBoxStaticParamsType)Marshal.PtrToStructure(pBoxStaticParams, typeof(GBT.GBTBoxStaticParamsType)));
            Debug.Log("DORTEVIA Get: " + boxStaticParams.boxChannelNum);
            Marshal.FreeHGlobal(pBoxStaticParams);

            // Whether or not the read succeeded, the CONNECT result reports direct mode.
            boxStaticParams.boxConnectionType = BoxConnectionType.CONNECTION_DIRECT_MODE;

            instance.PushResult(SDK_RESULT.CONNECT, boxStaticParams);
        }

        void HandlingBoxStatusUpdate()
        {
            IntPtr pBoxParams = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GBT.GBTBoxParamsType)));
            // No result is pushed for status; callers read the latest value with GetBoxParams.
            GBT.GBTErrType err = GBT.GBTGetBoxStatusData(pGBTHandle, pBoxParams);

            boxParams = new BoxParams((GBT.GBTBoxParamsType)Marshal.PtrToStructure(pBoxParams, typeof(GBT.GBTBoxParamsType)));
            Marshal.FreeHGlobal(pBoxParams);
        }

        public bool IsSupportRouterMode()
        {
            return true;
        }

        /// <summary>
        /// Minimum totalSpeed for a shot to be accepted, compared in the units the SDK reports.
        /// </summary>
        private const float SPEED_THRESHOLD = 22.369364f;
        /// <summary>
        /// Set when the speed or spin check rejects the shot, so its flight data is not reported
        /// as an accepted shot; each shot's speed clears it.
        /// </summary>
        bool shotRejected = false;
        void HandlingSpeedUpdate()
        {
            shotRejected = false;
            IntPtr pSpeed = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GBT.GBTSpeedParamsType)));

            GBT.GBTSpeedParamsType speedData = new GBT.GBTSpeedParamsType();
            GBT.GBTErrType err = GBT.GBTGetSpeedReadyData(pGBTHandle, pSpeed);
            if (err == GBT.GBTErrType.GBT_ERR_SUCCESS)
            { 
                speedData = (GBT.GBTSpeedParamsType)Marshal.PtrToStructure(pSpeed, typeof(GBT.GBTSpeedParamsType));
            }

            if (pSpeed != IntPtr.Zero) Marshal.FreeHGlobal(pSpeed);

            // For example, a shot with confidence 1, speed 30 and launch angle 1.5 is rejected on
            // the angle. A failed read leaves every field at zero, and that is always rejected.
            if(speedData.totalSpeedConfidence < 1f || speedData.totalSpeed < SPEED_THRESHOLD || speedData.launchAngle < 2f)
            {
                shotRejected = true;
                // A null SHOT_RESULT tells the callback the shot was rejected, and speedParams
                // keeps the last accepted speed.
                PushResult(SDK_RESULT.SHOT_RESULT, null);
                return;
            }

            speedParams = new SpeedParams(speedData);
        }

        /// <summary>
        /// Spin can reject a shot whose speed passed the check; in that case speedParams already
        /// holds the new speed.
        /// </summary>
        void HandlingSpinUpdate()
        {
            IntPtr pSpin = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GBT.GBTSpinParamsType)));

            GBT.GBTSpinParamsType spinData = new GBT.GBTSpinParamsType();
            GBT.GBTErrType err = GBT.GBTGetSpinReadyData(pGBTHandle, pSpin);
            // A failed read leaves spinData at its defaults, which fail the confidence test.
            if (err == GBT.GBTErrType.GBT_ERR_SUCCESS)
            {
                spinData = (GBT.GBTSpinParamsType)Marshal.PtrToStructure(pSpin, typeof(GBT.GBTSpinParamsType));
            }

            Marshal.FreeHGlobal(pSpin);

            if(spinData.measurementConfidence < 1f)
            {
                shotRejected = true;
                PushResult(SDK_RESULT.SHOT_RESULT, null);
                return;
            }

            spinParams = new SpinParams(spinData);
        }

        void HandlingFLMUpdate()
        {
            // A rejected shot already has its null result.
            if (shotRejected) return;

            IntPtr pFlightModalParams = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GBT.GBTFlightModalParamsType)));

            GBT.GBTFlightModalParamsType flightData = new GBT.GBTFlightModalParamsType();
            GBT.GBTErrType err = GBT.GBTGetFlightDataReady(pGBTHandle, pFlightModalParams);
            if (err == GBT.GBTErrType.GBT_ERR_SUCCESS)
            {
                flightData = (GBT.GBTFlightModalParamsType)Marshal.PtrToStructure(pFlightModalParams, typeof(GBT.GBTFlightModalParamsType));
            }

            Marshal.FreeHGlobal(pFlightModalParams);

            flightParams = new FlightParams(flightData);
            // A failed read leaves the flight empty and reports the shot rejected.
            PushResult(SDK_RESULT.SHOT_RESULT, err == GBT.GBTErrType.GBT_ERR_SUCCESS ? (object)true : null);
        }

        /// <summary>
        /// The attribute lets ahead-of-time platforms such as IL2CPP hand this static method to
        /// native code. The SDK calls it on its own thread, so every handler below runs off Unity's
        /// main thread.
        /// </summary>
        [MonoPInvokeCallback(typeof(SDKCallbackDelegate))]
        static void SDKCallback(IntPtr _handle, GBT.GBTEventType _latest_event)
        {
            Debug.Log(string.Format("<color='red'>SDKCallback</color>: <color='green'>{0}</color>", _latest_event));

            switch (_latest_event)
            {
                case GBT.GBTEventType.GBT_EVT_SDK_BOX_DISCONNECTED:
                    instance.PushResult(SDK_RESULT.DISCONNECT, true);
                    break;
                // Only logged; no result is pushed.
                case GBT.GBTEventType.GBT_EVT_SDK_BALL_AVAILABLE:
                    DorteviaLog.Info(TAG, "BALL IS READY!!!!");
                    break;
                case GBT.GBTEventType.GBT_EVT_SDK_TRIGGERDETECTED:
                    instance.PushResult(SDK_RESULT.TRIGGERED, true);
                    break;
                case GBT.GBTEventType.GBT_EVT_SDK_DATA_SPEEDREADY:
                    instance.HandlingSpeedUpdate();
                    break;
                case GBT.GBTEventType.GBT_EVT_SDK_DATA_SPINREADY:
                    instance.HandlingSpinUpdate();
                    break;
                case GBT.GBTEventType.GBT_EVT_SDK_DATA_FLMREADY:
                    instance.HandlingFLMUpdate();
                    break;

                case GBT.GBTEventType.GBT_EVT_SDK_COMM_DISCOVER_UPDATE:
                    instance.HandlingCommUpdate();
                    break;
                case GBT.GBTEventType.GBT_EVT_SDK_BOX_STATIC_UPDATE:
                    instance.HandlingBoxStaticUpdate();
                    break;
                case GBT.GBTEventType.GBT_EVT_SDK_BOX_STATUS_UPDATE:
                    instance.HandlingBoxStatusUpdate();
                    break;
            }
        }

        /// <summary>
        /// Returns the SDK's percentage, or -1 when the query fails, so callers must treat negative
        /// values as errors.
        /// </summary>
        public int GetProgressPercent()
        {
            int percent = 0;
            GBT.GBTErrType err = GBT.GBTGetFWUpgradeProgress(pGBTHandle, ref percent);
            if(err == GBT.GBTErrType.GBT_ERR_SUCCESS)
            {
                return (int)percent;
            }

            return -1;
        }

        /// <summary>
        /// Loads the next test file into the shot fields without pushing any result, and wraps back
        /// to the first file after the last.
        /// </summary>
        public void PushTest()
        {
            string[] JSONPath = Directory.GetFiles(TESTDATA_PATH).Where(path => !Path.GetFileName(path).StartsWith(".") && Path.GetExtension(path).ToLower().Contains(".dat")).ToArray();

            if (JSONPath.Length == 0) return;

            string content = File.ReadAllText(JSONPath[testIdx]);
            testData = JsonUtility.FromJson<TestData>(content);
            speedParams = testData.speed.GetParams();
            spinParams = testData.spin.GetParams();
            flightParams = testData.flight.GetParams();

            testIdx++;

            if (testIdx == JSONPath.Length) testIdx = 0;
        }

        static readonly string TESTDATA_PATH = Application.streamingAssetsPath + "/testData/Skytrak/";
        TestData testData = null;
        int testIdx = 0;
    }

}
