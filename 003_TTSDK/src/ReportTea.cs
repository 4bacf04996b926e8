/*
 * Sends an event name and payload over the bridge's systemLog call as {"data": payload, "tag":
 * name}. The success, failure and timeout handlers are empty, so the caller learns nothing of the
 * outcome.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    class ReportTea
    {
        public static void Report(string eventName, JsonData param)
        {
            JsonData jsonData = new JsonData();
            jsonData["data"] = param;
            jsonData["tag"] = eventName;

            UNBridge.Call("systemLog", jsonData, new BridgeCallBack
            {
                OnSuccess = delegate(JsonData data)
                {
                },
                OnFail = delegate(ErrorInfo errMsg)
                {
                },
                OnTimeout = delegate()
                {
                }
            });
        }
    }
}
