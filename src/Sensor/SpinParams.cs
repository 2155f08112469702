/*
 * Holds a shot's spin result, copied field by field from another SpinParams or from a RIPE or GBT
 * spin record; unlike the speed, no value is converted on the way in.
 */
using System;

namespace Sensor
{
    /// <summary>
    /// Spin result of a shot in rpm, spin axis in degrees. The sensor reports real back spin as a
    /// negative backSpin.
    /// </summary>
    [Serializable]
    public class SpinParams
    {
        public float totalSpin;
        public float backSpin;
        public float sideSpin;
        public float spinAxis;
        public float measurementConfidence;

        /// <summary>
        /// Leaves every field at 0.
        /// </summary>
        public SpinParams()
        {
        }

        /// <summary>
        /// All fields are floats, so the copy shares nothing with the original.
        /// </summary>
        public SpinParams(SpinParams other)
        {
            totalSpin = other.totalSpin;
            backSpin = other.backSpin;
            sideSpin = other.sideSpin;
            spinAxis = other.spinAxis;
            measurementConfidence = other.measurementConfidence;
        }

        public SpinParams(RIPE.RIPESpinParamsType data)
        {
            totalSpin = data.totalSpin;
            backSpin = data.backSpin;
            sideSpin = data.sideSpin;
            spinAxis = data.spinAxis;
            measurementConfidence = data.measurementConfidence;
        }

        /// <summary>
        /// The GBT record is taken as is, like the RIPE one, so its values keep whatever units that
        /// SDK sends.
        /// </summary>
        public SpinParams(GBT.GBTSpinParamsType data)
        {
            totalSpin = data.totalSpin;
            backSpin = data.backSpin;
            sideSpin = data.sideSpin;
            spinAxis = data.spinAxis;
            measurementConfidence = data.measurementConfidence;
        }
    }
}
