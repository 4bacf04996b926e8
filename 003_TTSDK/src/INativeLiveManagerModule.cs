/*
 * Declares the native live module. It has two awaited calls, for live status and for operating a
 * game live session, plus two events that carry screen-size changes and instant-play status
 * changes.
 */
using System;
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// 直播管理模块。
    /// </summary>
    [NativeModule]
    internal interface INativeLiveManagerModule
    {
        Task<CallResult<GetLiveStatusSuccessResult>> getLiveStatus(GetLiveStatusParam param);

        event Action<OnXScreenSizeChangeResult> onXScreenSizeChange;

        Task<CallResult<OperateGameLiveSuccessResult>> operateGameLive(OperateGameLiveParam param);

        event Action<OnInstantPlayStatusChangeResult> onInstantPlayStatusChange;
    }
}
