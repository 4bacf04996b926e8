/*
 * Holds the parameter types used to create rewarded video, banner and interstitial ads, plus a
 * shared switch for the ad loading toast.
 */
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    public class TTBannerStyle : IJsonObject
    {
        [JField(Name = "left")]
        public int left;
        [JField(Name = "top")]
        public int top;
        [JField(Name = "width")]
        public int width;
        /// <summary>
        /// Height is neither written nor read by the JSON methods, and only code inside the
        /// assembly can set it.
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
        /// Stays -1 unless the caller sets an interval.
        /// </summary>
        public int AdIntervals = -1;

    }
    public class CreateInterstitialAdParam
    {
        public string InterstitialAdId;
    }
    public abstract class TTAdManager
    {
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        protected static bool s_IsShowLoadAdToast = true;
        /// <summary>
        /// Static, so one setting applies to every ad manager; it starts true.
        /// </summary>
        public static bool IsShowLoadAdToast
        {
            get { return s_IsShowLoadAdToast; }
            set { s_IsShowLoadAdToast = value; }
        }
    }
}
