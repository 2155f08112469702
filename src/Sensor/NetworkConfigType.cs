namespace Sensor
{
    /// <summary>
    /// Network settings to send to a box: the node to configure, the router's SSID, password and
    /// security type, and a channel that applies only when isChannelNumConfigValid is 1.
    /// </summary>
    public class NetworkConfigType
    {
        public int nodeToConfig;
        public string SSID;
        public string password;
        public string securityType;
        public int isChannelNumConfigValid;
        public int channelNum;

        public RIPE.RIPENetworkConfigType RIPENetworkConfigType()
        {
            return new RIPE.RIPENetworkConfigType
            {
                nodeToConfig = nodeToConfig,
                SSID = SSID,
                password = password,
                securityType = securityType,
                isChannelNumConfigValid = isChannelNumConfigValid,
                channelNum = channelNum
            };
        }
    }
}
