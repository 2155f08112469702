namespace Sensor
{
    /// <summary>
    /// What stays fixed while a box is connected: firmware version, serial number, SSID (the
    /// box's name), connection type and Wi-Fi channel.
    /// </summary>
    public struct BoxStaticParams
    {
        public BoxVersion boxFWVersionInfo;
        public string boxSerialNumber;
        public string boxSSID;
        public BoxConnectionType boxConnectionType;
        public int boxChannelNum;

        /// <summary>
        /// Blank parameters of a box not yet read: empty texts, version 0.0, and direct mode, the
        /// mode a box starts in.
        /// </summary>
        public static BoxStaticParams New()
        {
            return new BoxStaticParams
            {
                boxFWVersionInfo = new BoxVersion(0, 0),
                boxSerialNumber = "",
                boxSSID = "",
                boxConnectionType = BoxConnectionType.CONNECTION_DIRECT_MODE,
                boxChannelNum = 0
            };
        }

        public BoxStaticParams(RIPE.RIPEBoxStaticParamsType data)
        {
            boxFWVersionInfo = new BoxVersion(data.boxFWVersionInfo);
            boxSerialNumber = data.boxSerialNumber;
            boxSSID = data.boxSSID;
            boxConnectionType = (BoxConnectionType)data.boxConnectionType;
            boxChannelNum = data.boxChannelNum;
        }

        /// <summary>
        /// The GBT SDK reports no connection type or channel; those stay unknown and 0.
        /// </summary>
        public BoxStaticParams(GBT.GBTBoxStaticParamsType data)
        {
            boxFWVersionInfo = new BoxVersion(data.boxFWVersionInfo);
            boxSerialNumber = data.boxSerialNumber;
            boxSSID = data.boxSSID;
            boxConnectionType = BoxConnectionType.CONNECTION_UNKNOWN;
            boxChannelNum = 0;
        }
    }
}
