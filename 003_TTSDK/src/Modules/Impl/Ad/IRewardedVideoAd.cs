namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// Unity侧的激励广告实现接口，对应 TTRewardedVideoAd
    /// </summary>
    internal interface IRewardedVideoAd : TTRewardedVideoAd, IVideoAd
    {
    }
}
