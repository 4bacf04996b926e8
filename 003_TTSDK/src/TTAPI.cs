namespace TTSDK
{
    #region requestPayment

    /// <summary>
    /// 查询账户余额指定参数
    /// </summary>
    public class TTCheckBalanceParam : ICallback<TTCheckBalanceResult, ErrorInfo, GeneralCallbackResult>
    {
        /// <summary>
        /// 原始代币数量，需大于 0
        /// </summary>
        public float amount;
        
        /// <summary>
        /// 货币类型
        /// diamond:钻石
        /// gold:金币
        /// silver:银币
        /// </summary>
        public string type;
    }

    /// <summary>
    /// 查询账户余额返回结果
    /// </summary>
    public class TTCheckBalanceResult : GeneralCallbackResult
    {
        /// <summary>
        /// 余额是否充足
        /// </summary>
        public bool is_sufficient;
    }
    
    /// <summary>
    /// 充值指定参数
    /// </summary>
    public class TTRechargeParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        /// <summary>
        /// 档位 id，当为自定义档位时，为空
        /// </summary>
        public string tier_id;
    }
    
    /// <summary>
    /// 支付指定参数
    /// </summary>
    public class TTPayParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        /// <summary>
        /// 交易订单号
        /// </summary>
        public string trade_order_id;
    }
    
    /// <summary>
    /// 唤起账户/充值页指定参数
    /// </summary>
    public class TTNavigateToBalanceParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        /// <summary>
        /// 页面类型
        /// all: 账户/充值页
        /// balance: 账户页
        /// recharge: 充值页
        /// </summary>
        public string type;
    }
    #endregion
}
