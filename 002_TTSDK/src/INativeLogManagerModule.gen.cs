/*
 * Sends operateFeedbackLog requests to the host through the bridge stored by Init, and returns the
 * result without typing it because no success payload is expected. The nested TestFixture replaces
 * that bridge with a hooked one, so tests can answer the call with success, failure or timeout
 * without a host.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class INativeLogManagerModuleImpl : INativeLogManagerModule
    {
        private ICallBridge _callBridge;
        

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }


        /// <summary>
        /// Parameters are serialized before any bridge traffic. An InvalidJFieldException is
        /// returned as a failed CallResult, so the host never sees malformed input.
        /// </summary>
        public async Task<CallResult> operateFeedbackLog(OperateFeedbackLogParam param)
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

            var result = await _callBridge.Call("operateFeedbackLog", paramJsonData);
            // Returned as is, with no To<T> step, because this call has no typed success data.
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
            private INativeLogManagerModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeLogManagerModuleImpl module)
            {
                _helper = helper;
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;

                // Takes effect only for calls made after the fixture exists. A call already
                // waiting on the old bridge is unaffected.
                _module._callBridge = _bridge;
            }
            
            public async Task Mock_operateFeedbackLog_Success()
            {
                var call = Hook_operateFeedbackLog();
                // Success carries no payload, matching the untyped result of operateFeedbackLog.
                await call.Then((param, invoker) => invoker.Success());
            }

            public async Task Mock_operateFeedbackLog_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_operateFeedbackLog();
                await call.Then((param, invoker) => invoker.Fail(errorInfo));
            }

            public async Task Mock_operateFeedbackLog_Timeout()
            {
                var call = Hook_operateFeedbackLog();
                await call.Then((param, invoker) => invoker.Timeout());
            }

            public IHookedCallWithParam<OperateFeedbackLogParam> Hook_operateFeedbackLog()
            {
                // The hook is typed only by the parameter, since the call has no success result
                // type.
                return _bridge.HookWithParam<OperateFeedbackLogParam>("operateFeedbackLog");
            }
        }
    }
}
