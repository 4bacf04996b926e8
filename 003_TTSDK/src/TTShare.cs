/*
 * Declares the abstract share API. It defines delegate types for share results and share-menu
 * outcomes, a ShareParam that bundles share JSON with its three result callbacks, and a
 * ShareOption handed to share-message listeners. It also declares abstract methods for sharing,
 * friend sharing, listening for share requests, and showing or hiding the share menu.
 */
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 分享
    /// </summary>
    public abstract class TTShare
    {
        /// <summary>
        /// A listener receives a ShareOption and returns a ShareParam, the one type here that lets
        /// a callback supply both share content and result handlers.
        /// </summary>
        public delegate ShareParam OnshareAppMessageCallback(ShareOption shareOption);
        /// <summary>
        /// The data parameter defaults to null, so a success callback may be invoked without a
        /// payload.
        /// </summary>
        public delegate void OnShareSuccessCallback(Dictionary<string, object> data = null);
        public delegate void OnShareFailedCallback(string errMsg);
        public delegate void OnShareCancelledCallback();
        /// <summary>
        /// The show-menu and hide-menu delegates each come as a success, fail and complete triple,
        /// matching the three optional parameters of ShowShareMenu and HideShareMenu.
        /// </summary>
        public delegate void OnShowShareMenuSuccessCallback();
        /// <summary>
        /// Both menu fail callbacks default errMsg to null, so an implementation may invoke them
        /// without a message.
        /// </summary>
        public delegate void OnShowShareMenuFailCallback(string errMsg = null);
        public delegate void OnShowShareMenuCompleteCallback();
        public delegate void OnHideShareMenuSuccessCallback();
        public delegate void OnHideShareMenuFailCallback(string errMsg = null);
        public delegate void OnHideShareMenuCompleteCallback();

        /// <summary>
        /// A plain holder: the constructor stores the four references as given, with no null
        /// checks, and all fields stay public and writable.
        /// </summary>
        public class ShareParam
        {
            public JsonData shareJson;
            public OnShareSuccessCallback successCallback;
            public OnShareFailedCallback failedCallback;
            public OnShareCancelledCallback cancelledCallback;

            /// <summary>
            /// The parameter types carry the TTShare. prefix, which names the same nested delegates
            /// as the field types.
            /// </summary>
            public ShareParam(JsonData shareJson, TTShare.OnShareSuccessCallback successCallback, TTShare.OnShareFailedCallback failedCallback, TTShare.OnShareCancelledCallback cancelledCallback)
            {
                this.shareJson = shareJson;
                this.successCallback = successCallback;
                this.failedCallback = failedCallback;
                this.cancelledCallback = cancelledCallback;
            }
        }

        /// <summary>
        /// Has no constructor, so both string fields start as null until they are set.
        /// </summary>
        public class ShareOption
        {
            public string webViewUrl;
            public string channel;
        }

        /// <summary>
        /// 通用分享函数，用户可自定义分享内容
        /// </summary>
        /// <param name="successCallback">分享成功的回调函数</param>
        /// <param name="failedCallback">分享失败的回调</param>
        /// <param name="cancelledCallback">取消分享时的回调</param>
        /// <param name="shareJson">自定义的分享系欸但</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.1", WebGLMethod = "ucShare")]
        public abstract void ShareAppMessage(OnShareSuccessCallback successCallback, OnShareFailedCallback failedCallback,
            OnShareCancelledCallback cancelledCallback, JsonData shareJson);

        /// <summary>
        /// 监听Android的onShareAppmessage事件
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.18.0")]
        public abstract void OnShareAppMessage(OnshareAppMessageCallback callback);

        /// <summary>
        /// 取消监听Android的onShareAppmessage事件。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.18.0")]
        public abstract void OffShareAppMessage(OnshareAppMessageCallback callback);

        /// <summary>
        /// WebGL上好友分享
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.42.0", WebGLMethod = "shareMessageToFriend")]
        public abstract void ShareMessageToFriend(JsonData options, OnShareSuccessCallback successCallback, OnShareFailedCallback failedCallback,
            OnShareCancelledCallback cancelledCallback);

        /// <summary>
        /// 显示当前页面的转发按钮   6.2.0
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "showShareMenu")]
        public abstract void ShowShareMenu(OnShowShareMenuSuccessCallback successCallback = null
            , OnShowShareMenuFailCallback failCallback = null, OnShowShareMenuCompleteCallback completeCallback = null);

        /// <summary>
        /// 隐藏转发按钮
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "hideShareMenu")]
        public abstract void HideShareMenu(OnHideShareMenuSuccessCallback successCallback = null
            , OnHideShareMenuFailCallback failCallback = null, OnHideShareMenuCompleteCallback completeCallback = null);
    }
}
