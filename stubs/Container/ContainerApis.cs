// Stand-in for the app container's JS side (see README): not the container itself.
// Answers the bridge calls the SDK sends: getSystemInfoSync from the stand-in Screen/SystemInfo,
// canIUseSync (true for the calls answered here), getUserdataDir (a folder under the project
// folder), vibrate/vibrateShort/vibrateLong (logged), showToast and applogReport (printed),
// storeFeedData/getFeedData and requestFeedSubscribe/checkFeedSubscribeStatus (kept in memory);
// any other call fails. Answers to async calls go back as the container sends them: later, by
// SendMessage to the UNBridge object's HandleMsgFromNative.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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
            {
                "showToast", "vibrate", "vibrateShort", "vibrateLong", "applogReport", "storeFeedData", "getFeedData",
                "requestFeedSubscribe", "checkFeedSubscribeStatus",
            };
        private static readonly HashSet<string> SyncApis = new HashSet<string> { "getSystemInfoSync", "canIUseSync", "getUserdataDir" };

        private class FeedEntry
        {
            public int Status;
            public string Extra;
        }

        private static readonly Dictionary<string, FeedEntry> Feeds = new Dictionary<string, FeedEntry>();
        // Feed subscriptions: "type/scene" (or "type/*" for all scenes) → the contentIDs subscribed.
        private static readonly Dictionary<string, JsonData> Subscriptions = new Dictionary<string, JsonData>();
        private static readonly HashSet<string> Listened = new HashSet<string>();

        internal static void Reset()
        {
            Feeds.Clear();
            Subscriptions.Clear();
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
                default:
                    Console.WriteLine("[container] {0}: not supported", function);
                    return null;
            }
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

        /// <summary>
        /// Answers a sync call with JSON text, as WebGlUtils.CallNativeSync reads it.
        /// </summary>
        private static string CallSync(string target, string param)
        {
            switch (target)
            {
                case "getSystemInfoSync":
                    return SystemInfoJson();
                case "canIUseSync":
                    var func = string.IsNullOrEmpty(param) ? null : Read(JsonMapper.ToObject(param), "func");
                    return func != null && (AsyncApis.Contains(func) || SyncApis.Contains(func)) ? "true" : "false";
                case "getUserdataDir":
                    var dir = Path.Combine(Path.GetDirectoryName(Application.dataPath), "Userdata");
                    Directory.CreateDirectory(dir);
                    return new JsonData(dir).ToJson();
                default:
                    Console.WriteLine("[container] {0}:fail not supported", target);
                    return null;
            }
        }

        private static string SystemInfoJson()
        {
            // Unity's safe area counts y up from the bottom; the container's top and bottom count down from the top.
            var safe = Screen.safeArea;
            var info = new JsonData
            {
                ["platform"] = SystemInfo.operatingSystemFamily.ToString().ToLowerInvariant(),
                ["system"] = SystemInfo.operatingSystem,
                ["model"] = SystemInfo.deviceModel,
                ["screenWidth"] = Screen.width,
                ["screenHeight"] = Screen.height,
                ["pixelRatio"] = Screen.dpi > 0 ? Screen.dpi / 96.0 : 1.0,
                ["deviceOrientation"] = Screen.width > Screen.height ? "landscape" : "portrait",
                ["safeArea"] = new JsonData
                {
                    ["left"] = (int)safe.xMin, ["right"] = (int)safe.xMax,
                    ["top"] = Screen.height - (int)safe.yMax, ["bottom"] = Screen.height - (int)safe.yMin,
                    ["width"] = (int)safe.width, ["height"] = (int)safe.height,
                },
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
            string error = null;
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
                case "applogReport":
                    Console.WriteLine("[container] applog {0}: {1}", Read(p, "event"), p.ContainsKey("params") && p["params"] != null ? p["params"].ToJson() : "{}");
                    data = Ok(target);
                    break;
                case "requestFeedSubscribe":
                    Subscriptions[SubscriptionKey(p)] = p.ContainsKey("contentIDs") ? p["contentIDs"] : null;
                    data = Ok(target);
                    break;
                case "checkFeedSubscribeStatus":
                    data = CheckFeedSubscribeStatus(p);
                    break;
                case "storeFeedData":
                    data = StoreFeedData(p, out error);
                    break;
                case "getFeedData":
                    data = GetFeedData(p, out error);
                    break;
                default:
                    Console.WriteLine("[container] {0}:fail not supported", target);
                    Fail(callbackId, target, "not supported");
                    return;
            }

            if (data == null)
            {
                Fail(callbackId, target, error);
            }
            else if (!string.IsNullOrEmpty(callbackId))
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

        private static string SubscriptionKey(JsonData p)
        {
            return Read(p, "type") + "/" + (Read(p, "allScene") == "True" ? "*" : Read(p, "scene"));
        }

        /// <summary>
        /// Subscribed when that type was subscribed for that scene or for all scenes; the answer
        /// carries the contentIDs of that subscription.
        /// </summary>
        private static JsonData CheckFeedSubscribeStatus(JsonData p)
        {
            var data = Ok("checkFeedSubscribeStatus");
            var found = Subscriptions.TryGetValue(SubscriptionKey(p), out var contentIds)
                        || Subscriptions.TryGetValue(Read(p, "type") + "/*", out contentIds);
            data["subscribed"] = found;
            data["contentIDs"] = contentIds;
            return data;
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
