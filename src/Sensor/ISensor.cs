/*
 * Defines the contract every sensor component implements as a Unity MonoBehaviour, covering init,
 * discovery, connection, shot data, network modes and firmware upgrade. Implementations report
 * progress by putting SensorEventType values on eventQueue. FixedUpdate takes at most one of these
 * per physics step and raises onSensorEvent on the main thread, so subscribers do not run on the
 * producer's thread.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sensor
{
    public abstract class ISensor : MonoBehaviour
    {
        public bool isPSCActive = true;

        private string TAG = "ISensor";

        bool isInit = false;
        protected bool isLaserOn = false;

        public abstract void InitSensor();
        
        public abstract void DeinitSensor();

        public abstract void FindSensor();

        public abstract bool ConnectToSensor(BoxInfo box);

        public abstract void Disconnect();
        
        public abstract void AppReady();

        public abstract BoxInfo[] GetSensorList();

        public abstract void EnableLaser();

        public abstract void ToggleLevelAdjustment(bool isActive);

        public abstract SpeedParams GetSpeedParams();
        public abstract SpinParams GetSpinParams();
        public abstract FlightParams GetFlightParams();
        /// <summary>
        /// By default the preprocessor is ignored and the raw flight data is returned; an override
        /// can route the data through the preprocessor instead.
        /// </summary>
        public virtual FlightParams GetFlightParams(IDataPreprocessor dataPreprocessor)
        {
            return GetFlightParams();
        }

        public abstract bool SwitchHandedness(bool isRightHanded);

        public abstract BoxParams GetBoxParams();
        public abstract BoxStaticParams GetBoxStaticParams();

        public abstract void PushTest();

        public abstract bool IsSupportRouterMode();
        public abstract void SetRouterNetworkMode(NetworkConfigType networkConfigType);
        public abstract void SetDirectMode();
        public abstract void SetNetworkMode();
        public abstract void ScanNetwork();
        public abstract WifiNetwork[] GetNetworkScanned();
        public abstract bool EnablePSCMode();
        public abstract bool DisablePSCMode();

        public abstract bool CheckForUpdate();

        public abstract void UpdateFirmware();
        public abstract int GetProgressPercent();
        public abstract void GetUpgradeResult();

        public delegate void OnSensorEvent(object sender, SensorEventType e);
        public event OnSensorEvent onSensorEvent;

        /// <summary>
        /// Filled from Unity's main thread and from the SDK's callback thread, so it is a
        /// thread-safe queue.
        /// </summary>
        protected System.Collections.Concurrent.ConcurrentQueue<SensorEventType> eventQueue = new System.Collections.Concurrent.ConcurrentQueue<SensorEventType>();

        /// <summary>
        /// Virtual so that subclasses can drain their own queues after calling the base. With
        /// Unity's default fixed step of 0.02 s, five queued events take about 0.1 s to deliver.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            SensorEventType e;
            if (eventQueue.TryDequeue(out e))
            {
                this.onSensorEvent?.Invoke(this, e);
            }
        }
    }
}
