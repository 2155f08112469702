// Stand-in for UnityEngine.Object: names, destruction (a destroyed object compares equal to null and
// converts to false, as in Unity), Instantiate as a deep copy of a GameObject hierarchy, and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;
        readonly int instanceId = ++nextInstanceId;
        string objectName;

        internal bool isDestroyed;

        public virtual string name
        {
            get { return objectName ?? ""; }
            set { objectName = value; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && isDestroyed;
        }

        public override int GetHashCode() => instanceId;

        public override string ToString() => IsNull(this) ? "null" : string.Format("{0} ({1})", name, GetType().FullName);

        // ---------------------------------------------------------------- destruction

        /// <summary>Destruction happens at the end of the current frame (or after <paramref name="t"/> seconds).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            Player.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (IsNull(obj)) return;
            Player.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.keptOnLoad = true;
        }

        // ---------------------------------------------------------------- lookups

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);

        public static Object FindObjectOfType(Type type, bool includeInactive = false) =>
            FindObjectsOfType(type, includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            var result = new List<Object>();
            foreach (var go in Player.LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.components)
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }

        // ---------------------------------------------------------------- Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Instantiate((Object)original, parent, instantiateInWorldSpace);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Instantiate((Object)original, parent, false);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static Object Instantiate(Object original) => Instantiate(original, null, false);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // An asset: a shallow copy that is its own object.
                var asset = (Object)original.MemberwiseCloneObject();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneHierarchy(sourceGo, map);
            copy.name = sourceGo.name + "(Clone)";

            // Copy the serialized state of each component, pointing references inside the copy into the copy.
            foreach (var pair in map.ToList())
                if (pair.Key is Component src)
                    SerializedCopier.CopyFields(src, (Component)pair.Value, map);

            copy.transform.SetParentInternal(parent);
            if (parent != null && instantiateInWorldSpace)
            {
                copy.transform.position = sourceGo.transform.position;
                copy.transform.rotation = sourceGo.transform.rotation;
            }

            // The copy comes alive as a whole: Awake and OnEnable now, Start before its first Update.
            if (copy.activeInHierarchy) copy.ActivateHierarchy();

            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.activeSelf, source.transform);
            copy.isPlaceholder = source.isPlaceholder;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                var cc = copy.AddComponentUninitialized(c.GetType());
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                if (child.gameObject.isDestroyed) continue;
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParentInternal(copy.transform);
            }
            return copy;
        }

        internal object MemberwiseCloneObject() => MemberwiseClone();
    }

    /// <summary>
    /// Copies what Unity serializes (public or [SerializeField] fields, not [NonSerialized]) from one
    /// object to another: engine objects inside the copied hierarchy are remapped, lists, arrays and
    /// [Serializable] classes are copied by value.
    /// </summary>
    static class SerializedCopier
    {
        public static IEnumerable<FieldInfo> SerializedFields(Type type, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        public static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform) return;
            foreach (var f in SerializedFields(src.GetType(), typeof(Component)))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, 0));
            if (src is Behaviour b) ((Behaviour)dst).enabledInternal = b.enabled;
        }

        static object CloneValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), type.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CloneValue(item, type.GetGenericArguments()[0], map, depth + 1));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType)
            {
                object copy;
                try { copy = type.IsValueType ? value : Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { return value; }
                foreach (var f in SerializedFields(type, null))
                    f.SetValue(copy, CloneValue(f.GetValue(value), f.FieldType, map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
