/*
 * Declares the native feed module. It has an event for feed-status changes and two awaited calls,
 * one to store feed data and one to fetch it, each returning a typed CallResult.
 */
using System;
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// 信息流管理模块。
    /// </summary>
    [NativeModule]
    internal interface INativeFeedManagerModule
    {
        event Action<OnFeedStatusChangeResult> onFeedStatusChange;

        Task<CallResult<StoreFeedDataSuccessResult>> storeFeedData(StoreFeedDataParam param);

        Task<CallResult<GetFeedDataSuccessResult>> getFeedData(GetFeedDataParam param);
    }
}
