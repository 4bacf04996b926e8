/*
 * Maps a network type string from the container to a NetWorkType, ignoring case; null or any
 * string other than the five known names gives Unknown.
 */
namespace TTSDK
{
    /// <summary>
    /// 把容器给出的网络类型字符串转成 NetWorkType
    /// </summary>
    internal static class NetworkTypeUtils
    {
        internal static NetWorkType parse(string networkType)
        {
            // Lowercasing makes "WiFi" or "4G" match; a null input makes the switch value null,
            // which matches no case and falls to default.
            switch (networkType?.ToLowerInvariant())
            {
                case "wifi": return NetWorkType.NetworkWifi;
                case "2g": return NetWorkType.Network2G;
                case "3g": return NetWorkType.Network3G;
                case "4g": return NetWorkType.Network4G;
                case "none": return NetWorkType.None;
                default: return NetWorkType.Unknown;
            }
        }
    }
}
