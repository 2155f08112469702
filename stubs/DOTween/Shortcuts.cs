// Stand-in for DOTween's Transform shortcuts (ShortcutExtensions): DOMoveY, DORotate (the fast way: each
// angle turns by its shortest way), DOLocalPath (linear, at constant speed along the path's length, from the
// local position the tween starts at through the points) and DOKill. Each tween has its transform as target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>A float tween of an object's value, from the value it has when the tween starts.</summary>
        internal static Tweener FloatTween(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.Add(new Tweener(target, duration, () => start = get(), t => set(start + (endValue - start) * t)));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            FloatTween(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration,
                () =>
                {
                    start = target.rotation.eulerAngles;
                    change = new Vector3(Shortest(endValue.x - start.x), Shortest(endValue.y - start.y), Shortest(endValue.z - start.z));
                },
                t => target.rotation = Quaternion.Euler(start + change * t)));
        }

        static float Shortest(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f) degrees -= 360f;
            if (degrees < -180f) degrees += 360f;
            return degrees;
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            Vector3[] points = null;
            float[] reach = null;
            return DOTween.Add(new Tweener(target, duration,
                () =>
                {
                    points = new Vector3[path.Length + 1];
                    points[0] = target.localPosition;
                    Array.Copy(path, 0, points, 1, path.Length);
                    reach = new float[points.Length];
                    for (int i = 1; i < points.Length; i++) reach[i] = reach[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                },
                t => target.localPosition = PointAt(points, reach, t * reach[reach.Length - 1])));
        }

        static Vector3 PointAt(Vector3[] points, float[] reach, float distance)
        {
            for (int i = 1; i < points.Length; i++)
            {
                if (distance > reach[i]) continue;
                float length = reach[i] - reach[i - 1];
                return length > 0f ? Vector3.LerpUnclamped(points[i - 1], points[i], (distance - reach[i - 1]) / length) : points[i];
            }
            return points[points.Length - 1];
        }

        /// <summary>Kills the tweens that have this component as target; says how many.</summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
