/*
 * Parameter and result types for the mission reward calls. Each Param class is empty and gets its
 * success, fail and complete callback types from its ICallback arguments. Every fail type is
 * ErrorInfo, and each result extends GeneralCallbackResult with the fields that call returns.
 */
namespace TTSDK
{
    #region StartEntranceMission

    /// <summary>
    /// Unlike the others, this success callback receives TTCheckBalanceResult rather than a
    /// mission-specific result.
    /// </summary>
    public class TTStartEntranceMissionParam : ICallback<TTCheckBalanceResult, ErrorInfo, GeneralCallbackResult>
    {
    }

    #endregion

    #region GetEntranceMissionReward

    public class TTGetEntranceMissionRewardParam : ICallback<
        TTGetEntranceMissionRewardResult,
        ErrorInfo,
        GeneralCallbackResult>
    {
    }


    public class TTGetEntranceMissionRewardResult : GeneralCallbackResult
    {
        public bool canReceiveReward;
    }

    #endregion
    
    #region TTGetRevisitMissionReward

    public class TTGetRevisitMissionRewardParam : ICallback<
        TTGetRevisitMissionRewardResult,
        ErrorInfo,
        GeneralCallbackResult>
    {
    }


    /// <summary>
    /// Besides the reward flag, the revisit result carries two scene strings.
    /// </summary>
    public class TTGetRevisitMissionRewardResult : GeneralCallbackResult
    {
        public bool canReceiveReward;
        public string rewardScene;
        public string scene;
    }

    #endregion

    #region TTReportMissionRewardGranted

    //reportMissionRewardGranted success callback.  Reserved. Now no current return data
    public class TTReportMissionRewardGrantedParam :
        ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
    }

    #endregion

    #region TTGetShortcutMissionReward

    public class TTGetShortcutMissionRewardParam : ICallback<
        TTGetShortcutMissionRewardResult,
        ErrorInfo,
        GeneralCallbackResult>
    {
    }


    public class TTGetShortcutMissionRewardResult : GeneralCallbackResult
    {
        public bool canReceiveReward;
    }

    #endregion
}
