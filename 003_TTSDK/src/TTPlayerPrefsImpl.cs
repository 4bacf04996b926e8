/*
 * Stores key-value preferences by passing every call straight to Unity's PlayerPrefs, with the
 * defaults given in each signature. Building the static Instance runs the constructor, which calls
 * TTFileSystemManager.MigratingData before any get or set on that instance.
 */
using UnityEngine;

namespace TTSDK
{
    internal class TTPlayerPrefsImpl : TTPlayerPrefs
    {
        public static TTPlayerPrefsImpl Instance = new TTPlayerPrefsImpl();

        public TTPlayerPrefsImpl()
        {
            // Runs on every construction, so creating a second instance would repeat the call.
            TTFileSystemManager.MigratingData();
        }

        public override void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public override int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public override void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public override float GetFloat(string key, float defaultValue = 0)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public override void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public override string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public override bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public override void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public override void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// Unity writes modified preferences to disk on Save.
        /// </summary>
        public override void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
