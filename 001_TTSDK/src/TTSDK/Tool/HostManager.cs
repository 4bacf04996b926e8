/*
 * The host apps a mini game can run in, as the tool window lists them.
 */
namespace TTSDK.Tool
{
    internal class HostInfo
    {
    }

    internal static class HostManager
    {
        internal static readonly HostInfo TouTiao = new HostInfo();
        internal static readonly HostInfo TouTiaoLite = new HostInfo();
        internal static readonly HostInfo ObbeVan = new HostInfo();
        internal static readonly HostInfo ObbeVanLite = new HostInfo();
        internal static readonly HostInfo MoMoYu = new HostInfo();
        internal static readonly HostInfo DongCheDi = new HostInfo();
    }
}
