using System.Collections.Generic;
using UnityEngine;

namespace Test
{
    /// <summary>
    /// Convex hull of points in the x-y plane by gift wrapping, and the rotation helper the hull
    /// rectangles use.
    /// </summary>
    public static class JarvisMarchAlgorithm
    {
        public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
        {
            return Quaternion.Euler(angles) * (point - pivot) + pivot;
        }

        /// <summary>
        /// Hull corners in counter-clockwise order, starting at the leftmost point; points on an
        /// edge are left out.
        /// </summary>
        public static List<Vertex> GetConvexHull(List<Vertex> points)
        {
            var hull = new List<Vertex>();
            if (points.Count < 3)
            {
                hull.AddRange(points);
                return hull;
            }

            Vertex start = points[0];
            foreach (var p in points)
            {
                if (p.position.x < start.position.x || (p.position.x == start.position.x && p.position.y < start.position.y))
                {
                    start = p;
                }
            }

            Vertex current = start;
            do
            {
                hull.Add(current);
                Vertex next = points[0] == current ? points[1] : points[0];
                foreach (var candidate in points)
                {
                    if (candidate == current)
                    {
                        continue;
                    }
                    float cross = Cross(current, next, candidate);
                    // Clockwise of the current edge, or on it but farther: wrap tighter.
                    if (cross < 0 || (cross == 0 && Distance(current, candidate) > Distance(current, next)))
                    {
                        next = candidate;
                    }
                }
                current = next;
            }
            while (current != start && hull.Count <= points.Count);

            return hull;
        }

        static float Cross(Vertex o, Vertex a, Vertex b)
        {
            Vector2 oa = a.GetPos2D_XY() - o.GetPos2D_XY();
            Vector2 ob = b.GetPos2D_XY() - o.GetPos2D_XY();
            return oa.x * ob.y - oa.y * ob.x;
        }

        static float Distance(Vertex a, Vertex b)
        {
            return Vector2.Distance(a.GetPos2D_XY(), b.GetPos2D_XY());
        }
    }
}
