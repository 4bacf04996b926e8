/*
 * Declares one native call that navigates to a mini program and resolves to a typed success
 * result.
 */
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// 跳转管理模块。
    /// </summary>
    [NativeModule]
    internal interface INativeNavigateManagerModule
    {
        Task<CallResult<NavigateToMiniProgramSuccessResult>> navigateToMiniProgram(NavigateToMiniProgramParam param);
    }
}
