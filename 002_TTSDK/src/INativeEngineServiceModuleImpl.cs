/*
 * Exposes the native frame-rate setter over the call bridge and returns the bridge's untyped
 * CallResult as it is, since the call defines no success payload. Init stores the bridge, and the
 * nested TestFixture wraps it in a hooked bridge so tests can make the call succeed, fail or time
 * out without the native side.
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
	internal class INativeEngineServiceModuleImpl : INativeEngineServiceModule
	{
		ICallBridge _callBridge;

		public void Init(INativeModuleManager manager, ICallBridge bridge)
		{
			_callBridge = bridge;
		}

		/// <summary>
		/// 设置游戏帧率。
		/// DECLARE_METHOD
		/// </summary>
		public async Task<CallResult> setPreferredFramesPerSecond(SetPreferredFramesPerSecondParam param)
		{
			// 先定义出来结构体
			JsonData jsonParam;
			// A serialization failure of type InvalidJFieldException is reported as a failed
			// CallResult before anything is sent over the bridge.
			try
			{
				jsonParam = param.ToJData();
			}
			catch (InvalidJFieldException e)
			{
				return CallResult.CreateFailed(e);
			}

			// Unlike the typed modules, no To<T> conversion follows, so the caller receives the
			// bridge result unchanged.
			var result = await _callBridge.Call("setPreferredFramesPerSecond", jsonParam);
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
            private INativeEngineServiceModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, INativeEngineServiceModuleImpl module)
            {
                _helper = helper;
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
            
                _module = module;
                // Storing the hooked bridge back into the module's field routes every later
                // setPreferredFramesPerSecond call through the hook.
                _module._callBridge = _bridge;
            }


			/// <summary>
			/// 设置游戏帧率。 - 模拟成功结果
			/// DECLARE_SUCCESS_MOCK
			/// </summary>
			public async Task Mock_setPreferredFramesPerSecond_Success()
			{
				await Hook_setPreferredFramesPerSecond().Then(
				    (param, invoker) =>
				    {
					    // Success carries null because this call has no result type to serialize.
					    invoker.Success(null);
				    });
			}

			/// <summary>
			/// 设置游戏帧率。 - 模拟失败结果
			/// DECLARE_FAIL_MOCK
			/// </summary>
			public async Task Mock_setPreferredFramesPerSecond_Fail(ErrorInfo errorInfo)
			{
				await Hook_setPreferredFramesPerSecond().Then(
				    (param, invoker) =>
				    {
					    invoker.Fail(errorInfo);
				    });
			}

			/// <summary>
			/// 设置游戏帧率。 - 模拟超时结果
			/// DECLARE_TIMEOUT_MOCK
			/// </summary>
			public async Task Mock_setPreferredFramesPerSecond_Timeout()
			{
				await Hook_setPreferredFramesPerSecond().Then(
				    (param, invoker) =>
				    {
					    invoker.Timeout();
				    });
			}

			/// <summary>
			/// 设置游戏帧率。
			/// </summary>
			public IHookedCallWithParam<SetPreferredFramesPerSecondParam> Hook_setPreferredFramesPerSecond()
			{
				// Only the parameter type is given, matching the untyped CallResult the module
				// returns. Each Mock_ method calls this again rather than sharing one hook object.
				var hook = _bridge.HookWithParam<SetPreferredFramesPerSecondParam>("setPreferredFramesPerSecond");
				return hook;
			}
		}
	}
}
