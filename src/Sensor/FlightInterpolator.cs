/*
 * Turns measured launch speed, launch angles and spin into a trajectory made of timed points, and
 * also estimates club speed from ball speed and backspin. OnShotDataAvaliable creates a new shared
 * FlightModel, runs it through the private OnShotDataAvailable, and then reads its flight time. It
 * must run first, because the private method uses the static flightmodel field. Raw samples are
 * converted to meters, cut off at landing, and smoothed into a Bezier curve. The club-speed
 * estimate comes from a spin-based formula and is then scaled by two tables keyed on speed bands.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

namespace Sensor
{
    public class FlightInterpolator
    {
        static public FlightModel flightmodel;
        const double mBallDiam = 0.14;
        const double mBallWeight = 1.62;

        /// <summary>
        /// Each returned Point carries the same time value: the total flight time divided by the
        /// number of smoothed points. This is a per-step interval, not a running timestamp. For
        /// example, a 6 s flight with 49 points gives a dt of about 0.122 s on every point.
        /// </summary>
        public static List<Point> OnShotDataAvaliable(SpeedParams speedParams, SpinParams spinParams)
        {
            flightmodel = new FlightModel();

            List<Vector3> vecList = OnShotDataAvailable((float)speedParams.totalSpeed.TotalMPH, speedParams.launchAngle, speedParams.horizontalAngle, spinParams.backSpin, spinParams.sideSpin);

            double flightTime = flightmodel.GetFlightTime();
            float dt = (float)(flightTime / vecList.Count);

            return vecList.ConvertAll(arg => new Point { point = arg, time = dt });
        }

        private static List<Vector3> OnShotDataAvailable(float fBallSpeed, float fLaunchAngle, float fHorizontalAngle, float fBackSpin, float fSideSpin)
        {
            float fLaunchAngle2 = fLaunchAngle;
            // Ball speed is rounded to a whole number before the model runs, so 93.6 becomes 94.
            float xValue = Mathf.RoundToInt(fBallSpeed);

            // Both spin values are passed to the model with their signs flipped.
            flightmodel.Flight(xValue, fLaunchAngle2, -fBackSpin, -fSideSpin, fHorizontalAngle, false);
            int TrajDt = flightmodel.TrajDt;
            List<UnityEngine.Vector3> vecList = new List<UnityEngine.Vector3>();

            for (int i = 0; i < TrajDt; i++)
            {
                // Model output is in feet and is scaled to meters. The Vector3 axes are x for
                // offline distance, y for height and z for downrange distance.
                float fBallMoveOffLine = (float)(flightmodel.TrajOffLine[i] * 0.3048);
                float fBallMoveHeight = (float)(flightmodel.TrajHeight[i] * 0.3048);
                float fBallMoveDistance = (float)(flightmodel.TrajDownRange[i] * 0.3048);
                Vector3 pt = new Vector3(fBallMoveOffLine, fBallMoveHeight, fBallMoveDistance);

                // Once past the first four samples, the first point at or below ground is kept as
                // the landing point and ends the loop. A later sample with zero downrange distance
                // ends it without being kept.
                if (i > 3 && fBallMoveHeight <= 0)
                {
                    vecList.Add(pt);
                    break;
                }
                else if (i != 0 && fBallMoveDistance == 0)
                    break;
                else
                    vecList.Add(pt);
            }

            vecList = GetInverseLerpPath(vecList.ToArray(), 10f).ToList();

            return vecList;
        }

        /// <summary>
        /// Evaluates one Bezier curve that uses every input point as a control point, using
        /// repeated linear blends (de Casteljau). It samples n*round(smoothness)-1 points at t =
        /// k/count, so t never reaches 1 and the last input point is approached but not included.
        /// For example, 5 points with smoothness 10 give 49 samples. Empty input gives an empty
        /// result. Each sample costs on the order of n² blends.
        /// </summary>
        private static Vector3[] GetInverseLerpPath(Vector3[] arrayToCurve, float smoothness)
        {
            List<Vector3> tempVectorList;
            int pointsLength = 0;
            int curvedPointsCount = 0;

            if (smoothness < 1.0f) smoothness = 1.0f;

            pointsLength = arrayToCurve.Length;

            curvedPointsCount = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
            curvedPointsCount = Mathf.Max(curvedPointsCount, 0);

            var curvedPoints = new List<Vector3>(curvedPointsCount);
            float t = 0.0f;

            for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedPointsCount; pointInTimeOnCurve++)
            {
                t = Mathf.InverseLerp(0, curvedPointsCount, pointInTimeOnCurve);
                // The working copy is rebuilt for every sample because the blending overwrites it
                // in place.
                tempVectorList = new List<Vector3>(arrayToCurve);

                for (int j = pointsLength - 1; j > 0; j--)
                {
                    for (int i = 0; i < j; i++)
                    {
                        tempVectorList[i] = (1 - t) * tempVectorList[i] + t * tempVectorList[i + 1];
                    }
                }
                curvedPoints.Add(tempVectorList[0]);
            }

            return curvedPoints.ToArray();
        }

        /// <summary>
        /// Backspin in rpm is converted to rad/s through 2π/60 and combined with the ball's speed
        /// in ft/s. This gives a spin term and an angle (atan, taken to degrees and back), and the
        /// club speed is that term divided by the angle's sine. The result in m/s is corrected by
        /// verifyClubSpeed, then by a ball-speed band factor. Balls at or below 30 m/s are raised
        /// by 1.128, and those at or above 55 m/s are lowered by 0.958. For example, at 57 m/s the
        /// result gets ×1.06 and then ×0.958.
        /// </summary>
        public static Speed GetClubSpeed(Speed _ballSpeed, double backSpin)
        {
            var LoftAngle = 200.0;    //ground Value
            var Cd = _ballSpeed.TotalFPS;         //ball  speed
            var ForwardSpin = 0.0;    //back spin
            var p = 0.003146946259295691d;
            var mR = 0.13999999999999999 / 2 / 12;
            var I = 0.4 * p * mR * mR;
            var m = LoftAngle / 28.349 / 16 / 32.174048;
            var K = 1 - 0.0011 * Cd * 3600 / 5280;
            ForwardSpin = backSpin * (Mathf.PI * 2 / 60) * I / mR;
            double A = Mathd.Sqrt(p * Cd * (p * Cd) - ForwardSpin * ForwardSpin);
            double Theta = (1 + K) * ForwardSpin * (1 / m + 1 / p + mR * mR / I) / (A * (1 / m + 1 / p));
            Theta = System.Math.Atan(Theta) * 180 / Mathf.PI;
            Speed CsV = Speed.FromFPS(ForwardSpin * (1 / m + 1 / p + mR * mR / I) / (Mathd.Sin(Theta / 180 * Mathf.PI)));

            var ClubSpeed = CsV.TotalMeterPerSecond;
            var ballSpeed = _ballSpeed.TotalMeterPerSecond;

            double result = verifyClubSpeed(ClubSpeed);

            // Speeds of 30–35 m/s and above 95 m/s fall into no band here and get no band factor.
            if (ballSpeed > 35 && ballSpeed <= 50)
                result *= 1.07;
            else if (ballSpeed > 50 && ballSpeed <= 60)
                result *= 1.06;
            else if (ballSpeed > 60 && ballSpeed <= 70)
                result *= 1.07;
            else if (ballSpeed > 70 && ballSpeed <= 75)
                result *= 1.08;
            else if (ballSpeed > 75 && ballSpeed <= 80)
                result *= 1.10;
            else if (ballSpeed > 80 && ballSpeed <= 95)
                result *= 1.13;

            if (ballSpeed <= 30)
                result *= 1.128;

            if (ballSpeed >= 55)
                result *= 0.958;

            return Speed.FromMeterPerSecond(result);
        }

        /// <summary>
        /// Scales the speed by a factor chosen from 5 m/s bands. It lowers speeds above 45 and
        /// raises lower ones, more strongly the slower they are. For example, 38 m/s × 1.07 gives
        /// 40.66.
        /// </summary>
        static double verifyClubSpeed(double clubSpeedMPS)
        {
            if (clubSpeedMPS > 65)
                clubSpeedMPS *= 0.95;
            else if (clubSpeedMPS > 60)
                clubSpeedMPS *= 0.96;
            else if (clubSpeedMPS > 55)
                clubSpeedMPS *= 0.97;
            else if (clubSpeedMPS > 50)
                clubSpeedMPS *= 0.98;
            else if (clubSpeedMPS > 45)
                clubSpeedMPS *= 0.99;
            else if (clubSpeedMPS > 40)
                clubSpeedMPS *= 1.01;
            else if (clubSpeedMPS > 35)
                clubSpeedMPS *= 1.07;
            else if (clubSpeedMPS > 30)
                clubSpeedMPS *= 1.12;
            else if (clubSpeedMPS > 25)
                clubSpeedMPS *= 1.21;
            else if (clubSpeedMPS > 20)
                clubSpeedMPS *= 1.23;
            else if (clubSpeedMPS > 15)
                clubSpeedMPS *= 1.4;
            else if (clubSpeedMPS > 10)
                clubSpeedMPS *= 1.43;
            else if (clubSpeedMPS > 5)
                clubSpeedMPS *= 1.44;
            else
                clubSpeedMPS *= 1.45;

            return clubSpeedMPS;
        }
    }
}
