using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sensor
{
    /// <summary>
    /// Flight result of a shot: carry, side and apex, flight time in seconds, and the path with
    /// points in metres (x off line, y height, z downrange).
    /// </summary>
    [Serializable]
    public class FlightParams
    {
        public Distance carry;
        public Distance side;
        public Distance maxHeight;
        public float flightDuration;
        public int validPointCount;
        public List<Point> pts = new List<Point>();

        public FlightParams()
        {
        }

        /// <summary>
        /// The point list is copied, so editing one path leaves the other alone.
        /// </summary>
        public FlightParams(FlightParams other)
        {
            carry = other.carry;
            side = other.side;
            maxHeight = other.maxHeight;
            flightDuration = other.flightDuration;
            validPointCount = other.validPointCount;
            pts = new List<Point>(other.pts);
        }

        /// <summary>
        /// RIPE distances are in metres; its points have x downrange and z off line, swapped here
        /// as the recorded test shots are.
        /// </summary>
        public FlightParams(RIPE.RIPEFlightParamsType data)
        {
            carry = Distance.FromMeters(data.carry);
            side = Distance.FromMeters(data.side);
            maxHeight = Distance.FromMeters(data.maxHeight);
            flightDuration = data.flightDuration;
            validPointCount = data.validPointCount;
            for (int i = 0; i < validPointCount; i++)
            {
                RIPE.RIPEPointInSpaceType p = data.pts[i];
                pts.Add(new Point { point = new Vector3((float)p.z, (float)p.y, (float)p.x), time = (float)p.time });
            }
        }

        /// <summary>
        /// GBT distances and points are in yards and its points carry no time, so each point gets
        /// its share of the flight duration.
        /// </summary>
        public FlightParams(GBT.GBTFlightModalParamsType data)
        {
            carry = Distance.FromYards(data.carry);
            side = Distance.FromYards(data.side);
            maxHeight = Distance.FromYards(data.maxHeight);
            flightDuration = data.flightDuration;
            validPointCount = data.validPointCount;
            float toMeters = (float)(1 / Distance.METER_2_YARD);
            for (int i = 0; i < validPointCount; i++)
            {
                GBT.GBTPointInSpaceType p = data.pts[i];
                pts.Add(new Point { point = new Vector3(p.z, p.y, p.x) * toMeters, time = flightDuration * i / validPointCount });
            }
        }
    }
}
