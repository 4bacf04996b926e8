/*
 * Declares two parameterless native vibration calls, short and long, each resolving to its own
 * typed success result.
 */
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// 振动服务模块。
    /// </summary>
    [NativeModule]
    internal interface INativeVibrateServiceModule
    {
        Task<CallResult<VibrateShortSuccessResult>> vibrateShort();

        Task<CallResult<VibrateLongSuccessResult>> vibrateLong();
    }
}
