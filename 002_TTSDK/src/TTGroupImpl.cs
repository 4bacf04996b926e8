/*
 * Checks which chat groups a player belongs to and asks the host to join a group, both by sending
 * requests over the native bridge. Each public method wraps the real work in a local function that
 * captures its arguments. The login session is checked first and the request goes out only after
 * that check succeeds, except that JoinGroup skips the check under the mix engine. Results return
 * only through the caller's callbacks, with logging on every outcome, and GroupInfosFromJson turns
 * the group list in a checkGroupInfo response into GroupInfo objects.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using static UNBridge;

namespace TTSDK
{
    public class TTGroupImpl: TTGroup
    {

        /// <summary>
        /// An eagerly created instance; the class keeps no fields besides it and TAG, so each call
        /// depends only on its own arguments.
        /// </summary>
        public static readonly TTGroupImpl Instance = new TTGroupImpl();

        private const string TAG = "TTGroupImpl";

        /// <summary>
        /// 获取用户入群状态
        /// </summary>
        public override void CheckGroupInfo(string openId, OnCheckGroupInfoSuccessCallback onCheckGroupInfoSuccessCallback, OnCheckGroupInfoFailCallback onCheckGroupInfoFailCallback,string sessionFrom = null,string extraInfo = null)
        {
            /*
             如果在生命周期checkSession失败后调用checkGroupInfo，会因为checkSession弹窗而导致UnityFocus触发失败
            判断为checkSession成功之后再调用checkGroupInfo
            */
            TTSDKInner.API.GetAccountManager().CheckSession(
                delegate ()
                {
                    // The request is built and sent only inside the session-success callback, so
                    // nothing reaches the bridge without a valid session.
                    CheckGroupInfoInternal();
                },
                (string errMsg) => {
                    // The session error text is discarded, and the caller always sees the same
                    // must-login message.
                    TTSDKLog.Error(TAG, "must login before CheckGroupInfo");
                    onCheckGroupInfoFailCallback?.Invoke("must login before CheckGroupInfo");
                });

            void CheckGroupInfoInternal()
            {
                // openId is validated only after the session check, so an empty openId still costs
                // a session round trip before failing.
                if (string.IsNullOrEmpty(openId))
                {
                    TTSDKLog.Error(TAG, "CheckGroupInfo openId is null or empty");
                    onCheckGroupInfoFailCallback?.Invoke("CheckGroupInfo openId is null or empty");
                    return;
                }

                var jsonData = new JsonData { ["openId"] = openId };

                // sessionFrom and extraInfo are sent only when non-empty; null and empty both
                // leave the key out.
                if (!string.IsNullOrEmpty(sessionFrom))
                {
                    jsonData["sessionFrom"] =sessionFrom;
                }
                if (!string.IsNullOrEmpty(extraInfo))
                {
                    jsonData["extraInfo"] =extraInfo;
                }

                Call("checkGroupInfo", jsonData, new BridgeCallBack
                {
                    OnSuccess = (JsonData jsonData) =>
                    {
                        TTSDKLog.Info(TAG, "checkGroupInfo success");

                        // A bridge success is still reported as a failure when data or
                        // data.groupInfoList is missing, or when groupInfoList is not an array.
                        // For example, {"data":{}} fails with the groupInfoList message.
                        if (!jsonData.ContainsKey("data"))
                        {
                            onCheckGroupInfoFailCallback?.Invoke("checkGroupInfo response not has key data");    
                            return;
                        }
                        var dataJson = jsonData["data"];
                        
                        if (!dataJson.ContainsKey("groupInfoList"))
                        {
                            onCheckGroupInfoFailCallback?.Invoke("checkGroupInfo response not has key groupInfoList");    
                            return;
                        }
                        var groupsJson = dataJson["groupInfoList"];
                        
                        if (groupsJson.IsArray)
                        {
                            var groupInfoList = GroupInfosFromJson(groupsJson);
                            // The list is passed by ref, as the delegate type requires. An empty
                            // array yields an empty list and still counts as success.
                            onCheckGroupInfoSuccessCallback?.Invoke(ref groupInfoList);
                        }
                        else
                        {
                            TTSDKLog.Error(TAG, "checkGroupInfo returned invalid data");
                            onCheckGroupInfoFailCallback?.Invoke("checkGroupInfo OnFailed, callback data is invalid");
                        }
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, $"checkGroupInfo OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                        onCheckGroupInfoFailCallback?.Invoke($"checkGroupInfo OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    },
                    OnTimeout = () => {
                        TTSDKLog.Error(TAG, "checkGroupInfo timeout");
                        onCheckGroupInfoFailCallback?.Invoke("checkGroupInfo timeout");
                    }
                });
            }
        }

        /// <summary>
        /// Every key is optional, and a missing key leaves that property at its default. LitJson's
        /// explicit casts need the matching JSON type, so a max_num sent as a string, for instance,
        /// throws out of this method.
        /// </summary>
        private static List<TTGroup.GroupInfo> GroupInfosFromJson(JsonData json)
        {
            var groupInfoList = new List<GroupInfo>();

            for (int i = 0; i < json.Count; i++)
            {
                JsonData jsonGroup = json[i];
                // For {"group_id":"g1","max_num":500}, the result has GroupId "g1", MaxNum 500,
                // and empty EntryLimit and Tags.
                var group = new GroupInfo();

                if (jsonGroup.ContainsKey("avatar_uri"))
                {
                    group.AvatarUri = (string)jsonGroup["avatar_uri"];
                }

                if (jsonGroup.ContainsKey("description"))
                {
                    group.Description = (string)jsonGroup["description"];
                }
                
                if (jsonGroup.ContainsKey("exist_num"))
                {
                    group.ExistNum = (int)jsonGroup["exist_num"];
                }
                
                if (jsonGroup.ContainsKey("group_id"))
                {
                    group.GroupId = (string)jsonGroup["group_id"];
                }
                
                if (jsonGroup.ContainsKey("group_name"))
                {
                    group.GroupName = (string)jsonGroup["group_name"];
                }
                
                if (jsonGroup.ContainsKey("max_num"))
                {
                    group.MaxNum = (int)jsonGroup["max_num"];
                }
                
                if (jsonGroup.ContainsKey("status"))
                {
                    group.Status = (string)jsonGroup["status"];
                }

                // EntryLimit and Tags are always set to a list, which is empty when the key is
                // absent, not an array, or an empty array, so readers need no null check.
                var entryLimitList = new List<string>();
                if (jsonGroup.ContainsKey("entry_limit"))
                {
                    var json1 = jsonGroup["entry_limit"];
                    if (json1.IsArray && json1.Count>0)
                    {
                        for (int j1 = 0; j1 < json1.Count; j1++)
                        {
                            string entryLimit = (string)json1[j1];
                            entryLimitList.Add(entryLimit);
                        }
                    }
                }
                
                group.EntryLimit = entryLimitList;

                var tagsList = new List<string>();
                if (jsonGroup.ContainsKey("tags"))
                {
                    var json1 = jsonGroup["tags"];
                    if (json1.IsArray && json1.Count>0)
                    {
                        for (int j1 = 0; j1 < json1.Count; j1++)
                        {
                            string tag = (string)json1[j1];
                            tagsList.Add(tag);
                        }
                    }
                }
                group.Tags = tagsList;

                groupInfoList.Add(group);
            }
            return groupInfoList;

        }
        
        public override void JoinGroup(string groupId,Action<bool,string> callback,string sessionFrom = null,string extraInfo = null)
        {
            // Under the mix engine the request is sent straight away, without the session check.
            if (TTSDKType.IsMixEngine())
            {
                JoinGroupInternal();
            }
            else
            {
                /*
             如果在生命周期checkSession失败后调用joinGroup，会因为打开checkSession弹窗而导致UnityFocus触发失败
            判断为checkSession成功之后再调用joinGroup
            */
                TTSDKInner.API.GetAccountManager().CheckSession(
                    delegate ()
                    {
                        JoinGroupInternal();
                    },
                    (string errMsg) =>
                    {
                        // When the session check fails, the callback gets false and a fixed
                        // must-login message, and no request is sent.
                        TTSDKLog.Error(TAG, "must login before JoinGroup");
                        callback?.Invoke(false, "must login before JoinGroup");
                    });
            }

            void JoinGroupInternal(){
                // groupId is checked before anything is built; null or empty fails with false and
                // no bridge call.
                if (string.IsNullOrEmpty(groupId))
                {
                    TTSDKLog.Error(TAG, "JoinGroup groupId is null or empty");
                    callback?.Invoke(false,"JoinGroup groupId is null or empty");
                    return;
                }

                var jsonData = new JsonData { ["groupId"] = groupId };

                if (!string.IsNullOrEmpty(sessionFrom))
                {
                    jsonData["sessionFrom"] =sessionFrom;
                }
                if (!string.IsNullOrEmpty(extraInfo))
                {
                    jsonData["extraInfo"] =extraInfo;
                }
                Call("joinGroup", jsonData, new BridgeCallBack
                {
                    OnSuccess = (JsonData data) =>
                    {
                        // Success hands back the raw response serialized with ToJson, leaving
                        // parsing to the caller. Failures put the bridge code and message into the
                        // string.
                        TTSDKLog.Info(TAG, "joinGroup success");
                        callback?.Invoke(true,data.ToJson());
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, $"joinGroup OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                        callback?.Invoke(false,$"joinGroup OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    },
                    OnTimeout = () => {
                        TTSDKLog.Error(TAG, "joinGroup timeout");
                        callback?.Invoke(false,"joinGroup timeout");
                    }
                });
            }
        }
    }
}
