/*
 * Declares an abstract key-value preference store with int, float and string accessors, key
 * checks, deletion and Save. Getters take a default, which is 0, 0.0f or "" when omitted;
 * implementations supply storage.
 */
namespace TTSDK
{
    public abstract class TTPlayerPrefs
    {
        public abstract void SetInt(string key, int value);

        public abstract int GetInt(string key, int defaultValue = 0);

        public abstract void SetFloat(string key, float value);

        public abstract float GetFloat(string key, float defaultValue = 0.0f);

        public abstract void SetString(string key, string value);

        public abstract string GetString(string key, string defaultValue = "");

        public abstract bool HasKey(string key);

        public abstract void DeleteKey(string key);

        public abstract void DeleteAll();

        public abstract void Save();
    }
}
