namespace Sensor
{
    /// <summary>
    /// One discovered box: the name shown in the list and the SDK's node id used to connect.
    /// </summary>
    public class BoxInfo
    {
        public string name;
        public uint id;
    }
}
