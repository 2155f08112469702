namespace Sensor
{
    /// <summary>
    /// Changing state of the box: roll and tilt in degrees, battery 0 to 100. A struct, so a
    /// sensor that never read the box gives zeros rather than null.
    /// </summary>
    public struct BoxParams
    {
        public float roll;
        public float tilt;
        public float batteryPercent;
        public bool isCharging;

        public BoxParams(RIPE.RIPEBoxParamsType data)
        {
            roll = data.boxRoll;
            tilt = data.boxTilt;
            batteryPercent = data.batteryPercent;
            isCharging = data.chargingState == RIPE.RIPEBoxChargingStateType.RIPE_BATT_CHARGING;
        }

        public BoxParams(GBT.GBTBoxParamsType data)
        {
            roll = data.boxRoll;
            tilt = data.boxTilt;
            batteryPercent = data.batteryPercent;
            isCharging = data.chargingState == GBT.GBTBoxChargingStateType.GBT_BATT_CHARGING;
        }
    }
}
