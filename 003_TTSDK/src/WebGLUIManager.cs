/*
 * Shows toasts on WebGL by sending the message and a duration to the bridge's showToast call; the
 * long variant differs only in its larger duration value.
 */
using UnityEngine;

using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class WebGLUIManager : ITTUIManager
    {
        public void ShowToast(string message)
        {
            var param = new JsonData
            {
                ["message"] = message,
                ["duration"] = 2000,
            };
            UNBridge.Call("showToast", param);
        }

        public void ShowToastLong(string message)
        {
            var param = new JsonData
            {
                ["message"] = message,
                ["duration"] = 3500
            };
            UNBridge.Call("showToast", param);
        }
    }
}
