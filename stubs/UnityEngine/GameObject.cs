// Stand-in for UnityEngine.GameObject: components, active state with Unity's Awake/OnEnable/OnDisable
// order, tags, and the placeholder behaviour of unwritten scene content (see Placeholders.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        Transform ownTransform;

        /// <summary>Made by the placeholder filler (or copied from such an object): answers missing lookups with blanks.</summary>
        internal bool isPlaceholder;
        /// <summary>Kept across scene loads (DontDestroyOnLoad).</summary>
        internal bool keptOnLoad;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true, null) { }

        public GameObject(string name, params Type[] components) : this(name, true, null)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool active, Transform likeTransform)
        {
            this.name = name;
            this.active = active;
            // Every object gets a RectTransform in this stub, even outside UI; Unity gives a plain
            // Transform, and only UI objects carry a RectTransform.
            ownTransform = new RectTransform();
            ownTransform.AttachTo(this);
            if (likeTransform != null) ownTransform.CopyLocalFrom(likeTransform);
            components.Add(ownTransform);
            Player.Register(this);
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed) return false;
                for (Transform t = ownTransform; t != null; t = t.parent)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        /// <summary>
        /// Any string is compared as it is here; Unity reports an error when tagName is not a tag
        /// defined in the project.
        /// </summary>
        public bool CompareTag(string tagName) => tag == tagName;

        public void SetActive(bool value)
        {
            if (active == value || isDestroyed) return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive) DeactivateHierarchy();
            active = value;
            if (value && activeInHierarchy) ActivateHierarchy();
        }

        /// <summary>Runs Awake (once) and OnEnable for every component that is now live, parents first.</summary>
        internal void ActivateHierarchy()
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToList()) c.OnBecameActive();
            foreach (Transform child in ownTransform.children.ToList())
                if (child.gameObject.active) child.gameObject.ActivateHierarchy();
        }

        internal void DeactivateHierarchy()
        {
            foreach (Transform child in ownTransform.children.ToList())
                if (child.gameObject.active) child.gameObject.DeactivateHierarchy();
            foreach (var c in components.ToList()) c.OnBecameInactive();
        }

        // ---------------------------------------------------------------- components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);

            // Asking for any Transform type gives back the existing transform here; in Unity,
            // adding a RectTransform replaces a plain Transform, and adding a Transform is
            // refused.
            if (typeof(Transform).IsAssignableFrom(type))
                return ownTransform;
            Component c = AddComponentUninitialized(type);
            Placeholders.Fill(c);
            if (activeInHierarchy) c.OnBecameActive();
            return c;
        }

        internal Component AddComponentUninitialized(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("Cannot add a component of type " + type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.AttachTo(this);
            components.Add(c);
            return c;
        }

        internal void RemoveComponent(Component c) => components.Remove(c);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
            // A placeholder object adds and returns the missing component instead of failing,
            // whereas Unity's GetComponent gives null when no such component is attached.
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !isDestroyed)
                return AddComponent(type);
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && o == null);
        }

        public T[] GetComponents<T>() => components.Where(c => !c.isDestroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, result, includeInactive);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components)
                if (!c.isDestroyed && c is T t) result.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, result, includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components)
                    if (!c.isDestroyed && c is T found) return found;
            }
            return default;
        }

        // ---------------------------------------------------------------- lookups

        /// <summary>An active object by name, or by path "a/b/c" from a root.</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Player.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    if (go.transform.parent != null) continue;
                    string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                    if (go.name != parts[0]) continue;
                    Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }
    }
}
