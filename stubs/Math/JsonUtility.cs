// Stand-in for UnityEngine.JsonUtility (Unity is not here): Unity's serialization rules by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Compact output only; Unity's ToJson(object, bool prettyPrint) overload has no
        /// counterpart here.
        /// </summary>
        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        // A new T; fields missing from the JSON keep what T's constructor and initialisers set.
        public static T FromJson<T>(string json)
        {
            // Any type is built here, MonoBehaviour and ScriptableObject subclasses too, which
            // Unity's FromJson rejects, pointing to FromJsonOverwrite, absent from this stub.
            using var doc = JsonDocument.Parse(json);
            return (T)Read(doc.RootElement, typeof(T));
        }

        // Public or [SerializeField], not static, readonly or [NonSerialized], of a type Unity serializes.
        static IEnumerable<FieldInfo> Fields(Type t) =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
             .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType));

        static bool Serializable(Type t) =>
            t.IsArray ? Serializable(t.GetElementType())
            : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
            : t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsDefined(typeof(SerializableAttribute), false);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static void Write(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsPrimitive || t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(IList).IsAssignableFrom(t))
            {
                w.WriteStartArray();
                if (v != null) foreach (object item in (IList)v) Write(w, item, ElementType(t));
                w.WriteEndArray();
            }
            else
            {
                // Unity writes a default instance for a null field.
                v ??= Activator.CreateInstance(t, true);
                w.WriteStartObject();
                foreach (FieldInfo f in Fields(t))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(v), f.FieldType);
                }
                w.WriteEndObject();
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(double)) return e.GetDouble();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetInt64(), t);
            if (typeof(IList).IsAssignableFrom(t))
            {
                var items = e.EnumerateArray().Select(i => Read(i, ElementType(t))).ToArray();
                IList list = t.IsArray ? Array.CreateInstance(ElementType(t), items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++)
                    if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            object o = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Fields(t))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(o, Read(v, f.FieldType));
            return o;
        }
    }
}
