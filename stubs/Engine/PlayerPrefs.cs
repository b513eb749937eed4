// Stand-in for Unity's PlayerPrefs: ints, floats and strings kept in DataFolder/prefs.json, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    public class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static readonly object gate = new object();

        static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "prefs.json"); } }

        static Store S
        {
            get
            {
                if (store != null) return store;
                store = new Store();
                try
                {
                    if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store();
                }
                catch (Exception e) { Debug.LogWarning("[PlayerPrefs] could not read " + FilePath + ": " + e.Message); }
                return store;
            }
        }

        internal static void ResetCache() { lock (gate) store = null; }

        static void Write()
        {
            Directory.CreateDirectory(EngineHost.DataFolder);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, FilePath, true);
        }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            lock (gate)
            {
                S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key);
                into[key] = value;
                Write();
            }
        }

        public static void SetInt(string key, int value) { Set(S.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(S.floats, key, value); }
        public static void SetString(string key, string value) { Set(S.strings, key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { lock (gate) return S.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { lock (gate) return S.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (gate) return S.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { lock (gate) return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); Write(); } }
        public static void DeleteAll() { lock (gate) { store = new Store(); Write(); } }
        public static void Save() { lock (gate) Write(); }
    }
}
