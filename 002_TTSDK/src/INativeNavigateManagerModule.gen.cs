/*
 * Opens another mini program through the host by sending navigateToMiniProgram over the bridge
 * stored by Init. The reply is converted to a typed success result. The nested TestFixture
 * redirects the module to a hooked bridge, so tests can script the host's answer as success with
 * chosen data, failure or timeout. Init must run before both navigateToMiniProgram and
 * CreateFixture, because each reads the stored bridge.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class INativeNavigateManagerModuleImpl : INativeNavigateManagerModule
    {
        private ICallBridge _callBridge;
        

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }


        /// <summary>
        /// An InvalidJFieldException during serialization yields a failed typed result without
        /// calling the bridge. Other exceptions escape to the caller.
        /// </summary>
        public async Task<CallResult<NavigateToMiniProgramSuccessResult>> navigateToMiniProgram(NavigateToMiniProgramParam param)
        {
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();
            }
            catch (InvalidJFieldException e)
            {
                
                return CallResult<NavigateToMiniProgramSuccessResult>.CreateFailed(e);
            }

            var result = await _callBridge.Call("navigateToMiniProgram", paramJsonData);
            // Converts the raw reply into a CallResult carrying
            // NavigateToMiniProgramSuccessResult.
            return result.To<NavigateToMiniProgramSuccessResult>();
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
            private INativeNavigateManagerModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeNavigateManagerModuleImpl module)
            {
                _helper = helper;
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;

                // After this assignment the module's navigation calls pass through the hooked
                // bridge.
                _module._callBridge = _bridge;
            }
            
            public async Task Mock_navigateToMiniProgram_Success(NavigateToMiniProgramSuccessResult data)
            {
                var call = Hook_navigateToMiniProgram();
                // The chosen result is serialized to JSON, the same form a host reply takes,
                // before it is passed to Success.
                await call.Then((param, invoker) => invoker.Success(data.ToJData()));
            }

            public async Task Mock_navigateToMiniProgram_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_navigateToMiniProgram();
                // Fails the hooked call with the given ErrorInfo and ignores the request
                // parameter.
                await call.Then((param, invoker) => invoker.Fail(errorInfo));
            }

            public async Task Mock_navigateToMiniProgram_Timeout()
            {
                var call = Hook_navigateToMiniProgram();
                await call.Then((param, invoker) => invoker.Timeout());
            }

            public IHookedCallWithParam<NavigateToMiniProgramParam, NavigateToMiniProgramSuccessResult> Hook_navigateToMiniProgram()
            {
                // Typed with both parameter and result, so success replies can carry
                // NavigateToMiniProgramSuccessResult data.
                return _bridge.HookWithParam<NavigateToMiniProgramParam, NavigateToMiniProgramSuccessResult>("navigateToMiniProgram");
            }
        }
    }
}
