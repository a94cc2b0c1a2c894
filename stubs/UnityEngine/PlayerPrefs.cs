// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings by key, kept in the JSON file Host.PrefsFile
// ({"key": {"i": 1}, "other": {"s": "text"}}), written on each change so a second start remembers.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(Host.PrefsFile))
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(Host.PrefsFile)).RootElement.EnumerateObject())
                        foreach (var v in p.Value.EnumerateObject())
                            data[p.Name] = v.Name == "i" ? v.Value.GetInt32() : v.Name == "f" ? v.Value.GetSingle() : (object)v.Value.GetString();
                return data;
            }
        }
        internal static void Forget() => data = null;

        /// <summary>
        /// Each change rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save() => File.WriteAllText(Host.PrefsFile, JsonSerializer.Serialize(Data.ToDictionary(p => p.Key,
            p => p.Value is int ? new Dictionary<string, object> { ["i"] = p.Value } : p.Value is float ? new Dictionary<string, object> { ["f"] = p.Value } : new Dictionary<string, object> { ["s"] = p.Value })));
    }
}
