/*
 * Runs the SDK-backed sensor through its whole cycle: init, search, connect, one shot and a
 * firmware upgrade. Each event is recorded in arrival order. The events arrive from the library's
 * thread, so every step waits on Game.Until. DeinitSensor sits in finally, so the sensor is shut
 * down even when an assertion fails.
 */
using System.Collections.Generic;
using System.Linq;
using Sensor;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The SDK sensor over the native stand-in of the vendor's library: its callbacks come from the
    /// library's own thread and reach listeners one per fixed step.
    /// </summary>
    [Collection("Player")]
    public class SdkSensorTests
    {
        [Fact]
        public void DiscoversConnectsReportsAShotAndUpgrades()
        {
            // The LOGIN scene is started only so the player runs.
            Game.Start("LOGIN");
            var events = new List<SensorEventType>();
            var sensor = new GameObject("sensor").AddComponent<VelvaniaSensor>();
            sensor.onSensorEvent += (sender, e) => events.Add(e);
            sensor.InitSensor();
            try
            {
                Game.Until(() => events.Contains(SensorEventType.SDK_INIT_DONE));

                sensor.FindSensor();
                Game.Until(() => events.Contains(SensorEventType.FIND_DONE));
                BoxInfo box = sensor.GetSensorList().Single();

                Assert.True(sensor.ConnectToSensor(box));
                Game.Until(() => events.Contains(SensorEventType.BOXDATA_UPDATE_DONE));
                // Of the two, CONNECT_DONE arrives first and BOXDATA_DONE second.
                Assert.Equal(SensorEventType.CONNECT_DONE, events.First(e => e == SensorEventType.CONNECT_DONE || e == SensorEventType.BOXDATA_DONE));
                Assert.False(string.IsNullOrEmpty(sensor.GetBoxStaticParams().boxSerialNumber));
                Assert.True(sensor.GetBoxParams().batteryPercent > 0);
                Assert.True(sensor.SwitchHandedness(false));

                sensor.AppReady();
                Game.Until(() => events.Contains(SensorEventType.DATA_DONE));
                // The trigger is reported before the shot data.
                Assert.True(events.IndexOf(SensorEventType.TRIGGER_DONE) < events.IndexOf(SensorEventType.DATA_DONE));
                Assert.True(sensor.GetSpeedParams().totalSpeed.TotalMeterPerSecond > 20);
                Assert.True(sensor.GetFlightParams().validPointCount >= 10);

                sensor.UpdateFirmware();
                // The upgrade result is asked for once progress reaches 100; the success event
                // follows.
                Game.Until(() => sensor.GetProgressPercent() == 100);
                sensor.GetUpgradeResult();
                Game.Until(() => events.Contains(SensorEventType.UPGRADE_SUCCESS));
            }
            finally
            {
                sensor.DeinitSensor();
            }
        }
    }
}
