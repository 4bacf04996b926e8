/*
 * Declares three native realtime-log calls: add a filter message, set one, and send a realtime
 * log. All three take the same OperateRealtimeLogParam and resolve to an untyped CallResult.
 */
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// 实时日志管理模块。
    /// </summary>
    [NativeModule]
    internal interface INativeRealtimeLogManagerModule
    {
        Task<CallResult> addFilterMsg(OperateRealtimeLogParam param);

        Task<CallResult> setFilterMsg(OperateRealtimeLogParam param);

        Task<CallResult> sendRealtimeLog(OperateRealtimeLogParam param);
    }
}
