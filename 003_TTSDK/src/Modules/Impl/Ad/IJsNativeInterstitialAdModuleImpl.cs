/*
 * Bridges native interstitial ads. Each of the four request methods serializes a
 * JsCreateInterstitialAdParam to JSON and sends it over the bridge stored by Init under its own
 * method name. State changes flow back through a BridgeCore callback that is registered on the
 * first event subscription. All requests share one parameter type, so the same object can be
 * passed to load, create, show and destroy, and only the method name sent decides which operation
 * runs. Init has to be called first, since every request uses the stored bridge.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// 原生插屏广告模块实现
    /// </summary>
    internal class IJsNativeInterstitialAdModuleImpl : IJsNativeInterstitialAdModule, INativeModule
    {

#pragma warning disable 1591

        /// <summary>
        /// Null until Init runs, so calling a request method earlier throws NullReferenceException
        /// when the bridge is used.
        /// </summary>
        private ICallBridge _callBridge;
        private Action<JsInterstitialAdStateChange> _OnInterstitialAdStateChanged;
        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            this._callBridge = bridge;
        }

        /// <summary>
        /// Once this is set, later subscriptions only add to the delegate. The native registration
        /// is never repeated, and it stays even after every handler is removed.
        /// </summary>
        private bool _OnInterstitialAdStateChangedInit = false;

        #region OnInterstitialAdStateChanged回调事件
        /// <summary>
        /// interstitial广告状态变化回调
        /// </summary>
        public event Action<JsInterstitialAdStateChange> OnInterstitialAdStateChanged
        {
            add
            {
                if (!_OnInterstitialAdStateChangedInit)
                {
                    UNBridgeLib.BridgeCore.RegisterAPI("OnInterstitialAdStateChanged", new EventCallback(Callback_OnInterstitialAdStateChanged));
                    _OnInterstitialAdStateChangedInit = true;
                }
                _OnInterstitialAdStateChanged += value;
            }
            remove
            {
                _OnInterstitialAdStateChanged -= value;
            }
        }
        /// <summary>
        /// interstitial广告状态变化回调回调方法处理
        /// </summary>
        private void Callback_OnInterstitialAdStateChanged(UNBridgeLib.UNBridgeContext context, JsonData jsonData)
        {
            // Each pushed payload becomes one state-change object, which is handed to all current
            // subscribers. With no subscribers the object is discarded.
            var jsType = (JsInterstitialAdStateChange)jsonData.ToJObject<JsInterstitialAdStateChange>();
            _OnInterstitialAdStateChanged?.Invoke(jsType);
        }
        #endregion


        /// <summary>
        /// 加载原生插屏广告
        /// </summary>
        public async Task<CallResult> loadInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            JsonData callJd;
            try
            {
                // An InvalidJFieldException from serialization becomes a failed CallResult
                // returned at once, so bad parameters never reach the bridge.
                callJd = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }

            return await this._callBridge.Call("loadInterstitialAd", callJd, options);
        }

        /// <summary>
        /// 创建原生插屏广告
        /// </summary>
        public async Task<CallResult> createInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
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

            return await this._callBridge.Call("createInterstitialAd", callJd, options);
        }

        /// <summary>
        /// 展示原生插屏广告
        /// </summary>
        public async Task<CallResult> showInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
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

            return await this._callBridge.Call("showInterstitialAd", callJd, options);
        }

        /// <summary>
        /// 销毁原生插屏广告
        /// </summary>
        public async Task<CallResult> destroyInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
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

            return await this._callBridge.Call("destroyInterstitialAd", callJd, options);
        }
#pragma warning restore 1591
    }
}
