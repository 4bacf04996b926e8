using System.Collections.Generic;
using JetBrains.Annotations;

using UnityEngine.Scripting;

namespace TTSDK
{
    /// <summary>
    /// Screen recording and video sharing API. TTVersion marks the lowest container version and the
    /// WebGL method for each member. SetEnabled(true) records automatically, while false waits for
    /// Start. The key frame interval is in milliseconds, at most 10*1000, which is 10000. Start's
    /// default maxRecordTimeSec of 600 is the top of the allowed range of 3 to 600 seconds. Start
    /// and Stop return whether the call was made; results arrive through the callbacks. Stop's
    /// clipRanges defaults to null and autoMerge to true. ShareVideoWithTitleTopics and
    /// ShareVideoWithJson both map to the WebGL method ucShare.
    /// </summary>
    public abstract class TTGameRecorder
    {
        /// <summary>
        /// `true` 会自动录制
        /// `false` 需调用start后，才会进行录制
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public abstract void SetEnabled(bool enabled);

        /// <summary>
        /// 获取实时录屏是否开启
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public abstract bool GetEnabled();

        /// <summary>
        /// 设置录屏关键帧间隔，单位毫秒
        /// </summary>
        /// <param name="millisecond">设定的关键帧间隔，最大值为10*1000</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.23.0")]
        public abstract void SetCustomKeyFrameInterval(int millisecond, System.Action<bool> callBack);

        /// <summary>
        /// 开始录屏
        /// </summary>
        /// <param name="isRecordAudio">是否录制麦克风声音，包括扩音器放音</param>
        /// <param name="maxRecordTimeSec">最大录制时长（s）（范围：【3，600】）</param>
        /// <param name="startCallback">录屏开始回调</param>
        /// <param name="errorCallback">错误回调</param>
        /// <param name="timeoutCallback">录屏超时回调</param>
        /// <returns>是否调用成功</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "StartRecord")]
        public abstract bool Start(
            bool isRecordAudio = true,
            int maxRecordTimeSec = 600,
            OnRecordStartCallback startCallback = null,
            OnRecordErrorCallback errorCallback = null,
            OnRecordCompleteCallback timeoutCallback = null);

        /// <summary>
        /// 结束录屏
        /// </summary>
        /// <param name="completeCallback">录屏完成回调</param>
        /// <param name="errorCallback">错误回调</param>
        /// <param name="clipRanges">要剪辑的视频时间段</param>
        /// <param name="autoMerge">是否自动合成视频</param>
        /// <returns>是否调用成功</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "StopRecord")]
        public abstract bool Stop(
            OnRecordCompleteCallback completeCallback = null,
            OnRecordErrorCallback errorCallback = null,
            List<TimeRange> clipRanges = null,
            bool autoMerge = true);

        /// <summary>
        /// 获取录屏时长
        /// </summary>
        /// <returns>录屏时长（单位/秒）</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public abstract int GetRecordDuration();

        /// <summary>
        /// 获取录制状态
        /// </summary>
        /// <returns>录制状态</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public abstract VideoRecordState GetVideoRecordState();

        /// <summary>
        /// 全局默认分享音乐
        /// </summary>
        /// <param name="defaultBgm">默认分享音乐</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.14.0")]
        public abstract void SetDefaultBgm(string defaultBgm);

        /// <summary>
        /// 获取视频分享状态
        /// </summary>
        /// <returns>分享状态</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public abstract VideoShareState GetVideoShareState();

        /// <summary>
        /// 分享视频
        /// </summary>
        /// <returns>是否调用成功</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "ShareVideo")]
        public abstract bool ShareVideo(
            OnShareVideoSuccessCallback successCallback,
            OnShareVideoFailedCallback failedCallback,
            OnShareVideoCancelledCallback cancelledCallback);

        /// <summary>
        /// 分享视频，可设置标题和话题
        /// </summary>
        /// <param name="successCallback">分享视频成功回调</param>
        /// <param name="failedCallback">分享视频失败回调</param>
        /// <param name="cancelledCallback">分享视频取消回调</param>
        /// <param name="title">标题</param>
        /// <param name="topics">话题列表</param>
        /// <returns>是否调用成功</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.1", WebGLMethod = "ucShare")]
        public abstract bool ShareVideoWithTitleTopics(
            OnShareVideoSuccessCallback successCallback,
            OnShareVideoFailedCallback failedCallback,
            OnShareVideoCancelledCallback cancelledCallback,
            string title,
            List<string> topics);

        /// <summary>
        /// 分享视频，可设置分享的视频信息
        /// </summary>
        /// <param name="successCallback">分享视频成功回调</param>
        /// <param name="failedCallback">分享视频失败回调</param>
        /// <param name="cancelledCallback">分享视频取消回调</param>
        /// <param name="shareJson">分享视频信息</param>
        /// <returns>是否调用成功</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.1", WebGLMethod = "ucShare")]
        public abstract bool ShareVideoWithJson(
            OnShareVideoSuccessCallback successCallback,
            OnShareVideoFailedCallback failedCallback,
            OnShareVideoCancelledCallback cancelledCallback,
            UNBridgeLib.LitJson.JsonData shareJson);

        /// <summary>
        /// 时间段
        /// </summary>
        public class TimeRange
        {
            /// <summary>
            /// Stored as given. Nothing here checks that start is before end or that either is
            /// non-negative.
            /// </summary>
            public int start;
            public int end;

            /// <summary>
            /// 初始化时间段
            /// </summary>
            /// <param name="start">起始时间</param>
            /// <param name="end">结束时间</param>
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
            /// Values are implicit: RECORD_STARTING is 0 and RECORD_VIDEO_TOO_SHORT is 8. Inserting
            /// or reordering members changes the numbers.
            /// </summary>
            RECORD_STARTING,
            RECORD_STARTED,
            RECORD_PAUSING,
            RECORD_PAUSED,
            RECORD_STOPING,
            RECORD_STOPED,
            RECORD_COMPLETED,
            RECORD_ERROR,
            RECORD_VIDEO_TOO_SHORT //视频过短
        }

        /// <summary>
        /// 分享视频状态
        /// </summary>
        public enum VideoShareState
        {
            /// <summary>
            /// NONE is 0, so a default VideoShareState reads as not shared.
            /// </summary>
            NONE, //未分享
            SHARING, //正在弹出分享目标选择页
            WAITING_CALLBACK, //已调起分享工具，但是分享工具没有回调结果
            SHARE_SUCCESS, //分享成功
            SHARE_FAILED, //分享失败
            SHARE_CANCELLED //分享取消
        }

        /// <summary>
        /// 开始录制回调
        /// </summary>
        public delegate void OnRecordStartCallback();

        /// <summary>
        /// 录制完成回调
        /// </summary>
        /// <param name="videoPath">录制视频文件路径</param>
        public delegate void OnRecordCompleteCallback(string videoPath);

        /// <summary>
        /// 录制错误回调
        /// </summary>
        /// <param name="errCode">错误码</param>
        /// <param name="errMsg">错误消息</param>
        public delegate void OnRecordErrorCallback(int errCode, string errMsg);

        /// <summary>
        /// 分享视频成功回调
        /// </summary>
        /// <param name="result">分享视频接口的回调结果</param>
        public delegate void OnShareVideoSuccessCallback(Dictionary<string, object> result = null);

        /// <summary>
        /// 分享视频失败回调
        /// </summary>
        /// <param name="errMsg">错误信息</param>
        public delegate void OnShareVideoFailedCallback(string errMsg);

        /// <summary>
        /// 取消分享视频回调
        /// </summary>
        public delegate void OnShareVideoCancelledCallback();

        /// <summary>
        /// Backed by the protected field below, so subclasses can read it directly. It defaults to
        /// true through the field initializer.
        /// </summary>
        public bool IsShowShareVideoToast
        {
            get => m_IsShowShareVideoToastMessage;
            set => m_IsShowShareVideoToastMessage = value;
        }
        protected bool m_IsShowShareVideoToastMessage = true;
    }
}
