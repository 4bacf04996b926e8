/*
 * Describes ad-creation requests and the base ad manager. TTBannerStyle writes and reads its
 * position and width through the IJsonObject pair, and the three parameter classes carry the ids
 * passed to the create methods. Each create method on TTAdManager throws NotSupportedException
 * unless a subclass overrides it. The load-toast setting lives in one static flag shared by every
 * instance.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    public class TTBannerStyle: IJsonObject
    {
        [JField(Name = "left")]
        public int left;

        [JField(Name = "top")]
        public int top;

        [JField(Name = "width")]
        public int width;

        /// <summary>
        /// height is not written or read by WriteJson or ReadJson, so it never goes through this
        /// JSON round trip and can only be set from inside the assembly.
        /// </summary>
        public int height { get; internal set; }

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("left", left);
            writer.Write("top", top);
            writer.Write("width", width);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("left", ref left);
            reader.Read("top", ref top);
            reader.Read("width", ref width);
        }
    }

    public class CreateRewardedVideoAdParam
    {
        public string AdUnitId;
    }

    public class CreateBannerAdParam
    {
        public string BannerAdId;
        public TTBannerStyle Style;
        /// <summary>
        /// Stays -1 when the caller sets no interval.
        /// </summary>
        public int AdIntervals = -1;
    }

    public class CreateInterstitialAdParam
    {
        public string InterstitialAdId;
    }

    /// <summary>
    /// 广告系统。
    /// </summary>
    public abstract class TTAdManager
    {
        /// <summary>
        /// The flag is static, so a value set through IsShowLoadAdToast applies to every manager;
        /// it starts as true.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        protected static bool s_IsShowLoadAdToast = true;

        public static bool IsShowLoadAdToast
        {
            get
            {
                return s_IsShowLoadAdToast;
            }

            set
            {
                s_IsShowLoadAdToast = value;
            }
        }

        [TTVersion(MinTTContainerAndroidVersion = "3.4")]
        public virtual TTRewardedVideoAd CreateRewardedVideoAd(CreateRewardedVideoAdParam param)
        {
            throw new NotSupportedException();
        }

        [TTVersion(MinTTContainerAndroidVersion = "3.4", WebGLMethod = "CreateBannerAd")]
        public virtual TTBannerAd CreateBannerAd(CreateBannerAdParam param)
        {
            throw new NotSupportedException();
        }

        [TTVersion(MinTTContainerAndroidVersion = "3.4")]
        public virtual TTInterstitialAd CreateInterstitialAd(CreateInterstitialAdParam param)
        {
            throw new NotSupportedException();
        }
    }
}
