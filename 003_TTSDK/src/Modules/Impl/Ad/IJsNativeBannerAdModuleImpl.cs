/*
 * Exposes native banner ads by turning each request parameter object into JSON and forwarding it
 * by name over the call bridge given to Init. It also relays state-change events, which arrive
 * through BridgeCore, to C# subscribers. Init must run before any request method, because every
 * request goes through the stored bridge. The event adder registers the native callback on the
 * first subscription. That callback deserializes each payload and invokes whichever handlers are
 * attached at that moment.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// 原生banner广告模块实现
    /// </summary>
    internal class IJsNativeBannerAdModuleImpl : IJsNativeBannerAdModule, INativeModule
    {

#pragma warning disable 1591

        /// <summary>
        /// Set only by Init, so a request made before Init throws NullReferenceException here.
        /// </summary>
        private ICallBridge _callBridge;
        private Action<JsBannerAdStateChange> _OnBannerAdStateChanged;
        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            this._callBridge = bridge;
        }

        private bool _OnBannerAdStateChangedInit = false;

        #region OnBannerAdStateChanged回调事件
        /// <summary>
        /// banner广告状态变化回调
        /// </summary>
        public event Action<JsBannerAdStateChange> OnBannerAdStateChanged
        {
            add
            {
                // Registration waits for the first add, so no native handler exists until someone
                // listens. Removing handlers never unregisters it.
                if (!_OnBannerAdStateChangedInit)
                {
                    UNBridgeLib.BridgeCore.RegisterAPI("OnBannerAdStateChanged", new EventCallback(Callback_OnBannerAdStateChanged));
                    _OnBannerAdStateChangedInit = true;
                }
                _OnBannerAdStateChanged += value;
            }
            remove
            {
                _OnBannerAdStateChanged -= value;
            }
        }
        /// <summary>
        /// banner广告状态变化回调回调方法处理
        /// </summary>
        private void Callback_OnBannerAdStateChanged(UNBridgeLib.UNBridgeContext context, JsonData jsonData)
        {
            var result = jsonData.ToJObject<JsBannerAdStateChange>();
            // With no subscribers left the delegate is null, so the payload is parsed and then
            // dropped.
            _OnBannerAdStateChanged?.Invoke(result);
        }
        #endregion


        /// <summary>
        /// 创建原生banner广告
        /// </summary>
        public async Task<CallResult> createBannerAd(CreateBannerAdParam param, CallBridgeOptions options)
        {
            JsonData callJd;
            try
            {
                // A serialization failure comes back as a failed CallResult instead of an
                // exception, and the bridge is not called.
                callJd = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }

            return await this._callBridge.Call("createBannerAd", callJd, options);
        }

        /// <summary>
        /// 操作原生banner广告
        /// </summary>
        public async Task<CallResult> operateBannerAd(OperateBannerAdParam param, CallBridgeOptions options)
        {
            JsonData callJd;
            try
            {
                callJd = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }

            return await this._callBridge.Call("operateBannerAd", callJd, options);
        }

        /// <summary>
        /// 更新原生banner广告
        /// </summary>
        public async Task<CallResult> updateBannerAd(OperateBannerAdParam param, CallBridgeOptions options)
        {
            JsonData callJd;
            try
            {
                callJd = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }

            // Uses the same parameter type and flow as operateBannerAd; only the bridge method
            // name differs.
            return await this._callBridge.Call("updateBannerAd", callJd, options);
        }
#pragma warning restore 1591
    }
}
