/*
 * Forwards rewarded video ad requests from the editor to a call bridge, and relays the bridge's ad
 * state events to C# subscribers. Each request method turns its parameter into JSON. If that
 * conversion throws InvalidJFieldException, the method returns a failed result at once; otherwise
 * it hands the JSON to the bridge under a fixed call name. The state event registers its bridge
 * callback on the first subscription only, and that callback then parses incoming JSON and invokes
 * every handler. The nested TestFixture swaps the module's bridge for a hooked one, so tests can
 * answer each call name with success, failure or timeout and can fire state events by name.
 */
namespace TTSDK.Modules.Impl.Ad
{
    using System.Threading.Tasks;

    using TTSDK;
    using TTSDK.UNBridgeLib.LitJson;

    internal class IJsNativeRewardedVideoAdModuleImpl : IJsNativeRewardedVideoAdModule
    {
        /// <summary>
        /// Init sets this, and TestFixture later replaces it with a hooked wrapper, so each request
        /// method reads the field at call time.
        /// </summary>
        private ICallBridge _callBridge;
        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            this._callBridge = bridge;
        }
        private System.Action<JsRewardedVideoAdStateChange> _OnRewardedVideoAdStateChanged;
        /// <summary>
        /// Once set, this stays true even after every handler is removed, so the bridge callback is
        /// registered at most once per module instance.
        /// </summary>
        private bool _OnRewardedVideoAdStateChangedInit = false;
        public event System.Action<JsRewardedVideoAdStateChange> OnRewardedVideoAdStateChanged
        {
            add
            {
                // Registration waits for the first subscriber; later subscribers skip it, so one
                // name never gets a second registration from this module.
                if (!this._OnRewardedVideoAdStateChangedInit)
                {
                    UNBridgeLib.BridgeCore.RegisterAPI("OnRewardedVideoAdStateChanged", new EventCallback(this.Callback_OnRewardedVideoAdStateChanged));
                    this._OnRewardedVideoAdStateChangedInit = true;
                }
                this._OnRewardedVideoAdStateChanged += value;
            }
            remove
            {
                // Only the delegate list changes here; the registration made in add stays in
                // place.
                this._OnRewardedVideoAdStateChanged -= value;
            }
        }
        private void Callback_OnRewardedVideoAdStateChanged(UNBridgeLib.UNBridgeContext context, UNBridgeLib.LitJson.JsonData jsonData)
        {
            // The payload is parsed once per event, and every handler receives the same parsed
            // object.
            JsRewardedVideoAdStateChange result = jsonData.ToJObject<JsRewardedVideoAdStateChange>();
            // The null-conditional skips the invoke when no handlers remain, for example after all
            // have been removed.
            this._OnRewardedVideoAdStateChanged?.Invoke(result);
        }
        /// <summary>
        /// The parameter is serialized first; if that throws InvalidJFieldException, the bridge is
        /// never called and the caller gets a failed CallResult built from the exception. Other
        /// exceptions from ToJData are not caught and reach the awaiting caller.
        /// </summary>
        public async Task<CallResult> createRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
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
            // This call name must equal the string Hook_createRewardedVideoAd hooks, or the
            // fixture mocks will not intercept this request.
            var result = await this._callBridge.Call("createRewardedVideoAd", paramJsonData, options);
            return result;
        }
        /// <summary>
        /// Same flow as createRewardedVideoAd; only the call name sent over the bridge differs.
        /// </summary>
        public async Task<CallResult> loadRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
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
            var result = await this._callBridge.Call("loadRewardedVideoAd", paramJsonData, options);
            return result;
        }
        /// <summary>
        /// Sent under the call name ShowExcitingVideoAd with that exact spelling and casing; the
        /// matching fixture hook uses the same string.
        /// </summary>
        public async Task<CallResult> ShowExcitingVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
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
            var result = await this._callBridge.Call("ShowExcitingVideoAd", paramJsonData, options);
            return result;
        }
        /// <summary>
        /// Same convert-then-call flow, and the bridge's CallResult is returned unchanged.
        /// </summary>
        public async Task<CallResult> destroyRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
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
            var result = await this._callBridge.Call("destroyRewardedVideoAd", paramJsonData, options);
            return result;
        }

        /// <summary>
        /// Building a fixture rewires this module, so its later requests go through the hooked
        /// bridge instead of the one Init stored.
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
            private IJsNativeRewardedVideoAdModuleImpl _module;

            /// <summary>
            /// This wraps whatever bridge Init stored, so Init must have run first. Writing the
            /// wrapper back into the module is what makes the module's requests reach the hooks.
            /// </summary>
            public TestFixture(INativeModuleTestFixtureHelper helper, IJsNativeRewardedVideoAdModuleImpl module)
            {
                this._helper = helper;
                this._bridge = helper.CreateHookedCallBridge(module._callBridge);
                this._module = module;
                this._module._callBridge = this._bridge;
            }

            public void Fire_OnRewardedVideoAdStateChanged(global::TTSDK.JsRewardedVideoAdStateChange data)
            {
                // The data is serialized and fired under the same name the add accessor registers;
                // a different name would not match that registration.
                JsonData jsonData = data.ToJData();
                this._helper.FireEvent("OnRewardedVideoAdStateChanged", jsonData);
            }

            /// <summary>
            /// Hooks the create call and answers it with success and a null payload; the request
            /// parameter is ignored.
            /// </summary>
            public async Task Mock_createRewardedVideoAd_Success()
            {
                var call = this.Hook_createRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            /// <summary>
            /// Uses the same hook as the success mock, but the reply is a failure carrying the
            /// given ErrorInfo.
            /// </summary>
            public async Task Mock_createRewardedVideoAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_createRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            /// <summary>
            /// Answers the hooked create call with a timeout instead of a reply.
            /// </summary>
            public async Task Mock_createRewardedVideoAd_Timeout()
            {
                var call = this.Hook_createRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// The type argument matches the parameter type createRewardedVideoAd takes, so the
            /// hook callback receives the request as JsRewardedVideoAdParam.
            /// </summary>
            public IHookedCallWithParam<JsRewardedVideoAdParam> Hook_createRewardedVideoAd()
            {
                return this._bridge.HookWithParam<JsRewardedVideoAdParam>("createRewardedVideoAd");
            }

            /// <summary>
            /// The load, show and destroy mocks below follow the same success, failure and timeout
            /// pattern, each hooking its own call name.
            /// </summary>
            public async Task Mock_loadRewardedVideoAd_Success()
            {
                var call = this.Hook_loadRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_loadRewardedVideoAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_loadRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_loadRewardedVideoAd_Timeout()
            {
                var call = this.Hook_loadRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            public IHookedCallWithParam<JsRewardedVideoAdParam> Hook_loadRewardedVideoAd()
            {
                return this._bridge.HookWithParam<JsRewardedVideoAdParam>("loadRewardedVideoAd");
            }

            public async Task Mock_ShowExcitingVideoAd_Success()
            {
                var call = this.Hook_ShowExcitingVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_ShowExcitingVideoAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_ShowExcitingVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_ShowExcitingVideoAd_Timeout()
            {
                var call = this.Hook_ShowExcitingVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// Hooks the ShowExcitingVideoAd string exactly as the module sends it.
            /// </summary>
            public IHookedCallWithParam<JsRewardedVideoAdParam> Hook_ShowExcitingVideoAd()
            {
                return this._bridge.HookWithParam<JsRewardedVideoAdParam>("ShowExcitingVideoAd");
            }

            public async Task Mock_destroyRewardedVideoAd_Success()
            {
                var call = this.Hook_destroyRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_destroyRewardedVideoAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_destroyRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_destroyRewardedVideoAd_Timeout()
            {
                var call = this.Hook_destroyRewardedVideoAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// Each Hook method can also be used directly, so a test can read the parameter or
            /// choose a custom reply through Then.
            /// </summary>
            public IHookedCallWithParam<JsRewardedVideoAdParam> Hook_destroyRewardedVideoAd()
            {
                return this._bridge.HookWithParam<JsRewardedVideoAdParam>("destroyRewardedVideoAd");
            }

        }
    }

}
