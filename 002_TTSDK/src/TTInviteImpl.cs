/*
 * Opens the host's team-invite panel and relays its state changes to the game. The request path
 * builds a JSON parameter and maps the bridge's success, failure and timeout into one callback
 * taking a bool and a message. The event path parses the host's state text into InviteState and
 * raises onInviteStateChanged.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTInviteImpl : TTInvite
    {
        private const string TAG = "TTInviteImpl";
        private const string ON_INVITE_STATE_CHANGED_EVENT = "OnInviteStateChange";
        
        /// <summary>
        /// Registers the state handler when the singleton is built; the handler holds this
        /// instance.
        /// </summary>
        private TTInviteImpl()
        {
            UNBridge.RegisterAPI(ON_INVITE_STATE_CHANGED_EVENT, new OnInviteStateChangedHandler(this));
        }

        public static TTInviteImpl Instance = new TTInviteImpl();
        
        /// <summary>
        ///  调用后将拉起邀请组队面板
        /// </summary>
        /// <param name="roomId">拉起面板的对应房间id</param>
        /// <param name="query">拉起对应小游戏的传参</param>
        /// <param name="extra">额外的传参，将透传给受邀方显示在组队面板上</param>
        /// <param name="callback">结果回调</param>
        public override void CreateInvitePanel(
            string roomId, 
            JsonData query = null, 
            JsonData extra = null, 
            Action<bool, string> callback = null)
        {
            // A null or empty roomId is answered at once with false, and nothing is sent to the
            // host.
            if (string.IsNullOrEmpty(roomId))
            {
                callback?.Invoke(false, "invalid roomId");
                return;
            }
            
            JsonData param = new JsonData();
            param["roomId"] = roomId;
            // Optional fields are written only when given, so the host never sees null query or
            // extra entries.
            if (query != null) param["query"] = query;
            if (extra != null) param["extra"] = extra;
            
            // All three outcomes invoke the same callback: true with "success", or false with the
            // host's message or "call timeout".
            UNBridge.Call("createInvitePanel", param, new BridgeCallBack
            {
                OnSuccess = (data) =>
                {
                    TTSDKLog.Info(TAG, "createInvitePanel Success");
                    callback?.Invoke(true, "success");
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"createInvitePanel failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                    callback?.Invoke(false, errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "createInvitePanel timeout");
                    callback?.Invoke(false, "call timeout");
                }
            });
        }
        
        private class OnInviteStateChangedHandler: IBridgeAPI
        {
            private TTInviteImpl _inviteImpl;

            public OnInviteStateChangedHandler(TTInviteImpl impl)
            {
                _inviteImpl = impl;
            }

            public void OnCall(UNBridgeContext context, JsonData data)
            {
                // Messages lacking a state key are ignored.
                if(data != null && data.ContainsKey("state"))
                {
                    // Unknown is kept when the text matches no case, rather than dropping the
                    // message.
                    TTInvite.InviteState inviteState = InviteState.Unknown;
                    // Lowercased before matching, so "InviteSuccess" and "invitesuccess" both
                    // select InviteSuccess; any other text stays Unknown.
                    string inviteStateText = ((string) data["state"]).ToLower();
                    string msg = (string) data["msg"];
                    switch (inviteStateText)
                    {
                        case "show":
                            inviteState = InviteState.Show;
                            break;
                        case "close":
                            inviteState = InviteState.Close;
                            break;
                        case "invitesuccess":
                            inviteState = InviteState.InviteSuccess;
                            break;
                        case "invitefail":
                            inviteState = InviteState.InviteFail;
                            break;
                        case "error":
                            inviteState = InviteState.Error;
                            break;
                    }
                    TTSDKLog.Debug(TAG, $"OnInviteStateChange - state: {inviteState}, msg: {msg}");
                    // Raised on the singleton's event; with no subscriber, nothing happens beyond
                    // the log line.
                    _inviteImpl.onInviteStateChanged?.Invoke(inviteState, msg);
                }
            }
        }
    }
}
