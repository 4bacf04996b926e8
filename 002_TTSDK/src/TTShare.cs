/*
 * Declares the share surface the game calls: direct sharing, sharing to a friend, a listener for
 * the host's menu share action, and showing or hiding the share button. The listener flow is
 * driven by callbacks. The host passes a ShareOption, the game's OnshareAppMessageCallback returns
 * a ShareParam, and that param carries both the content JSON and the three outcome callbacks.
 */
using System.Collections.Generic;
using TTSDK;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// Abstract; the concrete share behaviour lives in subclasses.
    /// </summary>
    public abstract class TTShare
    {
        /// <summary>
        /// Handed to the share listener as input; its fields may be null.
        /// </summary>
        public class ShareOption
        {

            /// <summary>
            /// 头条小游戏无此字段
            /// </summary>
            public string webViewUrl;
            
            /// <summary>
            /// 头条小游戏无此字段
            /// </summary>
            public string channel;
        }

        /// <summary>
        /// Bundles what a share listener returns: shareJson describes the content, and the
        /// callbacks receive that share's outcome.
        /// </summary>
        public class ShareParam
        {
            /// <summary>
            /// Left to the caller to fill; ShareParam does not check it.
            /// </summary>
            public JsonData shareJson;
            /// <summary>
            /// 分享成功回调
            /// </summary>
            public OnShareSuccessCallback successCallback;

            /// <summary>
            /// 分享失败回调
            /// </summary>
            public OnShareFailedCallback failedCallback;

            /// <summary>
            /// 分享取消回调
            /// </summary>
            public OnShareCancelledCallback cancelledCallback;

            /// <summary>
            /// Fields are stored as given, and nulls are stored unchanged.
            /// </summary>
            public ShareParam(JsonData shareJson, OnShareSuccessCallback successCallback,
                OnShareFailedCallback failedCallback, OnShareCancelledCallback cancelledCallback)
            {
                this.shareJson = shareJson;
                this.successCallback = successCallback;
                this.failedCallback = failedCallback;
                this.cancelledCallback = cancelledCallback;
            }
        }
        
        /// <summary>
        /// The game's reply to a share request from the host: it receives the option and returns
        /// the ShareParam to use.
        /// </summary>
        public delegate ShareParam OnshareAppMessageCallback(ShareOption shareOption);

        /// <summary>
        /// data defaults to null, so the delegate can be invoked with no argument.
        /// </summary>
        public delegate void OnShareSuccessCallback(Dictionary<string, object> data = null);

        public delegate void OnShareFailedCallback(string errMsg);

        /// <summary>
        /// Cancellation is reported separately from failure and carries no message.
        /// </summary>
        public delegate void OnShareCancelledCallback();

        /// <summary>
        /// The show and hide menu delegates follow a success, fail and complete trio. Each is a
        /// distinct type, so a show callback cannot be passed where a hide one is expected.
        /// </summary>
        public delegate void OnShowShareMenuSuccessCallback();

        /// <summary>
        /// errMsg is optional here and in the hide variant, so it may arrive null.
        /// </summary>
        public delegate void OnShowShareMenuFailCallback(string errMsg = null);

        /// <summary>
        /// Complete takes no arguments and carries no outcome; success or fail reports that.
        /// </summary>
        public delegate void OnShowShareMenuCompleteCallback();

        public delegate void OnHideShareMenuSuccessCallback();

        public delegate void OnHideShareMenuFailCallback(string errMsg = null);

        public delegate void OnHideShareMenuCompleteCallback();


        /// <summary>
        /// 拉起分享页面，分享的标题、描述和封面等由 shareJson 设置
        /// </summary>
        /// <param name="successCallback"></param>
        /// <param name="failedCallback"></param>
        /// <param name="cancelledCallback"></param>
        /// <param name="shareJson"></param>
        [TTVersion(MinTTContainerAndroidVersion = "3.1", WebGLMethod = "ucShare")]
        public abstract void ShareAppMessage(OnShareSuccessCallback successCallback,
            OnShareFailedCallback failedCallback, OnShareCancelledCallback cancelledCallback, JsonData shareJson);

        /// <summary>
        /// 监听右上角分享
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "5.18.0")]
        public abstract void OnShareAppMessage(OnshareAppMessageCallback callback);

        /// <summary>
        /// 取消监听右上角分享
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "5.18.0")]
        public abstract void OffShareAppMessage(OnshareAppMessageCallback callback);
        
        /// <summary>
        /// [需要申请能力]主动拉起客户端的分享，分享代表着一些风险操作功能，内测小游戏无该能力
        /// </summary>
        /// <param name="options"></param>
        /// <param name="successCallback"></param>
        /// <param name="failedCallback"></param>
        /// <param name="cancelledCallback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "5.42.0", WebGLMethod = "shareMessageToFriend")]
        public abstract void ShareMessageToFriend(JsonData options, OnShareSuccessCallback successCallback,
            OnShareFailedCallback failedCallback, OnShareCancelledCallback cancelledCallback);

        /// <summary>
        /// 显示当前页面的转发按钮
        /// </summary>
        /// <param name="successCallback"></param>
        /// <param name="failCallback"></param>
        /// <param name="completeCallback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "showShareMenu")]
        public abstract void ShowShareMenu(OnShowShareMenuSuccessCallback successCallback = null,
            OnShowShareMenuFailCallback failCallback = null, OnShowShareMenuCompleteCallback completeCallback = null);

        /// <summary>
        /// 隐藏当前页面的转发按钮
        /// </summary>
        /// <param name="successCallback"></param>
        /// <param name="failCallback"></param>
        /// <param name="completeCallback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "hideShareMenu")]
        public abstract void HideShareMenu(OnHideShareMenuSuccessCallback successCallback = null,
            OnHideShareMenuFailCallback failCallback = null, OnHideShareMenuCompleteCallback completeCallback = null);
    }
}
