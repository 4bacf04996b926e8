/*
 * Gives the same static API as Unity's PlayerPrefs but picks a backend on every call:
 * TTSDK.TTStorage's synchronous calls when the TTSDK file system allows local storage and its data
 * is migrated, and UnityEngine.PlayerPrefs otherwise. The check runs again on each call, so the
 * backend can change between two calls. After such a change, reads, HasKey and deletes act only on
 * the store chosen at that moment.
 */
using UnityEngine;

public class PlayerPrefs
{
    /// <summary>
    /// Both conditions must hold. If either is false, every method falls back to
    /// UnityEngine.PlayerPrefs.
    /// </summary>
    static bool CanUseLocalStorage()
    {
        return TTSDK.TTFileSystemManager.CanUseLocalStorage() && TTSDK.TTFileSystemManager.IsDataMigrated();
    }

    public static void SetInt(string key, int value)
    {
        if (CanUseLocalStorage())
        {
            TTSDK.TTStorage.SetIntSync(key, value);
            return;
        }

        UnityEngine.PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// The caller's defaultValue goes to whichever backend is chosen, so a missing key yields the
    /// same default in either store.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        if (CanUseLocalStorage())
        {
            return TTSDK.TTStorage.GetIntSync(key, defaultValue);
        }

        return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        if (CanUseLocalStorage())
        {
            TTSDK.TTStorage.SetFloatSync(key, value);
            return;
        }

        UnityEngine.PlayerPrefs.SetFloat(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0)
    {
        if (CanUseLocalStorage())
        {
            return TTSDK.TTStorage.GetFloatSync(key, defaultValue);
        }

        return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        if (CanUseLocalStorage())
        {
            TTSDK.TTStorage.SetStringSync(key, value);
            return;
        }

        UnityEngine.PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// With the default argument, a missing key reads back as an empty string from either backend.
    /// </summary>
    public static string GetString(string key, string defaultValue = "")
    {
        if (CanUseLocalStorage())
        {
            return TTSDK.TTStorage.GetStringSync(key, defaultValue);
        }

        return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
    }

    public static bool HasKey(string key)
    {
        if (CanUseLocalStorage())
        {
            return TTSDK.TTStorage.HasKeySync(key);
        }

        return UnityEngine.PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        if (CanUseLocalStorage())
        {
            TTSDK.TTStorage.DeleteKeySync(key);
            return;
        }

        UnityEngine.PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Clears only the backend chosen right now. Keys held in the other store stay in place.
    /// </summary>
    public static void DeleteAll()
    {
        if (CanUseLocalStorage())
        {
            TTSDK.TTStorage.DeleteAllSync();
            return;
        }

        UnityEngine.PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// The TTStorage branch returns without doing anything, because this method issues no flush for
    /// it. Save flushes only Unity's PlayerPrefs, and only while that is the active backend.
    /// </summary>
    public static void Save()
    {
        if (CanUseLocalStorage())
        {
            return;
        }

        UnityEngine.PlayerPrefs.Save();
    }
}
