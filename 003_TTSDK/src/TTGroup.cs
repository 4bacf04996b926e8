/*
 * Declares the group API, implemented by subclasses. CheckGroupInfo hands either a list of
 * GroupInfo records to the success delegate or an error message to the fail delegate. JoinGroup
 * reports a bool and a string through one callback. For both methods, sessionFrom and extraInfo
 * default to null.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    public abstract class TTGroup
    {
        public class GroupInfo
        {
            public string AvatarUri;
            public string Description;
            public List<string> EntryLimit;
            public int ExistNum;
            public string GroupId;
            public string GroupName;
            public int MaxNum;
            public string Status;
            public List<string> Tags;
        }

        /// <summary>
        /// The list is passed by ref, so a handler can reassign the variable the invoker supplied.
        /// </summary>
        public delegate void OnCheckGroupInfoSuccessCallback(ref List<GroupInfo> groupInfoList);

        public delegate void OnCheckGroupInfoFailCallback(string errMsg);

        [TTVersion(MinTTContainerAndroidVersion = "5.44.0", WebGLMethod = "checkGroupInfo")]
        public abstract void CheckGroupInfo(string openId, OnCheckGroupInfoSuccessCallback onCheckGroupInfoSuccessCallback,
            OnCheckGroupInfoFailCallback onCheckGroupInfoFailCallback, string sessionFrom = null, string extraInfo = null);

        [TTVersion(MinTTContainerAndroidVersion = "5.44.0", WebGLMethod = "joinGroup")]
        public abstract void JoinGroup(string groupId, Action<bool, string> callback, string sessionFrom = null, string extraInfo = null);
    }
}
