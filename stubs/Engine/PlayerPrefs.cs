// Stand-in for Unity's PlayerPrefs: ints, floats and strings kept in DataFolder/prefs.json, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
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
                // Each change rewrites the whole file at once, whereas Unity keeps changes in
                // memory until Save is called or the application quits.
                Write();
            }
        }

        public static void SetInt(string key, int value) { Set(S.ints, key, value); }
        public static void SetString(string key, string value) { Set(S.strings, key, value ?? ""); }
        public static int GetInt(string key, int defaultValue) { lock (gate) return S.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue) { lock (gate) return S.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void Save() { lock (gate) Write(); }
    }
}
