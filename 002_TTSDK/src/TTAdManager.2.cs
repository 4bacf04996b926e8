/*
 * Abstract ad factory: subclasses turn each parameter object into a rewarded video, banner or
 * interstitial ad, and the TTVersion attributes record the minimum Android container version.
 */
namespace TTSDK
{
    public abstract class TTAdManager
    {
        [TTVersionAttribute(MinTTContainerAndroidVersion = "1.0")]
        protected static bool s_IsShowLoadAdToast = true;
        
        [TTVersionAttribute(MinTTContainerAndroidVersion = "3.4")]
        public abstract TTRewardedVideoAd CreateRewardedVideoAd(CreateRewardedVideoAdParam param);

        [TTVersion(MinTTContainerAndroidVersion = "3.4", WebGLMethod = "CreateBannerAd")]
        public abstract TTBannerAd CreateBannerAd(CreateBannerAdParam param);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "3.4")]
        public abstract TTInterstitialAd CreateInterstitialAd(CreateInterstitialAdParam param);
        
        /// <summary>
        /// Reads and writes one static flag shared by every manager; it starts true.
        /// </summary>
        public static bool IsShowLoadAdToast
        {
            get => s_IsShowLoadAdToast;
            set => s_IsShowLoadAdToast = value;
        }
    }
}
