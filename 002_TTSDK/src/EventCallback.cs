/*
 * Adapts a delegate to the bridge's IBridgeAPI interface. Each OnCall forwards the context and
 * JSON to the delegate, and a null delegate makes calls do nothing.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class EventCallback : IBridgeAPI
    {
        private readonly Action<UNBridgeContext, JsonData> _callback;

        public EventCallback(Action<UNBridgeContext, JsonData> callback)
        {
            _callback = callback;
        }

        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            _callback?.Invoke( context, jsonData );
        }
    }
}
