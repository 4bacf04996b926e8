/*
 * Starts in-game purchases through the host bridge and passes gift purchase notices back to the
 * game. A single instance, held by InstanceHolder, fetches the native pay module and subscribes to
 * its gift event, which fans out to every callback registered through OnBuyGift. Both
 * RequestGamePayment overloads reject calls made outside the container runtime (code -1) or on a
 * container without the capability (code -2). Otherwise they hand an order map to
 * CallRequestPayment, which sends it to the host and routes the answer back through the caller's
 * callbacks.
 */
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using UnityEngine.iOS;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTPayServiceImpl : TTPayService
    {
        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public TTPayServiceImpl s_Instance = new TTPayServiceImpl();
        }

        public static TTPayServiceImpl Instance
        {
            get
            {
                return InstanceHolder.Instance.s_Instance;
            }
        }

        private const string TAG = "TTPayServiceImpl";
        private bool m_IsUnfinished = false;

        #region INativePayServiceModule & Method
        private readonly INativePayServiceModule _module;

        TTPayService.GetOrderStatusHandler m_GetOrderStatusHandler;

        private const string MethodName_OnBuyGift = "onBuyGift";

        /// <summary> 0x7FFFFFFFFFFFFFFF </summary>
        private const long CallMethodWait_Max = long.MaxValue;

        /// <summary>
        /// Holds the callbacks registered by OnBuyGift; Dispatch passes each native gift result to
        /// them through the invoker lambda supplied in the constructor.
        /// </summary>
        private readonly CallbackList<BuyGiftCallback, BuyGiftResult> _cacheBuyGiftCallback;
        #endregion

        private TTPayServiceImpl()
        {
            _module = NativeModuleManager.Instance.Get<INativePayServiceModule>();
            _cacheBuyGiftCallback = new CallbackList<BuyGiftCallback, BuyGiftResult>(
                TAG,
                (callback, result) => callback.Invoke(result));

            // From here on, every gift event raised by the native module reaches onBuyGiftCallback
            // and then the cached callbacks.
            _module.onBuyGiftCallback += onBuyGiftCallback;
        }

        public override void PayModuleInit()
        {
            TTSDKLog.Debug(TAG, "ucPayModule Init");
            BridgeCallBack callback = new BridgeCallBack();
            // OnSuccess
            callback.OnSuccess = (jsonData) =>
            {
                TTSDKLog.Debug(TAG, "Init Pay successfully");
            };
            // OnFail
            callback.OnFail = (errorInfo) =>
            {
                TTSDKLog.Error(TAG, "Init Pay failed");
            };

            // Sends no parameters; the outcome is only logged, and no caller is notified either
            // way.
            UNBridge.Call("ucPayInit", null, callback);
        }

        public override void RequestGamePayment(RequestGamePaymentParam param)
        {
            // Both early exits call only Fail; Complete runs only after the host has answered the
            // payment call.
            if (!TTUtils.IsContainerRuntime())
            {
                TTSDKLog.Error(TAG, "not in container runtime environment");
                var errParam = new ErrorInfo
                {
                    ErrorCode = -1,
                    ErrMsg = "not in container runtime environment",
                    ErrorType = ErrorType.I
                };
                param.Fail?.Invoke(errParam);
                return;
            }
            if (!CanIUse.RequestGamePayment)
            {
                ITTAPI.ShowNotSupportMessage("TTPayService.RequestGamePayment");
                var errParam = new ErrorInfo
                {
                    ErrorCode = -2,
                    ErrMsg = "current container version not support",
                    ErrorType = ErrorType.U
                };
                param.Fail?.Invoke(errParam);
                return;
            }

            // These six fields are always sent, even when empty. The optional fields below are
            // added only when set, so a BuyQuantity or OrderAmount of 0 is left out rather than
            // sent as 0; for example, BuyQuantity 0 and OrderAmount 600 send only orderAmount.
            var orderInfo = new Dictionary<string, object>
            {
                ["mode"] = param.Mode,
                ["env"] = param.Env,
                ["currencyType"] = param.CurrencyType,
                ["platform"] = param.Platform,
                ["customId"] = param.CustomId,
                ["goodType"] = param.GoodType,
            };
            if (!string.IsNullOrEmpty(param.ZoneId)) {
                orderInfo["zoneId"] = param.ZoneId;
            }
            if (!string.IsNullOrEmpty(param.ExtraInfo))
            {
                orderInfo["extraInfo"] = param.ExtraInfo;
            }
            if (param.BuyQuantity != 0)
            {
                orderInfo["buyQuantity"] = param.BuyQuantity;
            }
            if (param.OrderAmount != 0)
            {
                orderInfo["orderAmount"] = param.OrderAmount;
            }
            if (!string.IsNullOrEmpty(param.GoodName))
            {
                orderInfo["goodName"] = param.GoodName;
            }
            if (!string.IsNullOrEmpty(param.GoodsId))
            {
                orderInfo["goodsId"] = param.GoodsId;
            }

            // A missing errMsg or pay_time falls back to an empty string or 0, and Gift stays
            // unset unless the reply holds a gift object.
            CallRequestPayment(orderInfo, (jsonData) =>
            {
                RequestGamePaymentSuccessResult successResult = new RequestGamePaymentSuccessResult()
                {
                    ErrMsg = jsonData.OptGetString("errMsg", ""),
                    PayTime = jsonData.OptGetLong("pay_time", 0L),
                };
                // gift
                var giftData = jsonData.OptGetObject("gift", null);
                if (giftData != null)
                {
                    RequestGamePaymentGiftResult giftResult = new RequestGamePaymentGiftResult()
                    {
                        GiftCode = giftData.OptGetString("gift_code", ""),
                        GiftId = giftData.OptGetLong("gift_id", 0L),
                        Status = giftData.OptGetString("status", ""),
                    };
                    successResult.Gift = giftResult;
                }
                // Success comes before Complete here, and Fail comes before Complete on the error
                // path, so Complete runs last once the host answers.
                param.Success?.Invoke(successResult);
                param.Complete?.Invoke();

            }, (err) =>
            {
                param.Fail?.Invoke(err);
                param.Complete?.Invoke();
            });
        }

        /// <summary>
        /// In this dictionary form the caller builds the order map itself, the host's success data
        /// is dropped, and a failure is reduced to its code and message.
        /// </summary>
        public override void RequestGamePayment(Dictionary<string, object> orderInfo, System.Action successCallback = null, System.Action<int, string> errCallback = null)
        {
            if (!TTUtils.IsContainerRuntime())
            {
                TTSDKLog.Error(TAG, "not in container runtime environment");
                errCallback?.Invoke(-1, "not in container runtime environment");
                return;
            }
            if (!CanIUse.RequestGamePayment)
            {
                ITTAPI.ShowNotSupportMessage("TTPayService.RequestGamePayment");
                errCallback?.Invoke(-2, "current container version not support");
                return;
            }
            CallRequestPayment(orderInfo, (jsonData) =>
            {
                successCallback?.Invoke();
            }, (err) =>
            {
                errCallback?.Invoke(err.ErrorCode, err.ErrMsg);

            });
        }

        /// <summary>
        /// Runs for each native gift event and forwards the result to every callback cached by
        /// OnBuyGift.
        /// </summary>
        private void onBuyGiftCallback(BuyGiftResult result)
        {
            TTSDKLog.Debug(TAG, "onBuyGiftCallback received");
            _cacheBuyGiftCallback.Dispatch(result);
        }

        public override void OnBuyGift(BuyGiftCallback callback)
        {
            TTSDKLog.Info(TAG, "OnBuyGift Call");
            // Caching the callback lets later native gift events reach it; the bridge call below
            // can also deliver a result to it directly, so one callback may be invoked through
            // both paths.
            _cacheBuyGiftCallback.Add(callback);

            var bridgeCallback = new BridgeCallBack
            {
                OnSuccess = (JsonData data) =>
                {
                    TTSDKLog.Info(TAG, "OnBuyGift call success");
                    // A reply without giftId is dropped without calling back; a missing name or
                    // orderAmount defaults to an empty string or 0.
                    if (!data.ContainsKey("giftId"))
                    {
                        return;
                    }
                    var result = new BuyGiftResult
                    {
                        Name = data.OptGetString("name", ""),
                        OrderAmount = data.OptGetInt("orderAmount", 0),
                        GiftId = data.OptGetString("giftId", ""),
                    };
                    callback?.Invoke(result);
                },
                OnFail = (ErrorInfo errData) =>
                {
                    TTSDKLog.Error(TAG, $"OnBuyGift Call Fail, errCode -->{errData.ErrorCode}, errMsg --> {errData.ErrMsg}" + $", errorType --> {errData.ErrorType}");
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "OnBuyGift Call timeout");
                }
            };

            // Sends no parameters and uses the longest possible wait.
            UNBridge.Call(MethodName_OnBuyGift, null, bridgeCallback, CallMethodWait_Max);
        }

        private void CallRequestPayment(Dictionary<string, object> orderInfo, System.Action<JsonData> successCallback, System.Action<ErrorInfo> errCallback) {
            // No OnTimeout handler is set, so only a success or a failure reaches the caller.
            BridgeCallBack callback = new BridgeCallBack();
            // OnSuccess
            callback.OnSuccess = (jsonData) =>
            {
                TTSDKLog.Info(TAG, "Pay success");
                successCallback?.Invoke(jsonData);

            };
            // OnFail
            callback.OnFail = (errData) =>
            {
                TTSDKLog.Error(TAG, "Pay failed, err: {0}, errMsg: {1}, errorType: {2}", errData.ErrorCode, errData.ErrMsg, errData.ErrorType);
                errCallback?.Invoke(errData);
            };

            // The order map is serialized into a JSON string and nested as param.orderInfo, so the
            // host receives text rather than an object; for example, a map holding only env 0
            // arrives as param.orderInfo equal to the text {"env":0}.
            var innerParam = new JsonData
            {
                ["orderInfo"] = JsonMapper.ToJson(orderInfo)
            };
            var param = new JsonData
            {
                ["param"] = innerParam
            };
            TTSDKLog.Debug(TAG, "ucPay dispatch");
            UNBridge.Call("requestGamePayment", param, callback, CallMethodWait_Max);
        }
    }
}
