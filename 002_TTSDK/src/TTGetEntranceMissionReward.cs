/*
 * Parameter and result types for the entrance mission reward call. The result adds a daily
 * canReceiveReward flag.
 */
namespace TTSDK
{
    public class TTGetEntranceMissionRewardParam : ICallback<TTGetEntranceMissionRewardResult, ErrorInfo, GeneralCallbackResult>
    {
    }

    public class TTGetEntranceMissionRewardResult : GeneralCallbackResult
    {
        public bool canReceiveReward;   //入口任务每日是否可领取标记
    }
}
