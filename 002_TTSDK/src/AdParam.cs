/*
 * Plain parameter holders for creating rewarded video, banner and interstitial ads; only the
 * banner style implements IJsonObject, writing and reading left, top and width under JSON keys of
 * the same names.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    public class TTBannerStyle: IJsonObject
    {
        /// <summary>
        /// 位置-左边距
        /// </summary>
        [JField(Name = "left")] 
        public int left;

        /// <summary>
        /// 位置-上边距
        /// </summary>
        [JField(Name = "top")] public int top;

        /// <summary>
        /// 宽度
        /// </summary>
        [JField(Name = "width")] public int width;

        /// <summary>
        /// 高度
        /// </summary>
        public int height { get; internal set;}
        /// <summary>
        /// height is neither written nor read here, so it never travels through this JSON path, and
        /// it can only be set from inside the assembly.
        /// </summary>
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
        /// <summary>
        /// 视频广告位 ID
        /// </summary>
        public string AdUnitId;
    }
    
    /// <summary>
    /// AdIntervals is -1 until the caller sets it; Style is not created here, so it stays null
    /// unless assigned.
    /// </summary>
    public class CreateBannerAdParam
    {
        /// <summary>
        /// Banner广告位 ID
        /// </summary>
        public string BannerAdId;
        /// <summary>
        /// 广告样式
        /// </summary>
        public TTBannerStyle Style;

        /// <summary>
        /// 广告组件刷新间隔
        /// </summary>
        public int AdIntervals = -1;
    }
    
    public class CreateInterstitialAdParam
    {
        /// <summary>
        /// 广告位id
        /// </summary>
        public string InterstitialAdId;
    }
}
