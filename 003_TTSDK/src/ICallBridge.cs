/*
 * Declares the bridge contract. It sends events and calls to a named target with LitJson JsonData
 * payloads, either fire-and-forget, with a callback and timeout, synchronously, or as listeners
 * added and removed by target name.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal interface ICallBridge
    {
        void Init();

        void SendEvent(string target, JsonData data);

        void Call(string target, JsonData param);

        void Call(string target, JsonData param, BridgeCallBack callback, long timeout);

        JsonData CallSync(string target, JsonData param);

        void Listen(string target, bool overOld, BridgeCallBack callBack);

        void UnListen(string target);

        bool HasNativeAPI(string apiName);

        string MixCall(string target, JsonData param, BridgeCallBack callback, long timeout);
    }
}
