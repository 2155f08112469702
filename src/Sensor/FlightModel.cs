using System;
using System.Collections.Generic;

namespace Sensor
{
    /// <summary>
    /// Ball flight from launch to landing, integrated in 1 ms steps under gravity, air drag and
    /// the Magnus force of the spin. The path is sampled every 0.1 s and ends with the landing
    /// point, in feet: TrajDownRange along the target line, TrajHeight up, TrajOffLine to the right.
    /// Positive back spin lifts the ball; positive side spin curves it to the right, as does a
    /// positive horizontal angle.
    /// </summary>
    public class FlightModel
    {
        const double GRAVITY = 9.80665;          // m/s²
        const double AIR_DENSITY = 1.225;        // kg/m³
        const double BALL_MASS = 0.04593;        // kg
        const double BALL_RADIUS = 0.021335;     // m
        const double STEP = 0.001;               // s
        const int STEPS_PER_SAMPLE = 100;        // one sample every 0.1 s
        const double SPIN_DECAY_TIME = 25;       // s for the spin to fall to 1/e
        const double MAX_FLIGHT_TIME = 20;       // s
        const double MPH_2_MS = 0.44704;
        const double METER_2_FEET = 1 / 0.3048;

        /// <summary>
        /// Number of samples in the Traj arrays, the landing point included.
        /// </summary>
        public int TrajDt;
        public double[] TrajOffLine = new double[0];
        public double[] TrajHeight = new double[0];
        public double[] TrajDownRange = new double[0];

        double flightTime;
        double carry;

        /// <param name="ballSpeed">mph</param>
        /// <param name="launchAngle">degrees up from the ground</param>
        /// <param name="backSpin">rpm, positive for back spin</param>
        /// <param name="sideSpin">rpm, positive curving right</param>
        /// <param name="horizontalAngle">degrees, positive to the right</param>
        /// <param name="isLeftHanded">mirrors the path so that right becomes left</param>
        public void Flight(double ballSpeed, double launchAngle, double backSpin, double sideSpin, double horizontalAngle, bool isLeftHanded)
        {
            double speed = ballSpeed * MPH_2_MS;
            double elevation = launchAngle * Math.PI / 180;
            double azimuth = horizontalAngle * Math.PI / 180;

            // x downrange, y up, z to the right: a right-handed frame, so the Magnus force is
            // spin × velocity. Back spin turns about the axis pointing right of the heading, side
            // spin about the downward axis.
            double vx = speed * Math.Cos(elevation) * Math.Cos(azimuth);
            double vy = speed * Math.Sin(elevation);
            double vz = speed * Math.Cos(elevation) * Math.Sin(azimuth);
            double rpmToRad = 2 * Math.PI / 60;
            double wx = -backSpin * rpmToRad * Math.Sin(azimuth);
            double wy = -sideSpin * rpmToRad;
            double wz = backSpin * rpmToRad * Math.Cos(azimuth);
            double spin0 = Math.Sqrt(wx * wx + wy * wy + wz * wz);

            double k = 0.5 * AIR_DENSITY * Math.PI * BALL_RADIUS * BALL_RADIUS / BALL_MASS;
            double x = 0, y = 0, z = 0, t = 0;
            var samples = new List<double[]> { new double[] { 0, 0, 0 } };

            for (int step = 1; t < MAX_FLIGHT_TIME; step++)
            {
                double v = Math.Sqrt(vx * vx + vy * vy + vz * vz);
                double spin = spin0 * Math.Exp(-t / SPIN_DECAY_TIME);
                double ax = 0, ay = -GRAVITY, az = 0;
                if (v > 0)
                {
                    // Drag and lift coefficients grow with the spin factor (surface speed over
                    // ball speed); lift is capped where it levels off in wind-tunnel data.
                    double spinFactor = BALL_RADIUS * spin / v;
                    double cd = 0.24 + 0.18 * spinFactor;
                    double cl = Math.Min(0.5 * Math.Pow(spinFactor, 0.4), 0.35);
                    double drag = k * cd * v;
                    double lift = spin0 > 0 ? k * cl * v / spin0 : 0;
                    ax += -drag * vx + lift * (wy * vz - wz * vy);
                    ay += -drag * vy + lift * (wz * vx - wx * vz);
                    az += -drag * vz + lift * (wx * vy - wy * vx);
                }

                vx += ax * STEP;
                vy += ay * STEP;
                vz += az * STEP;
                double px = x, py = y, pz = z;
                x += vx * STEP;
                y += vy * STEP;
                z += vz * STEP;
                t += STEP;

                if (y < 0)
                {
                    // Landing lies between the last two steps, where the height crosses zero.
                    double f = py / (py - y);
                    x = px + (x - px) * f;
                    z = pz + (z - pz) * f;
                    y = 0;
                    t += (f - 1) * STEP;
                    samples.Add(new double[] { x, y, z });
                    break;
                }

                if (step % STEPS_PER_SAMPLE == 0)
                    samples.Add(new double[] { x, y, z });
            }

            flightTime = t;
            carry = x;

            TrajDt = samples.Count;
            TrajDownRange = new double[TrajDt];
            TrajHeight = new double[TrajDt];
            TrajOffLine = new double[TrajDt];
            for (int i = 0; i < TrajDt; i++)
            {
                TrajDownRange[i] = samples[i][0] * METER_2_FEET;
                TrajHeight[i] = samples[i][1] * METER_2_FEET;
                TrajOffLine[i] = samples[i][2] * METER_2_FEET * (isLeftHanded ? -1 : 1);
            }
        }

        /// <summary>
        /// Seconds from launch to landing of the last Flight.
        /// </summary>
        public double GetFlightTime()
        {
            return flightTime;
        }

        /// <summary>
        /// Yards along the target line from launch to landing of the last Flight.
        /// </summary>
        public double GetCarry()
        {
            return carry * Distance.METER_2_YARD;
        }
    }
}
