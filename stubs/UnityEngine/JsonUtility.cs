// Stand-in for UnityEngine.JsonUtility.FromJson: fills the public and [SerializeField] fields of a new T
// (numbers, bools, strings, enums, arrays, lists, nested [Serializable] classes and structs) from a JSON object;
// keys with no field are ignored, fields with no key keep their value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using var doc = JsonDocument.Parse(json);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            return Read(doc.RootElement, type);
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            // Element types are read recursively, so jagged arrays and lists of lists are filled
            // too. Unity's serializer does not support nested containers and leaves such fields
            // alone.
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => Read(x, et)).ToList();
                if (!t.IsArray) { var l = (IList)Activator.CreateInstance(t); items.ForEach(x => l.Add(x)); return l; }
                var a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            // Any class or struct gets its fields filled here, with or without [Serializable].
            // Unity skips fields whose custom class type lacks that attribute.
            var o = Activator.CreateInstance(t, true);
            for (var type = t; type != null && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && e.TryGetProperty(f.Name, out var v))
                        f.SetValue(o, Read(v, f.FieldType));
            return o;
        }
    }
}
