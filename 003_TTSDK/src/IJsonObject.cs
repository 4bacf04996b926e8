/*
 * Declares the result types that bridge calls return: SuccessResult reads and writes its single
 * ErrMsg field under the "errMsg" key through IJsonWriter and IJsonReader, and the payment result
 * carries the pay time and an optional gift object.
 */
namespace TTSDK
{
    /// <summary>
    /// 跨平台基础对象
    /// 所有返回结果应该继承这个对象
    /// </summary>
    [JObject]
    public class SuccessResult : IJsonObject
    {
        [JField(Name = "errMsg")]
        public string ErrMsg;

        /// <summary>
        /// Virtual so derived results can add fields; an override that skips this base call leaves
        /// errMsg out of the output.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("errMsg", ErrMsg);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("errMsg", ref ErrMsg);
        }
    }

    /// <summary>
    /// UJsonObject基础上的requestPayment请求成功返回
    /// </summary>
    public class RequestGamePaymentGiftResult : GiftResult
    {
    }
    
    /// <summary>
    /// UJsonObject基础上的requestPayment请求成功返回
    /// </summary>
    public class RequestGamePaymentSuccessResult
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public string ErrMsg;

        /// <summary>
        /// 支付成功的时间
        /// </summary>
        public long PayTime;
        
        /// <summary>
        /// 用户在游戏展示的货币给予档位下存在赠、返送货币时，在下面对象返回
        /// </summary>
        public RequestGamePaymentGiftResult Gift;
    }
}
