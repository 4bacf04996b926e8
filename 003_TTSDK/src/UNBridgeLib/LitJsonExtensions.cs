/*
 * Reads typed values out of a LitJson object by key without throwing. Every getter goes through
 * Opt, which gives null for a null or non-object receiver or a missing key. Each getter then
 * converts whatever JSON type it finds, or falls back to the caller's default. A static
 * NewJsonArray member on JsonData builds an empty array.
 */
using System;

namespace TTSDK.UNBridgeLib.LitJson
{
    /// <summary>
    /// LitJson 的补充方法：按键安全取值（键不存在、值为 null 或类型不符时返回默认值）。
    /// </summary>
    public static class LitJsonExtensions
    {
        /// <summary>
        /// The indexer is reached only after IsObject and ContainsKey pass, so a missing key or an
        /// array receiver never reaches it.
        /// </summary>
        private static JsonData Opt(JsonData data, string key)
        {
            if (data == null || !data.IsObject || !data.ContainsKey(key))
            {
                return null;
            }
            return data[key];
        }

        public static string OptGetString(this JsonData data, string key, string defaultValue = null)
        {
            var value = Opt(data, key);
            if (value == null) return defaultValue;
            // A non-string value comes back as its JSON text, so the number 5 gives "5" and a
            // nested object gives its serialized form.
            return value.IsString ? (string) value : value.ToJson();
        }

        public static int OptGetInt(this JsonData data, string key, int defaultValue = 0)
        {
            var value = Opt(data, key);
            if (value == null) return defaultValue;
            if (value.IsInt) return (int) value;
            if (value.IsLong) return (int) (long) value;
            // Casting a double truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
            if (value.IsDouble) return (int) (double) value;
            // A string is parsed only as a last resort, so "42" gives 42, while "4.2" or a boolean
            // value falls back to the default.
            return value.IsString && int.TryParse((string) value, out var parsed) ? parsed : defaultValue;
        }

        public static long OptGetLong(this JsonData data, string key, long defaultValue = 0L)
        {
            var value = Opt(data, key);
            if (value == null) return defaultValue;
            if (value.IsLong) return (long) value;
            if (value.IsInt) return (int) value;
            if (value.IsDouble) return (long) (double) value;
            return value.IsString && long.TryParse((string) value, out var parsed) ? parsed : defaultValue;
        }

        public static double OptGetDouble(this JsonData data, string key, double defaultValue = 0d)
        {
            var value = Opt(data, key);
            if (value == null) return defaultValue;
            if (value.IsDouble) return (double) value;
            if (value.IsInt) return (int) value;
            if (value.IsLong) return (long) value;
            // Invariant culture keeps "1.5" parsing as one and a half whatever the machine's
            // locale.
            return value.IsString && double.TryParse((string) value, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var parsed) ? parsed : defaultValue;
        }

        public static bool OptGetBoolean(this JsonData data, string key, bool defaultValue = false)
        {
            var value = Opt(data, key);
            if (value == null) return defaultValue;
            if (value.IsBoolean) return (bool) value;
            return value.IsString && bool.TryParse((string) value, out var parsed) ? parsed : defaultValue;
        }

        public static JsonData OptGetObject(this JsonData data, string key, JsonData defaultValue = null)
        {
            var value = Opt(data, key);
            return value != null && value.IsObject ? value : defaultValue;
        }

        public static JsonData OptGetJsonArray(this JsonData data, string key, JsonData defaultValue = null)
        {
            var value = Opt(data, key);
            return value != null && value.IsArray ? value : defaultValue;
        }

        extension(JsonData)
        {
            /// <summary>新建一个空的 JSON 数组。</summary>
            public static JsonData NewJsonArray()
            {
                var array = new JsonData();
                // A fresh JsonData has no JSON type yet; setting Array makes IsArray true, so
                // OptGetJsonArray accepts it even while it is empty.
                array.SetJsonType(JsonType.Array);
                return array;
            }
        }
    }
}
