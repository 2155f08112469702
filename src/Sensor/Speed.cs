/*
 * A speed held as one meters-per-second double. Other units are read by multiplying by a fixed
 * factor and built by dividing by that same factor. Equality, ordering, hashing, formatting and
 * the arithmetic operators all work on that one stored number, so speeds built from different
 * units compare by their meters-per-second value.
 */
using System;

namespace Sensor {
    [Serializable]
    public struct Speed : IEquatable<Speed>, IComparable<Speed> {
        /// <summary>
        /// This is the only stored state, so assigning it directly changes every unit view at once.
        /// </summary>
        public double TotalMeterPerSecond;

        public Speed(double meterPerSecond) {
            TotalMeterPerSecond = meterPerSecond;
        }

        //=============================//
        public double TotalKMH {
            // For example, 10 m/s × 3.6 gives 36 km/h.
            get { return TotalMeterPerSecond * MS_2_KMH; }
        }

        public double TotalMPH {
            get { return TotalMeterPerSecond * MS_2_MPH; }
        }

        //               =             Unit                    ×                 constant
        public double TotalFPS {
            get { return TotalMeterPerSecond * MS_2_FPS; }
        }

        //=============================//
        public enum UNIT {
            MPS = 0,
            MPH = 1,
            KMH = 2,
            /// <summary>
            /// COUNT is not a unit: GetValueAs and SetValueAs throw for it and for any other value
            /// outside MPS, MPH and KMH. Feet per second has no entry here and is reached only
            /// through TotalFPS and FromFPS.
            /// </summary>
            COUNT
        }

        public double GetValueAs(UNIT unit) {
            switch (unit) {
                case UNIT.MPS:
                    return TotalMeterPerSecond;
                case UNIT.MPH:
                    return TotalMPH;
                case UNIT.KMH:
                    return TotalKMH;
            }

            throw new Exception("Mismatched Unit!");
        }

        public static Speed SetValueAs(double value, UNIT unit) {
            switch (unit) {
                case UNIT.MPS:
                    return FromMeterPerSecond(value);
                case UNIT.MPH:
                    return FromMPH(value);
                case UNIT.KMH:
                    return FromKMH(value);
            }

            throw new Exception("Mismatched Unit!");
        }

        public static Speed FromMeterPerSecond(double value) {
            return new Speed(value);
        }

        public static Speed FromKMH(double value) {
            // Divides by the same factor that TotalKMH multiplies by, so 36 km/h gives 10 m/s and
            // a round trip returns the input up to floating-point rounding.
            return new Speed(value / MS_2_KMH);
        }

        public static Speed FromMPH(double value) {
            return new Speed(value / MS_2_MPH);
        }

        public static Speed FromFPS(double value) {
            return new Speed(value / MS_2_FPS);
        }

        //=============================//

        public static Speed operator +(Speed a, Speed b) {
            return new Speed(a.TotalMeterPerSecond + b.TotalMeterPerSecond);
        }

        public static Speed operator -(Speed a, Speed b) {
            return new Speed(a.TotalMeterPerSecond - b.TotalMeterPerSecond);
        }

        public static Speed operator -(Speed a) {
            return new Speed(-a.TotalMeterPerSecond);
        }

        /// <summary>
        /// Multiplies the raw meters-per-second numbers and wraps the result as a Speed, so 2 m/s
        /// times 3 m/s gives a Speed of 6.
        /// </summary>
        public static Speed operator *(Speed a, Speed b) {
            return new Speed(a.TotalMeterPerSecond * b.TotalMeterPerSecond);
        }

        public static Speed operator /(Speed a, Speed b) {
            // Follows double division, so dividing by a zero speed gives infinity or NaN rather
            // than throwing.
            return new Speed(a.TotalMeterPerSecond / b.TotalMeterPerSecond);
        }

        public override bool Equals(object obj) {
            if (!(obj is Speed))
                return false;
            else
                return Equals((Speed) obj);
        }

        public bool Equals(Speed other) {
            // Exact double comparison, so values converted through different units may differ in
            // their last bits and compare unequal.
            return TotalMeterPerSecond == other.TotalMeterPerSecond;
        }

        public int CompareTo(Speed other) {
            return TotalMeterPerSecond.CompareTo(other.TotalMeterPerSecond);
        }

        public override int GetHashCode() {
            return TotalMeterPerSecond.GetHashCode();
        }

        public override string ToString() {
            // Formats only the meters-per-second number, so a Speed of 2.5 prints as 2.5[m].
            return string.Format("{0}[m]", TotalMeterPerSecond);
        }

        //=============================//

        // meter per second to kilometer per hour
        static readonly double MS_2_KMH = 3.6;

        // meter per second to mile per hour
        static readonly double MS_2_MPH = 2.23694;

        // meter per second to foot per second
        static readonly double MS_2_FPS = 3.28084;
    }
}
