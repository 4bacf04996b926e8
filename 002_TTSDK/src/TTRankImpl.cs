/*
 * Validates leaderboard requests built from the game's JSON parameters and forwards them as named
 * calls over UNBridge, reporting each outcome to the caller's callback. Each public V2 method
 * reads fields with Opt lookups, stops at the first missing required field, and then passes plain
 * values to a private Internal method. That Internal method runs inside the account manager's
 * CheckSession: the first lambda builds the bridge payload and makes the call, and the second
 * reports a login failure. Bridge success, failure and timeout each lead to one callback
 * invocation. For rank data, the static FromJson helpers turn the snake_case response into
 * RankData, UserInfo and item objects.
 */
#define TTSDK_LOG_DEBUG

namespace TTSDK
{
    using System;
    using System.Collections.Generic;
    using TTSDK.UNBridgeLib;
    using TTSDK.UNBridgeLib.LitJson;
    using UnityEngine;

    class TTRankImpl : TTRank
    {
        /// <summary>
        /// Shared instance created when the class is initialized; the class keeps only constants
        /// and no per-call state, so every call can go through it.
        /// </summary>
        public static readonly TTRankImpl Instance = new TTRankImpl();

        private const string TAG = "TTRankImpl";

        /// <summary>
        /// Fallback zoneId used when the parameter JSON has none; the getImRankList payload also
        /// uses it as the relationType fallback.
        /// </summary>
        private const string DEFAULT_ZOOM_ID = "default";

        /// <summary>
        /// Checks dataType, then value, then zoneId, and stops at the first failure by logging and
        /// invoking action with false and the same text; priority and extra are optional.
        /// </summary>
        public override void SetImRankDataV2(JsonData paramJson, Action<bool, string> action = null)
        {
            // OptGetInt yields -1 when dataType is absent, so an explicit -1 is rejected the same
            // way, e.g. {"dataType": -1} fails here.
            var dataType = paramJson.OptGetInt("dataType", -1);
            if (dataType == -1)
            {
                TTSDKLog.Error(TAG, "SetImRankData parameter dataType cannot be empty");
                action?.Invoke(false, "SetImRankData parameter dataType cannot be empty");
                return;
            }
            // An empty string counts as missing, so value must carry at least one character.
            var value = paramJson.OptGetString("value", "");
            if (string.IsNullOrEmpty(value))
            {
                TTSDKLog.Error(TAG, "SetImRankData parameter value cannot be empty");
                action?.Invoke(false, "SetImRankData parameter value cannot be empty");
                return;
            }
            // priority has no check, so an absent priority is sent to the bridge as -1.
            var priority = paramJson.OptGetInt("priority", -1);
            var extra = paramJson.OptGetString("extra", "");
            // Only the literal string "null" is rejected; a missing zoneId has already become the
            // default at this point.
            string zoneId = paramJson.OptGetString("zoneId", DEFAULT_ZOOM_ID);
            if (zoneId == "null")
            {
                TTSDKLog.Error(TAG, "SetImRankData parameter zoneId cannot be null");
                action?.Invoke(false, "SetImRankData parameter zoneId cannot be null");
                return;
            }

            InternalSetImRankData(dataType, value, priority, zoneId, extra, action);
        }

        /// <summary>
        /// The first CheckSession lambda builds and sends the write; the second receives errMsg and
        /// reports a fixed login message instead. Each branch below calls action once.
        /// </summary>
        private void InternalSetImRankData(int dataType, string value, int priority, string zoneId, string extra = null, Action<bool, string> action = null)
        {
            TTSDKInner.API.GetAccountManager().CheckSession(() =>
            {
                JsonData paramsJson = new JsonData
                {
                    ["dataType"] = dataType,
                    ["value"] = value,
                    ["priority"] = priority,
                    ["zoneId"] = zoneId,
                };
                // extra is added only when non-empty, so for null or "" the payload has no extra
                // key at all rather than an empty value.
                if (!string.IsNullOrEmpty(extra))
                {
                    paramsJson["extra"] = extra;
                }
                // Each bridge outcome ends in one action call: true with "success", or false with
                // the bridge's ErrMsg or "call timeout".
                global::UNBridge.Call("setImRankData", paramsJson, new BridgeCallBack
                {
                    OnSuccess = (jsonData) =>
                    {
                        TTSDKLog.Info(TAG, "setImRankData success");
                        action?.Invoke(true, "success");
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, string.Format("setImRankData OnFailed,code:{0}, msg:{1}", errorInfo.ErrorCode, errorInfo.ErrMsg));
                        action?.Invoke(false, errorInfo.ErrMsg);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "setImRankData timeout");
                        action?.Invoke(false, "call timeout");
                    }
                });
            }, (errMsg) =>
            {
                // The errMsg from the session check is not passed on; the caller always gets this
                // fixed text.
                TTSDKLog.Error(TAG, "must login before SetImRankData");
                action?.Invoke(false, "must login before SetImRankData");
            });
        }

        /// <summary>
        /// paramJson is checked for null first; rankType and dataType are required, while
        /// relationType, suffix, rankTitle and zoneId are optional.
        /// </summary>
        public override void GetImRankListV2(JsonData paramJson, Action<bool, string> action = null)
        {
            if (paramJson == null)
            {
                action?.Invoke(false, "GetImRankList param is null");
                return;
            }

            // 榜单类型
            var rankType = paramJson.OptGetString("rankType", "");
            if (string.IsNullOrEmpty(rankType))
            {
                TTSDKLog.Error(TAG, $"GetImRankList parameter rankType cannot be empty");
                action?.Invoke(false, "GetImRankList parameter rankType cannot be empty");
                return;
            }
            var dataType = paramJson.OptGetInt("dataType", -1);
            if (dataType == -1)
            {
                TTSDKLog.Error(TAG, $"GetImRankList parameter dataType cannot be empty");
                action?.Invoke(false, "GetImRankList parameter dataType cannot be empty");
                return;
            }
            // relationType, suffix and rankTitle default to "" here and get their final values
            // when the payload is built.
            var relationType = paramJson.OptGetString("relationType", "");

            // 榜单后缀
            var suffix = paramJson.OptGetString("suffix", "");

            // 榜单标题
            var rankTitle = paramJson.OptGetString("rankTitle", "");

            string zoneId = paramJson.OptGetString("zoneId", DEFAULT_ZOOM_ID);
            InternalGetImRankList(rankType, dataType, zoneId, relationType, suffix, rankTitle, action);
        }

        /// <summary>
        /// Re-checks rankType inside the session callback, then sets every key, so the payload
        /// always carries all six fields, with fallbacks for the empty optional ones.
        /// </summary>
        private void InternalGetImRankList(string rankType, int dataType, string zoneId, string relationType = null, string suffix = null, string rankTitle = null,
            Action<bool, string> action = null)
        {
            TTSDKInner.API.GetAccountManager().CheckSession(() =>
            {
                if (string.IsNullOrEmpty(rankType))
                {
                    TTSDKLog.Error(TAG, "getImRankList rankType is null or empty");
                    action?.Invoke(false, "invalid rankType");
                    return;
                }

                JsonData paramsJson = new JsonData
                {
                    ["rankType"] = rankType,
                    ["dataType"] = dataType,
                    ["zoneId"] = zoneId
                };
                // For example, a null or "" relationType is sent as "default", the value of
                // DEFAULT_ZOOM_ID.
                if (!string.IsNullOrEmpty(relationType))
                {
                    paramsJson["relationType"] = relationType;
                }
                else
                {
                    paramsJson["relationType"] = DEFAULT_ZOOM_ID;
                }

                // An empty or null suffix and rankTitle are both sent as "", never left out.
                if (!string.IsNullOrEmpty(suffix))
                {
                    paramsJson["suffix"] = suffix;
                }
                else
                {
                    paramsJson["suffix"] = "";
                }

                if (!string.IsNullOrEmpty(rankTitle))
                {
                    paramsJson["rankTitle"] = rankTitle;
                }
                else
                {
                    paramsJson["rankTitle"] = "";
                }
                global::UNBridge.Call("getImRankList", paramsJson, new BridgeCallBack
                {
                    OnSuccess = (jsonData) =>
                    {
                        TTSDKLog.Info(TAG, "getImRankList success");
                        action?.Invoke(true, "success");
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, string.Format("getImRankList OnFailed,code:{0}, msg:{1}", errorInfo.ErrorCode, errorInfo.ErrMsg));
                        action?.Invoke(false, errorInfo.ErrMsg);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "getImRankList timeout");
                        action?.Invoke(false, "call timeout");
                    }
                });
            }, (errmsg) =>
            {
                TTSDKLog.Error(TAG, "must login before getImRankList");
                action?.Invoke(false, "must login before getImRankList");
            });
        }

        /// <summary>
        /// Reports through two separate callbacks: failure gets a message string and success gets
        /// the parsed RankData by ref. Only zoneId has a fallback; all other fields are required.
        /// </summary>
        public override void GetImRankDataV2(JsonData paramJson, OnGetRankDataSuccessCallback onGetRankDataSuccessCallback, OnGetRankDataFailCallback onGetRankDataFailCallback)
        {
            if (paramJson == null)
            {
                onGetRankDataFailCallback?.Invoke("GetImRankData param is null");
                return;
            }

            // 榜单类型
            var rankType = paramJson.OptGetString("rankType", "");
            if (string.IsNullOrEmpty(rankType))
            {
                TTSDKLog.Error(TAG, $"GetImRankData parameter rankType cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter rankType cannot be empty");
                return;
            }
            var dataType = paramJson.OptGetInt("dataType", -1);
            if (dataType == -1)
            {
                TTSDKLog.Error(TAG, $"GetImRankData parameter dataType cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter dataType cannot be empty");
                return;
            }
            // relationType is required here and sent as given, with no fallback.
            var relationType = paramJson.OptGetString("relationType", "");
            if (string.IsNullOrEmpty(relationType))
            {
                TTSDKLog.Error(TAG, $"GetImRankData parameter relationType cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter relationType cannot be empty");
                return;
            }

            // 页码
            var pageNum = paramJson.OptGetInt("pageNum", 0);
            if(pageNum == 0)
            {
                TTSDKLog.Error(TAG, $"GetImRankData parameter pageNum cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter pageNum cannot be empty");
                return;
            }

            // 一页条数
            var pageSize = paramJson.OptGetInt("pageSize", 0);
            // The same zero rule applies to pageSize.
            if (pageSize == 0)
            {
                TTSDKLog.Error(TAG, $"GetImRankData parameter pageSize cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter pageSize cannot be empty");
                return;
            }

            string zoneId = paramJson.OptGetString("zoneId", DEFAULT_ZOOM_ID);
            InternalGetImRankData(rankType, dataType, relationType, pageNum, pageSize, zoneId, onGetRankDataSuccessCallback, onGetRankDataFailCallback);
        }

        /// <summary>
        /// Validates again inside the session callback before building the request, so a direct
        /// call with bad values still fails through onGetRankDataFailCallback and never reaches the
        /// bridge.
        /// </summary>
        private void InternalGetImRankData(string rankType, int dataType, string relationType, int pageNum,
            int pageSize, string zoneId, OnGetRankDataSuccessCallback onGetRankDataSuccessCallback, OnGetRankDataFailCallback onGetRankDataFailCallback)
        {
            TTSDKInner.API.GetAccountManager().CheckSession(() =>
            {
                if (string.IsNullOrEmpty(relationType))
                {
                    TTSDKLog.Error(TAG, "getImRankData relationType is null or empty");
                    onGetRankDataFailCallback?.Invoke("invalid relationType");
                    return;
                }

                if (string.IsNullOrEmpty(rankType))
                {
                    TTSDKLog.Error(TAG, "getImRankData rankType is null or empty");
                    onGetRankDataFailCallback?.Invoke("invalid rankType");
                    return;
                }

                // This is the only place where negative page values are caught, e.g. pageNum 2
                // with pageSize -5 fails here with "invalid pageNum/pageSize".
                if (pageNum <= 0 || pageSize <= 0)
                {
                    TTSDKLog.Error(TAG, "getImRankData pageNum/pageSize is invalid");
                    onGetRankDataFailCallback?.Invoke("invalid pageNum/pageSize");
                    return;
                }

                JsonData paramsJson = new JsonData
                {
                    ["relationType"] = relationType,
                    ["dataType"] = dataType,
                    ["rankType"] = rankType,
                    ["pageNum"] = pageNum,
                    ["pageSize"] = pageSize,
                    ["zoneId"] = zoneId
                };
                // Bridge failure and timeout both go to onGetRankDataFailCallback; only the
                // success path parses the response.
                BridgeCallBack bridgeCallBack = new BridgeCallBack
                {
                    OnSuccess = (jsonData) =>
                    {
                        TTSDKLog.Info(TAG, "getImRankData callback received");
                        // Parses the response's "data" object; when it is missing,
                        // RankDataFromJson returns null and the success callback is still invoked
                        // with a null RankData.
                        var data = RankDataFromJson(jsonData.OptGetObject("data", null));
                        // data is a local variable, so if the callback replaces the object through
                        // ref, that has no effect after this line.
                        onGetRankDataSuccessCallback?.Invoke(ref data);
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Info(TAG, $"getImRankData failed, err: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                        onGetRankDataFailCallback?.Invoke(errorInfo.ErrMsg);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Info(TAG, "getImRankData failed, err: time out");
                        onGetRankDataFailCallback?.Invoke("getImRankData time out");
                    }
                };

                // Reached only when every check above passed; each failed check returns before
                // this call.
                global::UNBridge.Call("getImRankData", paramsJson, bridgeCallBack);
            }, (errMsg) =>
            {
                TTSDKLog.Error(TAG, "must login before GetImRankData");
                onGetRankDataFailCallback?.Invoke("must login before SetImRankData");
            });
        }

        /// <summary>
        /// Returns null for a null object. items and the two nested objects go through their own
        /// helpers, which return null when absent, while page_num and total_num are read with the
        /// indexer and cast, so they have no fallback value.
        /// </summary>
        private static RankData RankDataFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }
            RankData rankData = new RankData
            {
                Items = ItemsFromJson(json.OptGetJsonArray("items", null)),
                SelfItem = SelfRankResItemFromJson(json.OptGetObject("self_item", null)),
                PageNum = (int)json["page_num"],
                TotalNum = (int)json["total_num"],
                SelfUserInfo = UserInfoFromJson(json.OptGetObject("self_user_info", null))
            };
            return rankData;
        }

        /// <summary>
        /// Maps open_id, sec_uid, user_img and nickname through direct indexer casts; only a null
        /// input yields null.
        /// </summary>
        private static UserInfo UserInfoFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }
            UserInfo userInfo = new UserInfo
            {
                OpenId = (string)json["open_id"],
                SecUid = (string)json["sec_uid"],
                UserImg = (string)json["user_img"],
                Nickname = (string)json["nickname"]
            }; 
            return userInfo;
        }
        
        /// <summary>
        /// Combines the parsed item with this user's rank and private_setting; an absent item
        /// becomes null while rank is still read directly.
        /// </summary>
        private static SelfRankResItem SelfRankResItemFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }
            SelfRankResItem selfRankResItem = new SelfRankResItem
            {
                Item = RankResItemFromJson(json.OptGetObject("item", null)),
                Rank = (int)json["rank"],
                PrivateSetting = (int)json["private_setting"]
            };
            return selfRankResItem;
        }

        /// <summary>
        /// Reads the fixed fields with casts, utime as long, then looks up the nickname and open id
        /// under two spellings each.
        /// </summary>
        private static RankResItem RankResItemFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }
            RankResItem rankResItem = new RankResItem
            {
                DataType = (int)json["data_type"],
                Value = (string)json["value"],
                Priority = (int)json["priority"], 
                Extra = (string)json["extra"],
                SecUid = (string)json["sec_uid"],
                UserImg = (string)json["user_img"],
                UTime = (long)json["utime"]
            };
            // Tries "nickname" first and falls back to "nick_name" only when that is missing or
            // empty, e.g. {"nick_name":"A"} gives Nickname "A"; with neither key it is "".
            var nickname = json.OptGetString("nickname", "");
            if (string.IsNullOrEmpty(nickname))
            {
                nickname = json.OptGetString("nick_name", "");
            }
            // The same fallback applies to the id: "openid" first, then "open_id".
            var openId = json.OptGetString("openid", "");
            if (string.IsNullOrEmpty(openId))
            {
                openId = json.OptGetString("open_id", "");
            }
            rankResItem.Nickname = nickname;
            rankResItem.OpenId = openId;
            return rankResItem;
        }
        
        /// <summary>
        /// A null input gives null, a non-array gives an empty list, and an array gives one entry
        /// per element, in order.
        /// </summary>
        private static List<RankResItem> ItemsFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }
            
            var items = new List<RankResItem>();
            if (!json.IsArray) return items;
            for (var i = 0; i < json.Count; i++)
            {
                // A null element yields a null entry, so the list can hold nulls.
                items.Add(RankResItemFromJson(json[i]));
            }

            return items;
        }
    }
}
