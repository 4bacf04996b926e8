/*
 * Parameter and result types for the revisit mission reward call. The result carries a success
 * flag and two scene names.
 */
namespace TTSDK
{
    public class TTGetRevisitMissionRewardParam : ICallback<TTGetRevisitMissionRewardResult, ErrorInfo, GeneralCallbackResult>
    {
    }

    public class TTGetRevisitMissionRewardResult : GeneralCallbackResult
    {
        public bool canReceiveReward;   //流失召回奖励是否获取成功
        public string rewardScene;      //流失召回奖励领取场景名
        public string scene;            //流失召回领奖承接场景名
    }
}
