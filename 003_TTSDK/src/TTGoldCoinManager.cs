/*
 * Declares the abstract entry point for a gold-order request. Callers pass JSON parameters and get
 * back success JSON, a completion signal, or an error code and message.
 */
using System;
using TTWebGL.JsAbility;
using TTSDK.UNBridgeLib.LitJson;
using AOT;

namespace TTSDK
{
    public abstract class TTGoldCoinManager
    {
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0", WebGLMethod = "requestGoldOrder")]
        public abstract void RequestGoldOrder(JsonData paramJson,Action<JsonData> successCallback, Action completeCallback, Action<int, string> errorCallback);
    }
}
