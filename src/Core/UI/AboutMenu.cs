/*
 * Shows the app version, sensor serial number and firmware version, and runs a firmware upgrade.
 * Show opens the menu, and Init fetches SensorMgr, slides the body in and fills the labels. Start
 * then subscribes to sensor events, which reveal the success or failure label. The upgrade button
 * starts the update and sets startUpgrade, which makes Update copy the progress into the slider
 * until it reaches 100. OnDestroy removes the subscription.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Sensor;
using Core.Logic.Managers;

namespace Core.UI
{
    public class AboutMenu : Menu<AboutMenu>
    {
        private SensorMgr sensorMgr;

        private bool startUpgrade = false;

        [SerializeField]
        private TextMeshProUGUI txtSoftwareVersion;
        [SerializeField]
        private TextMeshProUGUI txtSerialNumber;
        [SerializeField]
        private TextMeshProUGUI txtFirmwareVersion;
        [SerializeField]
        private TextMeshProUGUI txtLatestVersion;
        [SerializeField]
        private TextMeshProUGUI txtOldVersion;
        [SerializeField]
        private TextMeshProUGUI txtUpgradeSuccess;
        [SerializeField]
        private TextMeshProUGUI txtUpgradeFailed;

        [SerializeField]
        private Slider sliderUpdateProgress;

        [SerializeField]
        private Button btnUpgrade;

        [SerializeField]
        private RectTransform tfBody;

        [SerializeField]
        private TextAsset assetVersion;

        void Start() {
            // sensorMgr is set by Init, which Show runs before Unity calls Start. Removing the
            // handler before adding it keeps at most one subscription.
            sensorMgr.golfSensor.onSensorEvent -= this.GolfSensor_onSensorEvent;
            sensorMgr.golfSensor.onSensorEvent += this.GolfSensor_onSensorEvent;

            // The software version comes from a bundled text asset, not from the sensor.
            txtSoftwareVersion.text = assetVersion.text;
        }

        public static void Show() {
            Open();
            Instance.Init();
        }

        public void Hide() {
            DoAnimSlideOut(tfBody, true);
        }

        private void Init() {
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            DoAnimSlideIn(tfBody, true);
            SetupUI();
        }

        private void SetupUI() {
            this.txtSerialNumber.text = this.sensorMgr.GetSerialNumber();
            this.txtFirmwareVersion.text = this.sensorMgr.GetVersion().GetString();

            // A true result from CheckForUpdate means the firmware is outdated. The menu then
            // shows the old-version label and enables upgrading; otherwise it shows the
            // latest-version label and disables the button.
            bool useOldVersion = this.sensorMgr.golfSensor.CheckForUpdate();
            if (useOldVersion)
            {
                txtLatestVersion.gameObject.SetActive(false);
                txtOldVersion.gameObject.SetActive(true);
                btnUpgrade.interactable = true;
            }
            else
            {
                txtLatestVersion.gameObject.SetActive(true);
                txtOldVersion.gameObject.SetActive(false);
                btnUpgrade.interactable = false;
            }
        }

        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            switch (e)
            {
                case SensorEventType.UPGRADE_SUCCESS:
                    this.txtUpgradeSuccess.gameObject.SetActive(true);
                    break;
                case SensorEventType.UPGRAGE_FAILED:
                    this.txtUpgradeFailed.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        protected override void OnDestroy()
        {
            // The handler is detached before the base cleanup so the sensor stops calling into a
            // destroyed menu.
            this.sensorMgr.golfSensor.onSensorEvent -= this.GolfSensor_onSensorEvent;
            base.OnDestroy();
        }

        public void onUpgradeButtonPressed() {
            // The flag turns on polling in Update. Clearing both outcome labels hides the result
            // of any earlier attempt.
            startUpgrade = true;
            this.sensorMgr.golfSensor.UpdateFirmware();
            this.sliderUpdateProgress.gameObject.SetActive(true);
            this.txtUpgradeSuccess.gameObject.SetActive(false);
            this.txtUpgradeFailed.gameObject.SetActive(false);
        }

        public void onTnCButtonPressed() {
            TermsAndConditionReciteMenu.Show();
        }

        // Update is called once per frame
        void Update() {
            // A progress of 100 ends polling and asks for the upgrade result once. A value of -1
            // leaves the slider unchanged, and any other value is scaled to 0 to 1, so 45 becomes
            // 0.45.
            if (startUpgrade) {
                if (this.sensorMgr.golfSensor.GetProgressPercent() == 100)
                {
                    startUpgrade = false;
                    this.sensorMgr.golfSensor.GetUpgradeResult();
                }
                else if (this.sensorMgr.golfSensor.GetProgressPercent() != -1)
                {
                    this.sliderUpdateProgress.value = this.sensorMgr.golfSensor.GetProgressPercent() / 100.0f;
                }
            }
        }
    }
}
