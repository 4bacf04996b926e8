using System;
using System.Text;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 存档的字节格式。当前格式是一行版本头 "ttsdk-save/v{Version}\n" 加上对象的 UTF-8 JSON；
    /// 没有版本头的存档是旧格式（只有 JSON），读出时 legacy 为 true，调用方随后按当前格式重写。
    /// </summary>
    internal static class SaveDataFormat
    {
        internal const int Version = 1;
        private const string HeaderPrefix = "ttsdk-save/v";

        internal static byte[] Serialize<T>(T value)
        {
            // LitJson writes and reads only arrays and objects at the top, so the value goes through
            // a one-element array whose brackets are dropped: the file holds the value's own JSON.
            var array = JsonMapper.ToJson(new T[] { value });
            return Encoding.UTF8.GetBytes(HeaderPrefix + Version + "\n" + array.Substring(1, array.Length - 2));
        }

        /// <summary>
        /// Throws on empty bytes, a broken header, a newer version or JSON that does not fit T.
        /// </summary>
        internal static T Deserialize<T>(byte[] bytes, out bool legacy)
        {
            if (bytes == null || bytes.Length == 0)
            {
                throw new FormatException("Save data is empty.");
            }

            var text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
            legacy = !text.StartsWith(HeaderPrefix, StringComparison.Ordinal);
            if (!legacy)
            {
                var lineEnd = text.IndexOf('\n');
                if (lineEnd < 0 || !int.TryParse(text.Substring(HeaderPrefix.Length, lineEnd - HeaderPrefix.Length), out var version) || version < 1)
                {
                    throw new FormatException("Save data has a broken version header.");
                }
                if (version > Version)
                {
                    throw new NotSupportedException($"Save data format v{version} is newer than v{Version}.");
                }
                text = text.Substring(lineEnd + 1);
            }

            return JsonMapper.ToObject<T[]>("[" + text + "]")[0];
        }
    }
}
