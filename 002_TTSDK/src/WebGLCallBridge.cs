/*
 * Connects game calls to the WebGL side. Calls that carry a callback are first registered with
 * BridgeCore, whose returned id is passed along, and the call is then forwarded through
 * WebGlUtils. Events and listeners are recorded in BridgeCore and mirrored to WebGlUtils in the
 * same way.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    class WebGLCallBridge : ICallBridge
    {
        public void Init()
        {
            WebGlUtils.Init();
            TTSDKLog.Debug("Init WebGL");
        }

        public void SendEvent(string target, JsonData data)
        {
            // The event goes on to WebGlUtils only when BridgeCore.SendEvent returns true; on
            // false nothing is forwarded.
            if (BridgeCore.SendEvent(target, data))
            {
                WebGlUtils.SendEventNative(target, data);
            }
        }

        public void Call(string target, JsonData param)
        {
            WebGlUtils.CallNative(0, target, param, "");
        }

        public void Call(string target, JsonData param, BridgeCallBack callback, long timeout)
        {
            // The callback is registered before the native call so that its id goes with the call.
            // With no callback the id is an empty string, as in the overload above.
            string id = (callback == null) ? "" : BridgeCore.Call(target, param, callback, timeout);
            WebGlUtils.CallNative(0, target, param, id);
        }

        public JsonData CallSync(string target, JsonData param)
        {
            return WebGlUtils.CallNativeSync(0, target, param);
        }

        public void Listen(string target, bool overOld, BridgeCallBack callBack)
        {
            // The handler is stored in BridgeCore before WebGlUtils is told to listen, so a reply
            // can find it.
            BridgeCore.Listen(target, overOld, callBack);
            WebGlUtils.CallNative(1, target, null, "");
        }

        public void UnListen(string target)
        {
            BridgeCore.UnListen(target);
            WebGlUtils.CallNative(2, target, null, "");
        }

        public bool HasNativeAPI(string apiName)
        {
            return WebGlUtils.NativeHasAPI(apiName);
        }

        public string MixCall(string target, JsonData param, BridgeCallBack callback, long timeout)
        {
            // Unlike Call, a missing callback gives a null id rather than an empty string. The
            // string from WebGlUtils.MixCall is returned unchanged.
            string id = (callback == null) ? null : BridgeCore.Call(target, param, callback, timeout);
            return WebGlUtils.MixCall(target, param, id);
        }
    }
}
