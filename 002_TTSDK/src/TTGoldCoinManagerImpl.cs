/*
 * Places a coin order through the native bridge, after validating the JSON parameters and checking
 * the login session. On every path (bad input, unsupported container, no session, bridge failure,
 * timeout or bridge success) completeCallback is invoked before the outcome callback. A bridge
 * success still becomes an error when orderId is missing.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    public class TTGoldCoinManagerImpl : TTGoldCoinManager
    {
        private const string TAG = "TTGoldCoinManagerImpl";

        public static readonly TTGoldCoinManagerImpl Instance = new TTGoldCoinManagerImpl();
        public override void RequestGoldOrder(JsonData paramJson, Action<JsonData> successCallback, Action completeCallback, Action<int, string> errorCallback)
        {
            // Checks run in a fixed sequence and stop at the first problem: null input, container
            // support, then type, bizId, goldNum and customId.
            if (paramJson == null)
            {
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder param is null");
                return;
            }
            if (!CanIUse.RequestGoldOrder)
            {
                ITTAPI.ShowNotSupportMessage("TTGoldCoinManager.RequestGoldOrder");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "current container version not support");
                return;
            }
            // The check compares against the same 0 that is passed as the default, so an absent
            // type is rejected like an explicit 0. Only zero fails; any other value passes.
            // goldNum below follows the same rule.
            if (paramJson.OptGetInt("type", 0) == 0)
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'type' cannot be empty");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder parameter 'type' cannot be empty");
                return;
            }
            // Both a missing bizId and an empty one fail, because the default passed in is empty.
            // customId is checked the same way.
            if (string.IsNullOrEmpty(paramJson.OptGetString("bizId", "")))
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'bizId' cannot be empty");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder parameter 'bizId' cannot be empty");
                return;
            }
            if (paramJson.OptGetInt("goldNum", 0) == 0)
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'goldNum' cannot be empty");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder parameter 'goldNum' cannot be empty");
                return;
            }
            if (string.IsNullOrEmpty(paramJson.OptGetString("customId", "")))
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'customId' cannot be empty");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "RequestGoldOrder parameter 'customId' cannot be empty");
                return;
            }

            // The order is sent only after CheckSession reports a valid session. Its error message
            // is dropped, and the caller gets a fixed login error instead.
            TTSDKInner.API.GetAccountManager().CheckSession(delegate
            {
                ExcuteRequestGoldOrder();
            }, delegate (string errMsg)
            {
                TTSDKLog.Error(TAG, "must login before requestGold order");
                completeCallback?.Invoke();
                errorCallback?.Invoke(-1, "must login before requestGold order");
            });

            // A local function, so the bridge callbacks capture the validated paramJson and the
            // caller's three callbacks.
            void ExcuteRequestGoldOrder()
            {

                UNBridge.Call("requestGoldOrder", paramJson, new BridgeCallBack
                {
                    OnSuccess = delegate (JsonData data)
                    {
                        TTSDKLog.Info(TAG, "requestGoldOrder success");
                        var orderId = data.OptGetString("orderId", "");
                        completeCallback?.Invoke();
                        // A bridge success without an orderId is reported through errorCallback
                        // with code -1.
                        if (string.IsNullOrEmpty(orderId))
                        {
                            errorCallback?.Invoke(-1, "requestGoldOrder callback orderId is null");
                        }
                        else
                        {
                            successCallback?.Invoke(data);
                        }
                    },
                    OnFail = delegate (ErrorInfo errorInfo)
                    {
                        TTSDKLog.Error(TAG, $"requestGoldOrder OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                        completeCallback?.Invoke();
                        // The native error code and message pass through unchanged, while every
                        // error detected locally uses -1.
                        errorCallback?.Invoke(errorInfo.ErrorCode, errorInfo.ErrMsg);
                    },
                    OnTimeout = delegate ()
                    {
                        TTSDKLog.Error(TAG, "requestGoldOrder timeout");
                        completeCallback?.Invoke();
                        errorCallback?.Invoke(-1, "requestGoldOrder timeout");
                    }
                });
            }
        }
    }
}
