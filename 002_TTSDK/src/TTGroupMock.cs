/*
 * Mock group service that supports nothing: checking group info and joining a group both report
 * failure at once with the same not-supported message, ignoring the other arguments. A shared
 * instance is exposed through Instance.
 */
using System;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// TTGroup Mock类
    /// </summary>
    internal class TTGroupMock : TTGroup
    {
        public static TTGroupMock Instance = new TTGroupMock();
        public override void CheckGroupInfo(string openId,
            OnCheckGroupInfoSuccessCallback onCheckGroupInfoSuccessCallback,
            OnCheckGroupInfoFailCallback onCheckGroupInfoFailCallback, string sessionFrom = null,
            string extraInfo = null)
        {
            onCheckGroupInfoFailCallback?.Invoke("not support on mock mode");
        }

        public override void JoinGroup(string groupId, Action<bool, string> callback, string sessionFrom = null,
            string extraInfo = null)
        {
            callback?.Invoke(false, "not support on mock mode");
        }
    }
}
