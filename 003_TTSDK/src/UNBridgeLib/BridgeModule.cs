 /*
  * Holds the plain types the bridge passes around. These are a callback holder with success,
  * failure and timeout delegates plus timing fields, and lenient readers that pull values out of a
  * JsonData object by key. The readers return 0, an empty string or null for a missing key instead
  * of throwing. The file also holds the bridge version constant.
  */
 using System;
using TTSDK.UNBridgeLib.LitJson;
using AOT;
using UnityEngine;

namespace TTSDK.UNBridgeLib {
#pragma warning disable 1591
    public class BridgeCallBack {

        public OnSuccessDelegate OnSuccess { get; set; }

        [Obsolete("错误码优化使用OnFail，替代")]
        public OnFailedDelegate OnFailed { get; set; }

        public FailedDelegate OnFail { get; set; }

        public OnTimeoutDelegate OnTimeout { get; set; }

        public long AddTime { get; set; }

        public long TimeoutTime { get; set; }
    }

    public class DataUtils {

        /// <summary>
        /// Get Int Type
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetInt(JsonData data, string key) {
            // Accepts a JSON int, a long or a numeric string. A long outside the int range is
            // narrowed by the cast rather than rejected. Anything else gives 0, so "42" yields 42
            // and "4x" yields 0.
            if (data.ContainsKey(key)) {
                var value = data[key];
                if ((object)value == null) {
                    return 0;
                }
                if (value.IsInt)
                {
                    return (int)value;
                }
                else if (value.IsLong){
                    return (int)(long)value;
                }
                else if (value.IsString) {
                    int j1;
                    if (int.TryParse((string)value, out j1)) {
                        return j1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Get String Type
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetString(JsonData data, string key) {
            if (data.ContainsKey(key)) {
                var value = data[key];
                // A key holding a null value gives an empty string, the same as a missing key. Any
                // other value is rendered through JsonData.ToString.
                return (object)value == null ? "" : value.ToString();
            }
            return "";
        }


        /// <summary>
        /// Get JsonData Type
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static JsonData GetData(JsonData data,string key) {

            // A missing key returns null, so callers cannot tell it apart from a key stored with a
            // null value.
            if (data.ContainsKey(key)) {
                return data[key];
            }

            return null;
        }


        /// <summary>
        /// Get Object
        /// </summary>
        /// <param name="map"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static JsonData GetObject(JsonData map, string key) {
            // Does the same lookup as GetData and returns the raw entry or null.
            if (map.ContainsKey(key)) {
                return map[key];
            }
            return null;
        }
    }

    /// <summary>
    /// 桥接版本
    /// </summary>
    public class BridgeVersion {
        public const int VERSION_CODE = 1;
    }
#pragma warning restore 1591
}
