/*
 * Implements invite panel creation by sending a JSON request over UNBridge. It also relays
 * state-change messages from the bridge to the onInviteStateChanged delegate. The single instance
 * registers the state handler in its private constructor. Each CreateInvitePanel call reports back
 * through one callback with a success flag and a message.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTInviteImpl : TTInvite
    {
        /// <summary>
        /// Runs once, when the static Instance field is initialized. The event name is a const, so
        /// it is already available even though it is declared after Instance.
        /// </summary>
        private TTInviteImpl()
        {
            UNBridge.RegisterAPI(ON_INVITE_STATE_CHANGED_EVENT, new OnInviteStateChangedHandler(this));
        }

        public override void CreateInvitePanel(string roomId, JsonData query = null, JsonData extra = null, Action<bool, string> callback = null)
        {
            if (string.IsNullOrEmpty(roomId))
            {
                // Rejects a null or empty roomId before any bridge call, reporting (false,
                // "invalid roomId").
                callback?.Invoke(false, "invalid roomId");
                return;
            }

            var jsonParam = new JsonData();
            jsonParam[KEY_ROOM_ID] = roomId;
            // The query and extra keys are added only when given, so otherwise the request carries
            // no such keys.
            if (query != null)
            {
                jsonParam["query"] = query;
            }
            if (extra != null)
            {
                jsonParam["extra"] = extra;
            }

            // Each outcome maps to one callback call: success gives (true, "success"), failure
            // logs and passes the error message, and timeout gives (false, "call timeout").
            UNBridge.Call("createInvitePanel", jsonParam, new BridgeCallBack
            {
                OnSuccess = data =>
                {
                    callback?.Invoke(true, "success");
                },
                OnFail = errorInfo =>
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

        public static TTInviteImpl Instance = new TTInviteImpl();

        private const string TAG = nameof(TTInviteImpl);
        private const string ON_INVITE_STATE_CHANGED_EVENT = "OnInviteStateChange";

        private class OnInviteStateChangedHandler : IBridgeAPI
        {
            private TTInviteImpl _inviteImpl;

            public OnInviteStateChangedHandler(TTInviteImpl impl)
            {
                _inviteImpl = impl;
            }

            public void OnCall(UNBridgeContext context, JsonData data)
            {
                if (data != null && data.ContainsKey(KEY_STATE))
                {
                    var state = InviteState.Unknown;
                    // Lower-casing makes the match case-insensitive, so "InviteSuccess" becomes
                    // "invitesuccess" and maps to InviteState.InviteSuccess. Unmatched strings
                    // leave the state as Unknown.
                    var stateStr = ((string)data[KEY_STATE]).ToLower();
                    var msg = (string)data[KEY_MSG];

                    switch (stateStr)
                    {
                        case "show":
                            state = InviteState.Show;
                            break;
                        case "close":
                            state = InviteState.Close;
                            break;
                        case "invitesuccess":
                            state = InviteState.InviteSuccess;
                            break;
                        case "invitefail":
                            state = InviteState.InviteFail;
                            break;
                        case "error":
                            state = InviteState.Error;
                            break;
                    }

                    // The delegate is raised even when the state is Unknown, together with the msg
                    // as read.
                    _inviteImpl.onInviteStateChanged?.Invoke(state, msg);
                }
            }
        }
    }
}
