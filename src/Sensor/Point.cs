using System;
using UnityEngine;

namespace Sensor
{
    /// <summary>
    /// A point of a flight path in metres: x off line, y height, z downrange.
    /// </summary>
    [Serializable]
    public struct Point
    {
        public Vector3 point;
        public float time;
    }
}
