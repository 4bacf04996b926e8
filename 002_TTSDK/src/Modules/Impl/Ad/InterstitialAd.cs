using System.Threading;
using System.Threading.Tasks;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// 插屏广告基类，对应 TTInterstitialAd
    /// </summary>
    internal abstract class InterstitialAd : AbstractVideoAd, TTInterstitialAd
    {
        public event AdCloseDelegate OnClose;

        protected InterstitialAd(string id) : base(id)
        {
        }

        /// <summary>
        /// 操作插屏广告
        /// </summary>
        protected abstract Task DoOperate(string type, CancellationToken token);

        /// <summary>
        /// A second close, or a close after destroy, raises no event.
        /// </summary>
        protected void FireCloseEvent()
        {
            if (State == AdState.Closed || State == AdState.Destroyed)
            {
                return;
            }

            ResetLoadState();
            State = AdState.Closed;
            OnClose?.Invoke();
        }
    }
}
