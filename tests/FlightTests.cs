/*
 * Checks the ball-flight path and carry produced from recorded shots, which are stored as JSON
 * under streaming assets, and from hand-built speed and spin values. Fly returns the interpolated
 * path together with the carry read from the static flight model right after that call. The tests
 * cover a recorded drive's path shape, height, landing point and timing, the growth of carry as
 * ball speed rises, the sign conventions of spin and horizontal angle, and the club speed
 * estimated from ball speed and spin.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sensor;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The ball-flight path of FlightInterpolator and the model under it, on the recorded shots.
    /// </summary>
    public class FlightTests
    {
        /// <summary>
        /// The .dat file's whole text is parsed as JSON into TestData, and a missing file throws.
        /// </summary>
        static TestData Shot(string name)
        {
            string path = Path.Combine(Application.streamingAssetsPath, "testData", "Skytrak", name + ".dat");
            return JsonUtility.FromJson<TestData>(File.ReadAllText(path));
        }

        /// <summary>
        /// The carry must be read straight after OnShotDataAvaliable, because flightmodel is a
        /// single static object that every later call reuses.
        /// </summary>
        static (List<Point> path, double carryYards) Fly(SpeedParams speed, SpinParams spin)
        {
            List<Point> path = FlightInterpolator.OnShotDataAvaliable(speed, spin);
            return (path, FlightInterpolator.flightmodel.GetCarry());
        }

        [Fact]
        public void RecordedDriveRisesAndLandsNearItsCarry()
        {
            TestData shot = Shot("01_driver");
            var (path, carry) = Fly(shot.speed.GetParams(), shot.spin.GetParams());

            Assert.InRange(carry, 230, 260);
            // The path starts exactly at the origin.
            Assert.Equal(Vector3.zero, path[0].point);
            Assert.InRange(path.Max(p => p.point.y), 20f, 40f);
            Assert.InRange(path.Last().point.y, 0f, 1f);
            // Every point lies further along z than the one before it, so the ball never moves
            // back toward the tee.
            for (int i = 1; i < path.Count; i++)
                Assert.True(path[i].point.z > path[i - 1].point.z);
            // The last point's z must equal the carry in yards divided by METER_2_YARD, compared
            // at zero decimal places.
            Assert.Equal(carry / Distance.METER_2_YARD, path.Last().point.z, 0);
            // Each point carries the same step: the flight time over the number of points.
            Assert.Equal(FlightInterpolator.flightmodel.GetFlightTime() / path.Count, path[5].time, 5);
            Assert.InRange(FlightInterpolator.flightmodel.GetFlightTime(), 5.5, 8);
        }

        [Fact]
        public void CarryGrowsWithBallSpeed()
        {
            TestData shot = Shot("02_iron");
            SpeedParams speed = shot.speed.GetParams();
            double previous = 0;
            foreach (float ms in new[] { 35f, 45f, 55f, 65f })
            {
                // Only the total speed changes between runs; the launch values and spin come from
                // the same iron recording each time.
                speed.totalSpeed = Speed.FromMeterPerSecond(ms);
                double carry = Fly(speed, shot.spin.GetParams()).carryYards;
                // Each 10 m/s step must add more than 10 yards. Because previous starts at 0, the
                // first speed only has to carry beyond 10 yards.
                Assert.True(carry > previous + 10, $"{ms} m/s carried {carry} yd after {previous}");
                previous = carry;
            }
        }

        /// <summary>
        /// The sensor gives real back spin as a negative number; side spin and horizontal angle
        /// move the landing off line.
        /// </summary>
        [Fact]
        public void SpinSignsFollowTheSensorConvention()
        {
            var speed = new SpeedParams { totalSpeed = Speed.FromMeterPerSecond(60), launchAngle = 12 };
            // This is the baseline with every spin value left at zero.
            double noSpin = Fly(speed, new SpinParams()).carryYards;
            var (backPath, withBackSpin) = Fly(speed, new SpinParams { backSpin = -3000 });
            Assert.True(withBackSpin > noSpin + 30);
            // Back spin alone, with zero horizontal angle, keeps the landing on x = 0 to three
            // decimals.
            Assert.Equal(0f, backPath.Last().point.x, 3);

            float hook = Fly(speed, new SpinParams { backSpin = -3000, sideSpin = 800 }).path.Last().point.x;
            float slice = Fly(speed, new SpinParams { backSpin = -3000, sideSpin = -800 }).path.Last().point.x;
            // Positive side spin must land below x = -5 and negative side spin above x = 5.
            Assert.True(hook < -5 && slice > 5, $"{hook} {slice}");

            // A 3 degree horizontal angle with no side spin is enough by itself to push the
            // landing past x = 5.
            speed.horizontalAngle = 3;
            Assert.True(Fly(speed, new SpinParams { backSpin = -3000 }).path.Last().point.x > 5);
        }

        [Fact]
        public void ClubSpeedFollowsBallSpeedAndSpin()
        {
            Speed driver = FlightInterpolator.GetClubSpeed(Speed.FromMeterPerSecond(70), -2500);
            Speed wedge = FlightInterpolator.GetClubSpeed(Speed.FromMeterPerSecond(40), -9000);
            // A 70 m/s ball at -2500 spin must imply a club speed between 70 / 1.6 and 70 / 1.3
            // m/s. A 40 m/s ball at -9000 spin must imply between 40 / 1.4 and 40 m/s.
            Assert.InRange(70 / driver.TotalMeterPerSecond, 1.3, 1.6);
            Assert.InRange(40 / wedge.TotalMeterPerSecond, 1.0, 1.4);
            // A negative CompareTo means the wedge's club speed is the slower of the two.
            Assert.True(wedge.CompareTo(driver) < 0);
        }
    }
}
