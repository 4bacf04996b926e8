/*
 * Passes the game's preferred frame rate to the host through setPreferredFramesPerSecond on the
 * bridge stored by Init. The host's answer is returned as an untyped CallResult. The nested
 * TestFixture replaces the module's bridge with a hooked one, so tests can make that call succeed,
 * fail or time out. The fixture must be built after Init, or it wraps a null bridge.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class INativeEngineServiceModuleImpl : INativeEngineServiceModule
    {
        private ICallBridge _callBridge;
        

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }


        /// <summary>
        /// Serialization runs before the bridge is touched. An InvalidJFieldException turns into a
        /// failed result, so a bad parameter never reaches the host.
        /// </summary>
        public async Task<CallResult> setPreferredFramesPerSecond(SetPreferredFramesPerSecondParam param)
        {
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                
                return CallResult.CreateFailed(e);
            }

            var result = await _callBridge.Call("setPreferredFramesPerSecond", paramJsonData);
            // Left untyped because this call's success carries no data.
            return result;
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
            private INativeEngineServiceModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeEngineServiceModuleImpl module)
            {
                _helper = helper;
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;

                // Every later setPreferredFramesPerSecond call is routed through the hooked
                // bridge.
                _module._callBridge = _bridge;
            }
            
            public async Task Mock_setPreferredFramesPerSecond_Success()
            {
                var call = Hook_setPreferredFramesPerSecond();
                // Replies success with no payload, whatever parameter the module sent.
                await call.Then((param, invoker) => invoker.Success());
            }

            public async Task Mock_setPreferredFramesPerSecond_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_setPreferredFramesPerSecond();
                // The given ErrorInfo is handed straight to the invoker as the failure.
                await call.Then((param, invoker) => invoker.Fail(errorInfo));
            }

            public async Task Mock_setPreferredFramesPerSecond_Timeout()
            {
                var call = Hook_setPreferredFramesPerSecond();
                await call.Then((param, invoker) => invoker.Timeout());
            }

            public IHookedCallWithParam<SetPreferredFramesPerSecondParam> Hook_setPreferredFramesPerSecond()
            {
                // Only the parameter type is given because no typed success result exists for this
                // call.
                return _bridge.HookWithParam<SetPreferredFramesPerSecondParam>("setPreferredFramesPerSecond");
            }
        }
    }
}
