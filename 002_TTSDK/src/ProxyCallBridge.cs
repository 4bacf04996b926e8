/*
 * Wraps another bridge and forwards every call to it unchanged. Only the Call and CallSync
 * overloads are virtual, so subclasses can intercept those while the rest always pass straight
 * through.
 */
using TTSDK;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal abstract class ProxyCallBridge : ICallBridge
    {
        /// <summary>
        /// Can be replaced at any time; later calls go to the newest bridge.
        /// </summary>
        private ICallBridge _bridge;

        public void SetRaw(ICallBridge bridge)
        {
            // Must run before any other member: until then _bridge is null, and every forwarding
            // call throws NullReferenceException.
            _bridge = bridge;
        }

        public void Init() => _bridge.Init();
        
        public void SendEvent(string target, JsonData data) => _bridge.SendEvent(target, data);

        public virtual void Call(string target, JsonData param) => _bridge.Call(target, param);

        public virtual void Call(string target, JsonData param, BridgeCallBack callback, long timeout) => _bridge.Call(target, param, callback, timeout);

        public virtual JsonData CallSync(string target, JsonData param) => _bridge.CallSync(target, param);

        public void Listen(string target, bool overOld, BridgeCallBack callBack) => _bridge.Listen(target, overOld, callBack);

        public void UnListen(string target) => _bridge.UnListen(target);

        public bool HasNativeAPI(string apiName) => _bridge.HasNativeAPI(apiName);

        public string MixCall(string target, JsonData param, BridgeCallBack callback, long timeout) => _bridge.MixCall(target, param, callback, timeout);
    }
}
