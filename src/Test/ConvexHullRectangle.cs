/*
 * Rectangle rotated about a pivot. Width and height are stored as a and b, and area as their
 * product, all taken from the unrotated rect. Corners are stored in order (xMin,yMin),
 * (xMax,yMin), (xMax,yMax), (xMin,yMax), each rotated about the pivot around the Z axis by −angle.
 * center averages the opposite corners 0 and 2, which gives the true center even after rotation;
 * for a rect at (0,0) sized 4×2 before rotation, that is (2,1) with area 8.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Test
{
    public class ConvexHullRectangle
    {
        public List<Vector3> corners;
        public Vector3 center
        {
            get { return (corners[0] + corners[2]) / 2; }
        }
        public float angle;
        public float area;
        public float a, b;

        public ConvexHullRectangle(Rect rect, float angle, Vector3 pivot)
        {
            a = rect.width;
            b = rect.height;
            corners = new List<Vector3>
            {
                new Vector3(rect.xMin, rect.yMin, 0),
                new Vector3(rect.xMax, rect.yMin, 0),
                new Vector3(rect.xMax, rect.yMax, 0),
                new Vector3(rect.xMin, rect.yMax, 0)
            }
            .ConvertAll(v =>
            {
                return JarvisMarchAlgorithm.RotatePointAroundPivot(v, pivot, new Vector3(0, 0, -angle));
            });
            area = a * b;
            this.angle = angle;
        }
    }
}
