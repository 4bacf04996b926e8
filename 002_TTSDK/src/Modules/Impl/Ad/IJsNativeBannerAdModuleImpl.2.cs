/*
 * Bridges banner-ad calls from C# to the native side through an `ICallBridge` set in `Init`. Each
 * call method converts its parameter object to `JsonData`. When the parameter is invalid, that
 * conversion returns a failed `CallResult` instead of throwing; otherwise the method forwards the
 * data under a fixed method name. State-change events from native code come in through a callback
 * registered with `BridgeCore`. That registration happens only when the first handler is added.
 * The nested `TestFixture` replaces the module's bridge with a hooked one, so tests can fake
 * results per method and raise state-change events.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Modules.Impl.Ad
{
    internal class IJsNativeBannerAdModuleImpl : IJsNativeBannerAdModule, INativeModule
    {
        /// <summary>
        /// Set by `Init`. Every call method goes through this field, so `Init` must run first, and
        /// `TestFixture` later swaps it for a hooked bridge.
        /// </summary>
        private ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

        private Action<JsBannerAdStateChange> _OnBannerAdStateChanged;
        /// <summary>
        /// Stays true after the first subscription, so `RegisterAPI` runs at most once per module
        /// instance.
        /// </summary>
        private bool _OnBannerAdStateChangedInit = false;
        public event Action<JsBannerAdStateChange> OnBannerAdStateChanged
        {
            add
            {
                // Registration waits for the first handler, not for `Init`. Adding several
                // handlers still registers the callback only once.
                if (!_OnBannerAdStateChangedInit)
                {
                    BridgeCore.RegisterAPI("OnBannerAdStateChanged", new EventCallback(Callback_OnBannerAdStateChanged));
                    _OnBannerAdStateChangedInit = true;
                }
                _OnBannerAdStateChanged += value;
            }
            // Removing handlers does not unregister the callback; with no handlers left, incoming
            // events are parsed and then dropped by the null check.
            remove => _OnBannerAdStateChanged -= value;
        }

        private void Callback_OnBannerAdStateChanged(UNBridgeContext context, JsonData jsonData)
        {
            // Parses the payload into a `JsBannerAdStateChange`, then hands the same object to
            // every subscribed handler.
            var e = jsonData.ToJObject<JsBannerAdStateChange>();
            _OnBannerAdStateChanged?.Invoke(e);
        }

        public async Task<CallResult> createBannerAd(CreateBannerAdParam param, CallBridgeOptions options)
        {
            JsonData jsonData;
            try
            {
                jsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                // `InvalidJFieldException` is thrown for an empty `AdUnitId` by the param classes.
                // Here it becomes a failed result, so callers only need to check the `CallResult`.
                return CallResult.CreateFailed(e);
            }
            // The string is the native method name and must match the native side exactly;
            // `options` is passed through unchanged.
            return await _callBridge.Call("createBannerAd", jsonData, options);
        }

        public async Task<CallResult> operateBannerAd(OperateBannerAdParam param, CallBridgeOptions options)
        {
            JsonData jsonData;
            try
            {
                jsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            return await _callBridge.Call("operateBannerAd", jsonData, options);
        }

        /// <summary>
        /// Takes the same `OperateBannerAdParam` as `operateBannerAd`; only the method name sent
        /// over the bridge differs.
        /// </summary>
        public async Task<CallResult> updateBannerAd(OperateBannerAdParam param, CallBridgeOptions options)
        {
            JsonData jsonData;
            try
            {
                jsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            return await _callBridge.Call("updateBannerAd", jsonData, options);
        }

        #region TestFixture
        /// <summary>
        /// Creating a fixture changes the module itself, because the constructor swaps in the
        /// hooked bridge.
        /// </summary>
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            return new TestFixture(helper, this);
        }

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private IJsNativeBannerAdModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, IJsNativeBannerAdModuleImpl module)
            {
                _helper = helper;
                // Wraps the module's current bridge, so the fixture must be built after `Init`;
                // otherwise it wraps null.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;
                // From here on, every call method on the module goes through the hooked bridge and
                // its hooks.
                _module._callBridge = _bridge;
            }

            public void Fire_OnBannerAdStateChanged(JsBannerAdStateChange data)
            {
                // Serializes the event object and fires it under the same name that the event
                // accessor registers, so it reaches `Callback_OnBannerAdStateChanged`.
                var jsonData = data.ToJData();
                _helper.FireEvent("OnBannerAdStateChanged", jsonData);
            }

            public async Task Mock_createBannerAd_Success()
            {
                // Installs a hook on "createBannerAd" that answers success and awaits the
                // installation; the parameter the code sent is ignored.
                await Hook_createBannerAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Success();
                    });
            }

            public async Task Mock_createBannerAd_Fail(ErrorInfo errorInfo)
            {
                await Hook_createBannerAd()
                    .Then((param, invoker) =>
                    {
                        // Answers the hooked call as failed with the given `ErrorInfo`, so
                        // `createBannerAd` returns a failed `CallResult`.
                        invoker.Fail(errorInfo);
                    });
            }

            public async Task Mock_createBannerAd_Timeout()
            {
                await Hook_createBannerAd()
                    .Then((param, invoker) =>
                    {
                        // Answers the hooked call with a timeout instead of a result.
                        invoker.Timeout();
                    });
            }

            /// <summary>
            /// Exposes the raw hook so a test can inspect the `CreateBannerAdParam` that was sent
            /// or answer in its own way.
            /// </summary>
            public IHookedCallWithParam<CreateBannerAdParam> Hook_createBannerAd()
            {
                return _bridge.HookWithParam<CreateBannerAdParam>("createBannerAd");
            }

            public async Task Mock_operateBannerAd_Success()
            {
                await Hook_operateBannerAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Success();
                    });
            }

            public async Task Mock_operateBannerAd_Fail(ErrorInfo errorInfo)
            {
                await Hook_operateBannerAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Fail(errorInfo);
                    });
            }

            public async Task Mock_operateBannerAd_Timeout()
            {
                await Hook_operateBannerAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Timeout();
                    });
            }

            public IHookedCallWithParam<OperateBannerAdParam> Hook_operateBannerAd()
            {
                // Uses the `OperateBannerAdParam` type, the same one `operateBannerAd` serializes.
                return _bridge.HookWithParam<OperateBannerAdParam>("operateBannerAd");
            }

            public async Task Mock_updateBannerAd_Success()
            {
                await Hook_updateBannerAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Success();
                    });
            }

            public async Task Mock_updateBannerAd_Fail(ErrorInfo errorInfo)
            {
                await Hook_updateBannerAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Fail(errorInfo);
                    });
            }

            public async Task Mock_updateBannerAd_Timeout()
            {
                await Hook_updateBannerAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Timeout();
                    });
            }

            public IHookedCallWithParam<OperateBannerAdParam> Hook_updateBannerAd()
            {
                // Same parameter type as the operate hook, but keyed to the "updateBannerAd"
                // method name.
                return _bridge.HookWithParam<OperateBannerAdParam>("updateBannerAd");
            }
        }
        #endregion
    }
}
