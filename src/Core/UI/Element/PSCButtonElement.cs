/*
 * Drives the on-screen PSC mode button from golf sensor events. Awake subscribes to the sensor and
 * shows or hides the button from the sensor's current PSC state, and OnDestroy removes the
 * subscription. When box data finishes, the saved PSC setting is applied to the sensor and the
 * laser is switched on. Laser on and off events change the button image, either by swapping
 * sprites or by tinting, depending on isSpriteSwitch. PSC enable and disable events show or hide
 * the button, and pressing it asks the sensor to enable the laser.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Logic;
using Sensor;
using Core.Logic.Managers;

namespace Core.UI.Element
{
    public class PSCButtonElement : MonoBehaviour
    {
        private SensorMgr sensorMgr;
        [SerializeField] private bool isSpriteSwitch = true;

        [SerializeField] Sprite inactivePSCSprite;
        [SerializeField] Sprite activePSCSprite;

        [SerializeField] private Color inactivePSCColor;
        [SerializeField] private Color activePSCColor;

        [SerializeField] private GameObject btnPSCMode;

        private void Awake()
        {
            Debug.Log("EnableLaser INIIIIIIIIT");
            // SensorMgr must already be registered with the ServiceLocator when this Awake runs.
            // OnDestroy relies on the same reference to unsubscribe.
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;
            btnPSCMode.SetActive(sensorMgr.golfSensor.isPSCActive);
        }

        private void OnDestroy()
        {
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
        }

        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            switch (e)
            {
                // Applies the stored PSC preference before enabling the laser. The resulting
                // LASER_ON event then updates the button through ShowLaserMode.
                case SensorEventType.BOXDATA_DONE:
                    if (ServiceLocator.Get<SettingMgr>().settingInfo.isPSCModeOn)
                    {
                        sensorMgr.golfSensor.EnablePSCMode();
                    }
                    else
                    {
                        sensorMgr.golfSensor.DisablePSCMode();
                    }
                    sensorMgr.golfSensor.EnableLaser();
                    break;
                case SensorEventType.LASER_ON:
                    ShowLaserMode(true);
                    break;
                case SensorEventType.LASER_OFF:
                    ShowLaserMode(false);
                    break;
                case SensorEventType.PSC_ENABLE:
                    btnPSCMode.SetActive(true);
                    break;
                case SensorEventType.PSC_DISABLE:
                    btnPSCMode.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// btnPSCMode must carry a Button component, since its image is changed directly.
        /// </summary>
        public void ShowLaserMode(bool isOn)
        {
            Button button = btnPSCMode.GetComponent<Button>();
            if (isSpriteSwitch)
            {
                if (isOn)
                {
                    button.image.sprite = activePSCSprite;
                }
                else
                {
                    button.image.sprite = inactivePSCSprite;
                }
            }
            else
            {
                if (isOn)
                {
                    button.image.color = activePSCColor;
                }
                else
                {
                    button.image.color = inactivePSCColor;
                }
            }
        }

        public void OnswPSCModePressed()
        {
            sensorMgr.golfSensor.EnableLaser();
        }

    }
}
