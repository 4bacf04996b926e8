/*
 * Bridges game payments and gift-purchase notifications to the native side through UNBridge. Both
 * RequestGamePayment overloads first check the container runtime and the CanIUse gate, then funnel
 * into CallRequestPayment. The typed overload builds the order dictionary from its param object
 * and parses the reply into result objects. The dictionary overload sends the caller's map
 * unchanged and reduces outcomes to plain callbacks. Gift callbacks are stored in a list that the
 * native module's onBuyGiftCallback event dispatches to, and OnBuyGift also issues its own bridge
 * call.
 */
namespace TTSDK
{
    using System;
    using System.Collections.Generic;
    using TTSDK.UNBridgeLib.LitJson;

    public class TTPayServiceImpl : TTPayService
    {
        private const string TAG = "TTPayServiceImpl";

        /// <summary>
        /// Reads the service from the SingletonBase-derived InstanceHolder, whose field initializer
        /// calls the private constructor.
        /// </summary>
        public static TTPayServiceImpl Instance => InstanceHolder.Instance.s_Instance;

        private bool m_IsUnfinished = false;
        private readonly INativePayServiceModule _module;
        private TTPayService.GetOrderStatusHandler m_GetOrderStatusHandler;
        private const string MethodName_OnBuyGift = "onBuyGift";
        /// <summary>
        /// Passed as the wait argument to the payment and buy-gift bridge calls, so those calls get
        /// the largest long value as their limit.
        /// </summary>
        private const long CallMethodWait_Max = long.MaxValue;
        private readonly CallbackList<BuyGiftCallback, BuyGiftResult> _cacheBuyGiftCallback;

        private TTPayServiceImpl()
        {
            _module = NativeModuleManager.Instance.Get<INativePayServiceModule>();
            _cacheBuyGiftCallback = new CallbackList<BuyGiftCallback, BuyGiftResult>(TAG, (callback, result) => callback(result));
            // From construction on, native buy-gift events go to every callback registered in
            // _cacheBuyGiftCallback.
            _module.onBuyGiftCallback += onBuyGiftCallback;
        }

        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public TTPayServiceImpl s_Instance = new TTPayServiceImpl();
        }

        public override void PayModuleInit()
        {
            // Success is ignored and failure is only logged, so callers get no signal about the
            // init outcome.
            UNBridge.Call("ucPayInit", null, new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = delegate { },
                OnFail = (error) => { TTSDKLog.Error(TAG, "Init Pay failed"); },
            });
        }

        public override void RequestGamePayment(RequestGamePaymentParam param)
        {
            // On these early returns only Fail runs, with code -1 here and -2 below; Complete is
            // not invoked, and param must be non-null.
            if (!TTUtils.IsContainerRuntime()) {
                TTSDKLog.Error(TAG, "not in container runtime environment");
                ErrorInfo err = new ErrorInfo
                {
                    ErrorCode = -1,
                    ErrMsg = "not in container runtime environment",
                    ErrorType = ErrorType.I,
                };
                param.Fail?.Invoke(err);
                return;
            }

            if (!CanIUse.RequestGamePayment) {
                ITTAPI.ShowNotSupportMessage("TTPayService.RequestGamePayment");
                ErrorInfo err = new ErrorInfo
                {
                    ErrorCode = -2,
                    ErrMsg = "current container version not support",
                    ErrorType = ErrorType.U,
                };

                param.Fail?.Invoke(err);
                return;
            }

            // These six keys are always sent, even when their values are null or zero.
            var orderInfo = new Dictionary<string, object>
            {
                ["mode"] = param.Mode,
                ["env"] = param.Env,
                ["currencyType"] = param.CurrencyType,
                ["platform"] = param.Platform,
                ["customId"] = param.CustomId,
                ["goodType"] = param.GoodType
            };

            // The optional fields are added only when non-empty or non-zero. For example, a
            // BuyQuantity of 0 leaves out "buyQuantity" entirely instead of sending 0.
            if (!string.IsNullOrEmpty(param.ZoneId)) {
                orderInfo["zoneId"] = param.ZoneId;
            }

            if (!string.IsNullOrEmpty(param.ExtraInfo)) {
                orderInfo["extraInfo"] = param.ExtraInfo;
            }

            if (param.BuyQuantity != 0) {
                orderInfo["buyQuantity"] = param.BuyQuantity;
            }

            if (param.OrderAmount != 0) {
                orderInfo["orderAmount"] = param.OrderAmount;
            }

            if (!string.IsNullOrEmpty(param.GoodName)) {
                orderInfo["goodName"] = param.GoodName;
            }

            if (!string.IsNullOrEmpty(param.GoodsId)) {
                orderInfo["goodsId"] = param.GoodsId;
            }

            // The reply is read with snake_case keys such as "pay_time", unlike the camelCase keys
            // used in the request.
            CallRequestPayment(orderInfo, jsonData => {
                RequestGamePaymentSuccessResult result = new RequestGamePaymentSuccessResult
                {
                    ErrMsg = jsonData.OptGetString("errMsg"),
                    PayTime = jsonData.OptGetLong("pay_time")
                };

                // Gift stays unset unless the reply carries a "gift" object.
                JsonData giftObj = jsonData.OptGetObject("gift");
                if (giftObj != null) {
                    RequestGamePaymentGiftResult giftResult = new RequestGamePaymentGiftResult
                    {
                        GiftCode = giftObj.OptGetString("gift_code"),
                        GiftId = giftObj.OptGetLong("gift_id"),
                        Status = giftObj.OptGetString("status")
                    };
                    result.Gift = giftResult;
                }

                // Complete follows either Success or Fail on the bridge path, so it runs exactly
                // once per bridged request.
                param.Success?.Invoke(result);
                param.Complete?.Invoke();
            }, err => {
                param.Fail?.Invoke(err);
                param.Complete?.Invoke();
            });
        }

        /// <summary>
        /// The caller's orderInfo is forwarded as-is, with no key filtering. The reply data is
        /// discarded on success.
        /// </summary>
        public override void RequestGamePayment(Dictionary<string, object> orderInfo, Action successCallback = null, Action<int, string> errCallback = null)
        {
            if (!TTUtils.IsContainerRuntime()) {
                TTSDKLog.Error(TAG, "not in container runtime environment");
                errCallback?.Invoke(-1, "not in container runtime environment");
                return;
            }

            if (!CanIUse.RequestGamePayment) {
                ITTAPI.ShowNotSupportMessage("TTPayService.RequestGamePayment");
                errCallback?.Invoke(-2, "current container version not support");
                return;
            }

            CallRequestPayment(orderInfo, jsonData => {
                successCallback?.Invoke();
            }, err => {
                // ErrorInfo is flattened to its code and message, and ErrorType is not passed on.
                errCallback?.Invoke(err.ErrorCode, err.ErrMsg);
            });
        }

        private void onBuyGiftCallback(BuyGiftResult result)
        {
            _cacheBuyGiftCallback.Dispatch(result);
        }

        /// <summary>
        /// The callback is reached two ways: through the stored list when the native module raises
        /// onBuyGiftCallback, and directly from this bridge call's success reply.
        /// </summary>
        public override void OnBuyGift(BuyGiftCallback callback)
        {
            _cacheBuyGiftCallback.Add(callback);

            UNBridge.Call(MethodName_OnBuyGift, null, new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = (data) =>
                {
                    // Replies without "giftId" are dropped silently; for example, {"name":"x"}
                    // invokes nothing.
                    if (!data.ContainsKey("giftId"))
                    {
                        return;
                    }
                    BuyGiftResult result = new BuyGiftResult
                    {
                        Name = data.OptGetString("name"),
                        OrderAmount = data.OptGetInt("orderAmount"),
                        GiftId = data.OptGetString("giftId")
                    };
                    callback?.Invoke(result);
                },
                OnFail = (errData) =>
                {
                    // Failure and timeout are only logged, and the caller's callback is not told.
                    TTSDKLog.Error(TAG,
                        $"OnBuyGift Call Fail, errCode -->{errData.ErrorCode}, errMsg --> {errData.ErrMsg}" +
                        $", errorType --> {errData.ErrorType}");
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "OnBuyGift Call timeout");
                }
            }, CallMethodWait_Max);
        }

        private void CallRequestPayment(Dictionary<string, object> orderInfo,
            Action<JsonData> successCallback, Action<ErrorInfo> errCallback)
        {
            const string MethodName = "requestGamePayment";

            UNBridgeLib.BridgeCallBack bridgeCallBack = new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = (jsonData) => { successCallback?.Invoke(jsonData); },
                OnFail = (errData) =>
                {
                    // The bridge error is logged before being forwarded, so both overloads log
                    // failures even when the caller passes no handler.
                    TTSDKLog.Error(TAG, "Pay failed, err: {0}, errMsg: {1}, errorType: {2}",
                        errData.ErrorCode, errData.ErrMsg, errData.ErrorType);

                    errCallback?.Invoke(errData);
                }
            };

            // The dictionary is serialized to JSON text and nested as a string, so the payload is
            // {"param":{"orderInfo":"<json text>"}} rather than a nested object.
            var orderMap = new JsonData
            {
                ["orderInfo"] = JsonMapper.ToJson(orderInfo),
            };

            JsonData param = new JsonData
            {
                ["param"] = orderMap
            };

            UNBridge.Call(MethodName, param, bridgeCallBack, CallMethodWait_Max);
        }
    }
}
