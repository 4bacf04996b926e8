/*
 * Keeps an ordered list of games the player can be sent to, filled from a local list during Init
 * and from a server request, with a configured default list used whenever that request fails or
 * returns nothing usable. NavigateToTargetGame picks an entry by slot index, and NavigateToGame
 * asks the host through UNBridge to open it and then reports the jump as a statistic. Callbacks
 * and extra data live in static fields, so they are shared by every instance and each new
 * navigation replaces them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    internal class TTNavigateGameImpl : TTNavigateGame
    {
        enum GetItemsState
        {
            Wait,
            Downloading
        }

        /// <summary>
        /// Besides being nulled at type init, assigned only by a NavigateToGame call that passes
        /// the same-app check; read by InvokeNavigateGameReturnEvent.
        /// </summary>
        private static TTNavigateGame.OnNavigateGameReturn s_OnNavigateGameReturn;
        private static TTNavigateGame.OnNavigateGameReturn s_EnclosureGameTemp;
        private static TTNavigateGame.OnNavigateGameFail s_EnclosureFailTemp;
        private static TTNavigateGame.OnVideoClose s_OnCloseTemp;
        private const string TAG = "TTNavigateGameImpl";
        private const int LAST_VIDEO_COUNT = 2;

        /// <summary>
        /// Entries are only appended in this class, in arrival order: local entries first, then
        /// server or default ones; a slot index counts into this order, and repeated fetches add
        /// further entries.
        /// </summary>
        private List<NavigateGameInfo> m_AppId2Info;
        private string m_CpCustomizeMsg;
        private string m_NavigateType="";

        /// <summary>
        /// Guards GetRecommendNavigateItems so only one request runs at a time.
        /// </summary>
        private GetItemsState m_ItemsState = GetItemsState.Wait;
        
        private static String s_NavigateExtraData = "";
        
        /// <summary>
        /// When a navigation's extra data equals this value, the statistic reports navigate_type as
        /// return.
        /// </summary>
        internal const string ExtraDataForReturnGame = "stark_navigate_return";

        private int m_ShowIndex = 0;

        static TTNavigateGameImpl()
        {
            s_OnNavigateGameReturn = null;
            s_EnclosureGameTemp = null;
            s_EnclosureFailTemp = null;
        }

        public TTNavigateGameImpl()
        {
            m_AppId2Info = new List<NavigateGameInfo>();
            m_CpCustomizeMsg = "";
        }
        
        // 导流按钮方式
        public override void NavigateToTargetGame(int slotIndex, TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn, TTNavigateGame.OnNavigateGameFail onNavigateGameFail, String navigateExtraParam)
        {
            // Recorded as the navigate type for statistics of later NavigateToGame calls that are
            // not returns; before this runs it is empty.
            m_NavigateType="straight";
            s_EnclosureGameTemp = onNavigateGameReturn;
            s_EnclosureFailTemp = onNavigateGameFail;
            s_NavigateExtraData = navigateExtraParam;
            //获取导流信息，判断是否有导流数据
            if (m_AppId2Info.Count == 0)
            {
                // With no entries yet the call fails at once and starts a fetch, so a retry after
                // the fetch finishes can succeed.
                s_EnclosureFailTemp?.Invoke();
                GetRecommendNavigateItems();
                return;
            }
            else
            {
                if (m_AppId2Info.Count != 0)
                {
                    //是否是有效的广告位
                    if (slotIndex >= 0 && slotIndex <= m_AppId2Info.Count - 1)
                    {
                        //启动导流逻辑
                        if (NavigateToGame(m_AppId2Info[slotIndex], s_EnclosureGameTemp, s_NavigateExtraData))
                        {
                            // The cancelable progress popup is shown only after NavigateToGame
                            // sent the request.
                            JsonData json = new JsonData(); json["text"] = "正在跳转游戏..."; json["cancelable"] = true;
                            global::UNBridge.Call("showProgressPopup", json);
                        }
                        else
                        {
                            s_EnclosureFailTemp?.Invoke();
                        }
                    }
                    else
                    {
                        // Slots outside 0 to Count - 1 fail, e.g. slot 3 when there are three
                        // entries.
                        s_EnclosureFailTemp?.Invoke();
                    }
                }
            }
        }

        public override void GetLastNavigateMsg(TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn)
        {
        }

        public override bool IsNavigateFromOtherGame(out string appId, out string extraData)
        {
            appId = "";
            extraData = "";
            return false;
        }

        /// <summary>
        /// Local entries without navigate_app_id pass an empty id and are skipped by
        /// SetNavigateGameInfo; the server fetch starts after the local list is loaded, whether or
        /// not it had entries.
        /// </summary>
        internal override void Init()
        {
            JsonData appIdList = TTLocalNavigateList.GetLocalNavigateList();
            if (appIdList.IsArray)
            {
                if (appIdList.Count != 0)
                {
                    foreach (var temp in appIdList)
                    {
                        SetNavigateGameInfo(((JsonData)temp).ContainsKey("navigate_app_id") ? (String)((JsonData)temp)["navigate_app_id"] : "", null, "", "", "", "0", NavigateGameType.Local);
                    }
                }
            }
            GetRecommendNavigateItems();
        }

        internal override bool NavigateToGame(NavigateGameInfo gameInfo, TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn, String navigateExtraData)
        {
            // Navigating to the running game's own app id is refused, and the previous return
            // callback is kept.
            if (gameInfo.m_AppId.Equals(TTSDKInner.s_ContainerEnv.GameAppId, StringComparison.Ordinal))
            {
                return false;
            }
            s_OnNavigateGameReturn = onNavigateGameReturn;

            JsonData data = new JsonData();
            data["appId"] = gameInfo.m_AppId;
            // The query dictionary is sent as an array of key/value objects rather than as a JSON
            // object.
            data["query"] = Dic2JsonData(gameInfo.m_Query);
            data["extraData"] = navigateExtraData;
            
            global::UNBridge.Call("onNavigateToGame", data);
            ReportNavigateToGameStatistic(TTSDKInner.s_ContainerEnv.GameAppId, gameInfo.m_AppId, ExtraDataForReturnGame.Equals(navigateExtraData, StringComparison.Ordinal) ? "return" : m_NavigateType, gameInfo.m_Url);
            return true;
        }

        internal override void SaveNavigateMsg()
        {
            string fromAppId;
            string extra;
            if (IsNavigateFromOtherGame(out fromAppId, out extra))
            {
                JsonData json = new JsonData();
                // time is whole seconds since startup, truncated.
                json["time"] = (int)Time.realtimeSinceStartup;
                json["cp_customize_msg"] = m_CpCustomizeMsg;
                json["from_app_id"] = fromAppId;

                global::UNBridge.Call("saveNavigateMsg", json);
            }
        }

        /// <summary>
        /// For example a dictionary holding level mapped to 3 becomes an array with one object
        /// whose key is level and value is 3; a null or empty dictionary still yields an empty
        /// array because the type is set before any items are added.
        /// </summary>
        private JsonData Dic2JsonData(Dictionary<string, string> pairs)
        {
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Array);
            if (pairs != null)
            {
                foreach (var key in pairs.Keys)
                {
                    JsonData jsonObj = new JsonData();
                    jsonObj.SetJsonType(JsonType.Object);
                    jsonObj["key"] = key;
                    jsonObj["value"] = pairs[key];
                    data.Add(jsonObj);
                }
            }
            return data;
        }

        internal static void InvokeNavigateGameReturnEvent(string appId, int time, string data)
        {
            // Only the callback stored by the last accepted NavigateToGame is invoked, with appId
            // and time.
            s_OnNavigateGameReturn?.Invoke(appId, time);
        }

        private void GetRecommendNavigateItems()
        {
            if (m_ItemsState == GetItemsState.Downloading)
            {
                return;
            }
            // Both result callbacks put the state back to Wait before handling the response, so a
            // later call may fetch again.
            m_ItemsState = GetItemsState.Downloading;
            string postUrl = TTSDKInner.s_ContainerEnv.m_NavigateGameHost;
            string postDataStr = PostExtraData();
            TTRPC.Post_NoAuth(postUrl, "game_trans", postDataStr, (resultStr) =>
            {
                m_ItemsState = GetItemsState.Wait;
                if(!string.IsNullOrEmpty(resultStr))
                {
                    // A response that is empty, not a JSON array, an empty array, or unparsable
                    // falls back to the default items. Because the try also wraps
                    // SetNavigateGameInfo, an entry whose text_color is not hex throws, leaving
                    // earlier server entries in place and adding the defaults after them.
                    try
                    {
                        JsonData serverAppIdListJson = JsonMapper.ToObject(resultStr);
                        if (serverAppIdListJson.IsArray)
                        {
                            if (serverAppIdListJson.Count != 0)
                            {
                                foreach (JsonData game_json in serverAppIdListJson)
                                {
                                    SetNavigateGameInfo(game_json.ContainsKey("navigate_app_id") ? (String)game_json["navigate_app_id"] : "",null, game_json.ContainsKey("extra_date") ? (String)game_json["extra_date"] : "", game_json.ContainsKey("url") ? (String)game_json["url"] : "", game_json.ContainsKey("video_text") ? (String)game_json["video_text"] : "", game_json.ContainsKey("text_color") ? (String)game_json["text_color"] : "0", NavigateGameType.ServerDownload);
                                }
                            }
                            else
                            {
                                AddDefaultNavigateItem();
                            }
                        }
                        else
                        {                       
                            AddDefaultNavigateItem();
                        }
                    }
                    catch (Exception)
                    {
                        AddDefaultNavigateItem();
                    }
                }
                else
                {
                    AddDefaultNavigateItem();
                }

            }, (failCode) =>
            {
                m_ItemsState = GetItemsState.Wait;
                AddDefaultNavigateItem();
            });

            // Local function, callable above its declaration; builds the request body from the
            // container environment, with host_id and launch_from sent as strings.
            string PostExtraData()
            {
                JsonData json = new JsonData();
                json.SetJsonType(JsonType.Object);
                json["app_id"] = TTSDKInner.s_ContainerEnv.GameAppId;
                json["device_id"] = TTSDKInner.s_ContainerEnv.m_DeviceId;
                json["host_id"] = TTSDKInner.s_ContainerEnv.m_HostId.ToString();
                json["reference_id"] = TTSDKInner.s_ContainerEnv.m_NavigateFormAppId;
                json["launch_from"] = TTSDKInner.s_ContainerEnv.m_LaunchFromEnum.ToString();
                return json.ToJson();
            }
        }
        

        internal override void SetNavigateGameInfo(string appid, Dictionary<string, string> query,string extraData, string url, string videoText, string textColor, NavigateGameType navigateGameType)
        {
            // Null or empty ids and the running game's own id are ignored, and no duplicate check
            // is made.
            if (!String.IsNullOrEmpty(appid))
            {
                if (appid.Equals(TTSDKInner.s_ContainerEnv.GameAppId, StringComparison.Ordinal))
                {
                    return;
                }
                // textColor is parsed as base 16, so "FF0000" gives 16711680 and "0" gives 0; a
                // non-hex string makes Convert.ToUInt32 throw FormatException.
                NavigateGameInfo navigateGameInfo = new NavigateGameInfo()
                {
                    m_NaviType = navigateGameType,
                    m_AppId = appid,
                    m_Query = query == null ? new Dictionary<string, string>() : query, 
                    m_Url = url,
                    m_VideoText = videoText,
                    m_TextColor = Convert.ToUInt32(textColor, 16)
                };
                m_AppId2Info.Add(navigateGameInfo);
            }
        }

        internal override void SetNavigateMsg(string cpCustomizeMsg)
        {
            // The message is saved right away through SaveNavigateMsg rather than kept for later.
            m_CpCustomizeMsg = cpCustomizeMsg;
            SaveNavigateMsg();
        }

        internal override void SetOnLaunchFromOtherGameCallback(TTNavigateGame.OnLaunchFromOtherGame onLaunchFromOtherGame)
        {
            // The callback lives in a static on TTSDKInner, so a later call replaces it.
            TTSDKInner.s_LaunchFromOtherGame = onLaunchFromOtherGame;
        }

        private static void ReportNavigateToGameStatistic(string currentAppId, string toAppId, string navigateType, string url)
        {
            // Wraps the async send in AsyncCallbackContract.Observe, labeled with the class tag
            // and this method's name.
            AsyncCallbackContract.Observe(() => ReportNavigateToGameStatisticAsync(currentAppId, toAppId, navigateType, url), TAG, "ReportNavigateToGameStatistic");
        }
            
        private static async Task ReportNavigateToGameStatisticAsync(string currentAppId, string toAppId, string navigateType, string url)
        {
            JsonData data = new JsonData();
            data["mp_id"] = currentAppId;
            data["target_app_id"] = toAppId;
            data["stark_sdk_version"] = ITTAPI.Version;
            data["stark_container_version"] = TTVersions.AndroidSDKVersion.String;
            data["navigate_type"] = navigateType;
            data["url"] = url;
            data["host_id"] = (TTSDKInner.s_ContainerEnv.m_HostId.ToString() ?? "");
            // play_time is whole seconds since startup.
            data["play_time"] = ((int)Time.realtimeSinceStartup);
            data["host_version_name"] = TTSDKInner.s_ContainerEnv.m_HostVersionName;
            
            // Debug builds pass a provider with a fixed test device id; other builds pass null.
            await TTSDKInner.s_TTTea.Collect("click_naviagte_to_game", data.ToJson(), Debug.isDebugBuild? new TTTeaDebugProvider():null);
        }

        public static void ReportLaunchFromOtherGameStatisitc(string currentAppId, string launchFromAppId)
        {
            AsyncCallbackContract.Observe(() => ReportLaunchFromOtherGameStatisticAsync(currentAppId, launchFromAppId), TAG, "ReportLaunchFromOtherGameStatisitc");
        }

        private static async Task ReportLaunchFromOtherGameStatisticAsync(string currentAppId, string launchFromAppId)
        {
            JsonData data = new JsonData();
            data["mp_id"] = currentAppId;
            data["launch_from_app_id"] = launchFromAppId;
            data["stark_sdk_version"] = ITTAPI.Version;
            data["stark_container_version"] = TTVersions.AndroidSDKVersion.String;
            data["host_id"] = (TTSDKInner.s_ContainerEnv.m_HostId.ToString() ?? "");
            data["launch_from"] = TTSDKInner.s_ContainerEnv.m_LaunchFromEnum.ToString();
            data["host_version_name"] = TTSDKInner.s_ContainerEnv.m_HostVersionName;
            await TTSDKInner.s_TTTea.Collect("navigate_from_game", data.ToJson(), Debug.isDebugBuild? new TTTeaDebugProvider():null);
        }

        /// <summary>
        /// Default entries are appended as NavigateGameType.Default; an empty setting or a
        /// non-array value adds nothing.
        /// </summary>
        private void AddDefaultNavigateItem()
        {
            if (!String.IsNullOrEmpty(TTSDKInner.s_ContainerEnv.m_DefaultNavigateItemStr))
            {
                JsonData defaultItemJsonData = JsonMapper.ToObject(TTSDKInner.s_ContainerEnv.m_DefaultNavigateItemStr);
                if (defaultItemJsonData.IsArray)
                {
                    foreach (JsonData game_json in defaultItemJsonData)
                    {
                        SetNavigateGameInfo(game_json.ContainsKey("navigate_app_id") ? (String)game_json["navigate_app_id"] : "",null, game_json.ContainsKey("extra_date") ? (String)game_json["extra_date"] : "", game_json.ContainsKey("url") ? (String)game_json["url"] : "", game_json.ContainsKey("video_text") ? (String)game_json["video_text"] : "", game_json.ContainsKey("text_color") ? (String)game_json["text_color"] : "0", NavigateGameType.Default);
                    }
                }
            }
        }

        /// <summary>
        /// Reports a fixed test device id and an initially empty custom value dictionary, handed
        /// out by reference.
        /// </summary>
        private class TTTeaDebugProvider : ITeaDataProvider
        {
            private Dictionary<string, object> m_CustomValues = new Dictionary<string, object>();

            public string TestDeviceId
            {
                get
                {
                    return "StarkTeaDebugProvider";
                }
            }

            public Dictionary<string, object> CustomValues
            {
                get
                {
                    return m_CustomValues;
                }
            }
        }
    }
}
