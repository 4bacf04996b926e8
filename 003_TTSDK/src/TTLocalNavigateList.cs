/*
 * Answers the native getLocalNavigateList request from a JSON list bundled as the Resources text
 * asset "game", replying with only the navigate_app_id of each entry. Reading the asset and
 * building the reply are split into two methods, so the internal GetLocalNavigateList can also be
 * called on its own.
 */
using UnityEngine;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 获取本地导量列表的监听函数
    /// getLocalNavigateList
    /// OnNativeResult 接口触发后 会被调用
    /// </summary>
    internal class TTLocalNavigateList : IBridgeAPI
    {
        private static string TAG = "TTLocalNavigateList";

        public void OnCall(UNBridgeContext context, JsonData param)
        {
            var localList = GetLocalNavigateList();
            // For an asset of [{"navigate_app_id":"a"},{"navigate_app_id":"b"}] the reply is
            // {"result":["a","b"]}. If the asset parses to a JSON object instead of an array, the
            // call fails with code -1.
            if (localList.IsArray)
            {
                JsonData strList = new JsonData();
                strList.SetJsonType(JsonType.Array);
                foreach (JsonData res in localList)
                {
                    strList.Add(res["navigate_app_id"]);
                }
                JsonData jsonData = new JsonData
                {
                    ["result"] = strList
                };
                context.CallBackResult(jsonData);
            }
            else
            {
                context.CallBackFailed(-1, "LocalNavigateList format error");
            }

        }

        internal static JsonData GetLocalNavigateList()
        {
            var jsonAsset = Resources.Load<TextAsset>("game");
            var jsonData = new JsonData();
            jsonData.SetJsonType(JsonType.Array);
            // If the asset is missing or its text cannot be parsed, the empty array is returned,
            // so OnCall replies with an empty result instead of failing.
            if (jsonAsset != null)
            {
                try
                {
                    jsonData = JsonMapper.ToObject(jsonAsset.ToString());
                }
                catch (System.Exception)
                {
                }
            }

            return jsonData;
        }
    }
}
