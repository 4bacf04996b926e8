/*
 * Shows platform toasts by sending a "showToast" bridge call whose JSON holds the message and a
 * duration: 2000 for the short toast, 3500 for the long one.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class WebGLUIManager : ITTUIManager
    {
        public void ShowToast(string message)
        {
            JsonData jsonDate = new JsonData();
            jsonDate["message"] = message;
            jsonDate["duration"] = 2000;
            global::UNBridge.Call("showToast", jsonDate);
        }

        public void ShowToastLong(string message)
        {
            JsonData jsonDate = new JsonData();
            jsonDate["message"] = message;
            jsonDate["duration"] = 3500;
            global::UNBridge.Call("showToast", jsonDate);
        }
    }
}
