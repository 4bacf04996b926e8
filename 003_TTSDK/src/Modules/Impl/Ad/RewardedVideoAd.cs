/*
 * Adds the close event and the stored creation parameter to the shared video-ad base for rewarded
 * ads. Subclasses report a close through FireCloseEvent, passing whether the video was watched to
 * the end.
 */
namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// 对应 IRewardedVideoAd
    /// </summary>
    internal abstract class RewardedVideoAd : AbstractVideoAd, IRewardedVideoAd
    {
        private const string Tag = "RewardedVideoAd";
        public event RewardedAdClosedDelegate OnClose;

        protected CreateExcitingVideoAdJson Parameter { get; }

        protected RewardedVideoAd(CreateExcitingVideoAdJson parameter) : base(parameter.AdUnitId)
        {
            Parameter = parameter;
        }

        /// <summary>
        /// Does nothing once the ad is closed or destroyed, so a repeated close fires OnClose only
        /// once; otherwise it resets the load state, sets Closed, and then raises the event.
        /// </summary>
        protected void FireCloseEvent(bool isEnded)
        {
            if (State == AdState.Closed || State == AdState.Destroyed)
            {
                return;
            }

            ResetLoadState();

            State = AdState.Closed;
            OnClose?.Invoke(isEnded);
        }
    }
}
