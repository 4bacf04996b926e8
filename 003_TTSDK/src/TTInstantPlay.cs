/*
 * These types carry instant-play status, live settings, and game-progress upload and sync. Result
 * classes read host JSON keys through JField. Parameter classes hold Success, Fail and Complete
 * callbacks. UploadGameProgressParam also carries the progress itself as a serialized 'data'
 * string.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 这个回调会在从非即玩场景进入即玩场景上报一次，后续仅从一个即玩场景进入另一个即玩场景上报
    /// 从即玩场景退出回调固定为 false，且仅一次（页面销毁）。
    /// 试玩包不会触发该回调
    /// 没有进入过即玩场景时不会触发该回调
    /// </summary>
    [JObject]
    public class OnInstantPlayStatusChangeResult
    {
        /// <summary>
        /// 加载即玩场景时为 true，离开即玩场景时为 false
        /// </summary>
        [JField(Name = "instantPlayStatus")]
        public bool InstantPlayStatus;
    }

    [JObject]
    public class GetLiveSettingResult
    {
        /// <summary>
        /// 即玩场景中返回 true，开播场景中返回 false
        /// </summary>
        [JField(Name = "instantPlay")]
        public bool InstantPlay;

        /// <summary>
        /// 直播间 Owner 侧返回 true；直播间观众侧或非直播场景返回 false
        /// </summary>
        [JField(Name = "isAnchor")]
        public bool IsAnchor;

        /// <summary>
        /// 用户使用视频直播功能返回 true；未使用或其他直播场景返回 false
        /// </summary>
        [JField(Name = "isVideoLive")]
        public bool IsVideoLive;

        /// <summary>
        /// 用于返回数据获取失败原因
        /// </summary>
        [JField(Name = "errMsg")]
        public string ErrMsg;
    }

    /// <summary>
    /// Carries no JObject or JField attributes, so it holds only the three callbacks and no request
    /// data.
    /// </summary>
    public class GetLiveSettingParam
    {
        public Action<GetLiveSettingResult> Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;
    }

    [JObject]
    public class UploadGameProgressResult
    {
        [JField(Name = "errMsg")]
        public string ErrMsg;
    }

    [JObject]
    public class UploadGameProgressParam
    {
        public Action<UploadGameProgressResult> Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;

        /// <summary>
        /// The progress travels as one string under 'data'. Any structure inside it is up to the
        /// caller.
        /// </summary>
        [JField(Name = "data")]
        public string Data;
    }

    [JObject]
    public class SyncGameProgressResult
    {
        [JField(Name = "errMsg")]
        public string ErrMsg;
        /// <summary>
        /// Holds the progress string returned by sync, under the same 'data' key that upload
        /// writes.
        /// </summary>
        [JField(Name = "data")]
        public string Data;
    }

    /// <summary>
    /// Like GetLiveSettingParam, it holds callbacks only and sends no fields.
    /// </summary>
    public class SyncGameProgressParam
    {
        public Action<SyncGameProgressResult> Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;
    }
}
