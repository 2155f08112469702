/*
 * Shows the sensor's roll and tilt as text and as rotating images while the sensor is in
 * level-adjustment mode. Start subscribes to sensor events, switches level adjustment on and draws
 * the current values at once. After that, each BOXDATA_UPDATE_DONE event redraws them. OnDestroy
 * switches the mode off and drops the subscription.
 */
using Core.Logic.Managers;
using DG.Tweening;
using Sensor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Core.UI
{
    public class LevelAdjustmentMenu : Menu<LevelAdjustmentMenu>
    {
        [SerializeField]
        private TextMeshProUGUI txtRoll;

        [SerializeField]
        private TextMeshProUGUI txtTilt;

        [SerializeField]
        private Image imgRoll;

        [SerializeField]
        private Image imgTilt;

        [SerializeField]
        private Image imgRollIndicator;

        [SerializeField]
        private Image imgTiltIndicator;

        [SerializeField]
        private Color alignmentErrorColor;

        private SensorMgr sensorMgr;

        private void Start()
        {
            sensorMgr = ServiceLocator.Get<SensorMgr>();
            // Removing before adding leaves exactly one subscription even if the handler was
            // already attached.
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            sensorMgr.golfSensor.onSensorEvent += GolfSensor_onSensorEvent;
            sensorMgr.golfSensor.ToggleLevelAdjustment(true);
            UpdateRollTilt();
        }

        protected override void OnDestroy()
        {
            // Uses the sensorMgr that Start assigned.
            sensorMgr.golfSensor.ToggleLevelAdjustment(false);
            sensorMgr.golfSensor.onSensorEvent -= GolfSensor_onSensorEvent;
            base.OnDestroy();
        }

        private void GolfSensor_onSensorEvent(object sender, SensorEventType e)
        {
            if (e == SensorEventType.BOXDATA_UPDATE_DONE)
            {
                UpdateRollTilt();
            }
        }

        private void UpdateRollTilt()
        {
            BoxParams boxParams = sensorMgr.golfSensor.GetBoxParams();
            txtRoll.text = boxParams.roll.ToString("0.0") + "°";
            txtTilt.text = boxParams.tilt.ToString("0.0") + "°";

            // Only the image is limited to ±10 degrees; the text keeps the raw value. For roll
            // 12.3 the text reads "12.3°", the image turns to -10 and the indicator takes the
            // error colour because 10 > 5.
            float clampedRoll = Mathf.Clamp(boxParams.roll, -10.0f, 10.0f);
            // Stops an unfinished rotation so a new reading does not compete with the previous
            // half-second tween.
            imgRoll.transform.DOKill();
            // Roll turns the image by the negated angle, while tilt below uses its sign unchanged.
            imgRoll.transform.DORotate(new Vector3(0, 0, -clampedRoll), 0.5f).SetEase(Ease.OutQuad);
            if (Mathf.Abs(clampedRoll) > 5.0f)
            {
                imgRollIndicator.color = alignmentErrorColor;
            }
            else
            {
                imgRollIndicator.color = Color.white;
            }

            float clampedTilt = Mathf.Clamp(boxParams.tilt, -10.0f, 10.0f);
            imgTilt.transform.DOKill();
            imgTilt.transform.DORotate(new Vector3(0, 0, clampedTilt), 0.5f).SetEase(Ease.OutQuad);
            if (Mathf.Abs(clampedTilt) > 5.0f)
            {
                imgTiltIndicator.color = alignmentErrorColor;
            }
            else
            {
                imgTiltIndicator.color = Color.white;
            }
        }
    }
}
