using System;

namespace Sensor
{
    /// <summary>
    /// One recorded shot as stored in the testData .dat files (JsonUtility JSON).
    /// </summary>
    [Serializable]
    public class TestData
    {
        public TestSpeedParams speed;
        public TestSpinParams spin;
        public TestFlightParams flight;
    }
}
