/*
 * Serializable test versions of the shot and flight data, with inputs in meters and m/s. Each
 * type's GetParams converts it into the matching runtime type through Speed and Distance.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

namespace Sensor
{
    [Serializable]
    public class TestSpeedParams
    {
        public float totalSpeed;
        public float totalSpeedConfidence;

        public float launchAngle;
        public float launchAngleConfidence;

        public float horizontalAngle;
        public float horizontalAngleConfidence;

        public BoxBallPositionType startBallPositionStatus;

        public SpeedParams GetParams()
        {
            // totalSpeed is read as meters per second.
            return new SpeedParams
            {
                totalSpeed = Speed.FromMeterPerSecond(totalSpeed),
                totalSpeedConfidence = totalSpeedConfidence,
                launchAngle = launchAngle,
                launchAngleConfidence = launchAngleConfidence,
                horizontalAngle = horizontalAngle,
                horizontalAngleConfidence = horizontalAngleConfidence,
                startBallPositionStatus = startBallPositionStatus
            };
        }
    }

    [Serializable]
    public class TestSpinParams
    {
        public float totalSpin;

        public float backSpin;

        public float sideSpin;

        public float spinAxis;

        public float measurementConfidence;

        public SpinParams GetParams()
        {
            return new SpinParams
            {
                totalSpin = totalSpin,
                backSpin = backSpin,
                sideSpin = sideSpin,
                spinAxis = spinAxis,
                measurementConfidence = measurementConfidence
            };
        }
    }

    [Serializable]
    public class TestFlightParams
    {
        public float carry;
        public float side;
        public float maxHeight;
        public float flightDuration;

        public int validPointCount;

        public List<TestPoint> pts;

        public FlightParams GetParams()
        {
            // carry, side and maxHeight are taken as meters.
            return new FlightParams
            {
                carry = Distance.FromMeters(carry),
                side = Distance.FromMeters(side),
                maxHeight = Distance.FromMeters(maxHeight),
                flightDuration = flightDuration,
                validPointCount = validPointCount,
                pts = pts.Select(x => x.GetParams()).Take(validPointCount).ToList()
            };
        }
    }

    [Serializable]
    public class TestPoint
    {
        public float x;
        public float y;
        public float z;
        public float time;

        public Point GetParams()
        {
            return new Point
            {
                point = new Vector3(z, y, x),
                time = time
            };
        }
    }
}
