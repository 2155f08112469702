using Sensor;
using UnityEngine;

namespace Core.Logic.Managers
{
    /// <summary>
    /// Holds the scene's sensor, starts it, follows its events to know whether a box is connected
    /// and which, and reads the box's data for the menus.
    /// </summary>
    public class SensorMgr : MonoBehaviour
    {
        public ISensor golfSensor;

        public bool isConnecting { get; private set; }
        public BoxInfo currentBoxInfo { get; private set; }

        private BoxInfo requestedBoxInfo;

        void Awake()
        {
            ServiceLocator.Add<SensorMgr>(this);
        }

        void Start()
        {
            golfSensor.onSensorEvent += GolfSensor_onSensorEvent;
            golfSensor.InitSensor();
        }

        void OnDestroy()
        {
            golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            ServiceLocator.Remove<SensorMgr>(this);
        }

        /// <summary>
        /// A box that has just sent its data gets the saved handedness and PSC mode, so it works as
        /// the settings say.
        /// </summary>
        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            switch (e)
            {
                case SensorEventType.CONNECT_DONE:
                    isConnecting = true;
                    currentBoxInfo = requestedBoxInfo;
                    break;
                case SensorEventType.BOXDATA_DONE:
                    SettingInfo settingInfo = ServiceLocator.Get<SettingMgr>().settingInfo;
                    golfSensor.SwitchHandedness(settingInfo.isRightHanded);
                    if (settingInfo.isPSCModeOn)
                    {
                        golfSensor.EnablePSCMode();
                    }
                    else
                    {
                        golfSensor.DisablePSCMode();
                    }
                    break;
                case SensorEventType.DISCONNECT_DONE:
                    isConnecting = false;
                    currentBoxInfo = null;
                    break;
            }
        }

        public bool ConnectToSensor(BoxInfo box)
        {
            requestedBoxInfo = box;
            return golfSensor.ConnectToSensor(box);
        }

        public BoxConnectionType GetConnectionType()
        {
            return golfSensor.GetBoxStaticParams().boxConnectionType;
        }

        public string GetSerialNumber()
        {
            return golfSensor.GetBoxStaticParams().boxSerialNumber;
        }

        /// <summary>
        /// The serial registered for the box (its REE key) is the box's serial number.
        /// </summary>
        public string GetREEKey()
        {
            return GetSerialNumber();
        }

        public BoxVersion GetVersion()
        {
            return golfSensor.GetBoxStaticParams().boxFWVersionInfo;
        }

        public string GetDeviceName()
        {
            return golfSensor.GetBoxStaticParams().boxSSID;
        }

        public int GetWifiChannel()
        {
            return golfSensor.GetBoxStaticParams().boxChannelNum;
        }
    }
}
