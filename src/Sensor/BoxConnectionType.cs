namespace Sensor
{
    /// <summary>
    /// Same numbers as RIPE.RIPEBoxConnectionType, so the SDK value converts by a cast.
    /// </summary>
    public enum BoxConnectionType
    {
        CONNECTION_UNKNOWN = 0,
        CONNECTION_DIRECT_MODE,
        CONNECTION_NETWORK_MODE,
        CONNECTION_USB_MODE
    }
}
