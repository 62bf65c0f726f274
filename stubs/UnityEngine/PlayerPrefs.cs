// Stand-in for the Unity engine: PlayerPrefs, kept in <Application.persistentDataPath>/PlayerPrefs.json
// (written by Save, at the end of each frame that changed it, and at exit; read again when the path changes
// and after Engine.Reset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string loadedFrom;
        static bool dirty;

        static PlayerPrefs() { AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush(); }

        /// <summary>
        /// The prefs are a JSON file under persistentDataPath in this stub; Unity keeps them in the
        /// platform's own store, such as the registry on Windows or a plist on macOS.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                if (dirty) Write();
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                {
                    var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
                    foreach (var p in s.ints) values[p.Key] = p.Value;
                    foreach (var p in s.floats) values[p.Key] = p.Value;
                    foreach (var p in s.strings) values[p.Key] = p.Value;
                }
                return values;
            }
        }

        static void Set(string key, object value) { lock (gate) { Data[key] = value; dirty = true; } }
        static T Get<T>(string key, T defaultValue) { lock (gate) return Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) { lock (gate) return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { Data.Remove(key); dirty = true; } }
        public static void DeleteAll() { lock (gate) { Data.Clear(); dirty = true; } }
        public static void Save() { lock (gate) { _ = Data; Write(); } }

        internal static void Flush() { lock (gate) if (dirty) Write(); }
        // Engine.Reset: the next read comes from the file again, as in a new run.
        internal static void Unload() { lock (gate) { if (dirty) Write(); values = null; } }

        static void Write()
        {
            var s = new Store();
            foreach (var p in values)
                if (p.Value is int i) s.ints[p.Key] = i;
                else if (p.Value is float f) s.floats[p.Key] = f;
                else s.strings[p.Key] = (string)p.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(s));
            dirty = false;
        }
    }
}
