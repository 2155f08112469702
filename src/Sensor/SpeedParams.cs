using System;

namespace Sensor
{
    /// <summary>
    /// Launch result of a shot: ball speed, vertical and horizontal launch angles (degrees) and
    /// the confidences the sensor gave them.
    /// </summary>
    [Serializable]
    public class SpeedParams
    {
        public Speed totalSpeed;
        public float totalSpeedConfidence;
        public float launchAngle;
        public float launchAngleConfidence;
        public float horizontalAngle;
        public float horizontalAngleConfidence;
        public BoxBallPositionType startBallPositionStatus;

        public SpeedParams()
        {
        }

        public SpeedParams(SpeedParams other)
        {
            totalSpeed = other.totalSpeed;
            totalSpeedConfidence = other.totalSpeedConfidence;
            launchAngle = other.launchAngle;
            launchAngleConfidence = other.launchAngleConfidence;
            horizontalAngle = other.horizontalAngle;
            horizontalAngleConfidence = other.horizontalAngleConfidence;
            startBallPositionStatus = other.startBallPositionStatus;
        }

        /// <summary>
        /// The RIPE SDK works in metric units, so its speed is read as metres per second.
        /// </summary>
        public SpeedParams(RIPE.RIPESpeedParamsType data)
        {
            totalSpeed = Speed.FromMeterPerSecond(data.totalSpeed);
            totalSpeedConfidence = data.totalSpeedConfidence;
            launchAngle = data.launchAngle;
            launchAngleConfidence = data.launchAngleConfidence;
            horizontalAngle = data.horizontalAngle;
            horizontalAngleConfidence = data.horizontalAngleConfidence;
            startBallPositionStatus = (BoxBallPositionType)data.startBallPositionStatus;
        }

        /// <summary>
        /// The GBT SDK gives its speed in mph and has no ball position, which stays OK.
        /// </summary>
        public SpeedParams(GBT.GBTSpeedParamsType data)
        {
            totalSpeed = Speed.FromMPH(data.totalSpeed);
            totalSpeedConfidence = data.totalSpeedConfidence;
            launchAngle = data.launchAngle;
            launchAngleConfidence = data.launchAngleConfidence;
            horizontalAngle = data.horizontalAngle;
            horizontalAngleConfidence = data.horizontalAngleConfidence;
        }
    }
}
