/*
 * C# side of the JS bridge: each call goes to the app container's JS through a "__Internal"
 * function, as a Unity WebGL plug-in does. Parameters travel as JSON text; the container answers
 * calls with a callback id later by SendMessage to the UNBridge object's HandleMsgFromNative.
 * CallNative types: 0 call, 1 listen, 2 unlisten, 3 answer to a call the container made.
 */
using System;
using System.Runtime.InteropServices;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.UNBridgeLib
{
    internal static class WebGlUtils
    {
        private const string TAG = "WebGlUtils";

        [DllImport("__Internal")]
        private static extern void StarkBridgeInit();

        [DllImport("__Internal")]
        private static extern void StarkBridgeCallNative(int type, string target, string param, string callbackId);

        [DllImport("__Internal")]
        private static extern string StarkBridgeCallNativeSync(int type, string target, string param);

        [DllImport("__Internal")]
        private static extern string StarkBridgeMixCall(string target, string param, string callbackId);

        [DllImport("__Internal")]
        private static extern bool StarkBridgeHasAPI(string apiName);

        [DllImport("__Internal")]
        private static extern void StarkBridgeSendEvent(string target, string data);

        public static void Init()
        {
            StarkBridgeInit();
        }

        public static void CallNative(int type, string target, JsonData param, string callbackId)
        {
            StarkBridgeCallNative(type, target, ToJson(param), callbackId ?? "");
        }

        /// <summary>
        /// Null when the container returns nothing or text that is no JSON.
        /// </summary>
        public static JsonData CallNativeSync(int type, string target, JsonData param)
        {
            return FromJson(StarkBridgeCallNativeSync(type, target, ToJson(param)));
        }

        public static string MixCall(string target, JsonData param, string callbackId)
        {
            return StarkBridgeMixCall(target, ToJson(param), callbackId);
        }

        public static bool NativeHasAPI(string apiName)
        {
            return StarkBridgeHasAPI(apiName);
        }

        public static void SendEventNative(string target, JsonData data)
        {
            StarkBridgeSendEvent(target, ToJson(data));
        }

        private static string ToJson(JsonData data)
        {
            return data == null ? "{}" : data.ToJson();
        }

        private static JsonData FromJson(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            try
            {
                // Wrapped in an array, so a plain value (true, 3, "text") parses as well as an object.
                return JsonMapper.ToObject("[" + text + "]")[0];
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "bad reply: {0} ({1})", text, e.Message);
                return null;
            }
        }
    }
}
