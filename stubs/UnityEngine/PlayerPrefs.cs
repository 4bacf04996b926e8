// Stands in for Unity's UnityEngine.PlayerPrefs: values kept in a file of the project
// (Library/PlayerPrefs.json), written at once, so they survive a new host run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public partial class PlayerPrefs
    {
        private static readonly object s_Lock = new object();
        private static Dictionary<string, Entry> s_Values;
        private static string s_LoadedFrom;

        private sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        private static string FilePath => Path.Combine(EngineLoop.ProjectPath, "Library", "PlayerPrefs.json");

        internal static void Reload() { lock (s_Lock) { s_Values = null; s_LoadedFrom = null; } }

        private static Dictionary<string, Entry> Values
        {
            get
            {
                var path = FilePath;
                if (s_Values != null && s_LoadedFrom == path) return s_Values;
                s_LoadedFrom = path;
                s_Values = new Dictionary<string, Entry>();
                try
                {
                    if (File.Exists(path))
                        s_Values = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>();
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: can't read " + path + ": " + e.Message); }
                return s_Values;
            }
        }

        private static void Set(string key, string type, string value)
        {
            lock (s_Lock) { Values[key] = new Entry { Type = type, Value = value }; Write(); }
        }

        private static string Get(string key, string type)
        {
            lock (s_Lock) return Values.TryGetValue(key, out var e) && e.Type == type ? e.Value : null;
        }

        private static void Write()
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(s_Values, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");

        public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => float.TryParse(Get(key, "float"), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (Values.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (s_Lock) { Values.Clear(); Write(); } }
        public static void Save() { lock (s_Lock) Write(); }
    }
}
