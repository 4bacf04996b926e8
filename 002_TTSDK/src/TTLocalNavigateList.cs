/*
 * Answers a bridge call with the target app IDs listed in a "game" text asset under Resources.
 * GetLocalNavigateList parses that asset as JSON. It falls back to an empty array when the asset
 * is missing or fails to parse. OnCall picks navigate_app_id from each element and returns them as
 * an array under "result". It fails with -1 only when the parsed JSON is not an array.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// 获取跳转游戏列表
    /// </summary>
    internal class TTLocalNavigateList : IBridgeAPI
    {
        private static string TAG = "TTLocalNavigateList";

        public void OnCall(UNBridgeContext context, JsonData param)
        {
            var jsonArray = GetLocalNavigateList();
            // A missing asset yields an empty array, which still passes this check, so the caller
            // gets an empty result list rather than a failure.
            if (jsonArray.IsArray)
            {
                var jsonData = new JsonData();
                jsonData.SetJsonType(JsonType.Array);

                foreach (JsonData item in jsonArray)
                {
                    // Only the target app ID is kept; the appid and navigate_number fields of each
                    // entry are dropped.
                    jsonData.Add(item["navigate_app_id"]);
                }

                JsonData CallBackMapData = new JsonData();
                CallBackMapData["result"] = jsonData;
                context.CallBackResult(CallBackMapData);
            }
            else
            {
                context.CallBackFailed(-1, "LocalNavigateList format error");
            }
        }

        /**
        * 原游戏ID   跳转游戏ID   跳转条数（<15）
        * {"appid":"W_appid","navigate_app_id":"Z_appid","navigate_number":14}
        */
        internal static JsonData GetLocalNavigateList()
        {
            // Resources.Load returns null when there is no asset with this name, which leaves the
            // empty array in place.
            TextAsset textAsset = Resources.Load<TextAsset>("game");
            var jsonArray = new JsonData();
            jsonArray.SetJsonType(JsonType.Array);
            if (textAsset != null)
            {
                try
                {
                    // Formatting the TextAsset gives its text. A parse exception is swallowed, so
                    // the empty array is returned instead.
                    jsonArray = JsonMapper.ToObject($"{textAsset}");
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            return jsonArray;
        }
    }
}
