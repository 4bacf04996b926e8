/*
 * Creates the three ad kinds as JavaScript-backed objects, each given the native module manager
 * passed to the constructor; the rewarded ad's parameters are first converted to their JSON form,
 * while banner and interstitial ads take only the fields they need.
 */
using TTSDK.Modules.Impl.Ad;

namespace TTSDK
{
    /// <summary>
    /// 广告管理：通过原生模块管理器创建 Js 实现的广告
    /// </summary>
    internal class AdManagerNew : TTAdManager
    {
        private readonly INativeModuleManager _manager;

        public AdManagerNew(INativeModuleManager manager)
        {
            _manager = manager;
        }

        public override TTRewardedVideoAd CreateRewardedVideoAd(CreateRewardedVideoAdParam param)
        {
            return new JsRewardedVideoAd(_manager, CreateExcitingVideoAdJson.From(param));
        }

        public override TTBannerAd CreateBannerAd(CreateBannerAdParam param)
        {
            return new JsBannerAd(_manager, param.BannerAdId, param.Style, param.AdIntervals);
        }

        public override TTInterstitialAd CreateInterstitialAd(CreateInterstitialAdParam param)
        {
            return new JsInterstitialAd(_manager, param.InterstitialAdId);
        }
    }
}
