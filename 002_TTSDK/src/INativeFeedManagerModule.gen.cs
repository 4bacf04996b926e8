/*
 * Handles feed data between the game and the host. Feed status changes arrive as a C# event, and
 * storeFeedData and getFeedData send requests and await typed replies. The event handler is
 * registered with BridgeCore on the first subscription only, and the flag keeps it from being
 * registered twice. Both calls serialize their parameter first and use the bridge stored by Init.
 * The nested TestFixture swaps that bridge for a hooked one, so tests can fire status events and
 * script each call as success, failure or timeout.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class INativeFeedManagerModuleImpl : INativeFeedManagerModule
    {
        private ICallBridge _callBridge;
        
        private Action<OnFeedStatusChangeResult> _onFeedStatusChange;
        /// <summary>
        /// Becomes true on the first add and stays true, even after every subscriber is removed.
        /// </summary>
        private bool _onFeedStatusChangeInit;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

        public event Action<OnFeedStatusChangeResult> onFeedStatusChange
        {
            add
            {
                if (!_onFeedStatusChangeInit)
                {
                    // Registers the handler under the same name the fixture uses to fire test
                    // events.
                    BridgeCore.RegisterAPI("onFeedStatusChange", new EventCallback(Callback_onFeedStatusChange));
                    _onFeedStatusChangeInit = true;
                }
                
                // Adding a handler twice subscribes it twice, so it runs twice for each event
                // until it is removed twice.
                _onFeedStatusChange += value;
            }
            remove => _onFeedStatusChange -= value;
        }
        
        private void Callback_onFeedStatusChange(UNBridgeContext context, JsonData jsonData)
        {
            var result = jsonData.ToJObject<OnFeedStatusChangeResult>();
            // Each subscriber gets the same parsed object. If there are no subscribers, the event
            // is dropped.
            _onFeedStatusChange?.Invoke(result);
        }

        /// <summary>
        /// A parameter that cannot be serialized (InvalidJFieldException) returns a failed result
        /// and skips the bridge call.
        /// </summary>
        public async Task<CallResult<StoreFeedDataSuccessResult>> storeFeedData(StoreFeedDataParam param)
        {
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                
                return CallResult<StoreFeedDataSuccessResult>.CreateFailed(e);
            }

            var result = await _callBridge.Call("storeFeedData", paramJsonData);
            // Converts the raw reply into a CallResult typed with StoreFeedDataSuccessResult.
            return result.To<StoreFeedDataSuccessResult>();
        }

        /// <summary>
        /// Works like storeFeedData but sends getFeedData, and a serialization failure again
        /// returns early without calling the bridge.
        /// </summary>
        public async Task<CallResult<GetFeedDataSuccessResult>> getFeedData(GetFeedDataParam param)
        {
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                
                return CallResult<GetFeedDataSuccessResult>.CreateFailed(e);
            }

            var result = await _callBridge.Call("getFeedData", paramJsonData);
            // Converts the raw reply into a CallResult carrying GetFeedDataSuccessResult.
            return result.To<GetFeedDataSuccessResult>();
        }
        
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            var f = new TestFixture(helper, this);
            
            return f;
        }
        
        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private INativeFeedManagerModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeFeedManagerModuleImpl module)
            {
                _helper = helper;
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;

                // Both storeFeedData and getFeedData use this bridge afterwards, so one fixture
                // can script either call.
                _module._callBridge = _bridge;
            }
            
            public void Fire_onFeedStatusChange(OnFeedStatusChangeResult data)
            {
                
                // Serializes the result and fires it through the helper as if the host had sent
                // it.
                var jData = data.ToJData();
                _helper.FireEvent("onFeedStatusChange", jData);
                
            }
            
            public async Task Mock_storeFeedData_Success(StoreFeedDataSuccessResult data)
            {
                var call = Hook_storeFeedData();
                // Serializes the chosen result to JSON and replies success whatever parameter was
                // sent.
                await call.Then((param, invoker) => invoker.Success(data.ToJData()));
            }

            public async Task Mock_storeFeedData_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_storeFeedData();
                await call.Then((param, invoker) => invoker.Fail(errorInfo));
            }

            public async Task Mock_storeFeedData_Timeout()
            {
                var call = Hook_storeFeedData();
                // Needs no payload or error. The hooked invoker produces the timeout.
                await call.Then((param, invoker) => invoker.Timeout());
            }

            /// <summary>
            /// Makes a new hook for storeFeedData on each call.
            /// </summary>
            public IHookedCallWithParam<StoreFeedDataParam, StoreFeedDataSuccessResult> Hook_storeFeedData()
            {
                return _bridge.HookWithParam<StoreFeedDataParam, StoreFeedDataSuccessResult>("storeFeedData");
            }
            /// <summary>
            /// The getFeedData helpers mirror the storeFeedData ones but hook a separate method
            /// name, so each call can be scripted independently.
            /// </summary>
            public async Task Mock_getFeedData_Success(GetFeedDataSuccessResult data)
            {
                var call = Hook_getFeedData();
                await call.Then((param, invoker) => invoker.Success(data.ToJData()));
            }

            public async Task Mock_getFeedData_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_getFeedData();
                // Passes the given ErrorInfo to the invoker as the failure.
                await call.Then((param, invoker) => invoker.Fail(errorInfo));
            }

            public async Task Mock_getFeedData_Timeout()
            {
                var call = Hook_getFeedData();
                await call.Then((param, invoker) => invoker.Timeout());
            }

            /// <summary>
            /// Typed with GetFeedDataSuccessResult, so success replies for this call carry that
            /// data.
            /// </summary>
            public IHookedCallWithParam<GetFeedDataParam, GetFeedDataSuccessResult> Hook_getFeedData()
            {
                return _bridge.HookWithParam<GetFeedDataParam, GetFeedDataSuccessResult>("getFeedData");
            }
        }
    }
}
