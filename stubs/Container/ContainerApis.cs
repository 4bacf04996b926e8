// Stand-in for the app container's JS side (see README): not the container itself.
// Answers the bridge calls the SDK sends: getSystemInfoSync from the stand-in Screen/SystemInfo,
// vibrateShort/vibrateLong (logged), showToast (printed), storeFeedData/getFeedData (kept in
// memory); any other call fails. Answers go back as the container sends them: later, by
// SendMessage to the UNBridge object's HandleMsgFromNative.
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

namespace ContainerStub
{
    internal static class ContainerApis
    {
        private const string BridgeObject = "UNBridge";

        // CallNative types of the SDK's WebGlUtils.
        private const int TypeCall = 0, TypeListen = 1, TypeUnListen = 2, TypeCallback = 3;

        private static readonly HashSet<string> AsyncApis = new HashSet<string>
            { "showToast", "vibrate", "vibrateShort", "vibrateLong", "storeFeedData", "getFeedData" };
        private static readonly HashSet<string> SyncApis = new HashSet<string> { "getSystemInfoSync" };

        private class FeedEntry
        {
            public int Status;
            public string Extra;
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        }

        private static readonly Dictionary<string, FeedEntry> Feeds = new Dictionary<string, FeedEntry>();
        private static readonly HashSet<string> Listened = new HashSet<string>();

        internal static void Reset()
        {
            Feeds.Clear();
            Listened.Clear();
        }

        internal static string Handle(string function, string[] args)
        {
            switch (function)
            {
                case "StarkBridgeInit":
                    return null;
                case "StarkBridgeCallNative":
                    CallNative(int.Parse(args[0], CultureInfo.InvariantCulture), args[1], args[2], args[3]);
                    return null;
                case "StarkBridgeCallNativeSync":
                    return CallSync(args[1], args[2]);
                case "StarkBridgeMixCall":
                    Call(args[0], args[1], args[2]);
                    return "";
                case "StarkBridgeHasAPI":
                    return AsyncApis.Contains(args[0]) || SyncApis.Contains(args[0]) ? "1" : "0";
                case "StarkBridgeSendEvent":
                    Console.WriteLine("[container] event {0}: {1}", args[0], args[1]);
                    return null;
                case "StarkUDPSocketBind":
                    NotSupported(function);
                    return "-1";
                case "StarkCreateUDPSocket":
                    NotSupported(function);
                    return "";
                default:
                    NotSupported(function);
                    return null;
            }
        }

        private static void NotSupported(string function)
        {
            Console.WriteLine("[container] {0}: not supported", function);
        }

        private static void CallNative(int type, string target, string param, string callbackId)
        {
            switch (type)
            {
                case TypeCall:
                    Call(target, param, callbackId);
                    break;
                case TypeListen:
                    Listened.Add(target);
                    break;
                case TypeUnListen:
                    Listened.Remove(target);
                    break;
                case TypeCallback:
                    Console.WriteLine("[container] answer to {0}: {1}", target, param);
                    break;
                default:
                    Console.WriteLine("[container] unknown message type {0} for {1}", type, target);
                    break;
            }
        }

        private static string CallSync(string target, string param)
        {
            if (target != "getSystemInfoSync")
            {
                Console.WriteLine("[container] {0}:fail not supported", target);
                return null;
            }

            var info = new JsonData
            {
                ["platform"] = SystemInfo.operatingSystemFamily.ToString().ToLowerInvariant(),
                ["system"] = SystemInfo.operatingSystem,
                ["model"] = SystemInfo.deviceModel,
                ["screenWidth"] = Screen.width,
                ["screenHeight"] = Screen.height,
                ["pixelRatio"] = Screen.dpi > 0 ? Screen.dpi / 96.0 : 1.0,
                ["deviceOrientation"] = Screen.width > Screen.height ? "landscape" : "portrait",
                ["errMsg"] = "getSystemInfoSync:ok",
            };
            return info.ToJson();
        }

        /// <summary>
        /// Answers a call; a call without a callback id gets no answer.
        /// </summary>
        private static void Call(string target, string param, string callbackId)
        {
            JsonData p = string.IsNullOrEmpty(param) ? new JsonData() : JsonMapper.ToObject(param);
            JsonData data;
            string error;
            switch (target)
            {
                case "showToast":
                    Console.WriteLine("[Toast] {0}", Read(p, "message") ?? Read(p, "title"));
                    data = Ok(target);
                    break;
                case "vibrate":
                case "vibrateShort":
                case "vibrateLong":
                    var longVibration = target == "vibrateLong" || (target == "vibrate" && Read(p, "isShortVibrate") == "False");
                    Console.WriteLine("[container] vibrate {0} ({1} ms)", longVibration ? "long" : "short", longVibration ? 400 : 15);
                    data = Ok(target);
                    break;
                case "storeFeedData":
                    data = StoreFeedData(p, out error);
                    if (data == null)
                    {
                        Fail(callbackId, target, error);
                        return;
                    }
                    break;
                case "getFeedData":
                    data = GetFeedData(p, out error);
                    if (data == null)
                    {
                        Fail(callbackId, target, error);
                        return;
                    }
                    break;
                default:
                    Console.WriteLine("[container] {0}:fail not supported", target);
                    Fail(callbackId, target, "not supported");
                    return;
            }

            if (!string.IsNullOrEmpty(callbackId))
            {
                Post(new JsonData { ["type"] = "callback", ["callbackId"] = callbackId, ["code"] = 0, ["data"] = data });
            }
        }

        private static JsonData StoreFeedData(JsonData p, out string error)
        {
            var key = FeedKey(p, out error);
            if (key == null)
            {
                return null;
            }

            if (!Feeds.TryGetValue(key, out var entry))
            {
                Feeds[key] = entry = new FeedEntry();
            }

            entry.Status = int.TryParse(Read(p, "status"), out var status) ? status : 0;
            entry.Extra = Read(p, "extra");
            var left = Read(p, "leftValue");
            if (!string.IsNullOrEmpty(left))
            {
                var right = Read(p, "rightValue");
                entry.Values.TryGetValue(left, out var old);
                var op = Read(p, "operator");
                if (op == "set" || old == null)
                {
                    entry.Values[left] = right;
                }
                else if (double.TryParse(old, NumberStyles.Float, CultureInfo.InvariantCulture, out var a)
                         && double.TryParse(right, NumberStyles.Float, CultureInfo.InvariantCulture, out var b))
                {
                    var v = op == "add" ? a + b : op == "max" ? Math.Max(a, b) : op == "min" ? Math.Min(a, b) : b;
                    entry.Values[left] = v.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    error = "rightValue is not a number";
                    return null;
                }
            }

            return Ok("storeFeedData");
        }

        private static JsonData GetFeedData(JsonData p, out string error)
        {
            var key = FeedKey(p, out error);
            if (key == null)
            {
                return null;
            }

            if (!Feeds.TryGetValue(key, out var entry))
            {
                error = "no feed data for this content";
                return null;
            }

            var data = Ok("getFeedData");
            data["status"] = entry.Status;
            data["extra"] = entry.Extra;
            return data;
        }

        private static string FeedKey(JsonData p, out string error)
        {
            var contentId = Read(p, "contentID");
            if (string.IsNullOrEmpty(contentId))
            {
                error = "contentID is required";
                return null;
            }

            error = null;
            return Read(p, "scene") + "/" + contentId;
        }

        internal static void SendFeedStatus(string type)
        {
            Post(new JsonData { ["type"] = "call", ["target"] = "onFeedStatusChange", ["data"] = new JsonData { ["type"] = type } });
        }

        private static JsonData Ok(string target)
        {
            return new JsonData { ["errMsg"] = target + ":ok" };
        }

        private static void Fail(string callbackId, string target, string reason)
        {
            if (string.IsNullOrEmpty(callbackId))
            {
                return;
            }

            Post(new JsonData
            {
                ["type"] = "callback", ["callbackId"] = callbackId, ["code"] = -1,
                ["errMsg"] = target + ":fail " + reason, ["errType"] = "F",
            });
        }

        private static string Read(JsonData p, string key)
        {
            if (!p.IsObject || !p.ContainsKey(key) || p[key] == null)
            {
                return null;
            }

            return p[key].IsString ? (string)p[key] : p[key].ToString();
        }

        /// <summary>
        /// The answer arrives on a later pass of the frame loop, as the container's does.
        /// </summary>
        private static void Post(JsonData message)
        {
            var text = message.ToJson();
            EngineLoop.Post(() => Deliver(text));
        }

        private static void Deliver(string message)
        {
            var bridge = GameObject.Find(BridgeObject);
            if (bridge == null)
            {
                Console.Error.WriteLine("[container] no {0} object for {1}", BridgeObject, message);
                return;
            }

            bridge.SendMessage("HandleMsgFromNative", message);
        }
    }
}
