/*
 * Exposes live-stream features to the game as two native events (screen orientation change and
 * instant-play status) and two requests (query live status, and start or stop live streaming in
 * the game). Each event is registered with BridgeCore only when its first handler subscribes. Its
 * callback decodes the incoming JSON into a result object and passes it to every current
 * subscriber. Each request serializes its parameter, sends it by name through the bridge stored by
 * Init, and converts the reply to a typed result. The nested TestFixture swaps that bridge for a
 * hooked one, so Init must run before a fixture is built.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class
        INativeLiveManagerModuleImpl: INativeLiveManagerModule, INativeModule
    {
        /// <summary>
        /// Set by Init and later replaced by the TestFixture constructor; the request methods
        /// dereference it, so Init must run before any of them is called.
        /// </summary>
        private ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
     
        /// <summary>
        /// Combined delegate of all current subscribers; it is null when none are subscribed, which
        /// the callback's ?.Invoke tolerates.
        /// </summary>
        private Action<OnXScreenSizeChangeResult> _onXScreenSizeChange;
        /// <summary>
        /// Ensures the native callback is registered at most once; it is never reset, so removing
        /// every handler keeps the registration and later adds reuse it.
        /// </summary>
        private bool _onXScreenSizeChangeInit = false;

        /// <summary>
		/// 监听横竖屏切换消息
		/// </summary>
        public event Action<OnXScreenSizeChangeResult> onXScreenSizeChange
        {
            add
            {
                // Only the first subscriber triggers registration; later subscribers just join the
                // delegate chain.
                if (!_onXScreenSizeChangeInit)
                {
                    BridgeCore.RegisterAPI("onXScreenSizeChange", new EventCallback(Callback_onXScreenSizeChange));
                    _onXScreenSizeChangeInit = true;
                }
                // As with any multicast delegate, adding the same handler twice makes it run twice
                // per event.
                _onXScreenSizeChange += value;
            }
            remove
            {
                // The BridgeCore registration stays in place, so events still arrive after the
                // last handler is removed but invoke nothing.
                _onXScreenSizeChange -= value;
            }
        }

        /// <summary>
        /// The context argument is ignored; only the JSON payload is converted and delivered.
        /// </summary>
        private void Callback_onXScreenSizeChange(UNBridgeContext context, JsonData jsonData)
        {
                var jsonObj = jsonData.ToJObject<OnXScreenSizeChangeResult>();
                _onXScreenSizeChange?.Invoke(jsonObj);
        }
        
        private Action<OnInstantPlayStatusChangeResult> _onInstantPlayStatusChange;
        private bool _onInstantPlayStatusChangeInit = false;

        /// <summary>
		/// 监听即玩状态消息
		/// </summary>
        public event Action<OnInstantPlayStatusChangeResult> onInstantPlayStatusChange
        {
            add
            {
                if (!_onInstantPlayStatusChangeInit)
                {
                    // Same lazy, once-only registration as the orientation event, under its own
                    // flag.
                    BridgeCore.RegisterAPI("onInstantPlayStatusChange", new EventCallback(Callback_onInstantPlayStatusChange));
                    _onInstantPlayStatusChangeInit = true;
                }
                _onInstantPlayStatusChange += value;
            }
            remove
            {
                _onInstantPlayStatusChange -= value;
            }
        }

        private void Callback_onInstantPlayStatusChange(UNBridgeContext context, JsonData jsonData)
        {
                var jsonObj = jsonData.ToJObject<OnInstantPlayStatusChangeResult>();
                _onInstantPlayStatusChange?.Invoke(jsonObj);
        }
        
        /// <summary>
		/// 获取相关直播状态
		/// </summary>
        public async Task<CallResult<GetLiveStatusSuccessResult>> getLiveStatus(GetLiveStatusParam param)
        {
            // If ToJData rejects a field with InvalidJFieldException, a failed result is returned
            // and the native call is never made.
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();;
            }
            catch (InvalidJFieldException e)
            {
                return CallResult<GetLiveStatusSuccessResult>.CreateFailed(e);
            }
            // The call name must match both the name the native side handles and the name the
            // fixture hooks in Hook_getLiveStatus.
            CallResult result = await _callBridge.Call("getLiveStatus", paramJsonData);
            return result.To<GetLiveStatusSuccessResult>();
        }
        
        /// <summary>
		/// 游戏内开启/关闭直播
		/// </summary>
        public async Task<CallResult<OperateGameLiveSuccessResult>> operateGameLive(OperateGameLiveParam param)
        {
            // Same flow as getLiveStatus: a validation error becomes a failed result, otherwise
            // the call goes out under operateGameLive.
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();;
            }
            catch (InvalidJFieldException e)
            {
                return CallResult<OperateGameLiveSuccessResult>.CreateFailed(e);
            }
            CallResult result = await _callBridge.Call("operateGameLive", paramJsonData);
            return result.To<OperateGameLiveSuccessResult>();
        }
        
        #region 单元测试

        /// <summary>
        /// Building a fixture rewires this module in place, and the module keeps the hooked bridge
        /// afterwards.
        /// </summary>
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            var fixture = new TestFixture(helper, this);
            return fixture;
        }

        /// <summary>
        /// Test helper that fires this module's events and scripts the replies to its requests.
        /// </summary>
        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
        
            private INativeLiveManagerModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeLiveManagerModuleImpl module)
            {
                _helper = helper;
                // Wraps whatever bridge Init stored, so the hooked bridge can fall back on or
                // observe the real one.
                var bridge = helper.CreateHookedCallBridge(module._callBridge);
                _bridge = bridge;
                _module = module;
                // From this point the module's own request methods go through the hooked bridge,
                // which is what lets the Mock_ methods answer them.
                _module._callBridge = bridge;
            }
            
            /// <summary>
            /// Uses the same event name that the add accessor registers, so handlers subscribed
            /// through onXScreenSizeChange are the intended receivers.
            /// </summary>
            public void Fire_onXScreenSizeChange(OnXScreenSizeChangeResult data)
            {
                var jsonData = data.ToJData();
                _helper.FireEvent("onXScreenSizeChange", jsonData);
            }
            
            public void Fire_onInstantPlayStatusChange(OnInstantPlayStatusChangeResult data)
            {
                var jsonData = data.ToJData();
                _helper.FireEvent("onInstantPlayStatusChange", jsonData);
            }
            
            /// <summary>
            /// Each Mock_ method hooks the call name and answers through the invoker, with Success
            /// carrying the serialized data, Fail the given error, or Timeout; the returned task is
            /// the one produced by Then.
            /// </summary>
            public async Task Mock_getLiveStatus_Success(GetLiveStatusSuccessResult data)
            {
                var call = Hook_getLiveStatus();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(data.ToJData());
                });            
            }
            
            public async Task Mock_getLiveStatus_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_getLiveStatus();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });                
            }
            
            public async Task Mock_getLiveStatus_Timeout()
            {
                var call = Hook_getLiveStatus();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });                
            }
            
            /// <summary>
            /// Typed by both parameter and success result, so a test can inspect the parameter the
            /// module sent before answering.
            /// </summary>
            public IHookedCallWithParam<GetLiveStatusParam, GetLiveStatusSuccessResult> Hook_getLiveStatus()
            {
                return _bridge.HookWithParam<GetLiveStatusParam, GetLiveStatusSuccessResult>("getLiveStatus");
            }
            
            public async Task Mock_operateGameLive_Success(OperateGameLiveSuccessResult data)
            {
                var call = Hook_operateGameLive();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(data.ToJData());
                });            
            }
            
            public async Task Mock_operateGameLive_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_operateGameLive();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });                
            }
            
            public async Task Mock_operateGameLive_Timeout()
            {
                var call = Hook_operateGameLive();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });                
            }
            
            /// <summary>
            /// Uses the same call name as operateGameLive; the two must change together.
            /// </summary>
            public IHookedCallWithParam<OperateGameLiveParam, OperateGameLiveSuccessResult> Hook_operateGameLive()
            {
                return _bridge.HookWithParam<OperateGameLiveParam, OperateGameLiveSuccessResult>("operateGameLive");
            }
        }

        #endregion
    }
}
