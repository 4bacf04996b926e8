/*
 * Declares one native call that sets a preferred frame rate and resolves to an untyped CallResult.
 */
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// 引擎服务模块。
    /// </summary>
    [NativeModule]
    internal interface INativeEngineServiceModule
    {
        Task<CallResult> setPreferredFramesPerSecond(SetPreferredFramesPerSecondParam param);
    }
}
