namespace Sensor
{
    /// <summary>
    /// One network from a box's scan: signal level 0 to 100, security type such as "WPA2", and
    /// isSupported 1 when the box can join it.
    /// </summary>
    public class WifiNetwork
    {
        public string SSIDName;
        public float signalLevel;
        public string securityType;
        public byte isSupported;

        public WifiNetwork()
        {
        }

        public WifiNetwork(RIPE.RIPENetworkScanListParamsType data)
        {
            SSIDName = data.SSIDName;
            signalLevel = data.signalLevel;
            securityType = data.securityType;
            isSupported = data.isSupported;
        }

        /// <summary>
        /// Settings that join the given box to this network; the caller adds the password.
        /// </summary>
        public NetworkConfigType GetNetworkConfigType(BoxInfo box)
        {
            return new NetworkConfigType
            {
                nodeToConfig = (int)box.id,
                SSID = SSIDName,
                securityType = securityType
            };
        }
    }
}
