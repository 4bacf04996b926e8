/*
 * Delivers native gift-purchase results to game code as an event. The first subscription registers
 * a bridge callback, and each callback converts its JSON payload to BuyGiftResult and invokes the
 * subscribers. There are no request methods, so the TestFixture only wraps the bridge set in Init,
 * and its single helper fires the event by name.
 */
using System;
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
	internal class INativePayServiceModuleImpl : INativePayServiceModule
	{
		ICallBridge _callBridge;

		public void Init(INativeModuleManager manager, ICallBridge bridge)
		{
			_callBridge = bridge;
		}

		/// <summary>
		/// 购买礼物回调
		/// DECLARE_EVENT
		/// </summary>
		event Action<BuyGiftResult> _onBuyGiftCallback;
        /// <summary>
        /// Set once registration has happened. Removing handlers leaves it true, so the bridge
        /// callback is never registered twice on the same instance.
        /// </summary>
        bool _onBuyGiftCallbackInit;
        public event Action<BuyGiftResult> onBuyGiftCallback
        {
            add
            {
                if (!_onBuyGiftCallbackInit)
				{
					// DECLARE_EVENT_INIT
					BridgeCore.RegisterAPI("onBuyGiftCallback", new EventCallback(Callback_onBuyGiftCallback));
					_onBuyGiftCallbackInit = true;
				}
				_onBuyGiftCallback += value;
            }

            remove
            {
                _onBuyGiftCallback -= value;
            }
        }

        /// <summary>
        /// When every handler has been removed, the delegate is null and the converted payload goes
        /// nowhere.
        /// </summary>
        void Callback_onBuyGiftCallback(UNBridgeContext context, JsonData jsonData)
		{
			// 先定义出来结构体
			var typeParam = jsonData.ToJObject<BuyGiftResult>();

			// 回调event
			_onBuyGiftCallback?.Invoke(typeParam);
		}

		internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
		{
			return new TestFixture(helper, this);
		}

        internal class TestFixture
        {
            private readonly INativeModuleTestFixtureHelper _helper;
            private readonly IHookedCallBridge _bridge;
            private INativePayServiceModuleImpl _module;

            public TestFixture(INativeModuleTestFixtureHelper helper, INativePayServiceModuleImpl module)
            {
                _helper = helper;
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
            
                _module = module;
                _module._callBridge = _bridge;
            }

			/// <summary>
			/// 购买礼物回调
			/// DECLARE_EVENT_MOCKER
			/// </summary>
			public void Fire_onBuyGiftCallback(BuyGiftResult data)
			{

				var jdata = data.ToJData();
				// Uses the same event name string as the RegisterAPI call, sent through the helper
				// rather than the hooked bridge.
				_helper.FireEvent("onBuyGiftCallback", jdata);
			}
		}
	}
}
