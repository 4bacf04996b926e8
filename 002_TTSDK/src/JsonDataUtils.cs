/*
 * Reads one keyed value out of a JsonData object and converts it to the requested type without
 * throwing. It returns true with the converted value in result, or false with result left at
 * default(T) whenever the object is null, the key is missing, the type is not supported, or a
 * conversion throws. Numeric targets accept any JSON number kind, and fall back to parsing the
 * value's text for strings and other kinds.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class JsonDataUtils
    {
        private static string TAG = "JsonDataUtils";

        public static bool TryToGetValue<T>(JsonData jsonData, string key, out T result)
        {
            result = default(T);
            
            // A null object fails without a log, unlike a missing key.
            if (jsonData == null)
            {
                return false;
            }
            
            try
            {
                if (!jsonData.ContainsKey(key))
                {
                    TTSDKLog.Error(TAG, "TryToGetValue - jsonData not contains key: " + key);
                    return false;
                }

                object valueResult = null;
                var item = jsonData[key];
                // Supported targets are string, long, int, double, float, bool and JsonData.
                // Example: a JSON string "42" asked for as int fails IsInt and IsLong, so
                // int.Parse("42") gives 42. A long narrowed to int uses an unchecked cast unless
                // overflow checking is on, so out-of-range values wrap; float takes a long by
                // parsing its text.
                if (typeof(T) == typeof(string))
                {
                    valueResult = item.IsString ? (string) item : item.ToString();
                }
                else if (typeof(T) == typeof(long))
                {
                    // 1.jsonLong 2.jsonInt 3.其他类型
                    if (item.IsLong)  valueResult = (long)item;
                    else if (item.IsInt) valueResult = (long) (int) item;
                    else valueResult = long.Parse(item.ToString());
                }
                else if (typeof(T) == typeof(int))
                {
                    // 1.jsonInt 2.jsonLong 3.其他类型
                    if (item.IsInt) valueResult = (int)item;
                    else if (item.IsLong) valueResult = (int) (long)item;
                    else valueResult = int.Parse(item.ToString());
                }
                else if (typeof(T) == typeof(double))
                {
                    // 1.jsonDouble 2.jsonInt 3.jsonLong 4.其他类型
                    if (item.IsDouble) valueResult = (double)item;
                    else if (item.IsInt) valueResult = (double) (int) item;
                    else if (item.IsLong) valueResult = (double) (long) item;
                    else valueResult = double.Parse(item.ToString());
                }
                else if (typeof(T) == typeof(float))
                {
                    // 1.jsonDouble 2.jsonInt 3.其他类型
                    if (item.IsDouble) valueResult = (float)(double) item;
                    else if (item.IsInt) valueResult = (float) (int) item;
                    else valueResult = float.Parse(item.ToString());
                }
                else if (typeof(T) == typeof(bool))
                {
                    if (item.IsBoolean) valueResult = (bool)item;
                    else valueResult = bool.Parse(item.ToString());
                }else if (typeof(T) == typeof(JsonData))
                {
                    // The stored JsonData is handed back as is, without conversion.
                    valueResult = item;
                }

                // Any other T never sets valueResult and so reports false.
                if (valueResult == null)
                {
                    return false;
                }
                result = (T)valueResult;
                return true;
            }
            catch (Exception)
            {
                // Parse failures such as bool.Parse("yes") land here, and result stays default(T).
                TTSDKLog.Error(TAG, "GetValue failed, key: {0}, out type: {1}", key, typeof(T));
                return false;
            }
        }

   
    }
}
