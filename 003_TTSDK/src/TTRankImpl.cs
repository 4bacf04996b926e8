/*
 * Implements the rank calls through one singleton: set a rank entry, open a rank list, and fetch a
 * page of rank data. Each public V2 method pulls fields out of a JsonData with Opt* lookups and
 * rejects missing required ones through the caller's callback. It then goes through a session
 * check, and only then calls a static method that builds the bridge request and calls UNBridge.
 * For rank data, the success payload is turned into RankData, SelfRankResItem, RankResItem and
 * UserInfo objects by a chain of null-tolerant parsers.
 */
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;
using System;
using System.Collections.Generic;

namespace TTSDK
{
    internal class TTRankImpl : TTRank
    {
        /// <summary>
        /// Single shared instance. The class holds no mutable state, so every call goes through
        /// this object.
        /// </summary>
        public static readonly TTRankImpl Instance = new TTRankImpl();

        private const string TAG = "TTRankImpl";
        /// <summary>
        /// Used as the zoneId fallback in all three requests. It is also the relationType fallback
        /// in CallGetImRankList.
        /// </summary>
        private const string DEFAULT_ZOOM_ID = "default";

        /// <summary>
        /// Checks dataType first and value second, reporting the first missing one through action
        /// with success false. Otherwise it fills defaults for priority, extra and zoneId and hands
        /// off to the session check.
        /// </summary>
        public override void SetImRankDataV2(JsonData paramJson, Action<bool, string> action = null)
        {
            // -1 is the default given to OptGetInt, so an absent dataType stops here, and so does
            // one explicitly set to -1.
            var dataType = paramJson.OptGetInt("dataType", -1);
            if (dataType == -1)
            {
                TTSDKLog.Error(TAG, "SetImRankData parameter dataType cannot be empty");
                action?.Invoke(false, "SetImRankData parameter dataType cannot be empty");
                return;
            }

            // An empty string counts as missing, the same as an absent key.
            var value = paramJson.OptGetString("value", "");
            if (string.IsNullOrEmpty(value))
            {
                TTSDKLog.Error(TAG, "SetImRankData parameter value cannot be empty");
                action?.Invoke(false, "SetImRankData parameter value cannot be empty");
                return;
            }

            // priority is not validated: when absent it is sent as -1. extra defaults to the empty
            // string, which later keeps it out of the request.
            var priority = paramJson.OptGetInt("priority", -1);
            var extra = paramJson.OptGetString("extra", "");
            var zoneId = paramJson.OptGetString("zoneId", DEFAULT_ZOOM_ID);
            // Only the literal four-character text "null" is rejected here. An absent zoneId
            // becomes "default".
            if ("null".Equals(zoneId))
            {
                TTSDKLog.Error(TAG, "SetImRankData parameter zoneId cannot be null");
                action?.Invoke(false, "SetImRankData parameter zoneId cannot be null");
                return;
            }

            InternalSetImRankData(dataType, value, priority, zoneId, extra, action);
        }

        /// <summary>
        /// CheckSession's first callback makes the bridge call. Its second callback reports a login
        /// error through action, so nothing reaches the bridge without a session.
        /// </summary>
        private void InternalSetImRankData(int dataType, string value, int priority, string zoneId,
            string extra = null, Action<bool, string> action = null)
        {
            TTSDKInner.API.GetAccountManager().CheckSession(
                () => { CallSetImRankData(dataType, value, priority, zoneId, extra, action); },
                (errMsg) =>
                {
                    TTSDKLog.Error(TAG, "must login before SetImRankData");
                    action?.Invoke(false, "must login before SetImRankData");
                });
        }

        /// <summary>
        /// Builds the setImRankData request from the already checked values. Each of the three
        /// bridge outcomes ends in exactly one action call.
        /// </summary>
        private static void CallSetImRankData(int dataType, string value, int priority, string zoneId,
            string extra, Action<bool, string> action)
        {
            var param = new JsonData();
            param["dataType"] = dataType;
            param["value"] = value;
            param["priority"] = priority;
            param["zoneId"] = zoneId;
            // extra is only added when non-empty. With the "" default from SetImRankDataV2, the
            // key is omitted entirely.
            if (!string.IsNullOrEmpty(extra))
            {
                param["extra"] = extra;
            }

            // On success the returned payload is ignored and action receives (true, "success"). A
            // failure passes the bridge error message, and a timeout passes "call timeout".
            UNBridge.Call("setImRankData", param, new BridgeCallBack
            {
                OnSuccess = (data) => { action?.Invoke(true, "success"); },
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
        }

        /// <summary>
        /// Unlike SetImRankDataV2, this rejects a null paramJson before reading anything. It then
        /// requires rankType and dataType.
        /// </summary>
        public override void GetImRankListV2(JsonData paramJson, Action<bool, string> action = null)
        {
            if (paramJson == null)
            {
                action?.Invoke(false, "GetImRankList param is null");
                return;
            }

            var rankType = paramJson.OptGetString("rankType", "");
            if (string.IsNullOrEmpty(rankType))
            {
                TTSDKLog.Error(TAG, "GetImRankList parameter rankType cannot be empty");
                action?.Invoke(false, "GetImRankList parameter rankType cannot be empty");
                return;
            }

            var dataType = paramJson.OptGetInt("dataType", -1);
            if (dataType == -1)
            {
                TTSDKLog.Error(TAG, "GetImRankList parameter dataType cannot be empty");
                action?.Invoke(false, "GetImRankList parameter dataType cannot be empty");
                return;
            }

            // These three are optional. Empty values are replaced with defaults later in
            // CallGetImRankList.
            var relationType = paramJson.OptGetString("relationType", "");
            var suffix = paramJson.OptGetString("suffix", "");
            var rankTitle = paramJson.OptGetString("rankTitle", "");
            var zoneId = paramJson.OptGetString("zoneId", DEFAULT_ZOOM_ID);
            InternalGetImRankList(rankType, dataType, zoneId, relationType, suffix, rankTitle, action);
        }

        /// <summary>
        /// Same session gate as InternalSetImRankData. A failed check reports "must login before
        /// getImRankList".
        /// </summary>
        private void InternalGetImRankList(string rankType, int dataType, string zoneId, string relationType = null,
            string suffix = null, string rankTitle = null, Action<bool, string> action = null)
        {
            TTSDKInner.API.GetAccountManager().CheckSession(
                () => { CallGetImRankList(rankType, dataType, zoneId, relationType, suffix, rankTitle, action); },
                (errMsg) =>
                {
                    TTSDKLog.Error(TAG, "must login before getImRankList");
                    action?.Invoke(false, "must login before getImRankList");
                });
        }

        private static void CallGetImRankList(string rankType, int dataType, string zoneId, string relationType,
            string suffix, string rankTitle, Action<bool, string> action)
        {
            // rankType is checked again here after the session check. An empty value is reported
            // as "invalid rankType" without a bridge call.
            if (string.IsNullOrEmpty(rankType))
            {
                TTSDKLog.Error(TAG, "getImRankList rankType is null or empty");
                action?.Invoke(false, "invalid rankType");
                return;
            }

            var param = new JsonData();
            param["rankType"] = rankType;
            param["dataType"] = dataType;
            param["zoneId"] = zoneId;
            // relationType falls back to "default", the same constant used for zoneId, so the key
            // is always present in the request.
            if (!string.IsNullOrEmpty(relationType))
            {
                param["relationType"] = relationType;
            }
            else
            {
                param["relationType"] = DEFAULT_ZOOM_ID;
            }

            // suffix and rankTitle are always sent, with the empty string when none was given.
            if (!string.IsNullOrEmpty(suffix))
            {
                param["suffix"] = suffix;
            }
            else
            {
                param["suffix"] = "";
            }

            if (!string.IsNullOrEmpty(rankTitle))
            {
                param["rankTitle"] = rankTitle;
            }
            else
            {
                param["rankTitle"] = "";
            }

            // As with setImRankData, a successful call only reports (true, "success"). No list
            // data is returned to the caller.
            UNBridge.Call("getImRankList", param, new BridgeCallBack
            {
                OnSuccess = (data) => { action?.Invoke(true, "success"); },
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
        }

        /// <summary>
        /// Requires rankType, dataType, relationType, pageNum and pageSize, in that order. The
        /// first missing one is reported through the fail callback. The success callback is not
        /// invoked on any of these early exits.
        /// </summary>
        public override void GetImRankDataV2(JsonData paramJson, OnGetRankDataSuccessCallback onGetRankDataSuccessCallback,
            OnGetRankDataFailCallback onGetRankDataFailCallback)
        {
            if (paramJson == null)
            {
                onGetRankDataFailCallback?.Invoke("GetImRankData param is null");
                return;
            }

            var rankType = paramJson.OptGetString("rankType", "");
            if (string.IsNullOrEmpty(rankType))
            {
                TTSDKLog.Error(TAG, "GetImRankData parameter rankType cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter rankType cannot be empty");
                return;
            }

            var dataType = paramJson.OptGetInt("dataType", -1);
            if (dataType == -1)
            {
                TTSDKLog.Error(TAG, "GetImRankData parameter dataType cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter dataType cannot be empty");
                return;
            }

            var relationType = paramJson.OptGetString("relationType", "");
            if (string.IsNullOrEmpty(relationType))
            {
                TTSDKLog.Error(TAG, "GetImRankData parameter relationType cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter relationType cannot be empty");
                return;
            }

            // 0 is the sentinel here, so pageNum 0 is reported as empty. A negative value such as
            // -1 passes this check and is rejected later in CallGetImRankData, after the session
            // check.
            var pageNum = paramJson.OptGetInt("pageNum", 0);
            if (pageNum == 0)
            {
                TTSDKLog.Error(TAG, "GetImRankData parameter pageNum cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter pageNum cannot be empty");
                return;
            }

            var pageSize = paramJson.OptGetInt("pageSize", 0);
            if (pageSize == 0)
            {
                TTSDKLog.Error(TAG, "GetImRankData parameter pageSize cannot be empty");
                onGetRankDataFailCallback?.Invoke("GetImRankData parameter pageSize cannot be empty");
                return;
            }

            var zoneId = paramJson.OptGetString("zoneId", DEFAULT_ZOOM_ID);
            InternalGetImRankData(rankType, dataType, relationType, pageNum, pageSize, zoneId,
                onGetRankDataSuccessCallback, onGetRankDataFailCallback);
        }

        /// <summary>
        /// Runs CallGetImRankData only through CheckSession's success callback. A failed check goes
        /// to the fail callback with a login message.
        /// </summary>
        private void InternalGetImRankData(string rankType, int dataType, string relationType, int pageNum,
            int pageSize, string zoneId, OnGetRankDataSuccessCallback onGetRankDataSuccessCallback,
            OnGetRankDataFailCallback onGetRankDataFailCallback)
        {
            TTSDKInner.API.GetAccountManager().CheckSession(
                () =>
                {
                    CallGetImRankData(rankType, dataType, relationType, pageNum, pageSize, zoneId,
                        onGetRankDataSuccessCallback, onGetRankDataFailCallback);
                },
                (errMsg) =>
                {
                    TTSDKLog.Error(TAG, "must login before GetImRankData");
                    onGetRankDataFailCallback?.Invoke("must login before GetImRankData");
                });
        }

        private static void CallGetImRankData(string rankType, int dataType, string relationType, int pageNum,
            int pageSize, string zoneId, OnGetRankDataSuccessCallback onGetRankDataSuccessCallback,
            OnGetRankDataFailCallback onGetRankDataFailCallback)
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

            // Both must be positive. For example, pageNum 1 with pageSize -5 gets "invalid
            // pageNum/pageSize" and no bridge call.
            if (pageNum <= 0 || pageSize <= 0)
            {
                TTSDKLog.Error(TAG, "getImRankData pageNum/pageSize is invalid");
                onGetRankDataFailCallback?.Invoke("invalid pageNum/pageSize");
                return;
            }

            var param = new JsonData();
            param["relationType"] = relationType;
            param["dataType"] = dataType;
            param["rankType"] = rankType;
            param["pageNum"] = pageNum;
            param["pageSize"] = pageSize;
            param["zoneId"] = zoneId;
            var callBack = new BridgeCallBack
            {
                OnSuccess = (jsonData) =>
                {
                    // If the payload has no "data" object, RankDataFromJson returns null, and that
                    // null is what the success callback receives by ref.
                    var rankData = RankDataFromJson(jsonData.OptGetObject("data", null));
                    onGetRankDataSuccessCallback?.Invoke(ref rankData);
                },
                OnFail = (errorInfo) => { onGetRankDataFailCallback?.Invoke(errorInfo.ErrMsg); },
                OnTimeout = () => { onGetRankDataFailCallback?.Invoke("getImRankData time out"); }
            };
            UNBridge.Call("getImRankData", param, callBack);
        }

        /// <summary>
        /// Returns null for a null object. Items, self_item and self_user_info go through Opt
        /// lookups, so they may be absent and become null.
        /// </summary>
        private static RankData RankDataFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }

            return new RankData
            {
                Items = ItemsFromJson(json.OptGetJsonArray("items", null)),
                SelfItem = SelfRankResItemFromJson(json.OptGetObject("self_item", null)),
                PageNum = (int)json["page_num"],
                TotalNum = (int)json["total_num"],
                SelfUserInfo = UserInfoFromJson(json.OptGetObject("self_user_info", null))
            };
        }

        /// <summary>
        /// Every field is read by indexer and cast. Only a null object is tolerated, and it yields
        /// null.
        /// </summary>
        private static UserInfo UserInfoFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }

            return new UserInfo
            {
                OpenId = (string)json["open_id"],
                SecUid = (string)json["sec_uid"],
                UserImg = (string)json["user_img"],
                Nickname = (string)json["nickname"]
            };
        }

        /// <summary>
        /// The nested item may be missing and then becomes null. rank and private_setting are cast
        /// directly from the object.
        /// </summary>
        private static SelfRankResItem SelfRankResItemFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }

            return new SelfRankResItem
            {
                Item = RankResItemFromJson(json.OptGetObject("item", null)),
                Rank = (int)json["rank"],
                PrivateSetting = (int)json["private_setting"]
            };
        }

        /// <summary>
        /// Seven fields are cast directly. nickname and openId are resolved afterwards because the
        /// payload may spell their keys two ways.
        /// </summary>
        private static RankResItem RankResItemFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }

            var item = new RankResItem
            {
                DataType = (int)json["data_type"],
                Value = (string)json["value"],
                Priority = (int)json["priority"],
                Extra = (string)json["extra"],
                SecUid = (string)json["sec_uid"],
                UserImg = (string)json["user_img"],
                UTime = (long)json["utime"]
            };
            // "nickname" is tried first and "nick_name" second. If neither is present, the item
            // gets the empty string.
            var nickname = json.OptGetString("nickname", "");
            if (string.IsNullOrEmpty(nickname))
            {
                nickname = json.OptGetString("nick_name", "");
            }

            // "openid" wins over "open_id". Both absent gives the empty string.
            var openId = json.OptGetString("openid", "");
            if (string.IsNullOrEmpty(openId))
            {
                openId = json.OptGetString("open_id", "");
            }

            item.Nickname = nickname;
            item.OpenId = openId;
            return item;
        }

        /// <summary>
        /// A null array gives null, a non-array gives an empty list, and an array gives one entry
        /// per element in order.
        /// </summary>
        private static List<RankResItem> ItemsFromJson(JsonData json)
        {
            if (json == null)
            {
                return null;
            }

            var items = new List<RankResItem>();
            if (!json.IsArray)
            {
                return items;
            }

            for (int i = 0; i < json.Count; i++)
            {
                // A null element produces a null entry, because RankResItemFromJson returns null
                // for it, so the list count matches the array count.
                items.Add(RankResItemFromJson(json[i]));
            }

            return items;
        }
    }
}
