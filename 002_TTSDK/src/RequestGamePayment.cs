using TTSDK.UNBridgeLib.LitJson;
using System;
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    [JObject]
    public class SuccessResult : IJsonObject
    {
        [JField(Name = "errMsg")]
        public string ErrMsg;

        public virtual void WriteJson(IJsonWriter writer)
        {
            // The key must match the JField name so reading and writing use the same JSON field.
            writer.Write("errMsg", ErrMsg);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("errMsg", ref ErrMsg);
        }
    }

    public class RequestGamePaymentGiftResult : GiftResult { }

    // RequestGamePayment API 支付成功后返回结果，客户可以http请求和自己的服务端查询到具体支付结果
    public class RequestGamePaymentSuccessResult
    {
        public string ErrMsg; // result 信息提示， "requestGamePayment:success"
        public long PayTime; // 支付时间
        public RequestGamePaymentGiftResult Gift; // 赠送物品信息
    }

    public class RequestGamePaymentParam
    {
        #region 必填参数
        public string Mode;       // "game" 固定游戏币支付, "custom"游戏币支付
        public int Env;           // 支付环境 1 沙盒 0 真机
        public string CurrencyType; // 目前仅支持 "CNY"
        public string Platform;     // "ios" 和 "android"

        #region 当 Mode='game'
        /// <summary>
        /// Total price is OrderAmount times BuyQuantity, e.g. 600 fen × 2 = 1200 fen.
        /// </summary>
        public int BuyQuantity;    // 购买的游戏币数量（只能是正整数，默认值为 1），最终支付价格为 orderAmount * buyQuantity
        #endregion

        #endregion

        #region 可选参数
        public string ZoneId;    // 游戏的大区

        public string CustomId;     // 玩家角色ID
        // 区分游戏玩家的参数，仅业务方自己记录，和游戏业务方的 userId 映射，字段约定如下
        // 1:玩家角色ID;      2:玩家账号ID;          3:aid;            4:机型;           5:android_id;         6:idfa;     7:设备分辨率;   
        // 8:os_version;   9:rom名称/版本;    10:imei ; 11:mac ; 12:ip; 13:渠道号;


        public string ExtraInfo;  // 开发者自定义字段

        #endregion

        #region 当 mode='custom'
        public int GoodType;             // 物品类型 1-普通充值 3-商店购买 4-任务奖励 5-礼包 6-成就兑换 7-抽奖 8-赠送 9-开宝箱
        /// <summary>
        /// In fen: 100 means one yuan. Zero is rejected on Android, so the minimum is 1.
        /// </summary>
        public int OrderAmount;          // 价格以分为单位。由于Android平台的限制，不允许为 0 元订单，默认值为 1
        public string GoodName;          // 物品名称
        public string GoodsId;           // 物品ID
        #endregion

        #region 回调函数
        /// <summary>
        /// Success receives a RequestGamePaymentSuccessResult; PayTime and Gift come from the
        /// platform response.
        /// </summary>
        public RequestGamePaymentSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;
        #endregion

    }
}
