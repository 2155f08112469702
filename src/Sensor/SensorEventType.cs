namespace Sensor
{
    /// <summary>
    /// Events a sensor queues for its listeners; ISensor hands out one per fixed step.
    /// </summary>
    public enum SensorEventType
    {
        SDK_INIT_DONE,
        FINDING,
        FIND_DONE,
        CONNECT_DONE,
        BOXDATA_DONE,
        BOXDATA_UPDATE_DONE,
        DISCONNECT_DONE,
        TRIGGER_DONE,
        DATA_DONE,
        NETWORK_SCAN_DONE,
        PSC_ENABLE,
        PSC_DISABLE,
        LASER_ON,
        LASER_OFF,
        UPGRADE_SUCCESS,
        UPGRAGE_FAILED
    }
}
