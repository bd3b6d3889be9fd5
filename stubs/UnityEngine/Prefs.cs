// Stand-in for Unity's PlayerPrefs, JsonUtility and the attributes that mark what the engine
// serializes. Prefs live in a JSON file in the data folder; JsonUtility hands on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // A field the engine saves and fills even when it is not public.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    // Kept in PlayerPrefs.json under Application.persistentDataPath. Every Set writes the file at
    // once, so nothing is lost when the process ends. When the data folder changes, the file in the
    // new folder is read.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        static string loadedFrom;
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Write();
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value ?? string.Empty;
            Write();
        }

        static Dictionary<string, object> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, FileName);
            if (path != loadedFrom)
            {
                values = Read(path);
                loadedFrom = path;
            }
            return values;
        }

        static Dictionary<string, object> Read(string path)
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(path)) return result;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(path)))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out int i)) result[p.Name] = i;
                    else if (p.Value.ValueKind == JsonValueKind.String) result[p.Name] = p.Value.GetString();
                }
            }
            return result;
        }

        static void Write()
        {
            string tmp = loadedFrom + ".tmp";
            using (FileStream fs = File.Create(tmp))
            using (var w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in values)
                {
                    if (kv.Value is int i) w.WriteNumber(kv.Key, i);
                    else w.WriteString(kv.Key, (string)kv.Value);
                }
                w.WriteEndObject();
            }
            File.Move(tmp, loadedFrom, true);
        }
    }

    // Public fields and [SerializeField] fields, base class first; nested [Serializable] structs and
    // classes as objects; arrays and List<T> as arrays; enums as numbers. Properties, static,
    // readonly and [NonSerialized] fields are left out. A null string is written as "", a null array
    // as [] and a null nested object as one with default fields. Reading fills only the fields the
    // text names; the rest keep the values the type starts with, but an array or list left null is
    // made empty, as the engine never leaves one null.
    public static class JsonUtility
    {
        static readonly JsonElement EmptyArray = JsonDocument.Parse("[]").RootElement;

        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    WriteObject(w, obj);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                return (T)ReadObject(doc.RootElement, typeof(T), null);
            }
        }

        static List<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            var result = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSupported(f.FieldType, true)) continue;
                    result.Add(f);
                }
            }
            return result;
        }

        static bool IsSupported(Type t, bool allowList)
        {
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr) && t != typeof(char);
            if (t == typeof(string) || t.IsEnum) return true;
            Type element = ElementType(t);
            if (element != null) return allowList && IsSupported(element, false);
            // Other library types (dictionaries, sets, ...) are not saved.
            if (t.IsAbstract || t.IsGenericTypeDefinition || typeof(IEnumerable).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // The element type of an array or a List<T>; null for anything else.
        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static object New(Type t)
        {
            return Activator.CreateInstance(t, true);
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.FieldType, f.GetValue(obj));
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, Type t, object v)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? string.Empty);
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else
            {
                Type element = ElementType(t);
                if (element != null)
                {
                    w.WriteStartArray();
                    if (v != null)
                        foreach (object item in (IEnumerable)v) WriteValue(w, element, item);
                    w.WriteEndArray();
                }
                else
                {
                    WriteObject(w, v ?? New(t));
                }
            }
        }

        static object ReadObject(JsonElement e, Type t, object target)
        {
            if (target == null) target = New(t);
            foreach (FieldInfo f in Fields(t))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v))
                    f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
                else if (f.GetValue(target) == null && ElementType(f.FieldType) != null)
                    f.SetValue(target, ReadValue(EmptyArray, f.FieldType, null));
            }
            return target;
        }

        // A value whose kind does not suit the field leaves the field as it was.
        static object ReadValue(JsonElement e, Type t, object current)
        {
            if (t == typeof(string))
            {
                if (e.ValueKind == JsonValueKind.String) return e.GetString();
                return e.ValueKind == JsonValueKind.Null ? null : current;
            }
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True) return true;
                return e.ValueKind == JsonValueKind.False ? false : current;
            }
            if (t.IsEnum || t.IsPrimitive)
            {
                if (e.ValueKind != JsonValueKind.Number) return current;
                if (t == typeof(float)) return (float)e.GetDouble();
                if (t == typeof(double)) return e.GetDouble();
                if (t == typeof(ulong)) return e.TryGetUInt64(out ulong u) ? u : (ulong)e.GetDouble();
                long n = e.TryGetInt64(out long l) ? l : (long)e.GetDouble();
                return t.IsEnum ? Enum.ToObject(t, n) : Convert.ChangeType(n, t);
            }
            Type element = ElementType(t);
            if (element != null)
            {
                if (e.ValueKind != JsonValueKind.Array) return current;
                var items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                    items.Add(ReadValue(item, element, element.IsValueType ? New(element) : null));
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)New(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return current;
            return ReadObject(e, t, t.IsValueType ? current : New(t));
        }
    }
}
