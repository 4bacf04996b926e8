/*
 * Declares one native call that operates the feedback log and resolves to an untyped CallResult.
 */
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// 日志管理模块。
    /// </summary>
    [NativeModule]
    internal interface INativeLogManagerModule
    {
        Task<CallResult> operateFeedbackLog(OperateFeedbackLogParam param);
    }
}
