/*
 * Implements sharing on top of UNBridge as a singleton held by a private InstanceHolder.
 * ShareAppMessage and ShareMessageToFriend both go through CallBridge, which runs the container,
 * null and version checks in that order, adapts the options with a per-method generator, and sends
 * the call with the largest int as its timeout. Shares started by the host come in through one
 * OnShareAppMessageEvent listener: it acknowledges the host at once, asks the developer's callback
 * for a ShareParam for the channel, and passes that to ShareAppMessage on the share object from
 * TTSDKInner.API. ShowShareMenu and HideShareMenu are plain bridge calls whose complete callback
 * runs after success, failure and timeout alike.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// Share 模块
    /// </summary>
    internal sealed class TTShareImpl : TTShare
    {
        private const string TAG = "TTShareImpl";

        // 桥接调用超时时间
        private const int INFINITY_TIMEOUT = Int32.MaxValue;

        // 监听宿主转发给开发者的分享
        private OnShareAppMessageEvent _onShareAppMessageEvent;

        /// <summary>
        /// Resolves through the holder's shared instance, whose field builds the TTShareImpl; the
        /// private constructor lets only code inside this class create one.
        /// </summary>
        public static TTShareImpl Instance
        {
            get
            {
                return SingletonBase<InstanceHolder>.Instance.TTShareInstance;
            }
        }

        private TTShareImpl()
        {
        }

        /// <summary>
        /// _onShareAppMessageEvent stays null until the first call here, so it also records whether
        /// the listener is registered. Only that first call registers it; later calls replace the
        /// callback inside the existing listener instead of adding a second handler.
        /// </summary>
        public override void OnShareAppMessage(OnshareAppMessageCallback callback)
        {
            if (_onShareAppMessageEvent == null)
            {
                _onShareAppMessageEvent = new OnShareAppMessageEvent(callback);
                UNBridge.RegisterAPI("OnShareAppMessage", _onShareAppMessageEvent);
            }
            else
            {
                _onShareAppMessageEvent.ChangedCallback(callback);

            }

        }

        /// <summary>
        /// Removes the listener whatever callback is passed, and the next OnShareAppMessage call
        /// registers a new one.
        /// </summary>
        public override void OffShareAppMessage(OnshareAppMessageCallback callback)
        {
            _onShareAppMessageEvent = null;
            UNBridge.UnRegisterAPI("OnShareAppMessage");
        }

        public override void ShareAppMessage(OnShareSuccessCallback successCallback, OnShareFailedCallback failedCallback, OnShareCancelledCallback cancelledCallback, JsonData shareJson)
        {
            // Wraps the options as {"shareJson": options}, while ShareMessageToFriend sends its
            // options unchanged.
            CallBridge("ucShare", shareJson, successCallback, failedCallback, cancelledCallback,
                () => { return CanIUse.ShareAppMessage; },
                data => { return new JsonData(){["shareJson"] = data}; }
            );
        }

        public override void ShareMessageToFriend(JsonData options, OnShareSuccessCallback successCallback, OnShareFailedCallback failedCallback, OnShareCancelledCallback cancelledCallback)
        {
            CallBridge("shareMessageToFriend", options, successCallback, failedCallback, cancelledCallback,
                () => { return CanIUse.ShareMessageToFriend; },
                data => { return data; }
            );
        }

        private delegate bool OnCheckCanIUse();

        private delegate JsonData GenerateParam(JsonData data);

        /// <summary>
        /// Each failed check logs a message and passes the same text to failedCallback, then
        /// returns before anything is sent. Options are checked for null before the generator sees
        /// them.
        /// </summary>
        private static void CallBridge(string bridgeMethod, JsonData options, OnShareSuccessCallback successCallback, OnShareFailedCallback failedCallback, OnShareCancelledCallback cancelledCallback, OnCheckCanIUse canIUse, GenerateParam generator)
        {
            // 非小玩法容器环境，不执行
            if (!TTUtils.IsContainerRuntime())
            {
                TTSDKLog.Error(TAG, "not in container runtime environment");
                failedCallback?.Invoke("not in container runtime environment");
                return;
            }

            if (options == null)
            {
                TTSDKLog.Error(TAG, "params is null");
                failedCallback?.Invoke("params is null");
                return;
            }

            // 检查容器版本是否支持
            if (!canIUse())
            {
                TTSDKLog.Error(TAG, "current container version not support");
                failedCallback?.Invoke("current container version not support");
                return;
            }

            var callbackTT = new BridgeCallBack
            {
                OnSuccess = (JsonData jsonData) =>
                {
                    // The bridge's success path also carries outcomes other than a completed
                    // share, so any state other than "success" is reported as a cancel.
                    if (jsonData.OptGetString("state") == "success")  // 分享成功也走OnSuccess，需要区分出来
                    {
                        // Every key of the reply becomes a dictionary entry whose value is the
                        // JsonData node itself, boxed as object and not converted to a plain type.
                        Dictionary<string, object> resultDic = jsonData.Keys.ToDictionary(key => key, key => (object)jsonData[key]);
                        successCallback?.Invoke(resultDic);
                    }
                    else
                    {
                        cancelledCallback?.Invoke();
                    }
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"{bridgeMethod} failed, err: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                    failedCallback?.Invoke(errorInfo.ErrMsg);
                },
            };

            JsonData param = generator(options);
            // Passes INFINITY_TIMEOUT here in place of the default timeout that the menu calls
            // use.
            UNBridge.Call(bridgeMethod, param, callbackTT, INFINITY_TIMEOUT);
        }

        public override void ShowShareMenu(
            TTShare.OnShowShareMenuSuccessCallback successCallback = null,
            TTShare.OnShowShareMenuFailCallback failCallback = null,
            TTShare.OnShowShareMenuCompleteCallback completeCallback = null
        )
        {
            // completeCallback runs last in each of the three handlers below, so it is the one
            // place for cleanup that must follow any outcome.
            string methodName = "showShareMenu";
            var callbackTT = new BridgeCallBack
            {
                OnSuccess = (JsonData res) =>
                {
                    successCallback?.Invoke();
                    completeCallback?.Invoke();
                },
                OnFail = errorInfo =>
                {
                    TTSDKLog.Error(TAG, $"{methodName} failed, err: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                    failCallback?.Invoke(errorInfo.ErrMsg);
                    completeCallback?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, $"{methodName} timeout");
                    // A timeout reaches failCallback as the method name plus ":timeout", for
                    // example "showShareMenu:timeout".
                    failCallback?.Invoke(methodName + ":timeout");
                    completeCallback?.Invoke();
                },
            };
            UNBridge.Call(methodName, null, callbackTT);
        }

        public override void HideShareMenu(
            TTShare.OnHideShareMenuSuccessCallback successCallback = null,
            TTShare.OnHideShareMenuFailCallback failCallback = null,
            TTShare.OnHideShareMenuCompleteCallback completeCallback = null
        )
        {
            // Mirrors ShowShareMenu, using "hideShareMenu" as both the bridge method and the
            // prefix of the timeout text.
            string methodName = "hideShareMenu";
            var callbackTT = new BridgeCallBack
            {
                OnSuccess = (JsonData res) =>
                {
                    successCallback?.Invoke();
                    completeCallback?.Invoke();
                },
                OnFail = errorInfo =>
                {
                    TTSDKLog.Error(TAG, $"{methodName} failed, err: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                    failCallback?.Invoke(errorInfo.ErrMsg);
                    completeCallback?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, $"{methodName} timeout");
                    failCallback?.Invoke(methodName + ":timeout");
                    completeCallback?.Invoke();
                },
            };
            UNBridge.Call(methodName, null, callbackTT);
        }


        /// <summary>
        /// Lets SingletonBase own the TTShareImpl; because the holder is nested, it can reach the
        /// private constructor.
        /// </summary>
        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public readonly TTShareImpl TTShareInstance = new TTShareImpl();

            public InstanceHolder()
            {
            }
        }

        private class OnShareAppMessageEvent : IBridgeAPI
        {
            private OnshareAppMessageCallback _callBack;
            private const string EVENT_TAG = "OnShareAppMessage";

            public OnShareAppMessageEvent(OnshareAppMessageCallback callBack)
            {
                _callBack = callBack;

            }
            public void ChangedCallback(OnshareAppMessageCallback callBack)
            {
                _callBack = callBack;
            }
            /// <summary>
            /// The acknowledgement is sent before the developer callback runs, so the host gets its
            /// reply whatever that callback then does.
            /// </summary>
            public void OnCall(UNBridgeContext context, JsonData jsonData)
            {

                JsonData result = new JsonData();
                result["msg"] = "success";
                context.CallBackResult(result);

                // The channel defaults to an empty string when the payload names none.
                string channel = "";
                //sdk通过cbParams返回渠道
                if (jsonData.ContainsKey("channel"))
                {
                    channel = jsonData["channel"].ToString();
                }

                // shareOption分享参数（主要告知开发者，当前触发那一种分享类型）
                ShareOption shareOption = new ShareOption()
                {
                    channel = channel
                };

                // ShareParam：开发者先创建该类型的数据返回给宿主
                ShareParam data = _callBack(shareOption);
                // The received channel overwrites any channel the developer put in shareJson.
                data.shareJson["channel"] = channel;

                TTSDKInner.API.GetTTShare().ShareAppMessage(data.successCallback, data.failedCallback, data.cancelledCallback, data.shareJson);
            }
        }
    }
}
