/*
 * Declares the abstract invite-panel API, in which implementations create a panel for a roomId and
 * report the result through an Action<bool, string>. The public onInviteStateChanged field holds a
 * handler that takes an InviteState and a message.
 */
namespace TTSDK
{
    using System;
    using TTSDK.UNBridgeLib.LitJson;

    /// <summary>
    /// Use this class for TT (Obbevan and TikTok) SDK
    /// </summary>
    public abstract class TTInvite
    {
        public enum InviteState
        {
            Show, Close, InviteSuccess, InviteFail, Error, Unknown
        }
        
        public delegate void OnInviteStateChanged(InviteState state, string msg);

        public OnInviteStateChanged onInviteStateChanged = null;

        [TTVersion(MinTTContainerAndroidVersion = "5.33.0", WebGLMethod = "createInvitePanel")]
        public abstract void CreateInvitePanel(string roomId, JsonData query = null, JsonData extra = null, Action<bool, string> callback = null);
    }
}
