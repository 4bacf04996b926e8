/*
 * Declares the payment service contract: error codes, pay channel, service type and order status
 * enums, a delegate for order status lookups, and abstract methods for module init, game payment
 * in two call forms, and a global gift purchase listener. BuyGiftResult carries one gift purchase
 * and reads and writes it as JSON under giftId, name and orderAmount.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    using UNBridgeLib.LitJson;

    [JObject]
    public class BuyGiftResult : IJsonObject
    {
        [JField(Name="giftId")]
        public string GiftId;

        [JField(Name="name")]
        public string Name;

        [JField(Name="orderAmount")]
        public int OrderAmount;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("giftId", GiftId);
            writer.Write("name", Name);
            writer.Write("orderAmount", OrderAmount);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("giftId", ref GiftId);
            reader.Read("name", ref Name);
            reader.Read("orderAmount", ref OrderAmount);
        }
    }

    public abstract class TTPayService
    {

        /// <summary>
        /// All error codes are negative, running from -1 to -7.
        /// </summary>
        public const int ERR_CODE_NOT_IN_UC_ENV   = -1;
        public const int ERR_CODE_PAY_NOT_SUPPORT = -2;
        public const int ERR_CODE_PAY_UNFINISHED  = -3;
        public const int ERR_CODE_INVALID_ORDER_INFO = -4;
        public const int ERR_CODE_PAY_FAILED = -5;
        public const int ERR_CODE_WX_LAUNCH_FAILED = -6;
        public const int ERR_CODE_WX_NOT_INSTALLED = -7;
        
        public enum PayChannel
        {
            Wechat = 0,
            Alipay = 1,
        }

        /// <summary>
        /// The numbers differ from PayChannel's: Wechat is 0 there and 3 here, so one enum cannot
        /// be cast directly to the other.
        /// </summary>
        public enum PayServiceType
        {
            Checkout = 1,
            Wechat   = 3,
            Alipay   = 4,
        }

        public enum PayStatus
        {
            PaySuccess      = 0,  // 支付成功
            PayTimeout      = 1,  // 支付超时
            PayFailed       = 2,  // 支付失败
            PayClosed       = 3,  // 支付关闭
            PayCancel       = 4,  // 支付取消
            /// <summary>
            /// PayUnknown is 9, set apart from the 0 to 4 range.
            /// </summary>
            PayUnknown      = 9,  // 订单缺失
        }
        
        /// <summary>
        /// Maps an order number and trade time to a PayStatus.
        /// </summary>
        public delegate PayStatus GetOrderStatusHandler(string orderNo, string tradeTime);

        [TTVersion(MinTTContainerAndroidVersion = "3.17")]
        public abstract void PayModuleInit();
        
        [TTVersion(MinTTContainerAndroidVersion = "5.13", WebGLMethod = "requestGamePayment")]
        public abstract void RequestGamePayment(
                Dictionary<string, object> orderInfo,
                Action payCallback = null,
                Action<int, string> errCallback = null
        );

        /// <summary>
        /// Object form; the callbacks travel in the param's Success, Fail and Complete fields
        /// instead of as separate arguments.
        /// </summary>
        public abstract void RequestGamePayment(RequestGamePaymentParam param);

        // 全局监听「赠送好友礼物」成功回调
        public abstract void OnBuyGift(BuyGiftCallback callback);
    }
}
