using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Test
{
    /// <summary>
    /// Fits an ellipse around a set of points in the x-y plane of its parent: the convex hull of
    /// the points gives the smallest enclosing rectangle, and the ellipse through that rectangle's
    /// corners is drawn as a closed line.
    /// </summary>
    public class EllipseTesting : MonoBehaviour
    {
        [SerializeField] private UILineRenderer lineRenderer;
        [SerializeField] private int segments = 60;

        private List<Vertex> points = new List<Vertex>();
        private ConvexHullRectangle rectangle;

        public void ClearPoints()
        {
            points.Clear();
            rectangle = null;
            lineRenderer.Points = new Vector2[0];
        }

        public void AddPoint(Vector3 point)
        {
            points.Add(new Vertex { position = point });
        }

        /// <summary>
        /// Finds the smallest rectangle around the hull: one of its sides lies on a hull edge, so
        /// each edge direction is tried.
        /// </summary>
        public void Setup()
        {
            List<Vertex> hull = JarvisMarchAlgorithm.GetConvexHull(points);
            rectangle = null;
            if (hull.Count == 0)
            {
                return;
            }
            for (int i = 0; i < Mathf.Max(1, hull.Count); i++)
            {
                Vector3 edge = hull[(i + 1) % hull.Count].position - hull[i].position;
                float angle = edge.sqrMagnitude > 0 ? Mathf.Atan2(edge.y, edge.x) * Mathf.Rad2Deg : 0f;
                // Rotating the hull by -angle lays the edge along x, where the bounds are a plain
                // rectangle; rotating that back by +angle places it around the points.
                List<Vector3> turned = hull.ConvertAll(v => JarvisMarchAlgorithm.RotatePointAroundPivot(v.position, Vector3.zero, new Vector3(0, 0, -angle)));
                Rect bounds = Rect.MinMaxRect(turned.Min(v => v.x), turned.Min(v => v.y), turned.Max(v => v.x), turned.Max(v => v.y));
                var candidate = new ConvexHullRectangle(bounds, -angle, Vector3.zero);
                if (rectangle == null || candidate.area < rectangle.area)
                {
                    rectangle = candidate;
                }
            }
        }

        /// <summary>
        /// The ellipse passes through the rectangle's corners: its half axes are the half sides
        /// times the square root of two. Nothing is drawn before Setup has found a rectangle.
        /// </summary>
        public void DrawEllipse(bool isVisible)
        {
            gameObject.SetActive(isVisible);
            if (rectangle == null)
            {
                lineRenderer.Points = new Vector2[0];
                return;
            }
            Vector3 center = rectangle.center;
            Vector3 axisA = (rectangle.corners[1] - rectangle.corners[0]) / 2 * Mathf.Sqrt(2);
            Vector3 axisB = (rectangle.corners[3] - rectangle.corners[0]) / 2 * Mathf.Sqrt(2);
            var outline = new Vector2[segments + 1];
            for (int i = 0; i <= segments; i++)
            {
                float t = 2 * Mathf.PI * i / segments;
                Vector3 p = center + axisA * Mathf.Cos(t) + axisB * Mathf.Sin(t);
                outline[i] = new Vector2(p.x, p.y);
            }
            lineRenderer.Points = outline;
        }
    }
}
