/*
 * Extends the TTBannerAd contract with a read-only Style property.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Modules.Impl.Ad
{
    interface IBannerAd : TTBannerAd
    {
        TTBannerStyle Style { get; }
    }
}
