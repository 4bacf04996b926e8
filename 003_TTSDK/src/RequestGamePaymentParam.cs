/*
 * Holds the order fields and the success, fail and complete callbacks for one game payment
 * request, passed whole to RequestGamePayment(RequestGamePaymentParam).
 */
using System;

namespace TTSDK
{
    public class RequestGamePaymentParam
    {
        public string Mode;

        public int Env;

        public string CurrencyType;

        public string Platform;

        public int BuyQuantity;

        public string ZoneId;

        public string CustomId;

        public string ExtraInfo;

        public int GoodType;

        public int OrderAmount;

        public string GoodName;

        public string GoodsId;

        public RequestGamePaymentSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;
    }
}
