/*
 * Forwards mini-program navigation requests to the native side. The parameter is serialized to
 * JSON and sent over the call bridge by name, and the reply is converted to
 * NavigateToMiniProgramSuccessResult. The nested TestFixture replaces the module's bridge with a
 * hooked one, so tests can supply that reply, an error or a timeout.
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
	internal class INativeNavigateManagerModuleImpl : INativeNavigateManagerModule
	{
		ICallBridge _callBridge;

		public void Init(INativeModuleManager manager, ICallBridge bridge)
		{
			_callBridge = bridge;
		}

		/// <summary>
		/// 跳转小游戏
		/// DECLARE_METHOD
		/// </summary>
		public async Task<CallResult<NavigateToMiniProgramSuccessResult>> navigateToMiniProgram(NavigateToMiniProgramParam param)
		{
			// 先定义出来结构体
			JsonData jsonParam;
			// An InvalidJFieldException during serialization returns a failed typed result
			// immediately, so a parameter that cannot be serialized never reaches the bridge.
			try
			{
				jsonParam = param.ToJData();
			}
			catch (InvalidJFieldException e)
			{
				return CallResult<NavigateToMiniProgramSuccessResult>.CreateFailed(e);
			}

			// Awaits the bridge reply. The call name is the same string the fixture's hook uses.
			var result = await _callBridge.Call("navigateToMiniProgram", jsonParam);
			// DECLARE_CALLRESULT
			return result.To<NavigateToMiniProgramSuccessResult>();
		}

		internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
		{
			return new TestFixture(helper, this);
		}

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private INativeNavigateManagerModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, INativeNavigateManagerModuleImpl module)
            {
                _helper = helper;
                // Captures the real bridge before it is replaced below. Creating the fixture
                // before Init passes a null bridge to CreateHookedCallBridge.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
            
                _module = module;
                _module._callBridge = _bridge;
            }


			/// <summary>
			/// 跳转小游戏 - 模拟成功结果
			/// DECLARE_SUCCESS_MOCK
			/// </summary>
			public async Task Mock_navigateToMiniProgram_Success(NavigateToMiniProgramSuccessResult data)
			{
				await Hook_navigateToMiniProgram().Then(
				    (param, invoker) =>
				    {
					    // The given result is serialized and returned for the intercepted call,
					    // and the parameter the module sent is not inspected.
					    invoker.Success(data.ToJData());
				    });
			}

			/// <summary>
			/// 跳转小游戏 - 模拟失败结果
			/// DECLARE_FAIL_MOCK
			/// </summary>
			public async Task Mock_navigateToMiniProgram_Fail(ErrorInfo errorInfo)
			{
				await Hook_navigateToMiniProgram().Then(
				    (param, invoker) =>
				    {
					    invoker.Fail(errorInfo);
				    });
			}

			/// <summary>
			/// 跳转小游戏 - 模拟超时结果
			/// DECLARE_TIMEOUT_MOCK
			/// </summary>
			public async Task Mock_navigateToMiniProgram_Timeout()
			{
				await Hook_navigateToMiniProgram().Then(
				    (param, invoker) =>
				    {
					    invoker.Timeout();
				    });
			}

			/// <summary>
			/// 跳转小游戏
			/// </summary>
			public IHookedCallWithParam<NavigateToMiniProgramParam, NavigateToMiniProgramSuccessResult> Hook_navigateToMiniProgram()
			{
				// Uses the same name string and result type as the module's navigateToMiniProgram.
				var hook = _bridge.HookWithParam<NavigateToMiniProgramParam, NavigateToMiniProgramSuccessResult>("navigateToMiniProgram");
				return hook;
			}
		}
	}
}
