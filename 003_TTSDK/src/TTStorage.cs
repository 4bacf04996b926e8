/*
 * Key-value storage in the container, reached by synchronous bridge calls. Every call goes through
 * CallSync, which turns any exception into a logged null, so a failed set or delete gives the
 * caller no sign. Each read first asks getStorageInfoSync for the key list and fetches the value
 * only when the key is listed. It then checks the JSON kind and falls back to the caller's default
 * on a mismatch.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 容器的本地存储（key-value），经桥同步调用容器的 storage 接口；PlayerPrefs 在容器内改用它。
    /// </summary>
    public static class TTStorage
    {
        private const string TAG = "TTStorage";

        /// <summary>
        /// 经桥同步调用容器接口，出错时记日志并返回 null；TTFileSystemManagerWebGL 也用它
        /// </summary>
        internal static JsonData CallSync(string method, JsonData param)
        {
            try
            {
                // A thrown exception and a null reply both reach callers as null.
                return UNBridge.CallSync(method, param);
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, method + " failed: " + e.Message);
                return null;
            }
        }

        private static void SetSync(string key, JsonData data)
        {
            CallSync("setStorageSync", new JsonData { ["key"] = key, ["data"] = data });
        }

        private static JsonData GetSync(string key)
        {
            // Each read costs two bridge calls: one for the key list and one for the value.
            return HasKeySync(key) ? CallSync("getStorageSync", new JsonData { ["key"] = key }) : null;
        }

        public static void SetIntSync(string key, int value)
        {
            SetSync(key, value);
        }

        public static int GetIntSync(string key, int defaultValue = 0)
        {
            var data = GetSync(key);
            // A value stored as a double, for example by SetFloatSync, is not an int here, so the
            // default is returned.
            return data != null && data.IsInt ? (int)data : defaultValue;
        }

        public static void SetFloatSync(string key, float value)
        {
            // The float is widened to a double so it is stored as a JSON number; GetFloatSync
            // narrows it back.
            SetSync(key, (double)value);
        }

        public static float GetFloatSync(string key, float defaultValue = 0)
        {
            var data = GetSync(key);
            if (data == null) return defaultValue;
            if (data.IsDouble) return (float)(double)data;
            // A whole number that reads back as an int, such as a stored 3, still gives 3f instead
            // of the default.
            if (data.IsInt) return (int)data;
            return defaultValue;
        }

        public static void SetStringSync(string key, string value)
        {
            SetSync(key, value);
        }

        public static string GetStringSync(string key, string defaultValue = "")
        {
            var data = GetSync(key);
            return data != null && data.IsString ? (string)data : defaultValue;
        }

        /// <summary>
        /// 以容器 getStorageInfoSync 给出的 keys 判断
        /// </summary>
        public static bool HasKeySync(string key)
        {
            var info = CallSync("getStorageInfoSync", null);
            if (info == null || !info.IsObject || !info.ContainsKey("keys") || !info["keys"].IsArray)
            {
                // Any malformed info reply counts as the key being absent, so every Get then
                // returns its default.
                return false;
            }
            var keys = info["keys"];
            for (var i = 0; i < keys.Count; i++)
            {
                // Keys are matched by exact, case-sensitive string equality, and non-string
                // entries are skipped.
                if (keys[i].IsString && (string)keys[i] == key) return true;
            }
            return false;
        }

        public static void DeleteKeySync(string key)
        {
            CallSync("removeStorageSync", new JsonData { ["key"] = key });
        }

        public static void DeleteAllSync()
        {
            CallSync("clearStorageSync", null);
        }
    }
}
