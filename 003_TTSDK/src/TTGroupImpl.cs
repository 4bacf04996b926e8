/*
 * Reads a user's group info and joins groups through UNBridge calls, gated by the account session.
 * CheckGroupInfo checks the session first, then validates openId, adds the optional sessionFrom
 * and extraInfo, and turns the returned groupInfoList array into GroupInfo objects. JoinGroup
 * builds the same kind of request, but skips the session check in mix-engine mode. Failures,
 * including a missing session, reach the caller as message strings.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    using UNBridgeLib;
    using UNBridgeLib.LitJson;

    public class TTGroupImpl : TTGroup
    {
        private const string TAG = nameof(TTGroupImpl);

        /// <summary>
        /// Created eagerly when the class is first used.
        /// </summary>
        public static readonly TTGroupImpl Instance = new TTGroupImpl();

        public override void CheckGroupInfo(string openId, OnCheckGroupInfoSuccessCallback onCheckGroupInfoSuccessCallback, OnCheckGroupInfoFailCallback onCheckGroupInfoFailCallback, string sessionFrom = null, string extraInfo = null)
        {
            // openId is only checked inside the session success path, so an empty openId with no
            // session reports the login error, not the openId error.
            TTSDKInner.API.GetAccountManager().CheckSession(success: () =>
            {
                if (string.IsNullOrEmpty(openId))
                {
                    TTSDKLog.Error(TAG, "CheckGroupInfo openId is null or empty");
                    onCheckGroupInfoFailCallback?.Invoke("CheckGroupInfo openId is null or empty");
                    return;
                }
                var method = new JsonData()
                {
                    ["openId"] = openId
                };
                // Optional fields are sent only when non-empty; null and empty are treated alike.
                if (!string.IsNullOrEmpty(sessionFrom))
                {
                    method["sessionFrom"] = sessionFrom;
                }

                if (!string.IsNullOrEmpty(extraInfo))
                {
                    method["extraInfo"] = extraInfo;
                }
                
                UNBridge.Call("checkGroupInfo", method, new BridgeCallBack()
                {
                    OnSuccess = (JsonData jsonData) =>
                    {
                        
                        // Expected shape is {"data": {"groupInfoList": [...]}}, and each missing
                        // level reports its own message.
                        if (!jsonData.ContainsKey("data"))
                        {
                            onCheckGroupInfoFailCallback?.Invoke("checkGroupInfo response not has key data");
                            return;
                        }

                        var checkData = jsonData["data"];
                        if (!checkData.ContainsKey("groupInfoList"))
                        {
                            onCheckGroupInfoFailCallback?.Invoke("checkGroupInfo response not has key groupInfoList");
                            return;
                        }

                        var groupInfosJson = checkData["groupInfoList"];
                        // An empty array still counts as success and gives an empty list.
                        if (groupInfosJson.IsArray)
                        {
                            var groupInfos = GroupInfosFromJson(groupInfosJson);
                            // The success delegate takes the list by ref.
                            onCheckGroupInfoSuccessCallback?.Invoke(ref groupInfos);
                        }
                        else
                        {
                            TTSDKLog.Error(TAG, "checkGroupInfo returned invalid data");
                            onCheckGroupInfoFailCallback?.Invoke("checkGroupInfo OnFailed, callback data is invalid");
                        }
                    },
                    OnFail = (ErrorInfo errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, $"checkGroupInfo OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                        onCheckGroupInfoFailCallback?.Invoke($"checkGroupInfo OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "checkGroupInfo timeout");
                        onCheckGroupInfoFailCallback?.Invoke("checkGroupInfo timeout");
                    }
                });
            }, failed: (errMsg) =>
            {
                TTSDKLog.Error(TAG, $"must login before CheckGroupInfo");
                onCheckGroupInfoFailCallback?.Invoke("must login before CheckGroupInfo");
            });
        }

        /// <summary>
        /// Each array element becomes one GroupInfo. Absent keys leave the fields at their
        /// defaults, and the casts expect string values, with int for exist_num and max_num.
        /// </summary>
        static List<GroupInfo> GroupInfosFromJson(JsonData json)
        {
            List<GroupInfo> groupInfos = new List<GroupInfo>();

            for (int i = 0; i < json.Count; i++)
            {
                JsonData item = json[i];
                GroupInfo groupInfo = new GroupInfo();
                
                if (item.ContainsKey("avatar_uri"))
                {
                    groupInfo.AvatarUri = (string)item["avatar_uri"];
                }

                if (item.ContainsKey("description"))
                {
                    groupInfo.Description = (string)item["description"];
                }

                if (item.ContainsKey("exist_num"))
                {
                    groupInfo.ExistNum = (int)item["exist_num"];
                }

                if (item.ContainsKey("group_id"))
                {
                    groupInfo.GroupId = (string)item["group_id"];
                }

                if (item.ContainsKey("group_name"))
                {
                    groupInfo.GroupName = (string)item["group_name"];
                }

                if (item.ContainsKey("max_num"))
                {
                    groupInfo.MaxNum = (int)item["max_num"];
                }

                if (item.ContainsKey("status"))
                {
                    groupInfo.Status = (string)item["status"];
                }

                // EntryLimit and Tags are always non-null lists, left empty when the key is
                // missing or not an array.
                List<string> entryLimit = new List<string>();
                if (item.ContainsKey("entry_limit"))
                {
                    var entryLimitJson = item["entry_limit"];
                    if (entryLimitJson.IsArray)
                    {
                        if (entryLimitJson.Count > 0)
                        {
                            for (int j = 0; j < entryLimitJson.Count; j++)
                            {
                                string entry = (string)entryLimitJson[j];
                                entryLimit.Add(entry);
                            }
                        }
                    }
                }
                groupInfo.EntryLimit = entryLimit;
                
                List<string> tags = new List<string>();
                if (item.ContainsKey("tags"))
                {
                    var tagsJson = item["tags"];
                    if (tagsJson.IsArray)
                    {
                        if (tagsJson.Count > 0)
                        {
                            for (int j = 0; j < tagsJson.Count; j++)
                            {
                                string tag = (string)tagsJson[j];
                                tags.Add(tag);
                            }
                        }
                    }
                }
                groupInfo.Tags = tags;
                
                groupInfos.Add(groupInfo);
            }
            return groupInfos;
        }
        
        public override void JoinGroup(string groupId, Action<bool, string> callback, string sessionFrom = null, string extraInfo = null)
        {
            // Local function holding the request; it runs directly in mix-engine mode or as the
            // session success callback.
            void Authorized()
            {
                if (string.IsNullOrEmpty(groupId))
                {
                    TTSDKLog.Error(TAG, $"JoinGroup groupId is null or empty");
                    callback?.Invoke(false, "JoinGroup groupId is null or empty");
                    return;
                }
                var method = new JsonData()
                {
                    ["groupId"] = groupId
                };
                if (!string.IsNullOrEmpty(sessionFrom))
                {
                    method["sessionFrom"] = sessionFrom;
                }

                if (!string.IsNullOrEmpty(extraInfo))
                {
                    method["extraInfo"] = extraInfo;
                }
                
                UNBridge.Call("joinGroup", method, new BridgeCallBack()
                {
                    OnSuccess = (JsonData data) =>
                    {
                        // On success the raw response, serialized with ToJson, is passed as the
                        // message.
                        callback?.Invoke(true, data.ToJson());
                    },
                    OnFail = (ErrorInfo errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, $"joinGroup OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                        callback?.Invoke(false, $"joinGroup OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "joinGroup timeout");
                        callback?.Invoke(false, "joinGroup timeout");
                    }
                });
            }
            
            // In mix-engine mode the session check is skipped entirely.
            if (TTSDKType.IsMixEngine())
            {
                Authorized();
                return;
            }

            // The session check's errMsg is dropped; callers always get the fixed login message.
            void Failed(string errMsg)
            {
                TTSDKLog.Error(TAG, "must login before JoinGroup");
                callback?.Invoke(false, "must login before JoinGroup");
            }
            TTSDKInner.API.GetAccountManager().CheckSession(Authorized, Failed);
        }
    }
}
