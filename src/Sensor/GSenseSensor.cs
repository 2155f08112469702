/*
 * Implements the sensor contract with no device attached. Each call either answers at once or
 * waits one second in a coroutine, then puts a SensorEventType on the inherited eventQueue, and
 * ISensor.FixedUpdate hands these to onSensorEvent listeners one per physics step. Box identity
 * comes from serialized inspector fields, while the sensor list and scanned networks are built in
 * code. Shot data is loaded by PushTest from .dat JSON files in the streaming assets test folder,
 * taking the files in turn. Firmware progress climbs by one per poll until it reaches 100.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;

namespace Sensor
{
    public class GSenseSensor : ISensor
    {
        /// <summary>
        /// Set by InitSensor. PushTest, _DataDone and GetUpgradeResult enqueue through this static
        /// rather than through this, so InitSensor has to run before any of them.
        /// </summary>
        public static GSenseSensor instance;

        /// <summary>
        /// Copied into boxStaticParams by ConnectToSensor, together with the two version numbers
        /// below.
        /// </summary>
        [SerializeField] string serialNumber = "XXX";
        [SerializeField] float majorVersion = 1f;
        [SerializeField] float minorVersion = .8f;
        /// <summary>
        /// Returned by CheckForUpdate; upgradeSuccess chooses which event GetUpgradeResult
        /// enqueues.
        /// </summary>
        [SerializeField] bool upgradeAvailable = true;
        [SerializeField] bool upgradeSuccess = true;

        bool isReady = false;

        List<BoxInfo> boxInfos = new List<BoxInfo>();
        BoxStaticParams boxStaticParams = BoxStaticParams.New();
        BoxParams boxParams;
        SpeedParams speedParams;
        SpinParams spinParams;
        FlightParams flightParams;

        /// <summary>
        /// Scanned each time PushTest runs, and Directory.GetFiles throws if this folder does not
        /// exist.
        /// </summary>
        static readonly string TESTDATA_PATH = Application.streamingAssetsPath + "/testData/Skytrak/";

        /// <summary>
        /// Reset to zero by CheckForUpdate and raised by GetProgressPercent.
        /// </summary>
        uint progressPercent = 0;

        /// <summary>
        /// Replaces the shot data with newly constructed parameter objects, so the getters return
        /// empty values until PushTest loads a shot.
        /// </summary>
        public override void AppReady()
        {
            speedParams = new SpeedParams();
            spinParams = new SpinParams();
            flightParams = new FlightParams();

            isReady = true;
        }

        /// <summary>
        /// Ignores which box was chosen. It fills the static parameters from the serialized fields,
        /// queues CONNECT_DONE and then BOXDATA_DONE, and reports success; listeners receive the
        /// two events on successive FixedUpdate calls, in that order.
        /// </summary>
        public override bool ConnectToSensor(BoxInfo box)
        {
            boxStaticParams.boxSerialNumber = serialNumber;
            boxStaticParams.boxFWVersionInfo = new BoxVersion(majorVersion, minorVersion);
            eventQueue.Enqueue(SensorEventType.CONNECT_DONE);
            eventQueue.Enqueue(SensorEventType.BOXDATA_DONE);
            return true;
        }

        public override void Disconnect()
        {
            eventQueue.Enqueue(SensorEventType.DISCONNECT_DONE);
        }

        /// <summary>
        /// FINDING is queued at once and FIND_DONE one second later through _FindDone.
        /// </summary>
        public override void FindSensor()
        {
            eventQueue.Enqueue(SensorEventType.FINDING);
            StartCoroutine(_FindDone());
        }

        IEnumerator _FindDone()
        {
            // Realtime wait, so the delay still ends when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(1f);
            eventQueue.Enqueue(SensorEventType.FIND_DONE);
        }

        public override void EnableLaser()
        {
            
        }

        public override void ToggleLevelAdjustment(bool isActive)
        {
            Debug.Log(string.Format("<color='green'>ToggleLevelAdjustment {0}</color>", isActive));
        }

        /// <summary>
        /// Returns three boxes with ids 0 to 2 on every call, whether or not FindSensor has run.
        /// </summary>
        public override BoxInfo[] GetSensorList()
        {
            BoxInfo[] res = new BoxInfo[3];

            res[0] = new BoxInfo()
            {
                name = "TEST GSENSE",
                id = 0
            };
            
            res[1] = new BoxInfo()
            {
                name = "TEST GSENSE1",
                id = 1
            };

            res[2] = new BoxInfo()
            {
                name = "TEST GSENSE2",
                id = 2
            };

            return res;
        }

        public override BoxParams GetBoxParams()
        {
            return boxParams;
        }

        public override BoxStaticParams GetBoxStaticParams()
        {
            return boxStaticParams;
        }

        public override FlightParams GetFlightParams()
        {
            return flightParams;
        }

        public override FlightParams GetFlightParams(IDataPreprocessor dataPreprocessor)
        {
            // Unlike the parameterless overload, this returns whatever the preprocessor builds
            // from this sensor instead of flightParams.
            return dataPreprocessor.GetFightParams(this);
        }

        public override SpeedParams GetSpeedParams()
        {
            return speedParams;
        }

        public override SpinParams GetSpinParams()
        {
            return spinParams;
        }

        public override bool SwitchHandedness(bool isRightHanded)
        {
            return true;
        }

        public override void InitSensor()
        {
            instance = this;
            eventQueue.Enqueue(SensorEventType.SDK_INIT_DONE);
        }

        public override void DeinitSensor()
        {
            // Unity destroys the component at the end of the frame. After that, its FixedUpdate no
            // longer delivers queued events.
            Destroy(instance);
        }

        public override bool IsSupportRouterMode()
        {
            return true;
        }

        public override void SetRouterNetworkMode(NetworkConfigType networkConfigType)
        {
            Debug.Log(networkConfigType);
        }

        public override void SetDirectMode()
        {
            StartCoroutine(_SetDirectMode());
        }

        IEnumerator _SetDirectMode()
        {
            // Unlike the find and scan coroutines, both mode coroutines wait in scaled time, so a
            // zero timeScale holds them back. Each one queues DISCONNECT_DONE before it records
            // the new connection type.
            yield return new WaitForSeconds(1f);
            eventQueue.Enqueue(SensorEventType.DISCONNECT_DONE);
            boxStaticParams.boxConnectionType = BoxConnectionType.CONNECTION_DIRECT_MODE;
        }

        public override void SetNetworkMode()
        {
            StartCoroutine(_SetNetworkMode());
        }

        IEnumerator _SetNetworkMode()
        {
            yield return new WaitForSeconds(1f);
            eventQueue.Enqueue(SensorEventType.DISCONNECT_DONE);
            boxStaticParams.boxConnectionType = BoxConnectionType.CONNECTION_NETWORK_MODE;
        }

        public override void ScanNetwork()
        {
            StartCoroutine(_ScanNetworkDone());
        }

        IEnumerator _ScanNetworkDone()
        {
            yield return new WaitForSecondsRealtime(1f);
            eventQueue.Enqueue(SensorEventType.NETWORK_SCAN_DONE);
        }

        /// <summary>
        /// Builds 50 networks named WIFI 0 to WIFI 49. Each gets a signal from 10 to 99, because
        /// the int overload of Random.Range excludes its upper bound. Signals are drawn again on
        /// every call.
        /// </summary>
        public override WifiNetwork[] GetNetworkScanned()
        {
            List<WifiNetwork> randomNetwork = new List<WifiNetwork>();
            
            for(int i = 0; i < 50; i++)
            {
                randomNetwork.Add(new WifiNetwork()
                {
                    SSIDName = string.Format("WIFI {0}", i),
                    signalLevel = UnityEngine.Random.Range(10, 100),
                    securityType = "WPA 2",
                    isSupported = 0
                });
            }

            return randomNetwork.ToArray();
        }

        public override bool EnablePSCMode()
        {
            return true;
        }

        public override bool DisablePSCMode()
        {
            return true;
        }

        int testIdx = 0;
        TestData testData = null;
        public override void PushTest()
        {

            // TRIGGER_DONE is queued before any file is read, so it is still sent when no file
            // matches and the method returns early.
            instance.eventQueue.Enqueue(SensorEventType.TRIGGER_DONE);

            // Keeps files whose names do not start with a dot and whose lowercased extension
            // contains .dat, so both a.DAT and a.data pass.
            string[] JSONPath = Directory.GetFiles(TESTDATA_PATH).Where(path => !Path.GetFileName(path).StartsWith(".") && Path.GetExtension(path).ToLower().Contains(".dat")).ToArray();

            if (JSONPath.Length == 0) return;

            string content = File.ReadAllText(JSONPath[testIdx]);
            testData = JsonUtility.FromJson<TestData>(content);
            speedParams = testData.speed.GetParams();
            spinParams = testData.spin.GetParams();
            flightParams = testData.flight.GetParams();

            isReady = true;
            // DATA_DONE follows one real-time second later, so listeners get the trigger before
            // the data.
            StartCoroutine(_DataDone());

            testIdx++;

            // With three files the index runs 0, 1, 2 and then back to 0, so each call loads the
            // next file in turn.
            if (testIdx == JSONPath.Length) testIdx = 0;

        }

        IEnumerator _DataDone()
        {
            yield return new WaitForSecondsRealtime(1f);
            instance.eventQueue.Enqueue(SensorEventType.DATA_DONE);
        }

        public override bool CheckForUpdate()
        {
            // Each update check starts the progress count again from zero.
            progressPercent = 0;
            return upgradeAvailable;
        }

        public override void UpdateFirmware()
        {
            
        }

        /// <summary>
        /// Adds one per poll and stops at 100. The first poll after CheckForUpdate returns 1, and
        /// the hundredth returns 100.
        /// </summary>
        public override int GetProgressPercent()
        {
            if (progressPercent < 100)
                progressPercent += 1;
            return (int)progressPercent;
        }

        public override void GetUpgradeResult()
        {
            if (upgradeSuccess)
            {
                instance.eventQueue.Enqueue(SensorEventType.UPGRADE_SUCCESS);
                return;
            }

            instance.eventQueue.Enqueue(SensorEventType.UPGRAGE_FAILED);
        }
    }
}
