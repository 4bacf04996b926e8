/*
 * Bridges rewarded-video-ad calls from C# to the native side through an `ICallBridge` set in
 * `Init`. Four call methods take a `JsRewardedVideoAdParam`: create, load, show and destroy. Each
 * one serializes the parameter and returns a failed `CallResult` when serialization throws
 * `InvalidJFieldException`. Otherwise it forwards the data under its own method name. Native state
 * changes arrive through a callback registered with `BridgeCore` when the first handler
 * subscribes. The nested `TestFixture` swaps in a hooked bridge so tests can fake a success,
 * failure or timeout for each method and raise state-change events.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Modules.Impl.Ad
{
    internal class IJsNativeRewardedVideoAdModuleImpl : IJsNativeRewardedVideoAdModule, INativeModule
    {
        /// <summary>
        /// Assigned by `Init` and later replaced by `TestFixture`; every call method uses it, so
        /// `Init` must come first.
        /// </summary>
        private ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

        private Action<JsRewardedVideoAdStateChange> _OnRewardedVideoAdStateChanged;
        /// <summary>
        /// Guards the one-time `RegisterAPI` call; it is never reset, even when all handlers are
        /// removed.
        /// </summary>
        private bool _OnRewardedVideoAdStateChangedInit = false;
        public event Action<JsRewardedVideoAdStateChange> OnRewardedVideoAdStateChanged
        {
            add
            {
                // The callback is registered on the first subscription only, so an event that
                // arrives before anyone subscribes has no registered callback to reach.
                if (!_OnRewardedVideoAdStateChangedInit)
                {
                    BridgeCore.RegisterAPI("OnRewardedVideoAdStateChanged", new EventCallback(Callback_OnRewardedVideoAdStateChanged));
                    _OnRewardedVideoAdStateChangedInit = true;
                }
                _OnRewardedVideoAdStateChanged += value;
            }
            // Removal leaves the `BridgeCore` registration in place; with no handlers, the
            // callback parses the event and discards it.
            remove => _OnRewardedVideoAdStateChanged -= value;
        }

        private void Callback_OnRewardedVideoAdStateChanged(UNBridgeContext context, JsonData jsonData)
        {
            // Deserializes the native payload into a `JsRewardedVideoAdStateChange`, then invokes
            // every current handler with it.
            var e = jsonData.ToJObject<JsRewardedVideoAdStateChange>();
            _OnRewardedVideoAdStateChanged?.Invoke(e);
        }

        public async Task<CallResult> createRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
        {
            JsonData jsonData;
            try
            {
                jsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                // A serialization error becomes a failed `CallResult`, so no exception reaches the
                // caller and no bridge call is made.
                return CallResult.CreateFailed(e);
            }
            // The native method name is sent exactly as written; `options` is passed through
            // unchanged.
            return await _callBridge.Call("createRewardedVideoAd", jsonData, options);
        }

        public async Task<CallResult> loadRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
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
            // Same conversion and error handling as create; only the native method name differs.
            return await _callBridge.Call("loadRewardedVideoAd", jsonData, options);
        }

        public async Task<CallResult> ShowExcitingVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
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
            // The bridge name "ShowExcitingVideoAd" is capitalised differently from the other
            // three. It is sent as written, so the fixture hook below uses the same spelling.
            return await _callBridge.Call("ShowExcitingVideoAd", jsonData, options);
        }

        public async Task<CallResult> destroyRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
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
            // All four methods send the same parameter type, so create, load, show and destroy all
            // carry the same fields.
            return await _callBridge.Call("destroyRewardedVideoAd", jsonData, options);
        }

        #region TestFixture
        /// <summary>
        /// Building a fixture modifies this module, because the fixture constructor replaces
        /// `_callBridge` with a hooked wrapper.
        /// </summary>
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            return new TestFixture(helper, this);
        }

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private IJsNativeRewardedVideoAdModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, IJsNativeRewardedVideoAdModuleImpl module)
            {
                _helper = helper;
                // Wraps whatever bridge `Init` stored, so the fixture must be created after
                // `Init`.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;
                // After this assignment, all four call methods go through `_bridge` and its hooks.
                _module._callBridge = _bridge;
            }

            public void Fire_OnRewardedVideoAdStateChanged(JsRewardedVideoAdStateChange data)
            {
                var jsonData = data.ToJData();
                // Fires the serialized event under the name the event accessor registers, so
                // `Callback_OnRewardedVideoAdStateChanged` handles it as if native code had sent
                // it.
                _helper.FireEvent("OnRewardedVideoAdStateChanged", jsonData);
            }

            public async Task Mock_createRewardedVideoAd_Success()
            {
                // Hooks "createRewardedVideoAd" so it answers success, ignoring the parameter that
                // was sent.
                await Hook_createRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Success();
                    });
            }

            public async Task Mock_createRewardedVideoAd_Fail(ErrorInfo errorInfo)
            {
                await Hook_createRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        // The given `ErrorInfo` becomes the failure of the hooked call, so
                        // `createRewardedVideoAd` returns a failed result carrying it.
                        invoker.Fail(errorInfo);
                    });
            }

            public async Task Mock_createRewardedVideoAd_Timeout()
            {
                await Hook_createRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        // Answers with a timeout rather than success or failure.
                        invoker.Timeout();
                    });
            }

            /// <summary>
            /// Returns the raw hook so a test can inspect the sent `JsRewardedVideoAdParam` or
            /// answer in its own way.
            /// </summary>
            public IHookedCallWithParam<JsRewardedVideoAdParam> Hook_createRewardedVideoAd()
            {
                return _bridge.HookWithParam<JsRewardedVideoAdParam>("createRewardedVideoAd");
            }

            public async Task Mock_loadRewardedVideoAd_Success()
            {
                // Same success pattern as create, but for the load method name.
                await Hook_loadRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Success();
                    });
            }

            public async Task Mock_loadRewardedVideoAd_Fail(ErrorInfo errorInfo)
            {
                await Hook_loadRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Fail(errorInfo);
                    });
            }

            public async Task Mock_loadRewardedVideoAd_Timeout()
            {
                await Hook_loadRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        // Timeout for load, for testing callers that wait on loading.
                        invoker.Timeout();
                    });
            }

            public IHookedCallWithParam<JsRewardedVideoAdParam> Hook_loadRewardedVideoAd()
            {
                return _bridge.HookWithParam<JsRewardedVideoAdParam>("loadRewardedVideoAd");
            }

            public async Task Mock_ShowExcitingVideoAd_Success()
            {
                // Hook name uses the same capitalisation as the call method; a different spelling
                // would not match the call.
                await Hook_ShowExcitingVideoAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Success();
                    });
            }

            public async Task Mock_ShowExcitingVideoAd_Fail(ErrorInfo errorInfo)
            {
                await Hook_ShowExcitingVideoAd()
                    .Then((param, invoker) =>
                    {
                        // Fails the show call with the given error.
                        invoker.Fail(errorInfo);
                    });
            }

            public async Task Mock_ShowExcitingVideoAd_Timeout()
            {
                await Hook_ShowExcitingVideoAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Timeout();
                    });
            }

            public IHookedCallWithParam<JsRewardedVideoAdParam> Hook_ShowExcitingVideoAd()
            {
                return _bridge.HookWithParam<JsRewardedVideoAdParam>("ShowExcitingVideoAd");
            }

            public async Task Mock_destroyRewardedVideoAd_Success()
            {
                // Success pattern for destroy.
                await Hook_destroyRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Success();
                    });
            }

            public async Task Mock_destroyRewardedVideoAd_Fail(ErrorInfo errorInfo)
            {
                await Hook_destroyRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        invoker.Fail(errorInfo);
                    });
            }

            public async Task Mock_destroyRewardedVideoAd_Timeout()
            {
                await Hook_destroyRewardedVideoAd()
                    .Then((param, invoker) =>
                    {
                        // Timeout for destroy.
                        invoker.Timeout();
                    });
            }

            public IHookedCallWithParam<JsRewardedVideoAdParam> Hook_destroyRewardedVideoAd()
            {
                // Every hook in this fixture uses the same parameter type, matching the shared
                // parameter of the four call methods.
                return _bridge.HookWithParam<JsRewardedVideoAdParam>("destroyRewardedVideoAd");
            }
        }
        #endregion
    }
}
