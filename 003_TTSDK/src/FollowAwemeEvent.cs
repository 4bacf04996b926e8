/*
 * Receives the bridge's reply to a follow request and routes it to one of two callbacks. A nonzero
 * errCode sends the code and message to the error callback; otherwise the hasFollowed flag goes to
 * the follow callback.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    //关注抖音号
    class FollowAwemeEvent : TTSDK.UNBridgeLib.IBridgeAPI
    {
        private static string TAG = "FollowAwemeEvent";
        private Action<bool> m_FollowCallback;
        private Action<int, string> m_FollowErrorCallback;

        /// <summary>
        /// errorCallback may be omitted, and failures are then only logged.
        /// </summary>
        public FollowAwemeEvent(Action<bool> followCallback, Action<int, string> errorCallback = null)
        {
            m_FollowCallback = followCallback;
            m_FollowErrorCallback = errorCallback;
        }

        public void OnCall(UNBridgeLib.UNBridgeContext context, JsonData data)
        {

            // A non-object payload is only logged, and neither callback runs.
            if (data.GetJsonType() != JsonType.Object) {
                TTSDKLog.Error(TAG, "FollowAwemeEvent error : param error : " + data.GetJsonType());
                return;
            }
            var errorCode = (int)data["errCode"];
            if (errorCode != 0) {

                var errMsg = (string)data["errMsg"];
                TTSDKLog.Error(TAG, " Error : " + errorCode + "    " + errMsg);
                m_FollowErrorCallback?.Invoke(errorCode, errMsg);
                return;
            }

            var hasFollowed = (bool)data["hasFollowed"];
            m_FollowCallback?.Invoke(hasFollowed);
        }
    }
}
