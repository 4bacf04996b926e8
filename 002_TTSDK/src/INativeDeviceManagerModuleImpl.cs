/*
 * Wraps the native device-orientation API for the game side. setDeviceOrientation serializes its
 * parameter to JSON, sends it over the call bridge by name and converts the reply to a typed
 * result. onDeviceOrientationChange registers a bridge callback the first time anyone subscribes
 * and turns each incoming JSON payload into an event argument. Init must run first to supply the
 * bridge. The nested TestFixture later swaps that bridge for a hooked one, so tests can fake
 * replies and fire events under the same name strings.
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
	internal class INativeDeviceManagerModuleImpl : INativeDeviceManagerModule
	{
		/// <summary>
		/// Every call goes through this field, and TestFixture reassigns it after Init, replacing
		/// the original bridge with a hooked wrapper.
		/// </summary>
		ICallBridge _callBridge;

		public void Init(INativeModuleManager manager, ICallBridge bridge)
		{
			_callBridge = bridge;
		}

		/// <summary>
		/// 设备方向改变回调
		/// DECLARE_EVENT
		/// </summary>
		event Action<OnDeviceOrientationChangeResult> _onDeviceOrientationChange;
        /// <summary>
        /// Set after the first subscription registers the bridge callback. The remove accessor
        /// never clears it, so removing every handler and subscribing again does not call
        /// RegisterAPI a second time.
        /// </summary>
        bool _onDeviceOrientationChangeInit;
        public event Action<OnDeviceOrientationChangeResult> onDeviceOrientationChange
        {
            add
            {
                // On the first add the flag is false, so RegisterAPI runs, the flag becomes true
                // and the handler is attached. A second add skips straight to attaching.
                if (!_onDeviceOrientationChangeInit)
				{
					// DECLARE_EVENT_INIT
					BridgeCore.RegisterAPI("onDeviceOrientationChange", new EventCallback(Callback_onDeviceOrientationChange));
					_onDeviceOrientationChangeInit = true;
				}
				_onDeviceOrientationChange += value;
            }

            remove
            {
                _onDeviceOrientationChange -= value;
            }
        }

        /// <summary>
        /// Runs when the bridge delivers the event. The JSON is converted first, and if no handlers
        /// are left the null-conditional skips the invoke.
        /// </summary>
        void Callback_onDeviceOrientationChange(UNBridgeContext context, JsonData jsonData)
		{
			// 先定义出来结构体
			var typeParam = jsonData.ToJObject<OnDeviceOrientationChangeResult>();

			// 回调event
			_onDeviceOrientationChange?.Invoke(typeParam);
		}

		/// <summary>
		/// 设置屏幕方向
		/// DECLARE_METHOD
		/// </summary>
		public async Task<CallResult<SuccessResult>> setDeviceOrientation(SetDeviceOrientationParam param)
		{
			// 先定义出来结构体
			JsonData jsonParam;
			// An InvalidJFieldException while serializing becomes a failed result, and the bridge
			// is never called. Other exceptions propagate to the caller.
			try
			{
				jsonParam = param.ToJData();
			}
			catch (InvalidJFieldException e)
			{
				return CallResult<SuccessResult>.CreateFailed(e);
			}

			var result = await _callBridge.Call("setDeviceOrientation", jsonParam);
			// DECLARE_CALLRESULT
			return result.To<SuccessResult>();
		}

		internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
		{
			return new TestFixture(helper, this);
		}

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private INativeDeviceManagerModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, INativeDeviceManagerModuleImpl module)
            {
                _helper = helper;
                // Reads the module's current bridge before the next lines overwrite it, so the
                // hooked bridge wraps the real one. A fixture made before Init wraps null.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
            
                _module = module;
                _module._callBridge = _bridge;
            }

			/// <summary>
			/// 设备方向改变回调
			/// DECLARE_EVENT_MOCKER
			/// </summary>
			public void Fire_onDeviceOrientationChange(OnDeviceOrientationChangeResult data)
			{

				var jdata = data.ToJData();
				_helper.FireEvent("onDeviceOrientationChange", jdata);
			}


			/// <summary>
			/// 设置屏幕方向 - 模拟成功结果
			/// DECLARE_SUCCESS_MOCK
			/// </summary>
			public async Task Mock_setDeviceOrientation_Success(SuccessResult data)
			{
				await Hook_setDeviceOrientation().Then(
				    (param, invoker) =>
				    {
					    invoker.Success(data.ToJData());
				    });
			}

			/// <summary>
			/// 设置屏幕方向 - 模拟失败结果
			/// DECLARE_FAIL_MOCK
			/// </summary>
			public async Task Mock_setDeviceOrientation_Fail(ErrorInfo errorInfo)
			{
				await Hook_setDeviceOrientation().Then(
				    (param, invoker) =>
				    {
					    invoker.Fail(errorInfo);
				    });
			}

			/// <summary>
			/// 设置屏幕方向 - 模拟超时结果
			/// DECLARE_TIMEOUT_MOCK
			/// </summary>
			public async Task Mock_setDeviceOrientation_Timeout()
			{
				await Hook_setDeviceOrientation().Then(
				    (param, invoker) =>
				    {
					    invoker.Timeout();
				    });
			}

			/// <summary>
			/// 设置屏幕方向
			/// </summary>
			public IHookedCallWithParam<SetDeviceOrientationParam, SuccessResult> Hook_setDeviceOrientation()
			{
				var hook = _bridge.HookWithParam<SetDeviceOrientationParam, SuccessResult>("setDeviceOrientation");
				return hook;
			}
		}
	}
}
