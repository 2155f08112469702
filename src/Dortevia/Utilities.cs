using System.Collections.Generic;
using UnityEngine;

namespace Dortevia
{
    /// <summary>
    /// Lookups in a transform's hierarchy, inactive children included.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The first descendant with the name, searched level by level, so the shallowest match
        /// wins; null when there is none.
        /// </summary>
        public static Transform FindDeepChildByName(Transform parent, string name)
        {
            var queue = new Queue<Transform>();
            queue.Enqueue(parent);
            while (queue.Count > 0)
            {
                foreach (Transform child in queue.Dequeue())
                {
                    if (child.name == name)
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// The component on the nearest ancestor that has one, the transform itself included, or
        /// null.
        /// </summary>
        public static T FindParentByComponent<T>(this Transform child) where T : Component
        {
            for (Transform t = child; t != null; t = t.parent)
            {
                T component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// The first direct child carrying the tag, or null.
        /// </summary>
        public static Transform FindChildByTag(this Transform parent, string tag)
        {
            foreach (Transform child in parent)
            {
                if (child.CompareTag(tag))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Every descendant carrying the tag, parents before their children.
        /// </summary>
        public static List<Transform> FindDeepChildrenByTag(this Transform parent, string tag)
        {
            var result = new List<Transform>();
            foreach (Transform child in parent)
            {
                if (child.CompareTag(tag))
                {
                    result.Add(child);
                }
                result.AddRange(child.FindDeepChildrenByTag(tag));
            }
            return result;
        }
    }
}
