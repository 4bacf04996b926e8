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
        private static readonly PrefsFile s_File = new PrefsFile("PlayerPrefs.json");

        internal static void Reload() => s_File.Reload();

        /// <summary>
        /// Each Set call rewrites the whole file at once. Unity keeps changes in memory until Save
        /// or application quit, so here nothing is lost if the host stops without saving.
        /// </summary>
        public static void SetInt(string key, int value) => s_File.Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => s_File.Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => s_File.Set(key, "string", value ?? "");

        public static int GetInt(string key, int defaultValue) => int.TryParse(s_File.Get(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => float.TryParse(s_File.Get(key, "float"), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue) => s_File.Get(key, "string") ?? defaultValue;

        public static bool HasKey(string key) => s_File.HasKey(key);
        public static void DeleteKey(string key) => s_File.DeleteKey(key);
        public static void DeleteAll() => s_File.DeleteAll();
        /// <summary>
        /// This only rewrites the file with values that each change has already written, so calling
        /// it adds nothing here. In Unity it is the call that flushes pending changes to disk.
        /// </summary>
        public static void Save() => s_File.Save();
    }

    /// <summary>
    /// Typed values (type name and text) by key, kept in a JSON file of the project's Library, read
    /// on first use and written on every change: PlayerPrefs' file, and UnityEditor.EditorPrefs' one.
    /// </summary>
    internal sealed class PrefsFile
    {
        private readonly object m_Lock = new object();
        private readonly string m_FileName;
        private Dictionary<string, Entry> m_Values;
        private string m_LoadedFrom;

        private sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        internal PrefsFile(string fileName) { m_FileName = fileName; }

        private string FilePath => Path.Combine(EngineLoop.ProjectPath, "Library", m_FileName);

        internal void Reload() { lock (m_Lock) { m_Values = null; m_LoadedFrom = null; } }

        private Dictionary<string, Entry> Values
        {
            get
            {
                var path = FilePath;
                if (m_Values != null && m_LoadedFrom == path) return m_Values;
                m_LoadedFrom = path;
                m_Values = new Dictionary<string, Entry>();
                try
                {
                    if (File.Exists(path))
                        m_Values = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>();
                }
                catch (Exception e) { Debug.LogWarning(Path.GetFileNameWithoutExtension(m_FileName) + ": can't read " + path + ": " + e.Message); }
                return m_Values;
            }
        }

        internal void Set(string key, string type, string value)
        {
            lock (m_Lock) { Values[key] = new Entry { Type = type, Value = value }; Write(); }
        }

        internal string Get(string key, string type)
        {
            lock (m_Lock) return Values.TryGetValue(key, out var e) && e.Type == type ? e.Value : null;
        }

        private void Write()
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(m_Values, new JsonSerializerOptions { WriteIndented = true }));
        }

        internal bool HasKey(string key) { lock (m_Lock) return Values.ContainsKey(key); }
        internal void DeleteKey(string key) { lock (m_Lock) { if (Values.Remove(key)) Write(); } }
        internal void DeleteAll() { lock (m_Lock) { Values.Clear(); Write(); } }
        internal void Save() { lock (m_Lock) Write(); }
    }
}
