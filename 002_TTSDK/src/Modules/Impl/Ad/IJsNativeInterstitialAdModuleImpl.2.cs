/*
 * Forwards interstitial-ad requests from C# to the native side through an ICallBridge and relays
 * the native state-change event back to C# subscribers. Each of the four request methods turns its
 * parameter into JSON first. If that fails, it returns a failed CallResult without touching the
 * bridge; otherwise it awaits the bridge call named by a fixed string. Init must run before any
 * request, since it supplies the bridge. The nested TestFixture swaps that bridge for a hooked
 * wrapper, so tests can script replies per call name and fire the event through the same path real
 * native events take.
 */
using System;
using System.Threading.Tasks;

using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;

namespace TTSDK.Modules.Impl.Ad
{
    
    /// <summary>
    /// One instance owns both the bridge reference and the event registration state, so each
    /// instance registers its own native callback once.
    /// </summary>
    internal class IJsNativeInterstitialAdModuleImpl : IJsNativeInterstitialAdModule, INativeModule
    {
        /// <summary>
        /// Null until Init runs. TestFixture later overwrites it with a hooked wrapper around the
        /// previous value.
        /// </summary>
        private ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
        
        public event Action<JsInterstitialAdStateChange> OnInterstitialAdStateChanged
        {
            add
            {
                // The native callback is registered only for the first subscriber of this
                // instance; later subscribers just join the delegate. Removing subscribers never
                // undoes the registration, so native events keep arriving and simply invoke
                // nothing once no subscriber is left.
                if (!_OnInterstitialAdStateChangedInit)
                {
                    BridgeCore.RegisterAPI("OnInterstitialAdStateChanged", new EventCallback(Callback_OnInterstitialAdStateChanged));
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
        /// Backing multicast delegate for the event; null when nobody is subscribed.
        /// </summary>
        private Action<JsInterstitialAdStateChange> _OnInterstitialAdStateChanged;
        
        /// <summary>
        /// Set once the native callback is registered and never reset.
        /// </summary>
        private bool _OnInterstitialAdStateChangedInit = false;

        
        /// <summary>
        /// Invoked by BridgeCore for the registered event name; deserializes the payload and passes
        /// it to all current subscribers, doing nothing when there are none.
        /// </summary>
        private void Callback_OnInterstitialAdStateChanged(UNBridgeContext context, JsonData jsonData)
        {
            var _arg = jsonData.ToJObject<JsInterstitialAdStateChange>();
            _OnInterstitialAdStateChanged?.Invoke(_arg);
        }
        
        public async Task<CallResult> loadInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            JsonData _param;
            // A parameter that cannot be serialized becomes a failed result here, so the caller
            // never sees the exception and the bridge is never called.
            try
            {
                _param = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            // The call name must stay identical to the string used in
            // TestFixture.Hook_loadInterstitialAd, or hooked tests will not intercept this call.
            return await _callBridge.Call("loadInterstitialAd", _param, options);
        }
        
        public async Task<CallResult> createInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            JsonData _param;
            try
            {
                _param = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            // Same flow as loadInterstitialAd, under the call name "createInterstitialAd".
            return await _callBridge.Call("createInterstitialAd", _param, options);
        }
        
        public async Task<CallResult> showInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            JsonData _param;
            try
            {
                _param = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            // Same flow as loadInterstitialAd, under the call name "showInterstitialAd".
            return await _callBridge.Call("showInterstitialAd", _param, options);
        }
        
        public async Task<CallResult> destroyInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            JsonData _param;
            try
            {
                _param = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            // Same flow as loadInterstitialAd, under the call name "destroyInterstitialAd".
            return await _callBridge.Call("destroyInterstitialAd", _param, options);
        }
        
        /// <summary>
        /// Creating a fixture rewires this module's bridge as a side effect, so every later call on
        /// the module goes through the hooked wrapper.
        /// </summary>
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            return new TestFixture(helper, this);
        }

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private IJsNativeInterstitialAdModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, IJsNativeInterstitialAdModuleImpl module)
            {
                _helper = helper;
                // The original bridge must be read and wrapped before the module's field is
                // overwritten; reversing the order would wrap the hooked bridge around itself.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;
                _module._callBridge = _bridge;
            }

            /// <summary>
            /// Pushes the data through the helper's event path under the same name the event
            /// registered with, so Callback_OnInterstitialAdStateChanged and its deserialization
            /// run as they would for a native event.
            /// </summary>
            public void Fire_OnInterstitialAdStateChanged(JsInterstitialAdStateChange data)
            {
                var _data = data.ToJData();
                _helper.FireEvent("OnInterstitialAdStateChanged", _data);
            }
            
            /// <summary>
            /// Each Mock method awaits the named hook and answers the intercepted call with success
            /// (no payload), the given error, or a timeout.
            /// </summary>
            public async Task Mock_loadInterstitialAd_Success()
            {
				await Hook_loadInterstitialAd().Then((param, invoker) => invoker.Success(null));
            }
            
            public async Task Mock_loadInterstitialAd_Fail(ErrorInfo errorInfo)
            {
				await Hook_loadInterstitialAd().Then((param, invoker) => invoker.Fail(errorInfo));
            }
            
            public async Task Mock_loadInterstitialAd_Timeout()
            {
				await Hook_loadInterstitialAd().Then((param, invoker) => invoker.Timeout());
            }
            
            /// <summary>
            /// Hooks are keyed by call name, so this must match the string passed to
            /// _callBridge.Call in loadInterstitialAd.
            /// </summary>
            public IHookedCallWithParam<JsCreateInterstitialAdParam> Hook_loadInterstitialAd()
            {
                return _bridge.HookWithParam<JsCreateInterstitialAdParam>("loadInterstitialAd");
            }
            
            public async Task Mock_createInterstitialAd_Success()
            {
				await Hook_createInterstitialAd().Then((param, invoker) => invoker.Success(null));
            }
            
            public async Task Mock_createInterstitialAd_Fail(ErrorInfo errorInfo)
            {
				await Hook_createInterstitialAd().Then((param, invoker) => invoker.Fail(errorInfo));
            }
            
            public async Task Mock_createInterstitialAd_Timeout()
            {
				await Hook_createInterstitialAd().Then((param, invoker) => invoker.Timeout());
            }
            
            public IHookedCallWithParam<JsCreateInterstitialAdParam> Hook_createInterstitialAd()
            {
                return _bridge.HookWithParam<JsCreateInterstitialAdParam>("createInterstitialAd");
            }
            
            public async Task Mock_showInterstitialAd_Success()
            {
				await Hook_showInterstitialAd().Then((param, invoker) => invoker.Success(null));
            }
            
            public async Task Mock_showInterstitialAd_Fail(ErrorInfo errorInfo)
            {
				await Hook_showInterstitialAd().Then((param, invoker) => invoker.Fail(errorInfo));
            }
            
            public async Task Mock_showInterstitialAd_Timeout()
            {
				await Hook_showInterstitialAd().Then((param, invoker) => invoker.Timeout());
            }
            
            public IHookedCallWithParam<JsCreateInterstitialAdParam> Hook_showInterstitialAd()
            {
                return _bridge.HookWithParam<JsCreateInterstitialAdParam>("showInterstitialAd");
            }
            
            public async Task Mock_destroyInterstitialAd_Success()
            {
				await Hook_destroyInterstitialAd().Then((param, invoker) => invoker.Success(null));
            }
            
            public async Task Mock_destroyInterstitialAd_Fail(ErrorInfo errorInfo)
            {
				await Hook_destroyInterstitialAd().Then((param, invoker) => invoker.Fail(errorInfo));
            }
            
            public async Task Mock_destroyInterstitialAd_Timeout()
            {
				await Hook_destroyInterstitialAd().Then((param, invoker) => invoker.Timeout());
            }
            
            public IHookedCallWithParam<JsCreateInterstitialAdParam> Hook_destroyInterstitialAd()
            {
                return _bridge.HookWithParam<JsCreateInterstitialAdParam>("destroyInterstitialAd");
            }
        }
    }
}
