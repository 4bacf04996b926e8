/*
 * Forwards banner ad create, operate and update requests from the editor to a call bridge, and
 * relays the bridge's banner state events to C# subscribers. Each request serializes its
 * parameter; if that throws InvalidJFieldException, it returns a failed result without calling the
 * bridge, and otherwise it sends the JSON under a fixed call name. The state event registers its
 * bridge callback only on the first subscription. The nested TestFixture replaces the module's
 * bridge with a hooked one, so tests can script each call's reply and fire state events.
 */
namespace TTSDK.Modules.Impl.Ad
{
    using System.Threading.Tasks;

    using TTSDK;
    using TTSDK.UNBridgeLib.LitJson;

    internal class IJsNativeBannerAdModuleImpl : IJsNativeBannerAdModule
    {
        /// <summary>
        /// TestFixture replaces this with a hooked wrapper, which is why the request methods read
        /// it on every call.
        /// </summary>
        private ICallBridge _callBridge;
        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            this._callBridge = bridge;
        }
        private System.Action<JsBannerAdStateChange> _OnBannerAdStateChanged;
        /// <summary>
        /// Once true, this is never reset, so later subscribers reuse the single registration.
        /// </summary>
        private bool _OnBannerAdStateChangedInit = false;
        public event System.Action<JsBannerAdStateChange> OnBannerAdStateChanged
        {
            add
            {
                // Only the first subscriber triggers RegisterAPI; the callback then serves every
                // handler added later.
                if (!this._OnBannerAdStateChangedInit)
                {
                    UNBridgeLib.BridgeCore.RegisterAPI("OnBannerAdStateChanged", new EventCallback(this.Callback_OnBannerAdStateChanged));
                    this._OnBannerAdStateChangedInit = true;
                }
                this._OnBannerAdStateChanged += value;
            }
            remove
            {
                this._OnBannerAdStateChanged -= value;
            }
        }
        /// <summary>
        /// Converts the event JSON to JsBannerAdStateChange once per event and passes that object
        /// to all handlers; if none are subscribed, the invoke is skipped.
        /// </summary>
        private void Callback_OnBannerAdStateChanged(UNBridgeLib.UNBridgeContext context, UNBridgeLib.LitJson.JsonData jsonData)
        {
            JsBannerAdStateChange result = jsonData.ToJObject<JsBannerAdStateChange>();
            this._OnBannerAdStateChanged?.Invoke(result);
        }
        /// <summary>
        /// A conversion failure in CreateBannerAdParam becomes a failed CallResult and no bridge
        /// call is made; other exceptions propagate to the caller.
        /// </summary>
        public async Task<CallResult> createBannerAd(CreateBannerAdParam param, CallBridgeOptions options)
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
            var result = await this._callBridge.Call("createBannerAd", paramJsonData, options);
            return result;
        }
        /// <summary>
        /// operateBannerAd and updateBannerAd both take OperateBannerAdParam and differ only in the
        /// call name they send.
        /// </summary>
        public async Task<CallResult> operateBannerAd(OperateBannerAdParam param, CallBridgeOptions options)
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
            var result = await this._callBridge.Call("operateBannerAd", paramJsonData, options);
            return result;
        }
        public async Task<CallResult> updateBannerAd(OperateBannerAdParam param, CallBridgeOptions options)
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
            // This string must match the one Hook_updateBannerAd uses, or the mocks will not catch
            // this request.
            var result = await this._callBridge.Call("updateBannerAd", paramJsonData, options);
            return result;
        }

        /// <summary>
        /// Creating the fixture swaps this module's bridge, so requests made afterwards go to the
        /// hooks.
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
            private IJsNativeBannerAdModuleImpl _module;

            /// <summary>
            /// This reads the bridge Init stored, so Init must come first; writing the wrapper back
            /// into the module routes its calls through the hooks.
            /// </summary>
            public TestFixture(INativeModuleTestFixtureHelper helper, IJsNativeBannerAdModuleImpl module)
            {
                this._helper = helper;
                this._bridge = helper.CreateHookedCallBridge(module._callBridge);
                this._module = module;
                this._module._callBridge = this._bridge;
            }

            /// <summary>
            /// The event name must match the one registered in the add accessor for the fired data
            /// to line up with that registration.
            /// </summary>
            public void Fire_OnBannerAdStateChanged(global::TTSDK.JsBannerAdStateChange data)
            {
                JsonData jsonData = data.ToJData();
                this._helper.FireEvent("OnBannerAdStateChanged", jsonData);
            }

            /// <summary>
            /// Answers the hooked create call with success and a null payload, ignoring the request
            /// parameter; the Fail and Timeout variants answer with the given ErrorInfo or with a
            /// timeout.
            /// </summary>
            public async Task Mock_createBannerAd_Success()
            {
                var call = this.Hook_createBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_createBannerAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_createBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_createBannerAd_Timeout()
            {
                var call = this.Hook_createBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// The type argument is CreateBannerAdParam, the type createBannerAd takes, so the hook
            /// callback sees the request in that form.
            /// </summary>
            public IHookedCallWithParam<global::TTSDK.CreateBannerAdParam> Hook_createBannerAd()
            {
                return this._bridge.HookWithParam<global::TTSDK.CreateBannerAdParam>("createBannerAd");
            }

            public async Task Mock_operateBannerAd_Success()
            {
                var call = this.Hook_operateBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_operateBannerAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_operateBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_operateBannerAd_Timeout()
            {
                var call = this.Hook_operateBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// Typed as OperateBannerAdParam to match the parameter operateBannerAd sends.
            /// </summary>
            public IHookedCallWithParam<global::TTSDK.OperateBannerAdParam> Hook_operateBannerAd()
            {
                return this._bridge.HookWithParam<global::TTSDK.OperateBannerAdParam>("operateBannerAd");
            }

            public async Task Mock_updateBannerAd_Success()
            {
                var call = this.Hook_updateBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });
            }

            public async Task Mock_updateBannerAd_Fail(ErrorInfo errorInfo)
            {
                var call = this.Hook_updateBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });
            }

            public async Task Mock_updateBannerAd_Timeout()
            {
                var call = this.Hook_updateBannerAd();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });
            }

            /// <summary>
            /// Shares OperateBannerAdParam with the operate hook but intercepts only the
            /// updateBannerAd call name.
            /// </summary>
            public IHookedCallWithParam<global::TTSDK.OperateBannerAdParam> Hook_updateBannerAd()
            {
                return this._bridge.HookWithParam<global::TTSDK.OperateBannerAdParam>("updateBannerAd");
            }

        }
    }

}
