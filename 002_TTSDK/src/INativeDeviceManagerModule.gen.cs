/*
 * Carries screen-orientation traffic between the game and the host. Incoming orientation changes
 * are raised as a C# event, and setDeviceOrientation sends a request and awaits its reply. The
 * event handler is registered with BridgeCore only on the first subscription. Outgoing calls use
 * the ICallBridge stored by Init, which must run before any call. The nested TestFixture swaps
 * that bridge for a hooked one, so tests can fire fake orientation events and script the reply as
 * success, failure or timeout.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class INativeDeviceManagerModuleImpl : INativeDeviceManagerModule
    {
        private ICallBridge _callBridge;
        
        private Action<OnDeviceOrientationChangeResult> _onDeviceOrientationChange;
        /// <summary>
        /// Guards against registering the bridge handler more than once. It is never reset.
        /// </summary>
        private bool _onDeviceOrientationChangeInit;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

        public event Action<OnDeviceOrientationChangeResult> onDeviceOrientationChange
        {
            add
            {
                if (!_onDeviceOrientationChangeInit)
                {
                    BridgeCore.RegisterAPI("onDeviceOrientationChange", new EventCallback(Callback_onDeviceOrientationChange));
                    _onDeviceOrientationChangeInit = true;
                }
                
                _onDeviceOrientationChange += value;
            }
            remove => _onDeviceOrientationChange -= value;
        }
        
        private void Callback_onDeviceOrientationChange(UNBridgeContext context, JsonData jsonData)
        {
            var result = jsonData.ToJObject<OnDeviceOrientationChangeResult>();
            // If no subscriber is attached, the null-conditional call drops the event.
            _onDeviceOrientationChange?.Invoke(result);
        }

        /// <summary>
        /// Serialization is tried first. An InvalidJFieldException becomes a failed result and the
        /// bridge is never called. Any other exception propagates to the caller.
        /// </summary>
        public async Task<CallResult<SuccessResult>> setDeviceOrientation(SetDeviceOrientationParam param)
        {
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                
                return CallResult<SuccessResult>.CreateFailed(e);
            }

            var result = await _callBridge.Call("setDeviceOrientation", paramJsonData);
            // Converts the raw bridge result into a CallResult typed with SuccessResult.
            return result.To<SuccessResult>();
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
            private INativeDeviceManagerModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeDeviceManagerModuleImpl module)
            {
                _helper = helper;
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;

                // From here on, setDeviceOrientation calls go through the hooked bridge that the
                // Hook_ and Mock_ methods below act on.
                _module._callBridge = _bridge;
            }
            
            public void Fire_onDeviceOrientationChange(OnDeviceOrientationChangeResult data)
            {
                
                var jData = data.ToJData();
                _helper.FireEvent("onDeviceOrientationChange", jData);
                
            }
            
            public async Task Mock_setDeviceOrientation_Success(SuccessResult data)
            {
                var call = Hook_setDeviceOrientation();
                // Ignores the request parameter and answers with data serialized to JSON.
                await call.Then((param, invoker) => invoker.Success(data.ToJData()));
            }

            public async Task Mock_setDeviceOrientation_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_setDeviceOrientation();
                await call.Then((param, invoker) => invoker.Fail(errorInfo));
            }

            public async Task Mock_setDeviceOrientation_Timeout()
            {
                var call = Hook_setDeviceOrientation();
                // No payload or error is passed. The hooked invoker alone decides what a timeout
                // looks like to the caller.
                await call.Then((param, invoker) => invoker.Timeout());
            }

            /// <summary>
            /// Each call asks the bridge for a new hook on the method name. Every Mock_ helper
            /// calls it once.
            /// </summary>
            public IHookedCallWithParam<SetDeviceOrientationParam, SuccessResult> Hook_setDeviceOrientation()
            {
                return _bridge.HookWithParam<SetDeviceOrientationParam, SuccessResult>("setDeviceOrientation");
            }
        }
    }
}
