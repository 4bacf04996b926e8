using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    #region 打开抖音小店商家客服窗口
    /// <summary>
    /// 客服组件结果数据
    /// </summary>
    public class GiftResult
    {
        /// <summary>
        /// Gift fields are filled from the host response. Status is always absent from it.
        /// </summary>
        public long GiftId;
        public string GiftCode;
        /// <summary>
        /// 已废弃，后端没有返回该字段
        /// </summary>
        public string Status;
    }

    /// <summary>
    /// 打开抖音小店商家客服窗口的赠品结果
    /// </summary>
    public class OpenAwemeCustomerGiftResult : GiftResult
    {
    }

    /// <summary>
    /// 打开抖音小店商家客服窗口结果
    /// </summary>
    public class OpenAwemeCustomerSuccessResult
    {
        public string ErrMsg;
        public long PayTime;

        /// <summary>
        /// 赠品信息
        /// </summary>
        public OpenAwemeCustomerGiftResult Gift;
    }

    /// <summary>
    /// 打开抖音小店商家客服窗口的配置
    /// </summary>
    public class OpenAwemeCustomerServiceParam
    {
        /// <summary>
        /// 购买数量，如果不填，则默认为1
        /// </summary>
        public int BuyQuantity;

        /// <summary>
        /// 自定义上传的内部订单id
        /// </summary>
        public string CustomId;

        /// <summary>
        /// 选填商品的支付方式，默认为"money"
        /// </summary>
        public string CurrencyType;

        /// <summary>
        /// 充值分区id，currency_type为coin时必填
        /// </summary>
        public string ZoneId;

        /// <summary>
        /// 选填透传信息
        /// </summary>
        public string ExtraInfo;

        /// <summary>
        /// 商品类型  活动礼包
        /// </summary>
        public int GoodType;

        /// <summary>
        /// 实际支付金额
        /// </summary>
        public int OrderAmount;

        /// <summary>
        /// 商品名称
        /// </summary>
        public string GoodName;

        /// <summary>
        /// 商品Id
        /// </summary>
        public string GoodsId;

        /// <summary>
        /// 用户点击"确定"按钮并成功调用支付后的的回调
        /// </summary>
        public OpenAwemeCustomerSuccessCallback Success;

        /// <summary>
        /// 客服窗口调用失败的回调
        /// </summary>
        public Action<ErrorInfo> Fail;

        /// <summary>
        /// 成功与失败的回调
        /// </summary>
        public Action Complete;
    }
    #endregion

    /// <summary>
    /// 客服
    /// </summary>
    public class TTCustomerService
    {
    }
}
