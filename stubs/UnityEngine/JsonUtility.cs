// Stand-in for UnityEngine.JsonUtility with Unity's rules: public and [SerializeField] fields (not
// properties, not [NonSerialized], not dictionaries), nested [Serializable] classes and structs, lists
// and arrays, enums as numbers; a null nested class is written as a default one; engine objects are left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(writer, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object target = typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Object).IsAssignableFrom(type)
                ? throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.")
                : Activator.CreateInstance(type, true);
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            return ReadInto(doc.RootElement, target, type);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            Type stop = typeof(Object).IsAssignableFrom(type) ? typeof(Object) : null;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != stop && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    yield return f;
                }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            // Fields that hold engine objects or delegates are dropped from both writing and
            // reading here. Unity's JsonUtility does something else for engine object references:
            // it writes each one as an object holding its instanceID.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType()) && !IsCollection(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]) && !IsCollection(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsCollection(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        // ---------------------------------------------------------------- writing

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth < 10)
                foreach (var f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string)) { w.WriteStringValue((string)value ?? ""); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (type == typeof(float)) { WriteFloat(w, (float)value); return; }
            if (type == typeof(double)) { WriteDouble(w, (double)value); return; }
            if (type == typeof(char)) { w.WriteNumberValue((char)value); return; }
            if (type.IsPrimitive || type == typeof(decimal)) { w.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
            if (IsCollection(type))
            {
                w.WriteStartArray();
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (value != null)
                    foreach (var item in (IEnumerable)value) WriteValue(w, item ?? CreateDefault(element), element, depth + 1);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, value ?? CreateDefault(type), depth);
        }

        static void WriteFloat(Utf8JsonWriter w, float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteNumberValue(0);
            else w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture));
        }

        static void WriteDouble(Utf8JsonWriter w, double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNumberValue(0);
            else w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture));
        }

        static object CreateDefault(Type type) => type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type, true);

        // ---------------------------------------------------------------- reading

        static object ReadInto(JsonElement element, object target, Type type)
        {
            foreach (var f in Fields(type))
            {
                if (!element.TryGetProperty(f.Name, out var value)) continue;
                f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
            }
            return target;
        }

        static object ReadValue(JsonElement e, Type type, object existing)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? "" : e.GetRawText();
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(type, e.GetInt64());
                return e.ValueKind == JsonValueKind.String && Enum.TryParse(type, e.GetString(), out var parsed) ? parsed : existing;
            }
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (e.ValueKind != JsonValueKind.Number) return existing;
                double d = e.GetDouble();
                if (type == typeof(float)) return (float)d;
                if (type == typeof(double)) return d;
                return Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
            }
            if (IsCollection(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (var item in e.EnumerateArray()) items.Add(ReadValue(item, element, CreateDefault(element)));
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return existing;
            object target = type.IsValueType ? (existing ?? Activator.CreateInstance(type)) : Activator.CreateInstance(type, true);
            return ReadInto(e, target, type);
        }
    }
}
