/*
 * Forwards interstitial ad load, create, show and destroy requests from the editor to a call
 * bridge, and relays the bridge's interstitial state events to C# subscribers. All four requests
 * take the same parameter type and share one flow: serialize it, return a failed result on
 * InvalidJFieldException, and otherwise send the JSON under the request's call name. The state
 * event registers its bridge callback on first subscription only, and the callback parses each
 * payload before invoking handlers. The nested TestFixture replaces the module's bridge with a
 * hooked one, so tests can answer any of the four calls with success, failure or timeout and can
 * fire state events.
 */
namespace TTSDK.Modules.Impl.Ad
{
    using System.Threading.Tasks;

    using TTSDK;
    using TTSDK.UNBridgeLib.LitJson;

    internal class IJsNativeInterstitialAdModuleImpl : IJsNativeInterstitialAdModule
    {
        /// <summary>
        /// Init sets this, and TestFixture overwrites it with a hooked wrapper; requests always use
        /// whichever bridge is current when they run.
        /// </summary>
        private ICallBridge _callBridge;
        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            this._callBridge = bridge;
        }
        private System.Action<JsInterstitialAdStateChange> _OnInterstitialAdStateChanged;
        /// <summary>
        /// Guards RegisterAPI so it runs once per instance; the flag is never cleared, not even
        /// when every handler is removed.
        /// </summary>
        private bool _OnInterstitialAdStateChangedInit = false;
        public event System.Action<JsInterstitialAdStateChange> OnInterstitialAdStateChanged
        {
            add
            {
                // The first subscriber registers the callback, and every later subscriber only
                // joins the delegate list.
                if (!this._OnInterstitialAdStateChangedInit)
                {
                    UNBridgeLib.BridgeCore.RegisterAPI("OnInterstitialAdStateChanged", new EventCallback(this.Callback_OnInterstitialAdStateChanged));
                    this._OnInterstitialAdStateChangedInit = true;
                }
                this._OnInterstitialAdStateChanged += value;
            }
            remove
            {
                // Removing a handler leaves the bridge registration in place.
                this._OnInterstitialAdStateChanged -= value;
            }
        }
        private void Callback_OnInterstitialAdStateChanged(UNBridgeLib.UNBridgeContext context, UNBridgeLib.LitJson.JsonData jsonData)
        {
            // Each handler receives the same JsInterstitialAdStateChange parsed from the event
            // JSON.
            JsInterstitialAdStateChange result = jsonData.ToJObject<JsInterstitialAdStateChange>();
            // The null-conditional skips the invoke when no handler is attached.
            this._OnInterstitialAdStateChanged?.Invoke(result);
        }
        /// <summary>
        /// If ToJData throws InvalidJFieldException, the failure becomes the returned CallResult
        /// and the bridge is not called; any other exception propagates.
        /// </summary>
        public async Task<CallResult> loadInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            UNBridgeLib.LitJson.JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            // This call name must match the string Hook_loadInterstitialAd hooks for fixture mocks
            // to intercept it.
            var result = await this._callBridge.Call("loadInterstitialAd", paramJsonData, options);
            return result;
        }
        /// <summary>
        /// Same flow as loadInterstitialAd, with only the call name changed; it takes the same
        /// JsCreateInterstitialAdParam.
        /// </summary>
        public async Task<CallResult> createInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            UNBridgeLib.LitJson.JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            var result = await this._callBridge.Call("createInterstitialAd", paramJsonData, options);
            return result;
        }
        /// <summary>
        /// Same flow again; the show request carries the same parameter type as create.
        /// </summary>
        public async Task<CallResult> showInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            UNBridgeLib.LitJson.JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            var result = await this._callBridge.Call("showInterstitialAd", paramJsonData, options);
            return result;
        }
        /// <summary>
        /// The bridge's CallResult is returned unchanged, so failures reported by the bridge reach
        /// the caller as results.
        /// </summary>
        public async Task<CallResult> destroyInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            UNBridgeLib.LitJson.JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            var result = await this._callBridge.Call("destroyInterstitialAd", paramJsonData, options);
            return result;
        }

        /// <summary>
        /// After this runs, the module's requests go through the fixture's hooked bridge instead of
        /// the one Init stored.
        /// </summary>
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            var fixture = new TestFixture(helper, this);
            return fixture;
        }

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private IJsNativeInterstitialAdModuleImpl _module;

            /// <summary>
            /// This wraps the bridge Init stored, so Init must come first; assigning the wrapper
            /// back into the module is what routes its requests to the hooks.
            /// </summary>
            public TestFixture(INativeModuleTestFixtureHelper helper, IJsNativeInterstitialAdModuleImpl module)
            {
                this._helper = helper;
                this._bridge = helper.CreateHookedCallBridge(module._callBridge);
                this._module = module;
                this._module._callBridge = this._bridge;
            }

            /// <summary>
            /// Serializes the data and fires it under the name the add accessor registers; the two
            /// strings must stay identical.
            /// </summary>
            public void Fire_OnInterstitialAdStateChanged(global::TTSDK.JsInterstitialAdStateChange data)
            {
                JsonData jsonData = data.ToJData();
                this._helper.FireEvent("OnInterstitialAdStateChanged", jsonData);
            }

            /// <summary>
            /// Answers the hooked load call with success and a null payload, ignoring the request
            /// parameter.
            /// </summary>
            public async Task Mock_loadInterstitialAd_Success()
            {
                var call = this.Hook_loadInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            /// <summary>
            /// Uses the same hook as the success mock, but the reply is a failure carrying the
            /// given ErrorInfo.
            /// </summary>
            public async Task Mock_loadInterstitialAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_loadInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            /// <summary>
            /// Answers the hooked load call with a timeout instead of a reply.
            /// </summary>
            public async Task Mock_loadInterstitialAd_Timeout()
            {
                var call = this.Hook_loadInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// Typed as JsCreateInterstitialAdParam because loadInterstitialAd sends that type; all
            /// four hooks here share it.
            /// </summary>
            public IHookedCallWithParam<JsCreateInterstitialAdParam> Hook_loadInterstitialAd()
            {
                return this._bridge.HookWithParam<JsCreateInterstitialAdParam>("loadInterstitialAd");
            }

            /// <summary>
            /// The create, show and destroy mocks below repeat the success, failure and timeout
            /// pattern, each on its own call name.
            /// </summary>
            public async Task Mock_createInterstitialAd_Success()
            {
                var call = this.Hook_createInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_createInterstitialAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_createInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_createInterstitialAd_Timeout()
            {
                var call = this.Hook_createInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            public IHookedCallWithParam<JsCreateInterstitialAdParam> Hook_createInterstitialAd()
            {
                return this._bridge.HookWithParam<JsCreateInterstitialAdParam>("createInterstitialAd");
            }

            public async Task Mock_showInterstitialAd_Success()
            {
                var call = this.Hook_showInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_showInterstitialAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_showInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_showInterstitialAd_Timeout()
            {
                var call = this.Hook_showInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// Intercepts only the showInterstitialAd call name, matching the string the module
            /// sends.
            /// </summary>
            public IHookedCallWithParam<JsCreateInterstitialAdParam> Hook_showInterstitialAd()
            {
                return this._bridge.HookWithParam<JsCreateInterstitialAdParam>("showInterstitialAd");
            }

            public async Task Mock_destroyInterstitialAd_Success()
            {
                var call = this.Hook_destroyInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_destroyInterstitialAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_destroyInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_destroyInterstitialAd_Timeout()
            {
                var call = this.Hook_destroyInterstitialAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// Each Hook method can also be used directly, so a test can read the parameter or
            /// choose a custom reply through Then.
            /// </summary>
            public IHookedCallWithParam<JsCreateInterstitialAdParam> Hook_destroyInterstitialAd()
            {
                return this._bridge.HookWithParam<JsCreateInterstitialAdParam>("destroyInterstitialAd");
            }

        }
    }

}
