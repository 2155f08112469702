// Stand-in for the engine's assets and renderers: blank Sprite, Material, TextAsset, AudioClip,
// PhysicMaterial and ScriptableObject; AudioSource, Animator (Play remembers the state), TrailRenderer,
// MeshRenderer, Camera and Canvas as plain state; AnimationCurve and Gizmos.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    public class AudioClip : Object { }

    public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }

    public class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; } = PhysicMaterialCombine.Average;
    }

    public class AudioSource : Behaviour { }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string currentState { get; private set; }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        /// <summary>
        /// Only records stateName here: layer and normalizedTime are ignored and nothing plays,
        /// whereas Unity's Animator starts that state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        /// <summary>
        /// material hands back the stored object itself here, whereas Unity's Renderer.material
        /// makes a copy of the shared material for this renderer on first use.
        /// </summary>
        public Material material { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
    }

    public class MeshRenderer : Renderer
    {
        public MeshRenderer() { materials = new[] { new Material(), new Material(), new Material(), new Material() }; }
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting { get; set; } = true;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void Clear() { }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<(float time, float value)> keyList = new List<(float, float)>();

        public int length => keyList.Count;

        /// <summary>Adds a key in time order; a key at a time already held is refused (-1), as in Unity.</summary>
        public int AddKey(float time, float value)
        {
            if (keyList.Any(k => k.time == time)) return -1;
            int index = keyList.FindIndex(k => k.time > time);
            if (index < 0) index = keyList.Count;
            keyList.Insert(index, (time, value));
            return index;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>A perspective projection: x and y in 0..1 across the view, z the distance ahead.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            if (orthographic)
                return new Vector3(0.5f + local.x / (2f * orthographicSize * aspect), 0.5f + local.y / (2f * orthographicSize), local.z);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = local.z == 0f ? 1e-5f : local.z;
            return new Vector3(0.5f + local.x / (2f * z * tan * aspect), 0.5f + local.y / (2f * z * tan), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class Canvas : Behaviour { }

    public static class RectTransformUtility
    {
        /// <summary>The screen point in the rectangle's local space (overlay canvases: the camera may be null).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam is ignored here, the point is taken as a world point at z 0, and the result is
            // always true; Unity casts a ray through the camera onto the rectangle's plane and
            // returns false when it misses.
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
