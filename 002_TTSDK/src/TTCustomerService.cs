/*
 * Data types for a customer-service payment request and its result. The param object carries order
 * fields plus success, fail and complete callbacks, and the success result may embed gift details.
 */
using System;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// Plain public fields with no validation; GiftId defaults to 0 and the strings to null until
    /// they are filled.
    /// </summary>
    public class GiftResult
    {
        /// <summary>
        /// 赠送的礼物 id
        /// </summary>
        public long GiftId;

        /// <summary>
        /// 兑换码，礼物赠送成功才返回
        /// </summary>
        public string GiftCode;

        /// <summary>
        /// 支付结果状态，支付成功返回 `ORDER_SUCCESS`，支付取消返回 'ORDER_CANCEL'
        /// </summary>
        public string Status;
    }
    
    /// <summary>
    /// Adds nothing to GiftResult; it only gives the gift inside a success result its own type
    /// name.
    /// </summary>
    public class OpenAwemeCustomerGiftResult : GiftResult
    {
    }

    /// <summary>
    /// Gift stays null when no gift data was returned, so callers should check it before reading
    /// GiftId.
    /// </summary>
    public class OpenAwemeCustomerSuccessResult
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg;

        /// <summary>
        /// 支付时间
        /// </summary>
        public long PayTime;

        /// <summary>
        /// 直播间赠送礼物信息，直播间无返回该字段
        /// </summary>
        public OpenAwemeCustomerGiftResult Gift;
    }

    /// <summary>
    /// OrderAmount is an int in the smallest currency unit, so 600 means 6.00; BuyQuantity and
    /// GoodType default to 0 if they are not set.
    /// </summary>
    public class OpenAwemeCustomerServiceParam
    {
        /// <summary>
        /// 购买数量
        /// </summary>
        public int BuyQuantity;
        
        /// <summary>
        /// 开发者的订单 id（保证唯一性）
        /// </summary>
        public string CustomId;

        /// <summary>
        /// 代币类型，目前仅支持抖币
        /// </summary>
        public string CurrencyType;

        /// <summary>
        /// 支付方自定义透传字段，回调时透传
        /// </summary>
        public string ZoneId;
        
        /// <summary>
        /// 冗余信息，回调时透传
        /// </summary>
        public string ExtraInfo;

        /// <summary>
        /// 商品类型，0-其它虚拟商品，1-实物商品，3-虚拟币
        /// </summary>
        public int GoodType;

        /// <summary>
        /// 原始总金额，单位分
        /// </summary>
        public int OrderAmount;
        
        /// <summary>
        /// 商品名称
        /// </summary>
        public string GoodName;
        
        /// <summary>
        /// 商品 id
        /// </summary>
        public string GoodsId;


        /// <summary>
        /// 接口调用成功后触发
        /// </summary>
        public OpenAwemeCustomerSuccessCallback Success;
        
        /// <summary>
        /// 接口调用失败后触发
        /// </summary>
        public Action<ErrorInfo> Fail;
        
        /// <summary>
        /// 接口调用完成后触发
        /// </summary>
        public Action Complete;
    }
    
    /// <summary>
    /// Declares no members.
    /// </summary>
    public class TTCustomerService
    {
        
    }
}
