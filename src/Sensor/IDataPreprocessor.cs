namespace Sensor
{
    /// <summary>
    /// Turns a sensor's raw shot data into the flight to use, e.g. a recomputed path.
    /// </summary>
    public interface IDataPreprocessor
    {
        FlightParams GetFightParams(ISensor sensor);
    }
}
