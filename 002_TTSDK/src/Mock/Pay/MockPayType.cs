namespace TTSDK.Mock.Pay
{
    /// <summary>
    /// Which payment prompt MockPayView shows, and so which result buttons it draws.
    /// </summary>
    internal enum MockPayType
    {
        CheckBalance,
        Recharge,
        Pay,
        NavigateToBalance,
    }
}
