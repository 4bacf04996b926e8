/*
 * Parameter and result types for the shortcut mission reward call. The result adds one
 * canReceiveReward flag.
 */
namespace TTSDK
{
    public class TTGetShortcutMissionRewardParam: ICallback<TTGetShortcutMissionRewardResult, ErrorInfo, GeneralCallbackResult>
    {
    }

    public class TTGetShortcutMissionRewardResult : GeneralCallbackResult
    {
        public bool canReceiveReward;   //快捷方式任务是否可领取的结果
    }
}
