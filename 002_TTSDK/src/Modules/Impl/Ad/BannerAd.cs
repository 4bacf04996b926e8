/*
 * Abstract banner ad that turns the base class's show, hide and destroy steps into one `DoOperate`
 * call each, with the operation names "show", "hide" and "destroy". Subclasses supply `DoOperate`
 * and `DoResize`. They report native results back through `FireCloseEvent`, `FireResizeEvent` and
 * the inherited error events. `ReSize` starts a resize without waiting for it. Failures from that
 * resize become error events, and cancellation goes to the base handler. The file also holds two
 * JSON parameter types for banner calls, and both refuse to serialize when the ad unit id is null
 * or empty.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// 原生横幅广告
    /// </summary>
    internal abstract class BannerAd : AbstractVideoAd, IBannerAd, TTBannerAd
    {
        /// <summary>
        /// Tag passed to `AsyncCallbackContract.Observe` together with the method name when
        /// `ReSize` starts its background task.
        /// </summary>
        private const string Tag = "BannerAd";
        /// <summary>
        /// Only assigned from the constructor argument; nothing in this class reads it.
        /// </summary>
        protected readonly int Intervals;

        /// <summary>
        /// 操作横幅广告
        /// </summary>
        protected abstract Task DoOperate(string type, CancellationToken token);
        
        /// <summary>
        /// 改变横幅尺寸
        /// </summary>
        protected abstract Task DoResize(TTBannerStyle style, CancellationToken token);
        
        /// <summary>
        /// 横幅样式信息
        /// </summary>
        public TTBannerStyle Style { get; }

        /// <summary>
        /// 广告关闭事件监听
        /// </summary>
        public event AdCloseDelegate OnClose;
        
        /// <summary>
        /// 当广告尺寸被用户更改时触发
        /// </summary>
        public event AdResizeDelegate OnResize;
        

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">广告位 Id</param>
        /// <param name="style">Banner广告位样式</param>
        /// <param name="adIntervals">广告拉取间隔</param>
        protected BannerAd(string id, TTBannerStyle style, int adIntervals) : base(id)
        {
            // A null style is replaced by a default placed at top 0, left 0 with width 200. Height
            // is not set here.
            if (style == null)
            {
                style = new TTBannerStyle
                {
                    top = 0,
                    left = 0,
                    width = 200,
                };
            }

            // `Style` has no setter, so it keeps the constructor value; `ResizeAsync` passes the
            // new style to `DoResize` but does not store it here.
            Style = style;
            Intervals = adIntervals;
        }

        protected void FireResizeEvent(int width, int height)
        {
            // Forwards the size unchanged to subscribers and does nothing when `OnResize` has
            // none.
            OnResize?.Invoke(width,height);
        }
        
        /// <summary>
        /// 触发广告关闭事件。
        /// </summary>
        protected void FireCloseEvent()
        {
            // State becomes `Closed` before handlers run, so a handler that checks `State` already
            // sees the ad as closed.
            State = AdState.Closed;
            OnClose?.Invoke();
        }

        /// <summary>
        /// 由 <see cref="AbstractVideoAd.Hide"/> 调用。
        /// Banner广告操作异步版本。
        /// </summary>
        /// <param name="token">操作取消令牌。</param>
        /// <returns>表示操作的异步任务。</returns>
        protected override async Task DoHide(CancellationToken token)
        {
            await DoOperate("hide", token);
        }

        /// <summary>
        /// 由 <see cref="AbstractVideoAd.Show"/> 调用。
        /// Banner广告操作异步版本。
        /// </summary>
        /// <param name="token">操作取消令牌。</param>
        /// <returns>表示操作的异步任务。</returns>
        protected override Task DoShow(CancellationToken token)
        {
            // Passes the token parameter, so cancellation of this particular call is seen.
            return DoOperate("show", token);
        }

        /// <summary>
        /// 由 <see cref="AbstractVideoAd.Destroy"/>
        /// </summary>
        protected override async Task DoDestroy()
        {
            // Uses `CancellationToken.None`, so destroy is not cut short by the ad's own token the
            // way show and hide can be.
            await DoOperate("destroy", CancellationToken.None);
        }

        /// <summary>
        /// 改变 Banner 广告的尺寸
        /// <param name="style">横幅样式信息</param>
        /// </summary>
        public void ReSize(TTBannerStyle style)
        {
            // Returns at once; `Observe` receives a factory lambda and runs `ResizeAsync`, so
            // errors arrive as events rather than exceptions to the caller.
            AsyncCallbackContract.Observe(() => ResizeAsync(style), Tag, nameof(ReSize));
        }

        private async Task ResizeAsync(TTBannerStyle style)
        {
            try
            {
                // Uses the shared `Token` from the base class, not a token from the caller.
                await DoResize(style, Token);
            }
            catch (CallResultFailException e)
            {
                // A failed native result keeps its own `ErrorInfo`; other exceptions below are
                // reported with code -1 and only their message.
                FireErrorEvent(e.ErrorInfo);
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is passed to the base handler instead of being raised as an error
                // event.
                HandleCanceledException(e);
            }
            catch (Exception e)
            {
                FireErrorEvent(-1, e.Message);
            }
        }

        /// <summary>
        /// True exactly when `IsLoaded` is false; there is no other check.
        /// </summary>
        public bool IsInvalid()
        {
            return !IsLoaded();
        }
    }

    /// <summary>
    /// Payload for creating a banner. `WriteJson` throws `InvalidJFieldException` before writing
    /// any field when `AdUnitId` is null or empty, while `ReadJson` accepts whatever is present.
    /// </summary>
    [JObject]
    internal class CreateBannerAdParam : IJsonObject
    {
        [JField(Name = "adIntervals")]
        public int AdIntervals;
        [JField(Name = "adUnitId")]
        [JFieldCondition.StringNotNullOrEmpty]
        public string AdUnitId;
        [JField(Name = "style")]
        public TTBannerStyle Style;

        public virtual void WriteJson(IJsonWriter writer)
        {
            if (string.IsNullOrEmpty(AdUnitId))
            {
                throw new InvalidJFieldException(this, nameof(AdUnitId), "field 'AdUnitId' cant be null or empty.");
            }
            writer.Write("adIntervals", AdIntervals);
            writer.Write("adUnitId", AdUnitId);
            writer.Write("style", Style);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("adIntervals", ref AdIntervals);
            reader.Read("adUnitId", ref AdUnitId);
            reader.Read("style", ref Style);
        }
    }

    /// <summary>
    /// Payload shared by the operate and update banner calls; `WriteJson` applies the same empty
    /// `AdUnitId` check as the create payload.
    /// </summary>
    [JObject]
    internal class OperateBannerAdParam : IJsonObject
    {
        [JField(Name = "adUnitId")]
        [JFieldCondition.StringNotNullOrEmpty]
        public string AdUnitId;
        [JField(Name = "type")]
        public string Type;
        [JField(Name = "style")]
        public TTBannerStyle Style;

        public virtual void WriteJson(IJsonWriter writer)
        {
            if (string.IsNullOrEmpty(AdUnitId))
            {
                throw new InvalidJFieldException(this, nameof(AdUnitId), "field 'AdUnitId' cant be null or empty.");
            }
            writer.Write("adUnitId", AdUnitId);
            writer.Write("type", Type);
            writer.Write("style", Style);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("adUnitId", ref AdUnitId);
            reader.Read("type", ref Type);
            reader.Read("style", ref Style);
        }
    }
}
