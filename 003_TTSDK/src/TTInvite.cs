/*
 * Declares the abstract invite API. CreateInvitePanel takes a room id, optional JsonData query and
 * extra, and an optional callback with a success flag and a message. The public
 * onInviteStateChanged field holds a separate handler that receives an InviteState and a message
 * string.
 */
using TTSDK.UNBridgeLib.LitJson;
using System;

namespace TTSDK
{
    public abstract class TTInvite
    {
        public delegate void OnInviteStateChanged(InviteState state, string msg);

        public enum InviteState
        {
            Show,
            Close,
            InviteSuccess,
            InviteFail,
            Error,
            Unknown
        }

        public OnInviteStateChanged onInviteStateChanged;
        
        /// <summary>
        /// 创建邀请面板
        /// </summary>
        /// <param name="roomId">房间 id</param>
        /// <param name="query">拉起方传递到被邀请方的事件的 query 参数</param>
        /// <param name="extra">邀请方透传给被邀请方的额外参数，可在此传入用于在拉起邀请面板前更新用户摘要时使用</param>
        /// <param name="callback">是否创建成功回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.33.0", WebGLMethod = "createInvitePanel")]
        public abstract void CreateInvitePanel(string roomId, JsonData query = null, JsonData extra = null,
            Action<bool, string> callback = null);
    }
}
