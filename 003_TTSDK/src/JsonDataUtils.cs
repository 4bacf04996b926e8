using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class JsonDataUtils
    {
        private const string TAG = "JsonDataUtils";

        /// <summary>
        /// 从 JsonData 中获取数据
        /// </summary>
        /// <typeparam name="T">期望返回的数据类型</typeparam>
        /// <param name="jsonData">JSON 数据对象</param>
        /// <param name="result">获取的值</param>
        /// <returns>成功返回 true， 失败返回false</returns>
        public static bool TryToGetValue<T> (JsonData jsonData, string key, out T result) {

            // result is default on every false return.
            result = default(T);

            if (jsonData == null)
            {
                return false;
            }

            try {
                if (!jsonData.ContainsKey (key)) {
                    TTSDKLog.Error(TAG, "TryToGetValue - jsonData not contains key: " + key);
                    return false;
                }
                object tmp = null;
                JsonData value = jsonData[key];
                // For string, a non-string value is turned into text: a number 1 becomes "1".
                if (typeof (T) == typeof (string)) {
                    // `(string) value` would be wrong, because
                    // we should convert a number-json to string.
                    // e.g. jsonDta = { key: 1 } convert to "1"
                    tmp = value.IsString ? (string) value : value.ToString ();
                } else if (typeof (T) == typeof (long)) {
                    // `(long) value` would be wrong
                    // There are two circumstances:
                    // 1. value.IsLong == true, then (long)  value would be ok
                    // 2. value.IsInt == true,  then (long) (int) value would be ok
                    if (value.IsLong) {
                        tmp = (long) value;
                    } else if (value.IsInt) {
                        tmp = (long) (int) value;
                    } else {
                        // value.IsString == true, the json may be from 'getSystemInfoSync'
                        tmp = long.Parse(value.ToString ());
                    }
                } else if (typeof (T) == typeof (int)) {
                    // (int) value would be wrong
                    // There are two circumstances:
                    // 1. icon.IsInt  == true, then (int)  icon would be ok
                    // 2. icon.IsLong == true, then (int) (long) icon would be ok
                    if (value.IsInt) {
                        tmp = (int) value;
                    } else if (value.IsLong) {
                        tmp = (int) (long) value;
                    }else{
                        // Parse throws on bad text; the catch below turns that into a logged
                        // false.
                        tmp = int.Parse(value.ToString());
                    }
                } else if (typeof (T) == typeof (double)) {
                    // (double) value would be wrong
                    // There are two circumstances:
                    // 1. icon.IsDouble == true, then (double)value would be ok
                    // 2. icon.IsInt    == true, then (double)((int) value) would be ok
                    if (value.IsDouble) {
                        tmp = (double) value;
                    } else if (value.IsInt) {
                        tmp = (double) (int) value;
                    }
                    else if (value.IsLong) {
                        tmp = (double) (long) value;
                    }
                    else{
                        tmp = double.Parse(value.ToString());
                    }
                } else if (typeof (T) == typeof (float)) {
                    // 理论上介个不会走到 ... 不过为了兼容，写这里好了
                    if (value.IsDouble) {
                        // A long value is not handled here and goes to float.Parse of its text.
                        tmp = (float) (double) value;
                    } else if (value.IsInt) {
                        tmp = (float) (int) value;
                    } else {
                        tmp = float.Parse(value.ToString());
                    }
                } else if (typeof (T) == typeof (bool)) {
                    if (value.IsBoolean) {
                        tmp = (bool) value;
                    }
                    else {
                        // value.IsString == true, the json may be from 'getSystemInfoSync'
                        tmp = bool.Parse(value.ToString ());
                    }
                } else if (typeof (T) == typeof (JsonData)) {
                    tmp = value;
                } 

                // An unsupported T leaves tmp null and returns false without logging.
                if (tmp == null) {
                    return false;
                }

                result = (T) tmp;
                return true;
            } catch (System.Exception) {
                TTSDKLog.Error(TAG, "GetValue failed, key: {0}, out type: {1}", key, typeof(T));
                return false;
            }
        }
    }
}
