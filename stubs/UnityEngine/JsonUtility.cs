// Stands in for Unity's UnityEngine.JsonUtility: serializes the fields Unity serializes (public
// or [SerializeField], not [NonSerialized]) of serializable classes/structs, with nested objects,
// arrays and List<T>; enums as numbers; dictionaries and properties are skipped, as in Unity.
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
    public static partial class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || typeof(IList).IsAssignableFrom(t)) return "{}";
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    WriteObject(w, obj, 0);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !f.IsPublic) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (f.Name.Contains("k__BackingField") && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!Serializable(f.FieldType)) continue;
                    yield return f;
                }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t == typeof(decimal)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t) is Type e && !e.IsArray && !IsList(e) && Serializable(e);
            if (IsList(t)) { var e = Element(t); return !e.IsArray && !IsList(e) && Serializable(e); }
            // Fields referencing a UnityEngine.Object are left out here, whereas Unity's
            // JsonUtility writes them as an object holding the instanceID.
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            if (t.IsInterface || t.IsAbstract || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.Namespace == "UnityEngine" && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (obj != null && depth < 10)
                foreach (var f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.FieldType, f.GetValue(obj), depth + 1);
                }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, Type type, object value, int depth)
        {
            if (type == typeof(string)) { w.WriteStringValue((string)value ?? ""); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (type == typeof(char)) { w.WriteNumberValue((char)value); return; }
            if (type == typeof(float)) { WriteFloat(w, (float)value); return; }
            if (type == typeof(double)) { WriteFloat(w, (double)value); return; }
            if (type == typeof(decimal)) { w.WriteNumberValue((decimal)value); return; }
            if (type == typeof(ulong)) { w.WriteNumberValue((ulong)value); return; }
            if (type.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (type.IsArray || IsList(type))
            {
                w.WriteStartArray();
                if (value != null)
                    foreach (var item in (IEnumerable)value) WriteValue(w, Element(type), item, depth);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, value ?? (depth < 10 ? CreateDefault(type) : null), depth);
        }

        private static void WriteFloat(Utf8JsonWriter w, double v)
        {
            if (double.IsNaN(v) || double.IsInfinity(v)) w.WriteNumberValue(0);
            else w.WriteRawValue(v.ToString("R", CultureInfo.InvariantCulture));
        }

        private static object CreateDefault(Type t)
        {
            try { return Activator.CreateInstance(t, true); } catch (Exception) { return null; }
        }
    }
}
