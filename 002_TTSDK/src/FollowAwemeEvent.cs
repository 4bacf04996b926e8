/*
 * Handles a bridge callback that carries a follow result. The payload must be a JSON object. A
 * nonzero errCode sends the code and errMsg to the optional error callback. Otherwise the
 * hasFollowed flag goes to the success callback.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class FollowAwemeEvent : IBridgeAPI
    {
        private static string TAG = "FollowAwemeEvent";
        private Action<bool> m_FollowCallback;
        private Action<int, string> m_FollowErrorCallback;

        public FollowAwemeEvent(Action<bool> followCallback, Action<int, string> errorCallback = null)
        {
            m_FollowCallback = followCallback;
            m_FollowErrorCallback = errorCallback;
        }

        public void OnCall(UNBridgeContext context, JsonData data) {
            // A payload that is not an object is only logged, and neither callback runs.
            if (data.GetJsonType() != JsonType.Object) {
                TTSDKLog.Error(TAG, "FollowAwemeEvent error : param error : " + data.GetJsonType());
                return;
            }

            // errMsg is read only on the failure path and hasFollowed only on the success path, so
            // each payload needs only the fields for its own case.
            int errcode = (int)data["errCode"];
            if (errcode != 0) {
                string errMsg = (string)data["errMsg"];
                TTSDKLog.Error(TAG, " Error : " + errcode + "    " + errMsg);
                m_FollowErrorCallback?.Invoke(errcode, errMsg);
                return;
            }

            bool hasFollowed = (bool)data["hasFollowed"];
            m_FollowCallback?.Invoke(hasFollowed);
        }
    }
}
