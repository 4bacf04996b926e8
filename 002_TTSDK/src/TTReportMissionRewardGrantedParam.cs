/*
 * Parameter type with no members of its own. It uses GeneralCallbackResult, ErrorInfo and
 * GeneralCallbackResult as its callback types.
 */
namespace TTSDK
{
    public class TTReportMissionRewardGrantedParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
    }
}
