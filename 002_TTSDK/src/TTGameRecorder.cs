/*
 * Defines the screen recording and video sharing API a game calls: enable recording, start and
 * stop a capture, query its duration and state, and share the resulting video. The nested
 * delegates are the callback shapes for start, completion, error and share outcomes. TimeRange
 * values passed to Stop select clips, and GetVideoRecordState and GetVideoShareState return the
 * two state enums. Every operation is abstract, so behavior comes from subclasses, and only the
 * share-toast flag is stored here. Start defaults to recording audio with maxRecordTimeSec 600,
 * and Stop defaults to no clip ranges with autoMerge on.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public abstract class TTGameRecorder
    {
        /// <summary>
        /// 录制开始回调
        /// </summary>
        public delegate void OnRecordStartCallback();

        /// <summary>
        /// 录制完成回调
        /// </summary>
        public delegate void OnRecordCompleteCallback(string videoPath);

        /// <summary>
        /// 录制错误回调。若开始录制失败，后续相关接口调用都会失败！
        /// </summary>
        public delegate void OnRecordErrorCallback(int errCode, string errMsg);   //开始录制失败，后续相关接口调用都会失败

        /// <summary>
        /// 片段的起始
        /// </summary>
        public class TimeRange
        {
            /// <summary>
            /// The fields are public and mutable, so a range can be changed after it is built.
            /// </summary>
            public int start;
            public int end;

            /// <summary>
            /// Stores both bounds exactly as given. The constructor does not check that start is
            /// less than end.
            /// </summary>
            public TimeRange(int start, int end)
            {
                this.start = start;
                this.end = end;
            }
        }

        /// <summary>
        /// 视频录制状态
        /// </summary>
        public enum VideoRecordState
        {
            /// <summary>
            /// 录制中
            /// </summary>
            RECORD_STARTING = 0,
            /// <summary>
            /// Explicit values pin each state to a fixed integer. RECORD_STARTED is 1 and
            /// RECORD_VIDEO_TOO_SHORT is 8, and reordering the members would not change them.
            /// </summary>
            RECORD_STARTED = 1,
            RECORD_PAUSING = 2,
            RECORD_PAUSED = 3,
            RECORD_STOPING = 4,
            RECORD_STOPED = 5,
            RECORD_COMPLETED = 6,
            RECORD_ERROR = 7,
            RECORD_VIDEO_TOO_SHORT = 8,
        }

        /// <summary>
        /// 视频分享状态
        /// </summary>
        public enum VideoShareState
        {
            /// <summary>
            /// Numbered implicitly from 0, so NONE is 0, SHARE_FAILED is 4 and
            /// default(VideoShareState) is NONE. Inserting a member shifts the values of the
            /// members after it.
            /// </summary>
            NONE,
            SHARING,
            WAITING_CALLBACK,
            /// <summary>
            /// SHARE_SUCCESS, SHARE_FAILED and SHARE_CANCELLED line up with the three share
            /// callbacks: success, failed and cancelled.
            /// </summary>
            SHARE_SUCCESS,
            SHARE_FAILED,
            SHARE_CANCELLED,
        }

        /// <summary>
        /// Each member carries a TTVersion attribute with a minimum Android container version, and
        /// some also name a WebGL method. Sharing with a title and topics and sharing with JSON
        /// both name the same WebGL method, ucShare.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public abstract void SetEnabled(bool enabled);

        /// <summary>
        /// 查询录屏设置。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public abstract bool GetEnabled();

        /// <summary>
        /// 设置视频编码关键帧的间距(默认 3000)
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.23.0")]
        public abstract void SetCustomKeyFrameInterval(int millisecond, System.Action<bool> callBack);

        /// <summary>
        /// 开始录制或回放。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0",
                   WebGLMethod = "StartRecord")]
        public abstract bool Start(bool isRecordAudio = true,
                                   int maxRecordTimeSec = 600,
                                   OnRecordStartCallback startCallback = null,
                                   OnRecordErrorCallback errorCallback = null,
                                   OnRecordCompleteCallback timeoutCallback = null); //主动停止的话不会启动

        /// <summary>
        /// 停止录制或回放。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0",
                   WebGLMethod = "StopRecord")]
        public abstract bool Stop(OnRecordCompleteCallback completeCallback = null,
                                  OnRecordErrorCallback errorCallback = null,
                                  List<TimeRange> clipRanges = null,
                                  bool autoMerge = true);

        /// <summary>
        /// 查询录制时长。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public abstract int GetRecordDuration();

        /// <summary>
        /// 获取录制状态。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public abstract VideoRecordState GetVideoRecordState();

        /// <summary>
        /// 未配置任何音频时，会将该设置中的配乐添加到录制的视频中。（传入 bgm name）
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "3.14.0")]
        public abstract void SetDefaultBgm(string defaultBgm);

        /// <summary>
        /// 获取分享状态。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public abstract VideoShareState GetVideoShareState();

        /// <summary>
        /// 分享视频。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0",
                   WebGLMethod = "ShareVideo")]
        public abstract bool ShareVideo(OnShareVideoSuccessCallback successCallback,
                                        OnShareVideoFailedCallback failedCallback,
                                        OnShareVideoCancelledCallback cancelledCallback);

        /// <summary>
        /// The optional parameter lets invokers call this delegate with no argument, in which case
        /// result is null.
        /// </summary>
        public delegate void OnShareVideoSuccessCallback(Dictionary<string, object> result = null);

        /// <summary>
        /// A share failure carries only a message string, unlike OnRecordErrorCallback, which also
        /// gets an integer code.
        /// </summary>
        public delegate void OnShareVideoFailedCallback(string errMsg);

        /// <summary>
        /// Cancellation is reported separately from failure and carries no arguments.
        /// </summary>
        public delegate void OnShareVideoCancelledCallback();

        /// <summary>
        /// 指定分享的视频标题和话题。<param/>如果使用该能力，则必须<paramref name="title"/>和<paramref name="topics"/>参数，
        /// <param/>且分享的视频必须由<see cref="SetEnabled"/>、<see cref="Start"/>、<see cref="Stop"/>组合生成
        /// </summary>
        /// <param name="successCallback">操作成功回调</param>
        /// <param name="failedCallback">操作失败回调</param>
        /// <param name="cancelledCallback">用户取消回调</param>
        /// <param name="title">视频标题</param>
        /// <param name="topics">话题</param>
        /// <returns>true：开始分享；false：分享失败</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.1",
                   WebGLMethod = "ucShare")]
        public abstract bool ShareVideoWithTitleTopics(OnShareVideoSuccessCallback successCallback,
                                                       OnShareVideoFailedCallback failedCallback,
                                                       OnShareVideoCancelledCallback cancelledCallback,
                                                       string title,
                                                       List<string> topics);

        /// <summary>
        /// 指定分享的视频的json参数。<param/>如果使用该能力，则必须<paramref name="shareJson"/>参数， 且分享的视频必须由
        /// <see cref="SetEnabled"/>、<see cref="Start"/>、<see cref="Stop"/>组合生成
        /// </summary>
        /// <param name="successCallback">操作成功回调</param>
        /// <param name="failedCallback">操作失败回调</param>
        /// <param name="cancelledCallback">用户取消回调</param>
        /// <param name="shareJson">分享视频json参数</param>
        /// <returns>true：开始分享；false：分享失败</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.1",
                   WebGLMethod = "ucShare")]
        public abstract bool ShareVideoWithJson(OnShareVideoSuccessCallback successCallback,
                                                OnShareVideoFailedCallback failedCallback,
                                                OnShareVideoCancelledCallback cancelledCallback,
                                                JsonData shareJson);

        /// <summary>
        /// 分享成功后，游戏弹到图层右下角生成游戏按钮
        /// </summary>
        protected bool m_IsShowShareVideoToastMessage = true;

        /// <summary>
        /// 分享成功后，游戏弹到图层右下角生成游戏按钮
        /// </summary>
        public bool IsShowShareVideoToast
        {
            // Reads the protected field. Subclasses may use the field directly, and because the
            // property adds no logic, the two always agree.
            get
            {
                return m_IsShowShareVideoToastMessage;
            }

            // The flag defaults to true until set, and any bool is stored as is.
            set
            {
                m_IsShowShareVideoToastMessage = value;
            }
        }
    }
}
