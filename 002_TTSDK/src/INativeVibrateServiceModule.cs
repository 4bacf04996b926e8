/*
 * Triggers short and long phone vibration on the native host. Neither call takes a parameter, so
 * each one sends only its call name through the bridge stored by Init and converts the reply into
 * its own success type. The nested TestFixture swaps that bridge for a hooked one and scripts a
 * success, failure or timeout reply for either call.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class
        INativeVibrateServiceModuleImpl: INativeVibrateServiceModule, INativeModule
    {
        /// <summary>
        /// Set by Init and replaced by the fixture; both vibrate methods dereference it.
        /// </summary>
        private ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
     
        /// <summary>
		/// 触发手机震动
		/// </summary>
        public async Task<CallResult<VibrateShortSuccessResult>> vibrateShort()
        {
            // With no parameter there is no serialization step, so every failure here comes from
            // the bridge result.
            CallResult result = await _callBridge.Call("vibrateShort");
            return result.To<VibrateShortSuccessResult>();
        }
        
        /// <summary>
		/// 触发手机震动
		/// </summary>
        public async Task<CallResult<VibrateLongSuccessResult>> vibrateLong()
        {
            // Same as vibrateShort, but under the vibrateLong call name and result type.
            CallResult result = await _callBridge.Call("vibrateLong");
            return result.To<VibrateLongSuccessResult>();
        }
        
        #region 单元测试

        /// <summary>
        /// Creating a fixture rewires this module's bridge in place.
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
        
            private INativeVibrateServiceModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeVibrateServiceModuleImpl module)
            {
                _helper = helper;
                // Wraps the bridge from Init, so Init must precede fixture creation.
                var bridge = helper.CreateHookedCallBridge(module._callBridge);
                _bridge = bridge;
                _module = module;
                // The module's vibrate calls now reach the hooked bridge that the Mock_ methods
                // answer.
                _module._callBridge = bridge;
            }
            
            /// <summary>
            /// The handler receives only the invoker, because the hooked call has no parameter; it
            /// replies with the serialized data.
            /// </summary>
            public async Task Mock_vibrateShort_Success(VibrateShortSuccessResult data)
            {
                var call = Hook_vibrateShort();
                await call.Then((invoker) =>
                {
                    invoker.Success(data.ToJData());
                });            
            }
            
            public async Task Mock_vibrateShort_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_vibrateShort();
                await call.Then((invoker) =>
                {
                    invoker.Fail(errorInfo);
                });                
            }
            
            /// <summary>
            /// Makes vibrateShort end in a timeout.
            /// </summary>
            public async Task Mock_vibrateShort_Timeout()
            {
                var call = Hook_vibrateShort();
                await call.Then((invoker) =>
                {
                    invoker.Timeout();
                });                
            }
            
            /// <summary>
            /// Uses Hook rather than HookWithParam because the call sends no parameter.
            /// </summary>
            public IHookedCall<VibrateShortSuccessResult> Hook_vibrateShort()
            {
                return _bridge.Hook<VibrateShortSuccessResult>("vibrateShort");
            }
            /// <summary>
            /// The long-vibration mocks mirror the short ones, but use the vibrateLong name and
            /// result type.
            /// </summary>
            public async Task Mock_vibrateLong_Success(VibrateLongSuccessResult data)
            {
                var call = Hook_vibrateLong();
                await call.Then((invoker) =>
                {
                    invoker.Success(data.ToJData());
                });            
            }
            
            public async Task Mock_vibrateLong_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_vibrateLong();
                await call.Then((invoker) =>
                {
                    invoker.Fail(errorInfo);
                });                
            }
            
            public async Task Mock_vibrateLong_Timeout()
            {
                var call = Hook_vibrateLong();
                await call.Then((invoker) =>
                {
                    invoker.Timeout();
                });                
            }
            
            /// <summary>
            /// The call name must match the one used in vibrateLong.
            /// </summary>
            public IHookedCall<VibrateLongSuccessResult> Hook_vibrateLong()
            {
                return _bridge.Hook<VibrateLongSuccessResult>("vibrateLong");
            }
        }

        #endregion
    }
}
