/*
 * Wraps a payload under "data" and an event name under "tag", then sends the pair through the
 * bridge's "systemLog" call.
 */
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.Assertions;

namespace TTSDK
{
    class ReportTea
    {
        public static void Report(string eventName, JsonData param)
        {
            JsonData jd = new JsonData();
            jd["data"] = param;
            jd["tag"] = eventName;
            UNBridge.Call("systemLog", jd, new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = (jsonData) =>
                {

                },
                OnFail = (errorInfo) =>
                {

                },
                OnTimeout = () =>
                {

                }
            });
        }
    }
}
