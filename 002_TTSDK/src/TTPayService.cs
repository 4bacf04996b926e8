/*
 * Abstract payment service contract. Implementations initialise the module and request game
 * payments either from a raw order dictionary with success and error delegates or from a
 * RequestGamePaymentParam carrying its own callbacks. They also register a gift-purchase callback.
 * The nested enums and negative error-code constants define the values implementations share.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    public abstract class TTPayService
    {
        #region Enum

        /// <summary>
        /// The numbering is explicit and skips 2 (1, 3, 4), so values must be converted by number,
        /// not by position.
        /// </summary>
        public enum PayServiceType
        {
            Checkout = 1,
            Wechat = 3,
            Alipay = 4
        }

        public enum PayChannel
        {
            Wechat = 0,
            Alipay = 1
        }

        /// <summary>
        /// 支付状态
        /// </summary>
        public enum PayStatus
        {
            /// <summary>
            /// 成功
            /// </summary>
            PaySuccess = 0,
            /// <summary>
            /// 超时
            /// </summary>
            PayTimeout = 1,
            /// <summary>
            /// 失败
            /// </summary>
            PayFailed = 2,
            /// <summary>
            /// 订单关闭
            /// </summary>
            PayClosed = 3,
            /// <summary>
            /// 取消
            /// </summary>
            PayCancel = 4,

            /// <summary>
            /// 未知
            /// </summary>
            PayUnknown = 9
        }

        #endregion

        /// <summary>
        /// The codes run consecutively from -1 to -7; the mock pay service reports -1 for its
        /// failures.
        /// </summary>
        public const int ERR_CODE_NOT_IN_UC_ENV           = -1;
        public const int ERR_CODE_PAY_NOT_SUPPORT         = -2;
        public const int ERR_CODE_PAY_UNFINISHED          = -3;
        public const int ERR_CODE_INVALID_ORDER_INFO      = -4;
        public const int ERR_CODE_PAY_FAILED              = -5;
        public const int ERR_CODE_WX_LAUNCH_FAILED        = -6;
        public const int ERR_CODE_WX_NOT_INSTALLED        = -7;

        /// <summary>
        /// 支付模块初始化
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "3.17")]
        public abstract void PayModuleInit();

        /// <summary>
        /// Maps an order number and trade time to a PayStatus; no member of this class takes or
        /// returns this delegate.
        /// </summary>
        public delegate PayStatus GetOrderStatusHandler(string orderNo, string tradeTime);

        /// <summary>
        /// 发起支付
        /// </summary>
        /// <param name="orderInfo">RequestGamePayment的参数，使用方式详见支付文档</param>
        /// <param name="payCallback">支付成功的回调</param>
        /// <param name="errCallback">支付失败或者取消的回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.13", WebGLMethod = "requestGamePayment")]
        public abstract void RequestGamePayment(Dictionary<string, object> orderInfo, Action payCallback = null, Action<int, string> errCallback = null);

        /// <summary>
        /// 发起支付
        /// </summary>
        /// <param name="param">RequestGamePaymentParam的参数，使用方式详见支付文档</param>
        public abstract void RequestGamePayment(RequestGamePaymentParam param);

        /// <summary>
        /// 设置拉起礼物购买面板时候的回调
        /// </summary>
        /// <param name="callback"></param>
        public abstract void OnBuyGift(BuyGiftCallback callback);
    }
}
