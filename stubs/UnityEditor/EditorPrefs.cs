// Stands in for UnityEditor.EditorPrefs: editor preferences kept as JSON in the project's
// Library/EditorPrefs.json, read on first use and written on every change (the file store of
// UnityEngine.PlayerPrefs, in a file of its own).
using System.Globalization;
using UnityEngine;

namespace UnityEditor
{
    public static partial class EditorPrefs
    {
        private static readonly PrefsFile Prefs = new PrefsFile("EditorPrefs.json");

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.Get(key, "string") ?? defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return int.TryParse(Prefs.Get(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return bool.TryParse(Prefs.Get(key, "bool"), out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Prefs.Set(key, "string", value); }
        public static void SetInt(string key, int value) { Prefs.Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetBool(string key, bool value) { Prefs.Set(key, "bool", value.ToString()); }
    }
}
