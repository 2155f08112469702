using System;

namespace Sensor
{
    /// <summary>
    /// Double-precision counterparts of the Mathf helpers.
    /// </summary>
    public static class Mathd
    {
        public static double Sqrt(double d)
        {
            return Math.Sqrt(d);
        }

        public static double Sin(double d)
        {
            return Math.Sin(d);
        }

        /// <summary>
        /// Rounds halves to even, as Mathf.RoundToInt does: 2.5 gives 2, 3.5 gives 4.
        /// </summary>
        public static int RoundToInt(double d)
        {
            return (int)Math.Round(d);
        }
    }
}
