/*
 * Sends a feedback-log operation to the native side over the call bridge and returns the bridge's
 * untyped CallResult, since no success payload is defined. Init supplies the bridge. The nested
 * TestFixture replaces it with a hooked wrapper, so tests can answer operateFeedbackLog with
 * success, failure or timeout.
 */
using System;
using System.Threading.Tasks;
using LC.NPOI.SS.Formula.Functions;
using RSG;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
namespace TTSDK
{
	/// <summary>
	/// DECLARE_BRIDGE_MODULE
	/// </summary>
	internal class INativeLogManagerModuleImpl : INativeLogManagerModule
	{
		ICallBridge _callBridge;

		public void Init(INativeModuleManager manager, ICallBridge bridge)
		{
			_callBridge = bridge;
		}

		/// <summary>
		/// 反馈日志上下文操作
		/// DECLARE_METHOD
		/// </summary>
		public async Task<CallResult> operateFeedbackLog(OperateFeedbackLogParam param)
		{
			// 先定义出来结构体
			JsonData jsonParam;
			// A parameter that fails to serialize with InvalidJFieldException yields a failed
			// CallResult and no bridge call. Any other exception escapes to the caller.
			try
			{
				jsonParam = param.ToJData();
			}
			catch (InvalidJFieldException e)
			{
				return CallResult.CreateFailed(e);
			}

			var result = await _callBridge.Call("operateFeedbackLog", jsonParam);
			// DECLARE_CALLRESULT
			return result;
		}

		internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
		{
			return new TestFixture(helper, this);
		}

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private INativeLogManagerModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, INativeLogManagerModuleImpl module)
            {
                _helper = helper;
                // Wraps the current bridge before the next lines store the hooked one back into
                // the module, so calls made afterwards are intercepted.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
            
                _module = module;
                _module._callBridge = _bridge;
            }


			/// <summary>
			/// 反馈日志上下文操作 - 模拟成功结果
			/// DECLARE_SUCCESS_MOCK
			/// </summary>
			public async Task Mock_operateFeedbackLog_Success()
			{
				await Hook_operateFeedbackLog().Then(
				    (param, invoker) =>
				    {
					    // Success data is null because this call has no result type for the module
					    // to convert.
					    invoker.Success(null);
				    });
			}

			/// <summary>
			/// 反馈日志上下文操作 - 模拟失败结果
			/// DECLARE_FAIL_MOCK
			/// </summary>
			public async Task Mock_operateFeedbackLog_Fail(ErrorInfo errorInfo)
			{
				await Hook_operateFeedbackLog().Then(
				    (param, invoker) =>
				    {
					    invoker.Fail(errorInfo);
				    });
			}

			/// <summary>
			/// 反馈日志上下文操作 - 模拟超时结果
			/// DECLARE_TIMEOUT_MOCK
			/// </summary>
			public async Task Mock_operateFeedbackLog_Timeout()
			{
				await Hook_operateFeedbackLog().Then(
				    (param, invoker) =>
				    {
					    invoker.Timeout();
				    });
			}

			/// <summary>
			/// 反馈日志上下文操作
			/// </summary>
			public IHookedCallWithParam<OperateFeedbackLogParam> Hook_operateFeedbackLog()
			{
				// Takes a single type argument because the module returns a plain CallResult. The
				// name string matches the one in the module's Call.
				var hook = _bridge.HookWithParam<OperateFeedbackLogParam>("operateFeedbackLog");
				return hook;
			}
		}
	}
}
