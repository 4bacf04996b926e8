/*
 * The host apps a mini game can run in, as the tool window lists them.
 */
namespace TTSDK.Tool
{
    internal class HostInfo
    {
        internal readonly AppHost appHost;

        internal HostInfo(AppHost appHost)
        {
            this.appHost = appHost;
        }
    }

    internal static class HostManager
    {
        internal static readonly HostInfo TouTiao = new HostInfo(AppHost.TouTiao);
        internal static readonly HostInfo TouTiaoLite = new HostInfo(AppHost.TouTiaoLite);
        internal static readonly HostInfo ObbeVan = new HostInfo(AppHost.ObbeVan);
        internal static readonly HostInfo ObbeVanLite = new HostInfo(AppHost.ObbeVanLite);
        internal static readonly HostInfo MoMoYu = new HostInfo(AppHost.MoMoYu);
        internal static readonly HostInfo DongCheDi = new HostInfo(AppHost.DongCheDi);
    }
}
