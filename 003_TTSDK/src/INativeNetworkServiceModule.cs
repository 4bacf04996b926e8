/*
 * Declares the native network module: a parameterless awaited query for the network type, and two
 * events for status and level changes. The level event carries the weak-change result type.
 */
using System;
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// 网络服务模块。
    /// </summary>
    [NativeModule]
    internal interface INativeNetworkServiceModule
    {
        Task<CallResult<GetNetworkSuccessResult>> getNetworkType();

        event Action<OnNetworkStatusChangeResult> onNetworkStatusChange;

        event Action<OnNetworkWeakChangeResult> onNetworkLevelChange;
    }
}
