/*
 * Forwards every ICallBridge member unchanged to an inner bridge that is handed in through SetRaw.
 * SetRaw must come before any other call, because _bridge starts out null. Only the two Call
 * overloads and CallSync are virtual, so a subclass can step in on calls. Init, SendEvent, Listen,
 * UnListen, HasNativeAPI and MixCall always go straight through.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal abstract class ProxyCallBridge : ICallBridge
    {
        private ICallBridge _bridge;


        public void SetRaw(ICallBridge bridge)
        {
            // Replaces any earlier bridge, and every later call goes to the new one. Passing null
            // makes the forwarding calls throw.
            _bridge = bridge;
        }


        public void Init()
        {
            _bridge.Init();
        }

        public void SendEvent(string target, JsonData data)
        {
            _bridge.SendEvent(target, data);
        }

        public virtual void Call(string target, JsonData param)
        {
            _bridge.Call(target, param);
        }

        public virtual void Call(string target, JsonData param, UNBridgeLib.BridgeCallBack callback, long timeout)
        {
            _bridge.Call(target, param, callback, timeout);
        }

        public virtual JsonData CallSync(string target, JsonData param)
        {
            return _bridge.CallSync(target, param);
        }

        public void Listen(string target, bool overOld, UNBridgeLib.BridgeCallBack callBack)
        {
            _bridge.Listen(target, overOld, callBack);
        }

        public void UnListen(string target)
        {
            _bridge.UnListen(target);
        }

        public bool HasNativeAPI(string apiName)
        {
            return _bridge.HasNativeAPI(apiName);
        }

        public string MixCall(string target, JsonData param, UNBridgeLib.BridgeCallBack callback, long timeout)
        {
            return _bridge.MixCall(target, param, callback, timeout);
        }
    }
}
