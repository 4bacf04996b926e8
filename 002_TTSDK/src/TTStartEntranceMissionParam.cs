namespace TTSDK
{
    /// <summary>
    /// 任务开始前，在开始前通过这个接口查询当前玩家的虚拟资产是否足够
    /// </summary>
    public class TTStartEntranceMissionParam : ICallback<TTCheckBalanceResult, ErrorInfo, GeneralCallbackResult>
    {
    }
}
