/*
 * Requests a gold-coin order from the host container. The public method checks the parameter
 * object and the container version, then confirms the login session, and only after that hands the
 * parameters to the native bridge. Every outcome calls the complete callback first and then
 * exactly one of the success or error callbacks: a local check failure, a session failure, or a
 * bridge success, failure or timeout. Problems found locally report error code -1, while bridge
 * failures pass on the code and message the bridge gives.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTGoldCoinManagerImpl : TTGoldCoinManager
    {
        private const string TAG = "TTGoldCoinManagerImpl";
        public static readonly TTGoldCoinManagerImpl Instance = new TTGoldCoinManagerImpl();

        public override void RequestGoldOrder(JsonData paramJson, Action<JsonData> successCallback, Action completeCallback, Action<int, string> errorCallback)
        {
            // These locals are captured by the session lambdas below, which run later when
            // CheckSession answers.
            JsonData paramCopy = paramJson;
            Action localCompleteCallback = completeCallback;
            Action<int, string> localErrorCallback = errorCallback;
            Action<JsonData> localSuccessCallback = successCallback;

            // Validate params
            if (paramCopy == null)
            {
                localCompleteCallback?.Invoke();
                localErrorCallback?.Invoke(-1, "RequestGoldOrder param is null");
                return;
            }
            if (!CanIUse.RequestGoldOrder)
            {
                ITTAPI.ShowNotSupportMessage("TTGoldCoinManager.RequestGoldOrder");
                localCompleteCallback?.Invoke();
                localErrorCallback?.Invoke(-1, "current container version not support");
                return;
            }
            // A type of 0 is rejected, so 0 counts the same as a missing value. goldNum below
            // follows the same rule, and negative numbers pass both checks.
            int type = paramCopy.OptGetInt("type");
            if (type == 0)
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'type' cannot be empty");
                localCompleteCallback?.Invoke();
                localErrorCallback?.Invoke(-1, "RequestGoldOrder parameter 'type' cannot be empty");
                return;
            }
            // String fields must be non-null and non-empty, but whitespace-only values still pass.
            string bizId = paramCopy.OptGetString("bizId");
            if (string.IsNullOrEmpty(bizId))
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'bizId' cannot be empty");
                localCompleteCallback?.Invoke();
                localErrorCallback?.Invoke(-1, "RequestGoldOrder parameter 'bizId' cannot be empty");
                return;
            }
            int goldNum = paramCopy.OptGetInt("goldNum");
            if (goldNum == 0)
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'goldNum' cannot be empty");
                localCompleteCallback?.Invoke();
                localErrorCallback?.Invoke(-1, "RequestGoldOrder parameter 'goldNum' cannot be empty");
                return;
            }
            string customId = paramCopy.OptGetString("customId");
            if (string.IsNullOrEmpty(customId))
            {
                TTSDKLog.Error(TAG, "RequestGoldOrder parameter 'customId' cannot be empty");
                localCompleteCallback?.Invoke();
                localErrorCallback?.Invoke(-1, "RequestGoldOrder parameter 'customId' cannot be empty");
                return;
            }

            // Check login status
            TTSDKInner.API.GetAccountManager().CheckSession(() =>
            {
                HandleRequestGoldOrder(paramCopy, localSuccessCallback, localCompleteCallback, localErrorCallback);
            }, (errMsg) =>
            {
                TTSDKLog.Error(TAG, "must login before requestGold order");
                localCompleteCallback?.Invoke();
                localErrorCallback?.Invoke(-1, "must login before requestGold order");
            });
        }

        /// <summary>
        /// Sends the validated parameters over the bridge under the name requestGoldOrder and maps
        /// the bridge's success, fail and timeout outcomes onto the caller's callbacks.
        /// </summary>
        private void HandleRequestGoldOrder(JsonData paramJson, Action<JsonData> successCallback, Action completeCallback, Action<int, string> errorCallback)
        {
            BridgeCallBack callback = new BridgeCallBack()
            {
                OnSuccess = (JsonData data) =>
                {
                    string orderId = data.OptGetString("orderId");
                    
                    completeCallback?.Invoke();
                    // A bridge success with no orderId is turned into an error with code -1. As a
                    // result, the success callback only ever receives data that contains a
                    // non-empty orderId.
                    if (string.IsNullOrEmpty(orderId))
                    {
                        errorCallback?.Invoke(-1, $"requestGoldOrder callback orderId is null");
                        return;
                    }
                    else
                    {
                        successCallback?.Invoke(data);
                    }
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"requestGoldOrder OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    completeCallback?.Invoke();
                    errorCallback?.Invoke(errorInfo.ErrorCode, errorInfo.ErrMsg);
                    return;
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, $"requestGoldOrder timeout");
                    completeCallback?.Invoke();
                    errorCallback?.Invoke(-1, $"requestGoldOrder timeout");
                    return;
                }
            };

            global::UNBridge.Call("requestGoldOrder", paramJson, callback);
        }
    }
}
