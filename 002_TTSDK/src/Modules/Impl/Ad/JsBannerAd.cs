/*
 * Drives one banner ad through the JavaScript native module. The constructor subscribes to the
 * module's state events and starts a single create call, and every load, operate or resize first
 * awaits that same task, so a failed create fails each later operation with its error. State
 * events for this ad unit id become load, resize, close and error events, and destroy removes the
 * subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// Banner广告 Js实现：创建一次，之后的操作都等待创建完成；状态事件按广告位 Id 过滤
    /// </summary>
    internal class JsBannerAd : BannerAd
    {
        private readonly IJsNativeBannerAdModule _native;
        private readonly Task<ErrorInfo> _createTask;

        public JsBannerAd(INativeModuleManager manager, string id, TTBannerStyle style, int adIntervals)
            : base(id, style, adIntervals)
        {
            _native = manager.Get<IJsNativeBannerAdModule>();
            _native.OnBannerAdStateChanged += OnBannerAdStateChanged;
            _createTask = Create();
        }

        /// <summary>
        /// Never throws: a failed result returns its ErrorInfo, an exception becomes code -1, and
        /// null means the banner was created.
        /// </summary>
        private async Task<ErrorInfo> Create()
        {
            try
            {
                var param = new CreateBannerAdParam { AdIntervals = Intervals, AdUnitId = Id, Style = Style };
                var r = await _native.createBannerAd(param, CallBridgeOptions.OptNoCallback);
                if (r.Failed)
                {
                    return r.FailedData;
                }
            }
            catch (Exception ex)
            {
                return new ErrorInfo(-1, ex.Message, "F");
            }
            return null;
        }

        private async Task EnsureCreated(CancellationToken token)
        {
            var errorInfo = await _createTask;
            // Checked after the wait so a banner destroyed while create was pending stops here
            // instead of operating.
            token.ThrowIfCancellationRequested();
            if (errorInfo != null)
            {
                // Raised on every call after a failed create; AbstractVideoAd.RunAsync turns it
                // into an error event.
                throw new CallResultFailException(errorInfo);
            }
        }

        protected override Task DoLoad(CancellationToken token)
        {
            return DoOperate(AdConstants.OpLoad, token);
        }

        protected override async Task DoDestroy()
        {
            // Unsubscribing keeps later state events from reaching this destroyed banner.
            _native.OnBannerAdStateChanged -= OnBannerAdStateChanged;
            await base.DoDestroy();
        }

        protected override async Task DoOperate(string type, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            await EnsureCreated(token);
            var param = new OperateBannerAdParam { AdUnitId = Id, Type = type, Style = Style };
            var r = await _native.operateBannerAd(param, CallBridgeOptions.OptNoCallback);
            // A result arriving after destroy is dropped here before any failure is raised.
            token.ThrowIfCancellationRequested();
            r.ThrowIfFailed();
        }

        protected override async Task DoResize(TTBannerStyle style, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            await EnsureCreated(token);
            // No Type is set; a resize goes through updateBannerAd with the new style rather than
            // through operateBannerAd.
            var param = new OperateBannerAdParam { AdUnitId = Id, Style = style };
            var r = await _native.updateBannerAd(param, CallBridgeOptions.OptNoCallback);
            token.ThrowIfCancellationRequested();
            r.ThrowIfFailed();
        }

        private void OnBannerAdStateChanged(JsBannerAdStateChange e)
        {
            // Events for other ad unit ids are ignored.
            if (e == null || e.AdUnitId != Id)
            {
                return;
            }

            switch (e.State)
            {
                case AdConstants.CallbackStateLoaded:
                    FireLoadEvent();
                    break;
                case AdConstants.CallbackStateResize:
                    // Missing data keeps the current width and uses height 0, and only the height
                    // is written back to Style; data of Width 300 and Height 90 sets Style.height
                    // to 90 and reports (300, 90).
                    var w = e.Data?.Width ?? Style.width;
                    var h = e.Data?.Height ?? 0;
                    Style.height = h;
                    FireResizeEvent(w, h);
                    break;
                case AdConstants.CallbackStateClose:
                    FireCloseEvent();
                    break;
                case AdConstants.CallbackStateError:
                    // Missing error data reports code -1 with "unknown error".
                    FireErrorEvent(e.Data?.ErrCode ?? -1, e.Data?.ErrMsg ?? "unknown error");
                    break;
            }
        }
    }
}
