/*
 * Keeps a list of games this game can jump to and performs the jump through the bridge. Init
 * appends local entries and starts a server fetch whose entries are appended too. A failed, empty
 * or unparsable response appends the container's default list instead. NavigateToTargetGame picks
 * an entry by slot and calls NavigateToGame, which sends onNavigateToGame and reports a statistic.
 * On resume, OnGameResumeEvent raises the launch callback or calls InvokeNavigateGameReturnEvent,
 * which reaches the last return callback through static fields.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
namespace TTSDK
{
    /// <summary>
    /// 用于盖牌游戏跳转另一个游戏
    /// </summary>
    internal class TTNavigateGameImpl : TTNavigateGame
    {
        /// <summary>
        /// Set by NavigateToGame and read by the static InvokeNavigateGameReturnEvent; nothing here
        /// clears it, so it stays until the next jump replaces it.
        /// </summary>
        private static TTNavigateGame.OnNavigateGameReturn s_OnNavigateGameReturn = null;
        /// <summary>
        /// These hold the latest NavigateToTargetGame arguments; each call overwrites them.
        /// </summary>
        private static TTNavigateGame.OnNavigateGameReturn s_EnclosureGameTemp = null;//临时存储盖牌游戏的onJumpGameReturn回调方法
        private static TTNavigateGame.OnNavigateGameFail s_EnclosureFailTemp = null;
        private static TTNavigateGame.OnVideoClose s_OnCloseTemp = null;//临时存储盖牌游戏的onVideoCloseGameReturn回调方法
        private static string s_NavigateExtraData = "";

        private const string TAG = "TTNavigateGameImpl";
        private const int LAST_VIDEO_COUNT = 2;

        /// <summary>
        /// Entries are only appended, never removed or deduplicated here, so a slot index is append
        /// order: local entries from Init first, then server or default entries.
        /// </summary>
        private System.Collections.Generic.List<NavigateGameInfo> m_AppId2Info; //应用包名-到跳转游戏的关系
        private string m_CpCustomizeMsg;            //游戏存储消息

        private enum GetItemsState
        {
            Wait,
            Downloading
        }

        /// <summary>
        /// Downloading while a fetch is in flight, so GetRecommendNavigateItems sends no second
        /// request; both response callbacks set it back to Wait.
        /// </summary>
        private GetItemsState m_ItemsState;
        
        private int m_ShowIndex;//依次展示跳转游戏列表
        /// <summary>
        /// Marker extra data, compared ignoring case: NavigateToGame reports such jumps as
        /// "return", and OnGameResumeEvent skips the launch callback when it arrives.
        /// </summary>
        internal const string ExtraDataForReturnGame = "stark_navigate_return";
        /// <summary>
        /// Empty until NavigateToTargetGame sets "straight"; NavigateToGame reports it as the
        /// navigate type unless the extra data is the return marker.
        /// </summary>
        private string m_NavigateType = "";
        public TTNavigateGameImpl()
        {
            m_AppId2Info = new System.Collections.Generic.List<NavigateGameInfo>();
            m_CpCustomizeMsg = "";
            m_ItemsState = GetItemsState.Wait;
            m_ShowIndex = 0;
        }

        /// <summary>
        /// 跳转到盖牌游戏
        /// </summary>
        /// <param name="slotIndex">跳转位数：0~N</param>
        /// <param name="onNavigateGameReturn">被跳转到的游戏返回后的回调函数</param>
        /// <param name="onNavigateGameFail">跳转游戏失败后回调函数</param>
        /// <param name="navigateExtraParam">传入跳转游戏的额外数据</param>
        public override void NavigateToTargetGame(int slotIndex,           
            TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn,
            TTNavigateGame.OnNavigateGameFail onNavigateGameFail,
            string navigateExtraParam)
        {
            m_NavigateType = "straight";
            s_EnclosureGameTemp = onNavigateGameReturn;
            s_EnclosureFailTemp = onNavigateGameFail;
            s_NavigateExtraData = navigateExtraParam;

            //如果跳转列表空
            if (m_AppId2Info.Count == 0)
            {
                // Empty list: fail at once and start a fetch. For example, with no local entries
                // and no server answer yet, this call fails while a later one can find the
                // appended entries.
                if (s_EnclosureFailTemp != null)
                {
                    s_EnclosureFailTemp();
                }

                GetRecommendNavigateItems();
                return;
            }

            //如果跳转列表不空
            if (m_AppId2Info.Count != 0)
            {
                //且位置参数符合要求
                if (slotIndex >= 0 && slotIndex <= m_AppId2Info.Count - 1)
                {
                    // The slot must index an existing entry (with 3 entries, 0 to 2; others reach
                    // the fail callback below), and NavigateToGame returns false when the entry's
                    // app id is this game's own id.
                    if (NavigateToGame(m_AppId2Info[slotIndex], 
                        s_EnclosureGameTemp, 
                        s_NavigateExtraData))
                    {
                        // The progress popup appears only after the bridge call was actually sent.
                        JsonData dataJD = new JsonData();
                        dataJD["text"] = "正在跳转游戏...";
                        dataJD["cancelable"] = true;
                        UNBridge.Call("showProgressPopup", dataJD);
                    }
                    else
                    {
                        if (s_EnclosureFailTemp != null)
                        {
                            s_EnclosureFailTemp();
                        }
                    }
                    
                }
                else
                {
                    if (s_EnclosureFailTemp != null)
                    {
                        s_EnclosureFailTemp();
                    }
                }
            }
        }

        public override void GetLastNavigateMsg(TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn)
        {
        }

        /// <summary>
        /// Reports no source game: both outputs are empty strings and the result is false.
        /// </summary>
        public override bool IsNavigateFromOtherGame(out string appId, out string extraData)
        {
            // stark has none
            appId = "";
            extraData = "";
            return false;
        }

        /// <summary>
        /// Local entries carry only an app id, no query and text colour "0"; they are appended
        /// before the fetch starts, so they take the lowest slots.
        /// </summary>
        internal override void Init()
        {
            JsonData localNavigateListJD = TTLocalNavigateList.GetLocalNavigateList();
            if (localNavigateListJD.IsArray && localNavigateListJD.Count != 0)
            {
                foreach (JsonData j in localNavigateListJD)
                {
                    SetNavigateGameInfo(j.ContainsKey("navigate_app_id") ? (string)j["navigate_app_id"] : "",
                                          null,
                                          "",
                                          "",
                                          "",
                                          "0",
                                          NavigateGameType.Local);
                }
            }

            GetRecommendNavigateItems();
        }

        /// <summary>
        /// 跳转到指定游戏
        /// </summary>
        /// <param name="gameInfo">目标游戏信息</param>
        internal override bool NavigateToGame(NavigateGameInfo gameInfo,
            TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn,
            string navigateExtraData)
        {
            // Refuses a jump to this game itself, compared ignoring case, and leaves the stored
            // return callback untouched.
            if (gameInfo.m_AppId.Equals(TTSDKInner.s_ContainerEnv.GameAppId, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // Only the most recent jump's callback is kept for the return event.
            s_OnNavigateGameReturn = onNavigateGameReturn;

            JsonData jd = new JsonData();
            jd["appId"] = gameInfo.m_AppId;
            // The query goes out as an array of key/value objects built by Dic2JsonData.
            jd["query"] = Dic2JsonData(gameInfo.m_Query);
            jd["extraData"] = navigateExtraData;
            UNBridge.Call("onNavigateToGame", jd);
            // Reported after the bridge call; the type is "return" for the marker extra data,
            // otherwise m_NavigateType.
            ReportNavigateToGameStatistic(TTSDKInner.s_ContainerEnv.GameAppId, gameInfo.m_AppId, ExtraDataForReturnGame.Equals(navigateExtraData, StringComparison.OrdinalIgnoreCase) ? "return" : m_NavigateType, gameInfo.m_Url);
            return true;
        }

        internal override void SaveNavigateMsg()
        {
            // Only when a source game is reported does this send saveNavigateMsg with the whole
            // seconds since startup, the stored message and the source app id; 12.9 seconds is
            // sent as 12.
            if (IsNavigateFromOtherGame(out var appId, out var extraData))
            {
                // stark
                JsonData jsonData = new JsonData();
                jsonData["time"] = (int)Time.realtimeSinceStartup;
                jsonData["cp_customize_msg"] = m_CpCustomizeMsg;
                jsonData["from_app_id"] = appId;
                UNBridge.Call("saveNavigateMsg", jsonData);
            }
        }

        /// <summary>
        /// Always returns a JSON array, empty for a null or empty dictionary; {"a":"1"} becomes
        /// [{"key":"a","value":"1"}].
        /// </summary>
        private JsonData Dic2JsonData(System.Collections.Generic.Dictionary<string, string> pairs)
        {
            JsonData jd = new JsonData();
            jd.SetJsonType(JsonType.Array);
            if (pairs != null)
            {
                foreach (var key in pairs.Keys)
                {
                    JsonData pairsJD = new JsonData();
                    pairsJD.SetJsonType(JsonType.Object);
                    pairsJD["key"] = key;
                    pairsJD["value"] = pairs[key];
                    jd.Add(pairsJD);
                }
            }
            return jd;
        }

        /// <summary>
        /// 跳转游戏后，返回后的回调接口（返回游戏的UI线程）
        /// </summary>
        /// <param name="appId">跳转的游戏包名</param>
        /// <param name="time">进入到被跳转游戏到返回游戏时间。单位：秒</param>
        internal static void InvokeNavigateGameReturnEvent(string appId, int time, string data)
        {
            // The data argument is not passed on: the callback gets only the app id and time, and
            // nothing happens when no jump has stored a callback.
            if (s_OnNavigateGameReturn != null)
            {
                s_OnNavigateGameReturn.Invoke(appId, time);
            }
        }

        /// <summary>
        /// 拉取跳转游戏资源
        /// </summary>
        private void GetRecommendNavigateItems()
        {
            // A call while a fetch is pending does nothing.
            if (m_ItemsState != GetItemsState.Downloading)
            {
                m_ItemsState = GetItemsState.Downloading;
                //向服务器发送请求
                string navigateGameInterface = TTSDKInner.s_ContainerEnv.m_NavigateGameHost;
                string postData = PostExtraData();
                TTRPC.Post_NoAuth(navigateGameInterface,
                    "game_trans", postData,
                        (resultStr) =>
                        {
                            // Both callbacks reset the state before handling the result, so a bad
                            // response still lets a later call fetch again.
                            m_ItemsState = GetItemsState.Wait;
                            if (!string.IsNullOrEmpty(resultStr))
                            {
                                try
                                {
                                    // Each element is appended as a ServerDownload entry. A null
                                    // or empty string, a non-array or empty array, an exception
                                    // while parsing or adding, or the error callback append the
                                    // default list instead. Entries added before an exception
                                    // stay.
                                    JsonData jd = JsonMapper.ToObject(resultStr);
                                    if (jd.IsArray && jd.Count != 0)
                                    {
                                        foreach (JsonData j in jd)
                                        {
                                            SetNavigateGameInfo(j.ContainsKey("navigate_app_id") ? (string)j["navigate_app_id"] :
                                                "",
                                              null,
                                              j.ContainsKey("extra_date") ? (string)j["extra_date"] : "",
                                              j.ContainsKey("url") ? (string)j["url"] : "",
                                              j.ContainsKey("video_text") ? (string)j["video_text"] : "",
                                              j.ContainsKey("text_color") ? (string)j["text_color"] : "0",
                                              NavigateGameType.ServerDownload);
                                        }                             
                                    }
                                    else
                                    {
                                        LoadLocalList();
                                    }
                                }
                                catch (Exception)
                                {
                                    LoadLocalList();
                                }
                            }
                            else
                            {
                                LoadLocalList();
                            }
                        },
                        (code) =>
                        {
                            m_ItemsState = GetItemsState.Wait;
                            LoadLocalList();
                        });
             
            }
            // Builds the POST body as a JSON object; the host id and the launch-source enum are
            // sent as their ToString text.
            string PostExtraData()
            {
                JsonData extraJD = new JsonData();
                extraJD.SetJsonType(JsonType.Object);
                extraJD["app_id"] = TTSDKInner.s_ContainerEnv.GameAppId;
                extraJD["device_id"] = TTSDKInner.s_ContainerEnv.m_DeviceId;
                extraJD["host_id"] = TTSDKInner.s_ContainerEnv.m_HostId.ToString();
                extraJD["reference_id"] = TTSDKInner.s_ContainerEnv.m_NavigateFormAppId;
                extraJD["launch_from"] = TTSDKInner.s_ContainerEnv.m_LaunchFromEnum.ToString();
                return extraJD.ToJson();
            }
        }

        /// <summary>
        /// Skips a null or empty app id and any entry pointing at this game itself, compared
        /// ignoring case, so no jump loops back; a null query becomes an empty dictionary.
        /// </summary>
        internal override void SetNavigateGameInfo(string appid, System.Collections.Generic.Dictionary<string, string> query,
            string extraData, string url, string videoText, string textColor, NavigateGameType navigateGameType)
        {
            //排除空包 关系
            if (string.IsNullOrEmpty(appid))
                return;

            //需要避免循环跳转
            if (appid.Equals(TTSDKInner.s_ContainerEnv.GameAppId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The colour is parsed as base 16: "FF0000" gives 16711680 and "0" gives 0; a non-hex
            // string throws FormatException and no entry is added.
            NavigateGameInfo gameInfo = new NavigateGameInfo()
            {
                m_NaviType = navigateGameType,
                m_AppId = appid,
                m_Query = (query == null) ? new System.Collections.Generic.Dictionary<string, string>() : query,
                m_Url = url,
                m_VideoText = videoText,
                m_TextColor = Convert.ToUInt32(textColor, 16),
            };
            m_AppId2Info.Add(gameInfo);
        }

        /// <summary>
        /// Stores the message first so SaveNavigateMsg sends the new value.
        /// </summary>
        internal override void SetNavigateMsg(string cpCustomizeMsg)
        {
            m_CpCustomizeMsg = cpCustomizeMsg;
            SaveNavigateMsg();
        }

        /// <summary>
        /// The callback is kept in TTSDKInner, not on this instance.
        /// </summary>
        internal override void SetOnLaunchFromOtherGameCallback(OnLaunchFromOtherGame onLaunchFromOtherGame)
        {
            TTSDKInner.s_LaunchFromOtherGame = onLaunchFromOtherGame;
        }
        #region statistic
        //跳转游戏统计
        private static void ReportNavigateToGameStatistic(string currentAppId, string toAppId, string navigateType, string url) =>
            AsyncCallbackContract.Observe(() => ReportNavigateToGameStatisticAsync(currentAppId, toAppId, navigateType, url), TAG, nameof(ReportNavigateToGameStatistic));

        /// <summary>
        /// ReportNavigateToGameStatistic hands this task to AsyncCallbackContract.Observe with TAG
        /// and its own name and returns void, so NavigateToGame does not wait for the report.
        /// </summary>
        private static async Task ReportNavigateToGameStatisticAsync(string currentAppId, string toAppId, string navigateType, string url)
        {
            var tea = new JsonData
            {
                ["mp_id"] = currentAppId,
                ["target_app_id"] = toAppId,
                ["stark_sdk_version"] = ITTAPI.Version,
                ["stark_container_version"] = TTVersions.AndroidSDKVersion.String,
                ["navigate_type"] = navigateType,
                ["url"] = url,
                ["host_id"] = TTSDKInner.s_ContainerEnv.m_HostId.ToString() ?? "",
                ["play_time"] = (int)Time.realtimeSinceStartup,
                ["host_version_name"] = TTSDKInner.s_ContainerEnv.m_HostVersionName
            };
            // Debug builds attach TTTeaDebugProvider; other builds pass null.
            await TTSDKInner.s_TTTea.Collect("click_naviagte_to_game", tea.ToJson(), Debug.isDebugBuild ? new TTTeaDebugProvider() : null);
        }

        /// <summary>
        /// Same wrapping as the jump report, for the launched-from-another-game event.
        /// </summary>
        public static void ReportLaunchFromOtherGameStatisitc(string currentAppId, string launchFromAppId) =>
            AsyncCallbackContract.Observe(() => ReportLaunchFromOtherGameStatisticAsync(currentAppId, launchFromAppId), TAG, nameof(ReportLaunchFromOtherGameStatisitc));

        private static async Task ReportLaunchFromOtherGameStatisticAsync(string currentAppId, string launchFromAppId)
        {
            var tea = new JsonData
            {
                ["mp_id"] = currentAppId,
                ["launch_from_app_id"] = launchFromAppId,
                ["stark_sdk_version"] = ITTAPI.Version,
                ["stark_container_version"] = TTVersions.AndroidSDKVersion.String,
                ["host_id"] = TTSDKInner.s_ContainerEnv.m_HostId.ToString() ?? "",
                ["launch_from"] = TTSDKInner.s_ContainerEnv.m_LaunchFromEnum.ToString(),
                ["host_version_name"] = TTSDKInner.s_ContainerEnv.m_HostVersionName
            };
            await TTSDKInner.s_TTTea.Collect("navigate_from_game", tea.ToJson(), Debug.isDebugBuild ? new TTTeaDebugProvider() : null);
        }

        /// <summary>
        /// Debug-only provider with a fixed test device id string and an empty custom values
        /// dictionary.
        /// </summary>
        private class TTTeaDebugProvider : ITeaDataProvider
        {
            public string TestDeviceId => "StarkTeaDebugProvider";

            public System.Collections.Generic.Dictionary<string, object> CustomValues => m_CustomValues;

            private System.Collections.Generic.Dictionary<string, object> m_CustomValues = new System.Collections.Generic.Dictionary<string, object>();
        }
        #endregion

        /// <summary>
        /// Fallback: parses the container's default navigate string and appends each element as a
        /// Default entry. An empty string adds nothing, a non-array is ignored, and parse errors
        /// are not caught here.
        /// </summary>
        void LoadLocalList()
        {
            if (!string.IsNullOrEmpty(TTSDKInner.s_ContainerEnv.m_DefaultNavigateItemStr))
            {
                JsonData jd = JsonMapper.ToObject(TTSDKInner.s_ContainerEnv.m_DefaultNavigateItemStr);
                if (jd.IsArray)
                {
                    foreach (JsonData j in jd)
                    {
                        SetNavigateGameInfo(j.ContainsKey("navigate_app_id") ? (string)j["navigate_app_id"] :
                                    "",
                            null,
                            j.ContainsKey("extra_date") ? (string)j["extra_date"] : "",
                            j.ContainsKey("url") ? (string)j["url"] : "",
                            j.ContainsKey("video_text") ? (string)j["video_text"] : "",
                            j.ContainsKey("text_color") ? (string)j["text_color"] : "0",
                            NavigateGameType.Default);
                    }
                }
            }
        }
    }


    internal static class DicExtension
    {
        /// <summary>
        /// Dictionary的Keys向量化
        /// </summary>
        public static K[] KeyToArray<K, V>(this System.Collections.Generic.IDictionary<K, V> dic)
        {
            // A null dictionary yields null, not an empty array.
            if (dic == null)
            {
                return null;
            }

            // Keys are copied in the dictionary's enumeration order, so keys a and b give [a, b].
            var keySet = dic.Keys;
            var arrKey = new K[keySet.Count];
            keySet.CopyTo(arrKey, 0);
            return arrKey;
        }
    }

    /// <summary>
    /// Handles the game resuming; a missing extraData or navigate_from_appId is treated as an empty
    /// string.
    /// </summary>
    internal class OnGameResumeEvent : UNBridgeLib.IBridgeAPI
    {
        private static string TAG = "OnGameResumeEvent";
        public void OnCall(UNBridgeLib.UNBridgeContext context, JsonData data)
        {
           
            string extraData = "";
            if (data.ContainsKey("extraData"))
            {
                extraData = (string)data["extraData"];
            }

            string navigateFormAppId = "";
            if (data.ContainsKey("navigate_from_appId"))
            {
                navigateFormAppId = (string)data["navigate_from_appId"];
            }

            // Any extra data other than the return marker, including an empty one, counts as a
            // launch from another game. The source id and extra data are stored in the container
            // environment before the launch callback reads them back.
            if (!extraData.Equals(TTNavigateGameImpl.ExtraDataForReturnGame, StringComparison.OrdinalIgnoreCase))
            {
                //盖牌游戏
                TTSDKInner.s_ContainerEnv.m_NavigateFormAppId = navigateFormAppId;
                TTSDKInner.s_ContainerEnv.m_ExtraData = extraData;
                TTSDKInner.InvokeLaunchGameCallback(TTSDKInner.s_ContainerEnv.m_NavigateFormAppId,
                    TTSDKInner.s_ContainerEnv.m_ExtraData);
            }


            //被跳转游戏    
            if (data.ContainsKey("navigate_msg"))
            {
                // navigate_msg arrives as a JSON string and is parsed again; time,
                // cp_customize_msg and navigate_to_app_id default to 0 or empty when absent.
                JsonData jsonData = JsonMapper.ToObject((string)data["navigate_msg"]);

                int time = 0;
                if (jsonData.ContainsKey("time"))
                {
                    time = (int)jsonData["time"];
                }

                string cp_customize_msg = "";
                if (jsonData.ContainsKey("cp_customize_msg"))
                {
                    cp_customize_msg = (string)jsonData["cp_customize_msg"];
                }
                
                string navigateToAppId = "";
                if (jsonData.ContainsKey("navigate_to_app_id"))
                {
                    navigateToAppId = (string)jsonData["navigate_to_app_id"];
                }

                TTNavigateGameImpl.InvokeNavigateGameReturnEvent(navigateToAppId, time, cp_customize_msg);
            }
            else
            {
                // Without navigate_msg the return event still fires with empty values, so a stored
                // return callback runs on every resume.
                TTNavigateGameImpl.InvokeNavigateGameReturnEvent("", 0, "");
            }

        }
    }
}
