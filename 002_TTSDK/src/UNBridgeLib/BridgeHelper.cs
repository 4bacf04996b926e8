/*
 * Bridge support types: a deprecated logging shim that forwards only errors, the holder for a
 * call's result delegates, lenient JSON accessors that return defaults instead of throwing, and
 * the bridge version constant.
 */
using TTSDK.UNBridgeLib.LitJson;
using System;
using System.Diagnostics;

namespace TTSDK.UNBridgeLib
{
    // ReSharper disable once InconsistentNaming
    [Obsolete("Use TTSDK.TTSDKLog.Debug / Warning / Error instead. LogUtils is kept only for backward compatibility.", false)]
    public class LogUtils
    {
        public static readonly int LV = 1;
        public static readonly int LD = 2;
        public static readonly int LW = 3;
        public static readonly int LE = 4;

        public static bool DEBUG = false;

        public static int LogLevel = LD;

        /// <summary>
        /// Because of the Conditional attribute, calls to V, D and W are removed at compile time
        /// unless the caller is built with TTSDK_LOG_DEBUG defined.
        /// </summary>
        [Conditional("TTSDK_LOG_DEBUG")]
        public static void V(string msg)
        {
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void D(string msg)
        {
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void W(string msg)
        {
        }

        /// <summary>
        /// Unlike the other three, E is not conditional, so every call reaches TTSDKLog.Error.
        /// </summary>
        public static void E(string msg)
        {
            TTSDKLog.Error(msg);
        }
    }

    public class BridgeCallBack
    {
        public OnSuccessDelegate OnSuccess { get; set; }
        [Obsolete("错误码优化使用OnFail，替代")]
        public OnFailedDelegate OnFailed { get; set; }
        public FailedDelegate OnFail { get; set; }
        public OnTimeoutDelegate OnTimeout { get; set; }
        public Int64 AddTime { get; set; }
        public Int64 TimeoutTime { get; set; }
    }

    public class DataUtils
    {
        /// <summary>
        /// Missing key, null, or an unparsable string all give 0, so 0 cannot be told apart from a
        /// real zero. Example: "42" gives 42. A long is cast without a check, so 5000000000 wraps
        /// to 705032704.
        /// </summary>
        public static int GetInt(JsonData data, string key)
        {
            if (!data.ContainsKey(key)) return 0;
            var value = data[key];

            if (value == null) return 0;

            if (value.IsInt)
            {
                return (int)value;
            }
            else if (value.IsLong)
            {
                return (int)(long)value;
            }
            else if (value.IsString)
            {
                int intValue;
                if (int.TryParse((string)value, out intValue))
                {
                    return intValue;
                }
            }
            return 0;
        }

        public static string GetString(JsonData data, string key)
        {
            // A missing key or a null value yields an empty string. A non-string value yields its
            // ToString form.
            return data.ContainsKey(key) ? data[key]?.ToString() ?? "" : "";
        }

        /// <summary>
        /// Gives null for a missing key; GetObject below behaves identically.
        /// </summary>
        public static JsonData GetData(JsonData data, string key)
        {
            return data.ContainsKey(key) ? data[key] : null;
        }

        public static JsonData GetObject(JsonData map, string key)
        {
            return map.ContainsKey(key) ? map[key] : null;
        }
    }

    public class BridgeVersion
    {
        public const int VERSION_CODE = 1;
    }
}
