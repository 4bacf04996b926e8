/*
 * Provides a mock TTPlayerPrefs that forwards each call straight to Unity's PlayerPrefs. Mock
 * values therefore live in Unity's local preference store. Getters return the given default when a
 * key is absent.
 */
using UnityEngine;

namespace TTSDK
{
    internal class TTPlayerPrefsMock : TTPlayerPrefs
    {
        /// <summary>
        /// This static field is not readonly, so it can be reassigned.
        /// </summary>
        public static TTPlayerPrefsMock Instance = new TTPlayerPrefsMock();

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
            // If the key is absent, Unity returns defaultValue, which is an empty string unless
            // the caller passes another.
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
            // This clears every PlayerPrefs key in the project, not only keys written through this
            // class.
            PlayerPrefs.DeleteAll();
        }

        public override void Save()
        {
            // Unity writes preferences to disk on application quit by default, and this forces the
            // write earlier.
            PlayerPrefs.Save();
        }
    }
}
