/*
 * Relays the host's onBuyGiftCallback event to C# subscribers as BuyGiftResult objects, and lets
 * tests raise that event. The first subscription registers one bridge handler under the event
 * name. After that, each incoming payload is converted with ToJObject and passed to every current
 * subscriber. The nested TestFixture reads the module's bridge when it is built, so it must be
 * created after Init.
 */
using UnityEngine;
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class INativePayServiceModuleImpl : INativePayServiceModule
    {
        private ICallBridge _callBridge;
        
        private Action<BuyGiftResult> _onBuyGiftCallback;
        /// <summary>
        /// Set once the handler is registered, so a second subscriber does not register the API
        /// again. Removing every subscriber leaves both the registration and this flag in place.
        /// </summary>
        private bool _onBuyGiftCallbackInit;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

        public event Action<BuyGiftResult> onBuyGiftCallback
        {
            add
            {
                if (!_onBuyGiftCallbackInit)
                {
                    BridgeCore.RegisterAPI("onBuyGiftCallback", new EventCallback(Callback_onBuyGiftCallback));
                    _onBuyGiftCallbackInit = true;
                }
                
                _onBuyGiftCallback += value;
            }
            remove => _onBuyGiftCallback -= value;
        }
        
        private void Callback_onBuyGiftCallback(UNBridgeContext context, JsonData jsonData)
        {
            var result = jsonData.ToJObject<BuyGiftResult>();
            // If every subscriber has been removed, the null-conditional call drops the event.
            _onBuyGiftCallback?.Invoke(result);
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
            private INativePayServiceModuleImpl _module;
            
            public TestFixture(INativeModuleTestFixtureHelper helper, INativePayServiceModuleImpl module)
            {
                _helper = helper;
                _bridge = helper.CreateHookedCallBridge(module._callBridge);
                _module = module;

                // Replaces the module's bridge in place, so any call the module makes after this
                // goes through the hooked bridge.
                _module._callBridge = _bridge;
            }
            
            public void Fire_onBuyGiftCallback(BuyGiftResult data)
            {
                
                // Serializes the result and fires it under the same name the module registered its
                // handler with.
                var jData = data.ToJData();
                _helper.FireEvent("onBuyGiftCallback", jData);
                
            }
            
        }
    }
}
