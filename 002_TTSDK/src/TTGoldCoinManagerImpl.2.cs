/*
 * Requests an aggregated gold-coin order number through the native bridge. RequestGoldOrder first
 * rejects null parameters, then an unsupported container, then missing or zero fields, checked in
 * the order they appear. Next it checks the login session through the account manager, and only if
 * the session is valid does it call "requestGoldOrder" over UNBridge. On each path shown,
 * completeCallback runs before errorCallback or successCallback. Callers can therefore do
 * per-request cleanup in the complete callback whatever the outcome.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using TTSDKInner;

namespace TTSDK
{
    public class TTGoldCoinManagerImpl : TTGoldCoinManager
    {
        private const string TAG = "TTGoldCoinManagerImpl";

        /// <summary>
        /// One instance is created eagerly when the class is first used and is shared by all
        /// callers.
        /// </summary>
        public static readonly TTGoldCoinManagerImpl Instance = new TTGoldCoinManagerImpl();

        /// <summary>
        /// 获取聚合的订单号。
        /// </summary>
        /// <param name="paramJson"></param>
        /// <param name="successCallback"></param>
        /// <param name="completeCallback"></param>
        /// <param name="errorCallback"></param>
        public override void RequestGoldOrder(JsonData paramJson, Action<JsonData> successCallback,
            Action completeCallback, Action<int, string> errorCallback)
        {
            // This check comes before the container check, so null parameters are reported as a
            // parameter error even on containers without support.
            if (paramJson == null)
            {
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder param is null");
                return;
            }

            //尝试使用不支持的API时，显示提示信息
            if (!CanIUse.RequestGoldOrder)
            {
                ITTAPI.ShowNotSupportMessage("TTGoldCoinManager.RequestGoldOrder");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "current container version not support");
                return;
            }

            // OptGetInt falls back to 0, so a missing "type" and an explicit {"type":0} are both
            // rejected. A negative value passes this check.
            if (paramJson.OptGetInt("type", 0) == 0)
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'type' cannot be empty");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder parameter 'type' cannot be empty");
                return;
            }

            // A missing bizId and an empty string are treated alike.
            if (string.IsNullOrEmpty(paramJson.OptGetString("bizId")))
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'bizId' cannot be empty");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder parameter 'bizId' cannot be empty");
                return;
            }

            // Like "type", a goldNum that is missing or 0 fails, while any other integer passes.
            if (paramJson.OptGetInt("goldNum", 0) == 0)
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'goldNum' cannot be empty");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder parameter 'goldNum' cannot be empty");
                return;
            }

            if (string.IsNullOrEmpty(paramJson.OptGetString("customId")))
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'customId' cannot be empty");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder parameter 'customId' cannot be empty");
                return;
            }

            //请求下单前先检查是否登录
            TTSDKInner.API.GetAccountManager()
                .CheckSession(() => { RequestGoldOrderCore(); },
                    (errMsg) =>
                    {
                        // The session error message is dropped, and a fixed message is reported
                        // instead.
                        TTSDKLog.Error(TAG, "must login before requestGold order");
                        completeCallback?.Invoke();
                        errorCallback?.Invoke(-1, "must login before requestGold order");
                    }
                );

            // This local function captures paramJson and the three callbacks. C# allows it to be
            // called above its declaration.
            void RequestGoldOrderCore()
            {
                UNBridge.Call("requestGoldOrder", paramJson, new BridgeCallBack
                {
                    OnSuccess = data =>
                    {
                        // A bridge success without an orderId is turned into an error.
                        // completeCallback still fires first, and successCallback is skipped.
                        string orderId = data.OptGetString("orderId");
                        completeCallback?.Invoke();
                        if (string.IsNullOrEmpty(orderId))
                        {
                            errorCallback?.Invoke(-1, "requestGoldOrder callback orderId is null");
                            return;
                        }

                        successCallback?.Invoke(data);
                    },
                    OnFail = errorInfo =>
                    {
                        // The bridge's own error code and message are passed to the caller
                        // unchanged.
                        TTSDKLog.Error(TAG,
                            $"requestGoldOrder OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                        completeCallback?.Invoke();
                        errorCallback?.Invoke(errorInfo.ErrorCode, errorInfo.ErrMsg);
                    },
                    OnTimeout = () =>
                    {
                        // Timeouts use code -1, the same code as the local validation failures, so
                        // only the message tells them apart.
                        TTSDKLog.Error(TAG, "requestGoldOrder timeout");
                        completeCallback?.Invoke();
                        errorCallback?.Invoke(-1, "requestGoldOrder timeout");
                    }
                });
            }
        }
    }
}
