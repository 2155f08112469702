using System.Globalization;

namespace Sensor
{
    /// <summary>
    /// Firmware version as the SDKs give it: major and minor numbers stored as floats.
    /// </summary>
    public struct BoxVersion
    {
        public float majorVer;
        public float minorVer;

        public BoxVersion(float major, float minor)
        {
            majorVer = major;
            minorVer = minor;
        }

        public BoxVersion(RIPE.RIPEVersion version) : this(version.majorVer, version.minorVer)
        {
        }

        public BoxVersion(GBT.GBTVersion version) : this(version.majorVer, version.minorVer)
        {
        }

        /// <summary>
        /// Major and minor joined by a dot whatever the culture: 1 and 0.8 give "1.0.8".
        /// </summary>
        public string GetString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", majorVer, minorVer);
        }
    }
}
