/*
 * Reports network state from the native host. It offers two events, one for changes in connection
 * status and one for changes in signal level, plus a request for the current network type. Each
 * event registers its BridgeCore callback when the first handler subscribes, and that callback
 * decodes the JSON payload and invokes every subscriber. The request sends its call name through
 * the bridge stored by Init and converts the reply to a typed result. The nested TestFixture
 * replaces that bridge with a hooked one, fires both events, and scripts replies for
 * getNetworkType.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class
        INativeNetworkServiceModuleImpl: INativeNetworkServiceModule, INativeModule
    {
        /// <summary>
        /// Assigned by Init and replaced by the fixture; getNetworkType dereferences it, so Init
        /// must run first.
        /// </summary>
        private ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
     
        /// <summary>
        /// Null until a handler subscribes; the callback's ?.Invoke handles that case.
        /// </summary>
        private Action<OnNetworkStatusChangeResult> _onNetworkStatusChange;
        /// <summary>
        /// Set once and never cleared, so the native callback is registered at most once per module
        /// instance.
        /// </summary>
        private bool _onNetworkStatusChangeInit = false;

        /// <summary>
		/// 监听网络状态变化的事件
		/// </summary>
        public event Action<OnNetworkStatusChangeResult> onNetworkStatusChange
        {
            add
            {
                // Only the first add registers; later adds only extend the delegate chain.
                if (!_onNetworkStatusChangeInit)
                {
                    BridgeCore.RegisterAPI("onNetworkStatusChange", new EventCallback(Callback_onNetworkStatusChange));
                    _onNetworkStatusChangeInit = true;
                }
                _onNetworkStatusChange += value;
            }
            remove
            {
                // Removal keeps the BridgeCore registration, so events after the last removal
                // invoke nothing.
                _onNetworkStatusChange -= value;
            }
        }

        /// <summary>
        /// Ignores the context and converts only the payload before notifying subscribers.
        /// </summary>
        private void Callback_onNetworkStatusChange(UNBridgeContext context, JsonData jsonData)
        {
                var jsonObj = jsonData.ToJObject<OnNetworkStatusChangeResult>();
                _onNetworkStatusChange?.Invoke(jsonObj);
        }
        
        /// <summary>
        /// The event is named onNetworkLevelChange but its payload type is
        /// OnNetworkWeakChangeResult; Fire_onNetworkLevelChange uses the same pairing.
        /// </summary>
        private Action<OnNetworkWeakChangeResult> _onNetworkLevelChange;
        private bool _onNetworkLevelChangeInit = false;

        /// <summary>
		/// 监听网络强弱变化的事件
		/// </summary>
        public event Action<OnNetworkWeakChangeResult> onNetworkLevelChange
        {
            add
            {
                if (!_onNetworkLevelChangeInit)
                {
                    // Registers under its own flag, separately from the status event.
                    BridgeCore.RegisterAPI("onNetworkLevelChange", new EventCallback(Callback_onNetworkLevelChange));
                    _onNetworkLevelChangeInit = true;
                }
                _onNetworkLevelChange += value;
            }
            remove
            {
                _onNetworkLevelChange -= value;
            }
        }

        private void Callback_onNetworkLevelChange(UNBridgeContext context, JsonData jsonData)
        {
                var jsonObj = jsonData.ToJObject<OnNetworkWeakChangeResult>();
                _onNetworkLevelChange?.Invoke(jsonObj);
        }
        
        /// <summary>
		/// 获取网络连接状态和网络类型
		/// </summary>
        public async Task<CallResult<GetNetworkSuccessResult>> getNetworkType()
        {
            // With no parameter there is no validation step; the result depends only on the bridge
            // reply.
            CallResult result = await _callBridge.Call("getNetworkType");
            return result.To<GetNetworkSuccessResult>();
        }
        
        #region 单元测试

        /// <summary>
        /// The fixture rewires this module's bridge in place.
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
        
            private INativeNetworkServiceModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeNetworkServiceModuleImpl module)
            {
                _helper = helper;
                // Wraps the bridge from Init, so the fixture must be created after Init.
                var bridge = helper.CreateHookedCallBridge(module._callBridge);
                _bridge = bridge;
                _module = module;
                _module._callBridge = bridge;
            }
            
            /// <summary>
            /// Fires under the same name that the status event's add accessor registers.
            /// </summary>
            public void Fire_onNetworkStatusChange(OnNetworkStatusChangeResult data)
            {
                var jsonData = data.ToJData();
                _helper.FireEvent("onNetworkStatusChange", jsonData);
            }
            
            /// <summary>
            /// Serializes an OnNetworkWeakChangeResult and fires it under onNetworkLevelChange,
            /// matching the event's registration.
            /// </summary>
            public void Fire_onNetworkLevelChange(OnNetworkWeakChangeResult data)
            {
                var jsonData = data.ToJData();
                _helper.FireEvent("onNetworkLevelChange", jsonData);
            }
            
            /// <summary>
            /// The handler gets only the invoker because getNetworkType sends no parameter, and it
            /// answers with the serialized data.
            /// </summary>
            public async Task Mock_getNetworkType_Success(GetNetworkSuccessResult data)
            {
                var call = Hook_getNetworkType();
                await call.Then((invoker) =>
                {
                    invoker.Success(data.ToJData());
                });            
            }
            
            /// <summary>
            /// Delivers the given error as the failure of getNetworkType.
            /// </summary>
            public async Task Mock_getNetworkType_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_getNetworkType();
                await call.Then((invoker) =>
                {
                    invoker.Fail(errorInfo);
                });                
            }
            
            public async Task Mock_getNetworkType_Timeout()
            {
                var call = Hook_getNetworkType();
                await call.Then((invoker) =>
                {
                    invoker.Timeout();
                });                
            }
            
            /// <summary>
            /// Uses the parameterless Hook under the same call name as getNetworkType.
            /// </summary>
            public IHookedCall<GetNetworkSuccessResult> Hook_getNetworkType()
            {
                return _bridge.Hook<GetNetworkSuccessResult>("getNetworkType");
            }
        }

        #endregion
    }
}
