/*
 * Sends realtime-log operations to the native host: adding filter text, setting filter text, and
 * sending a log entry. All three take the same parameter type. Each one serializes the parameter,
 * turns a validation error into a failed result, and otherwise forwards the call by name through
 * the bridge stored by Init. The reply is returned untyped, because these calls carry no success
 * payload. The nested TestFixture wraps that bridge in a hooked one and can make each call
 * succeed, fail or time out.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class
        INativeRealtimeLogManagerModuleImpl: INativeRealtimeLogManagerModule, INativeModule
    {
        /// <summary>
        /// Assigned by Init and swapped by the TestFixture constructor; all three methods
        /// dereference it, so Init must run first.
        /// </summary>
        private ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
     
        /// <summary>
		/// 添加实时日志的过滤信息。该方法支持分次调用。
		/// </summary>
        public async Task<CallResult> addFilterMsg(OperateRealtimeLogParam param)
        {
            // An InvalidJFieldException from ToJData becomes a failed CallResult, so an invalid
            // parameter never reaches the native side.
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();;
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            // The call name must match the native handler and the name hooked in
            // Hook_addFilterMsg.
            CallResult result = await _callBridge.Call("addFilterMsg", paramJsonData);
            // Returned unchanged: success, failure and timeout all come from the bridge result
            // itself.
            return result;
        }
        
        /// <summary>
		/// 添加实时日志的过滤信息。该方法继承自移动调试模块，但实际上不具备即时辅助定位的功能，只是作为一个普通日志打印接口存在。
		/// </summary>
        public async Task<CallResult> setFilterMsg(OperateRealtimeLogParam param)
        {
            // Identical to addFilterMsg apart from the call name sent, which is the only thing
            // telling the two operations apart.
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();;
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            CallResult result = await _callBridge.Call("setFilterMsg", paramJsonData);
            return result;
        }
        
        /// <summary>
		/// 发送实时日志
		/// </summary>
        public async Task<CallResult> sendRealtimeLog(OperateRealtimeLogParam param)
        {
            JsonData paramJsonData;
            try
            {
                paramJsonData = param.ToJData();;
            }
            catch (InvalidJFieldException e)
            {
                return CallResult.CreateFailed(e);
            }
            // Same serialize-then-forward flow, under the sendRealtimeLog name.
            CallResult result = await _callBridge.Call("sendRealtimeLog", paramJsonData);
            return result;
        }
        
        #region 单元测试

        /// <summary>
        /// The fixture replaces this module's bridge in place, so every later call from the module
        /// goes through the hooked bridge.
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
        
            private INativeRealtimeLogManagerModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativeRealtimeLogManagerModuleImpl module)
            {
                _helper = helper;
                // Wraps the bridge set by Init, so the fixture must be created after Init.
                var bridge = helper.CreateHookedCallBridge(module._callBridge);
                _bridge = bridge;
                _module = module;
                // Redirects the module's own calls to the hooked bridge so the Mock_ methods can
                // answer them.
                _module._callBridge = bridge;
            }
            
            /// <summary>
            /// Answers with Success(null) because these calls return untyped results and have no
            /// payload to send.
            /// </summary>
            public async Task Mock_addFilterMsg_Success()
            {
                var call = Hook_addFilterMsg();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });            
            }
            
            /// <summary>
            /// Delivers the given error as the call's failure.
            /// </summary>
            public async Task Mock_addFilterMsg_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_addFilterMsg();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });                
            }
            
            /// <summary>
            /// Makes the call end in a timeout without any reply data.
            /// </summary>
            public async Task Mock_addFilterMsg_Timeout()
            {
                var call = Hook_addFilterMsg();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });                
            }
            
            /// <summary>
            /// Hooked with the parameter type only, since there is no success result type to decode
            /// into.
            /// </summary>
            public IHookedCallWithParam<OperateRealtimeLogParam> Hook_addFilterMsg()
            {
                return _bridge.HookWithParam<OperateRealtimeLogParam>("addFilterMsg");
            }
            
            /// <summary>
            /// Same mocking pattern as addFilterMsg, applied to setFilterMsg.
            /// </summary>
            public async Task Mock_setFilterMsg_Success()
            {
                var call = Hook_setFilterMsg();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });            
            }
            
            public async Task Mock_setFilterMsg_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_setFilterMsg();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });                
            }
            
            public async Task Mock_setFilterMsg_Timeout()
            {
                var call = Hook_setFilterMsg();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });                
            }
            
            public IHookedCallWithParam<OperateRealtimeLogParam> Hook_setFilterMsg()
            {
                return _bridge.HookWithParam<OperateRealtimeLogParam>("setFilterMsg");
            }
            
            /// <summary>
            /// Same mocking pattern, applied to sendRealtimeLog.
            /// </summary>
            public async Task Mock_sendRealtimeLog_Success()
            {
                var call = Hook_sendRealtimeLog();
                await call.Then((param, invoker) =>
                {
                    invoker.Success(null);
                });            
            }
            
            public async Task Mock_sendRealtimeLog_Fail(ErrorInfo errorInfo)
            {
                var call = Hook_sendRealtimeLog();
                await call.Then((param, invoker) =>
                {
                    invoker.Fail(errorInfo);
                });                
            }
            
            public async Task Mock_sendRealtimeLog_Timeout()
            {
                var call = Hook_sendRealtimeLog();
                await call.Then((param, invoker) =>
                {
                    invoker.Timeout();
                });                
            }
            
            public IHookedCallWithParam<OperateRealtimeLogParam> Hook_sendRealtimeLog()
            {
                return _bridge.HookWithParam<OperateRealtimeLogParam>("sendRealtimeLog");
            }
        }

        #endregion
    }
}
