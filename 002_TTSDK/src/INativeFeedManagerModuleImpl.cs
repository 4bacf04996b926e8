/*
 * Bridges the native feed features. storeFeedData and getFeedData each serialize their parameter,
 * call the bridge by name and convert the reply to their own success type. onFeedStatusChange
 * lazily registers a bridge callback that deserializes each status payload and forwards it to
 * subscribers. Both calls share the bridge from Init, so the TestFixture's swap to a hooked bridge
 * affects both at once. Each mock in the fixture intercepts calls under the same name string the
 * module uses and answers with success data, an error or a timeout.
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
	internal class INativeFeedManagerModuleImpl : INativeFeedManagerModule
	{
		/// <summary>
		/// Shared by storeFeedData and getFeedData, and replaced as a whole by TestFixture.
		/// </summary>
		ICallBridge _callBridge;

		public void Init(INativeModuleManager manager, ICallBridge bridge)
		{
			_callBridge = bridge;
		}

		/// <summary>
		/// 推荐状态
		/// DECLARE_EVENT
		/// </summary>
		event Action<OnFeedStatusChangeResult> _onFeedStatusChange;
        /// <summary>
        /// Guards the one-time RegisterAPI call. It stays true after handlers are removed, so the
        /// bridge callback is registered at most once per instance.
        /// </summary>
        bool _onFeedStatusChangeInit;
        public event Action<OnFeedStatusChangeResult> onFeedStatusChange
        {
            add
            {
                if (!_onFeedStatusChangeInit)
				{
					// DECLARE_EVENT_INIT
					BridgeCore.RegisterAPI("onFeedStatusChange", new EventCallback(Callback_onFeedStatusChange));
					_onFeedStatusChangeInit = true;
				}
				_onFeedStatusChange += value;
            }

            remove
            {
                // Only detaches the handler and leaves the bridge registration in place. Once
                // every handler is gone, Callback_onFeedStatusChange finds a null delegate and
                // invokes nothing.
                _onFeedStatusChange -= value;
            }
        }

        void Callback_onFeedStatusChange(UNBridgeContext context, JsonData jsonData)
		{
			// 先定义出来结构体
			var typeParam = jsonData.ToJObject<OnFeedStatusChangeResult>();

			// 回调event
			_onFeedStatusChange?.Invoke(typeParam);
		}

		/// <summary>
		/// 存储用户推荐场景数据
		/// DECLARE_METHOD
		/// </summary>
		public async Task<CallResult<StoreFeedDataSuccessResult>> storeFeedData(StoreFeedDataParam param)
		{
			// 先定义出来结构体
			JsonData jsonParam;
			// If ToJData throws InvalidJFieldException, the failure is returned typed as
			// StoreFeedDataSuccessResult without calling the bridge.
			try
			{
				jsonParam = param.ToJData();
			}
			catch (InvalidJFieldException e)
			{
				return CallResult<StoreFeedDataSuccessResult>.CreateFailed(e);
			}

			var result = await _callBridge.Call("storeFeedData", jsonParam);
			// DECLARE_CALLRESULT
			return result.To<StoreFeedDataSuccessResult>();
		}

		/// <summary>
		/// 获取用户推荐场景数据
		/// DECLARE_METHOD
		/// </summary>
		public async Task<CallResult<GetFeedDataSuccessResult>> getFeedData(GetFeedDataParam param)
		{
			// 先定义出来结构体
			JsonData jsonParam;
			try
			{
				jsonParam = param.ToJData();
			}
			catch (InvalidJFieldException e)
			{
				return CallResult<GetFeedDataSuccessResult>.CreateFailed(e);
			}

			// Uses the same bridge and error path as storeFeedData; only the method name and
			// result type differ.
			var result = await _callBridge.Call("getFeedData", jsonParam);
			// DECLARE_CALLRESULT
			return result.To<GetFeedDataSuccessResult>();
		}

		internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
		{
			return new TestFixture(helper, this);
		}

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private INativeFeedManagerModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, INativeFeedManagerModuleImpl module)
            {
                _helper = helper;
                // Must read module._callBridge before it is overwritten below. A second fixture on
                // the same module would wrap this hooked bridge instead of the original.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
            
                _module = module;
                _module._callBridge = _bridge;
            }

			/// <summary>
			/// 推荐状态
			/// DECLARE_EVENT_MOCKER
			/// </summary>
			public void Fire_onFeedStatusChange(OnFeedStatusChangeResult data)
			{

				var jdata = data.ToJData();
				// The event name matches the one RegisterAPI used in the module.
				_helper.FireEvent("onFeedStatusChange", jdata);
			}


			/// <summary>
			/// 存储用户推荐场景数据 - 模拟成功结果
			/// DECLARE_SUCCESS_MOCK
			/// </summary>
			public async Task Mock_storeFeedData_Success(StoreFeedDataSuccessResult data)
			{
				await Hook_storeFeedData().Then(
				    (param, invoker) =>
				    {
					    // The intercepted param is ignored, and the given result is handed back as
					    // JSON.
					    invoker.Success(data.ToJData());
				    });
			}

			/// <summary>
			/// 存储用户推荐场景数据 - 模拟失败结果
			/// DECLARE_FAIL_MOCK
			/// </summary>
			public async Task Mock_storeFeedData_Fail(ErrorInfo errorInfo)
			{
				await Hook_storeFeedData().Then(
				    (param, invoker) =>
				    {
					    invoker.Fail(errorInfo);
				    });
			}

			/// <summary>
			/// 存储用户推荐场景数据 - 模拟超时结果
			/// DECLARE_TIMEOUT_MOCK
			/// </summary>
			public async Task Mock_storeFeedData_Timeout()
			{
				await Hook_storeFeedData().Then(
				    (param, invoker) =>
				    {
					    invoker.Timeout();
				    });
			}

			/// <summary>
			/// 存储用户推荐场景数据
			/// </summary>
			public IHookedCallWithParam<StoreFeedDataParam, StoreFeedDataSuccessResult> Hook_storeFeedData()
			{
				var hook = _bridge.HookWithParam<StoreFeedDataParam, StoreFeedDataSuccessResult>("storeFeedData");
				return hook;
			}


			/// <summary>
			/// 获取用户推荐场景数据 - 模拟成功结果
			/// DECLARE_SUCCESS_MOCK
			/// </summary>
			public async Task Mock_getFeedData_Success(GetFeedDataSuccessResult data)
			{
				await Hook_getFeedData().Then(
				    (param, invoker) =>
				    {
					    invoker.Success(data.ToJData());
				    });
			}

			/// <summary>
			/// 获取用户推荐场景数据 - 模拟失败结果
			/// DECLARE_FAIL_MOCK
			/// </summary>
			public async Task Mock_getFeedData_Fail(ErrorInfo errorInfo)
			{
				await Hook_getFeedData().Then(
				    (param, invoker) =>
				    {
					    invoker.Fail(errorInfo);
				    });
			}

			/// <summary>
			/// 获取用户推荐场景数据 - 模拟超时结果
			/// DECLARE_TIMEOUT_MOCK
			/// </summary>
			public async Task Mock_getFeedData_Timeout()
			{
				await Hook_getFeedData().Then(
				    (param, invoker) =>
				    {
					    invoker.Timeout();
				    });
			}

			/// <summary>
			/// 获取用户推荐场景数据
			/// </summary>
			public IHookedCallWithParam<GetFeedDataParam, GetFeedDataSuccessResult> Hook_getFeedData()
			{
				// Typed with both the parameter and the success type, unlike the single-type hooks
				// of modules whose calls return a plain CallResult.
				var hook = _bridge.HookWithParam<GetFeedDataParam, GetFeedDataSuccessResult>("getFeedData");
				return hook;
			}
		}
	}
}
