/*
 * Implements TTPlayerPrefs as a direct pass-through to Unity's PlayerPrefs, so values share its
 * storage and its defaults for missing keys, and Save simply forwards to PlayerPrefs.Save.
 */
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTPlayerPrefsImpl : TTPlayerPrefs
    {
        public static TTPlayerPrefsImpl Instance = new TTPlayerPrefsImpl();

        /// <summary>
        /// Every construction, including the static Instance created when the class is first used,
        /// runs TTFileSystemManager.MigratingData before any getter or setter on that object can be
        /// reached.
        /// </summary>
        public TTPlayerPrefsImpl()
        {
            // 迁移之前存储的数据
            TTFileSystemManager.MigratingData();
        }

        public override void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// defaultValue comes back only when the key is absent; since the two cases look alike, use
        /// HasKey to tell a stored value equal to the default apart.
        /// </summary>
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

        public override void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
