/*
 * Bridges native live-streaming features through two lazily registered events and two request
 * calls. Each event's add accessor registers its own bridge callback on the first subscription,
 * and each callback deserializes the JSON payload into its result type before invoking
 * subscribers. getLiveStatus and operateGameLive share one bridge field and the same serialize,
 * call and convert sequence. The nested TestFixture swaps that shared field for a hooked bridge,
 * fires either event by name, and makes either call succeed, fail or time out.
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
	internal class INativeLiveManagerModuleImpl : INativeLiveManagerModule
	{
		/// <summary>
		/// Shared by both calls. The test fixture reassigns it, which changes the target of every
		/// later call on this instance.
		/// </summary>
		ICallBridge _callBridge;

		public void Init(INativeModuleManager manager, ICallBridge bridge)
		{
			_callBridge = bridge;
		}

		/// <summary>
		/// 状态改变时触发，调用 InstantPlayScene 接口后触发
		/// DECLARE_EVENT
		/// </summary>
		event Action<OnXScreenSizeChangeResult> _onXScreenSizeChange;
        /// <summary>
        /// Tracks registration for onXScreenSizeChange only. onInstantPlayStatusChange has its own
        /// flag, so subscribing to one event does not register the other.
        /// </summary>
        bool _onXScreenSizeChangeInit;
        public event Action<OnXScreenSizeChangeResult> onXScreenSizeChange
        {
            add
            {
                // The first subscriber registers the bridge callback and sets the flag. Later
                // subscribers only join the delegate, including ones added after every handler was
                // removed.
                if (!_onXScreenSizeChangeInit)
				{
					// DECLARE_EVENT_INIT
					BridgeCore.RegisterAPI("onXScreenSizeChange", new EventCallback(Callback_onXScreenSizeChange));
					_onXScreenSizeChangeInit = true;
				}
				_onXScreenSizeChange += value;
            }

            remove
            {
                _onXScreenSizeChange -= value;
            }
        }

        /// <summary>
        /// Converts the payload before checking for handlers, so the JSON is deserialized even when
        /// nobody is listening.
        /// </summary>
        void Callback_onXScreenSizeChange(UNBridgeContext context, JsonData jsonData)
		{
			// 先定义出来结构体
			var typeParam = jsonData.ToJObject<OnXScreenSizeChangeResult>();

			// 回调event
			_onXScreenSizeChange?.Invoke(typeParam);
		}

		/// <summary>
		/// 状态改变时触发，横滑小程序形态后触发
		/// DECLARE_EVENT
		/// </summary>
		event Action<OnInstantPlayStatusChangeResult> _onInstantPlayStatusChange;
        bool _onInstantPlayStatusChangeInit;
        public event Action<OnInstantPlayStatusChangeResult> onInstantPlayStatusChange
        {
            add
            {
                // Performs the same one-time registration as onXScreenSizeChange, keyed by a
                // different event name and flag.
                if (!_onInstantPlayStatusChangeInit)
				{
					// DECLARE_EVENT_INIT
					BridgeCore.RegisterAPI("onInstantPlayStatusChange", new EventCallback(Callback_onInstantPlayStatusChange));
					_onInstantPlayStatusChangeInit = true;
				}
				_onInstantPlayStatusChange += value;
            }

            remove
            {
                _onInstantPlayStatusChange -= value;
            }
        }

        void Callback_onInstantPlayStatusChange(UNBridgeContext context, JsonData jsonData)
		{
			// 先定义出来结构体
			var typeParam = jsonData.ToJObject<OnInstantPlayStatusChangeResult>();

			// 回调event
			_onInstantPlayStatusChange?.Invoke(typeParam);
		}

		/// <summary>
		/// 获取直播相关状态信息
		/// DECLARE_METHOD
		/// </summary>
		public async Task<CallResult<GetLiveStatusSuccessResult>> getLiveStatus(GetLiveStatusParam param)
		{
			// 先定义出来结构体
			JsonData jsonParam;
			// An InvalidJFieldException from ToJData short-circuits into a failed typed result,
			// and the bridge never sees the request.
			try
			{
				jsonParam = param.ToJData();
			}
			catch (InvalidJFieldException e)
			{
				return CallResult<GetLiveStatusSuccessResult>.CreateFailed(e);
			}

			var result = await _callBridge.Call("getLiveStatus", jsonParam);
			// DECLARE_CALLRESULT
			return result.To<GetLiveStatusSuccessResult>();
		}

		/// <summary>
		/// 操作游戏直播相关功能
		/// DECLARE_METHOD
		/// </summary>
		public async Task<CallResult<OperateGameLiveSuccessResult>> operateGameLive(OperateGameLiveParam param)
		{
			// 先定义出来结构体
			JsonData jsonParam;
			try
			{
				jsonParam = param.ToJData();
			}
			catch (InvalidJFieldException e)
			{
				return CallResult<OperateGameLiveSuccessResult>.CreateFailed(e);
			}

			// The awaited bridge reply is converted with To<OperateGameLiveSuccessResult>, the
			// same type the fixture's hook declares.
			var result = await _callBridge.Call("operateGameLive", jsonParam);
			// DECLARE_CALLRESULT
			return result.To<OperateGameLiveSuccessResult>();
		}

		internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
		{
			return new TestFixture(helper, this);
		}

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private INativeLiveManagerModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, INativeLiveManagerModuleImpl module)
            {
                _helper = helper;
                // The hooked bridge wraps whatever bridge the module holds at this moment. This
                // must therefore run after Init has set the field and before the field is
                // reassigned.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
            
                _module = module;
                _module._callBridge = _bridge;
            }

			/// <summary>
			/// 状态改变时触发，调用 InstantPlayScene 接口后触发
			/// DECLARE_EVENT_MOCKER
			/// </summary>
			public void Fire_onXScreenSizeChange(OnXScreenSizeChangeResult data)
			{

				var jdata = data.ToJData();
				// Sends the event through the helper rather than the hooked bridge, using the
				// event name the module registered.
				_helper.FireEvent("onXScreenSizeChange", jdata);
			}


			/// <summary>
			/// 状态改变时触发，横滑小程序形态后触发
			/// DECLARE_EVENT_MOCKER
			/// </summary>
			public void Fire_onInstantPlayStatusChange(OnInstantPlayStatusChangeResult data)
			{

				var jdata = data.ToJData();
				_helper.FireEvent("onInstantPlayStatusChange", jdata);
			}


			/// <summary>
			/// 获取直播相关状态信息 - 模拟成功结果
			/// DECLARE_SUCCESS_MOCK
			/// </summary>
			public async Task Mock_getLiveStatus_Success(GetLiveStatusSuccessResult data)
			{
				await Hook_getLiveStatus().Then(
				    (param, invoker) =>
				    {
					    // Replies to an intercepted getLiveStatus call with the serialized data
					    // and ignores the parameter the module sent.
					    invoker.Success(data.ToJData());
				    });
			}

			/// <summary>
			/// 获取直播相关状态信息 - 模拟失败结果
			/// DECLARE_FAIL_MOCK
			/// </summary>
			public async Task Mock_getLiveStatus_Fail(ErrorInfo errorInfo)
			{
				await Hook_getLiveStatus().Then(
				    (param, invoker) =>
				    {
					    invoker.Fail(errorInfo);
				    });
			}

			/// <summary>
			/// 获取直播相关状态信息 - 模拟超时结果
			/// DECLARE_TIMEOUT_MOCK
			/// </summary>
			public async Task Mock_getLiveStatus_Timeout()
			{
				await Hook_getLiveStatus().Then(
				    (param, invoker) =>
				    {
					    invoker.Timeout();
				    });
			}

			/// <summary>
			/// 获取直播相关状态信息
			/// </summary>
			public IHookedCallWithParam<GetLiveStatusParam, GetLiveStatusSuccessResult> Hook_getLiveStatus()
			{
				var hook = _bridge.HookWithParam<GetLiveStatusParam, GetLiveStatusSuccessResult>("getLiveStatus");
				return hook;
			}


			/// <summary>
			/// 操作游戏直播相关功能 - 模拟成功结果
			/// DECLARE_SUCCESS_MOCK
			/// </summary>
			public async Task Mock_operateGameLive_Success(OperateGameLiveSuccessResult data)
			{
				await Hook_operateGameLive().Then(
				    (param, invoker) =>
				    {
					    invoker.Success(data.ToJData());
				    });
			}

			/// <summary>
			/// 操作游戏直播相关功能 - 模拟失败结果
			/// DECLARE_FAIL_MOCK
			/// </summary>
			public async Task Mock_operateGameLive_Fail(ErrorInfo errorInfo)
			{
				await Hook_operateGameLive().Then(
				    (param, invoker) =>
				    {
					    invoker.Fail(errorInfo);
				    });
			}

			/// <summary>
			/// 操作游戏直播相关功能 - 模拟超时结果
			/// DECLARE_TIMEOUT_MOCK
			/// </summary>
			public async Task Mock_operateGameLive_Timeout()
			{
				await Hook_operateGameLive().Then(
				    (param, invoker) =>
				    {
					    invoker.Timeout();
				    });
			}

			/// <summary>
			/// 操作游戏直播相关功能
			/// </summary>
			public IHookedCallWithParam<OperateGameLiveParam, OperateGameLiveSuccessResult> Hook_operateGameLive()
			{
				// Both type arguments mirror the module's operateGameLive signature, and the name
				// string matches the one passed to _callBridge.Call.
				var hook = _bridge.HookWithParam<OperateGameLiveParam, OperateGameLiveSuccessResult>("operateGameLive");
				return hook;
			}
		}
	}
}
