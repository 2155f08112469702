/*
 * Each test builds a fresh GSenseSensor on a reset player and logs its events with Time.fixedTime,
 * so the spacing between events can be checked. Player.Run advances the clock. One test replays
 * every recorded shot and compares it with its file, one takes the shot folder away, and the last
 * checks unit conversions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Sensor;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The simulated monitor on the stand-in's player: events one per fixed step, and the recorded
    /// shots replayed in turn.
    /// </summary>
    [Collection("Player")]
    public class SensorTests
    {
        /// <summary>
        /// xUnit makes a new class instance per test, so each test starts with an empty list.
        /// </summary>
        readonly List<(SensorEventType e, float at)> events = new List<(SensorEventType, float)>();

        GSenseSensor StartSensor()
        {
            // The player is reset first so the timing below starts from a known clock.
            Player.Reset();
            var sensor = new GameObject("sensor").AddComponent<GSenseSensor>();
            sensor.onSensorEvent += (sender, e) => events.Add((e, Time.fixedTime));
            sensor.InitSensor();
            // A tenth of a second lets initialisation events arrive; the tests clear the list
            // before they measure.
            Player.Run(0.1f);
            return sensor;
        }

        [Fact]
        public void FindsAndConnectsWithOneEventPerFixedStep()
        {
            var sensor = StartSensor();
            Assert.Same(sensor, GSenseSensor.instance);

            events.Clear();
            float start = Time.fixedTime;
            sensor.FindSensor();
            Player.Run(1.5f);
            Assert.Equal(new[] { SensorEventType.FINDING, SensorEventType.FIND_DONE }, events.Select(x => x.e));
            // FIND_DONE arrives 1 to 1.1 s after the search starts.
            Assert.InRange(events[1].at - start, 1f, 1.1f);
            Assert.Equal(3, sensor.GetSensorList().Length);

            events.Clear();
            Assert.True(sensor.ConnectToSensor(sensor.GetSensorList()[0]));
            Player.Run(0.2f);
            Assert.Equal(new[] { SensorEventType.CONNECT_DONE, SensorEventType.BOXDATA_DONE }, events.Select(x => x.e));
            // The two connect events come exactly one fixed step apart.
            Assert.Equal(Time.fixedDeltaTime, events[1].at - events[0].at, 4);
            Assert.Equal("XXX", sensor.GetBoxStaticParams().boxSerialNumber);
            Assert.Equal("1.0.8", sensor.GetBoxStaticParams().boxFWVersionInfo.GetString());
        }

        [Fact]
        public void ReplaysRecordedShotsInTurnAndWrapsAround()
        {
            var sensor = StartSensor();
            string[] files = Directory.GetFiles(Application.streamingAssetsPath + "/testData/Skytrak/")
                .Where(p => Path.GetExtension(p) == ".dat").ToArray();
            Assert.True(files.Length >= 3);

            // Runs one more push than there are files, so the last push wraps to file 0: with 3
            // files it pushes 4 times.
            for (int i = 0; i <= files.Length; i++)
            {
                events.Clear();
                sensor.PushTest();
                Player.Run(0.5f);
                // Within 0.5 s only the trigger is reported; the data follows by 1.2 s.
                Assert.Equal(new[] { SensorEventType.TRIGGER_DONE }, events.Select(x => x.e));
                Player.Run(0.7f);
                Assert.Equal(SensorEventType.DATA_DONE, events.Last().e);

                using var doc = JsonDocument.Parse(File.ReadAllText(files[i % files.Length]));
                JsonElement speed = doc.RootElement.GetProperty("speed"), spin = doc.RootElement.GetProperty("spin");
                JsonElement flight = doc.RootElement.GetProperty("flight");
                Assert.Equal(speed.GetProperty("totalSpeed").GetDouble(), sensor.GetSpeedParams().totalSpeed.TotalMeterPerSecond, 3);
                Assert.Equal(spin.GetProperty("backSpin").GetSingle(), sensor.GetSpinParams().backSpin);
                // Every recorded backspin is negative.
                Assert.True(sensor.GetSpinParams().backSpin < 0);

                // The file's x is downrange, which the layout keeps in z.
                FlightParams shot = sensor.GetFlightParams();
                // The last valid point sits at index validPointCount - 1, and the sensor keeps
                // exactly that many points.
                JsonElement last = flight.GetProperty("pts")[shot.validPointCount - 1];
                Assert.Equal(flight.GetProperty("validPointCount").GetInt32(), shot.pts.Count);
                Assert.True(shot.pts.Count >= 10);
                Assert.Equal(last.GetProperty("x").GetSingle(), shot.pts.Last().point.z);
                // The file's z lands in the point's x.
                Assert.Equal(last.GetProperty("z").GetSingle(), shot.pts.Last().point.x);
                Assert.Equal(flight.GetProperty("carry").GetDouble(), shot.carry.TotalMeters, 3);
            }
        }

        /// <summary>
        /// With no recorded shot in the folder only the trigger is reported; with no folder the
        /// push throws after reporting it.
        /// </summary>
        [Fact]
        public void AnEmptyOrMissingTestDataFolderReportsOnlyTheTrigger()
        {
            var sensor = StartSensor();
            string folder = Application.streamingAssetsPath + "/testData/Skytrak";
            string aside = folder + ".aside";
            // The real folder is moved aside and put back in finally, even if the test fails.
            Directory.Move(folder, aside);
            try
            {
                Directory.CreateDirectory(folder);
                events.Clear();
                sensor.PushTest();
                Player.Run(1.5f);
                Assert.Equal(new[] { SensorEventType.TRIGGER_DONE }, events.Select(x => x.e));

                Directory.Delete(folder);
                events.Clear();
                // With no folder the push throws, yet the trigger is still reported afterwards.
                Assert.Throws<DirectoryNotFoundException>(() => sensor.PushTest());
                Player.Run(1.5f);
                Assert.Equal(new[] { SensorEventType.TRIGGER_DONE }, events.Select(x => x.e));
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder);
                Directory.Move(aside, folder);
            }
        }

        [Fact]
        public void SpeedAndDistanceConvertBetweenUnits()
        {
            // 100 mph is 44.704 m/s and 100 m/s is 328.084 ft/s; asking for the COUNT unit throws.
            Assert.Equal(44.704, Speed.FromMPH(100).TotalMeterPerSecond, 3);
            Assert.Equal(36, Speed.FromKMH(36).TotalKMH, 6);
            Assert.Equal(30, Speed.SetValueAs(30, Speed.UNIT.MPH).GetValueAs(Speed.UNIT.MPH), 6);
            Assert.Equal(328.084, Speed.FromMeterPerSecond(100).TotalFPS, 3);
            Assert.Throws<System.Exception>(() => Speed.FromMPH(1).GetValueAs(Speed.UNIT.COUNT));

            // 100 yards is 91.44 m. SetValueAs replaces the initial 10 m, and COUNT throws here
            // too.
            Assert.Equal(91.44, Distance.FromYards(100).TotalMeters, 2);
            var d = Distance.InitValueAs(10, Distance.UNIT.METER);
            d.SetValueAs(50, Distance.UNIT.YARD);
            Assert.Equal(50, d.GetValueAs(Distance.UNIT.YARD), 6);
            Assert.Throws<System.Exception>(() => Distance.InitValueAs(1, Distance.UNIT.COUNT));
        }
    }
}
