/*
 * Drives in-game screen recording and clip sharing through the native bridge, and keeps the
 * recorder state that callers poll. Start and Stop send asynchronous bridge calls and park the
 * caller's callbacks in fields. The outcome arrives either through the call's own callback or
 * through the onGameRecorderStateChanged event. Both routes funnel into RecordStarted,
 * CompleteRecord and RecordFailed, so the state and the one-shot callbacks are settled in one
 * place. A finished recording leaves its path in _videoPath, which the share methods later send,
 * while sharing keeps a state of its own.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using static UNBridge;

namespace TTSDK
{
    internal sealed class TTGameRecorderImpl : TTGameRecorder
    {
        /// <summary>
        /// 日志标签
        /// </summary>
        private const string TAG = "TTGameRecorderImpl";
        /// <summary>
        /// 小游戏录屏的状态更新
        /// </summary>
        private const string GameRecorderStateEvent = "onGameRecorderStateChanged";

        /// <summary>
        /// 用于设置录屏是否开启
        /// </summary>
        private static readonly TTNativeMethod SetGameRecorderEnabledMethod = new TTNativeMethod(
            "setGameRecorderEnabled",
            "enabled");

        /// <summary>
        /// 用于获取录屏是否开启
        /// </summary>
        private static readonly TTNativeMethod GetGameRecorderEnabledMethod = new TTNativeMethod(
            "getGameRecorderEnabled");

        /// <summary>
        /// 录屏并开始时的回调
        /// </summary>
        private OnRecordStartCallback _onRecordStart;

        /// <summary>
        /// 录屏并生成视频的回调
        /// </summary>
        private OnRecordCompleteCallback _onRecordComplete;

        /// <summary>
        /// 录屏操作异常时的回调
        /// </summary>
        private OnRecordErrorCallback _onRecordError;

        /// <summary>
        /// 分享视频成功时的回调函数
        /// </summary>
        private OnShareVideoSuccessCallback _onShareVideoSuccess = null;

        /// <summary>
        /// 分享视频失败时的回调函数
        /// </summary>
        private OnShareVideoFailedCallback _onShareVideoFailed = null;

        /// <summary>
        /// 分享视频用户中断时的回调函数
        /// </summary>
        private OnShareVideoCancelledCallback _onShareVideoCancelled = null;

        /// <summary>
        /// 视频录制结果
        /// </summary>
        private string _videoPath;
        /// <summary>
        /// 默认背景音乐
        /// </summary>
        private string _defaultBgmPath;

        /// <summary>
        /// 录屏状态
        /// </summary>
        private VideoRecordState _recordState = VideoRecordState.RECORD_STOPED;

        /// <summary>
        /// 分享状态
        /// </summary>
        private VideoShareState _shareState = VideoShareState.NONE;
        /// <summary>
        /// 录屏是否开启的缓存状态
        /// -1: 未设置
        /// 0: 关闭
        /// 1: 开启
        /// </summary>
        private int _enabledStatus = -1;

        /// <summary>
        /// Every caller reaches the recorder held by the LazyLoad singleton, so they all share one
        /// record state, one share state and one video path.
        /// </summary>
        public static TTGameRecorderImpl Instance => LazyLoad.Instance.Value;

        private TTGameRecorderImpl()
        {
            // Registering the handler here lets native state events such as start, pause, complete
            // and share_video reach this instance; otherwise only the direct bridge call callbacks
            // would update the state.
            RegisterAPI(GameRecorderStateEvent, new GameRecorderStateHandler(this));
        }

        #region TTGameRecorderImpl
        public override void SetDefaultBgm(string defaultBgm)
        {
            // The path is only stored here. ShareVideoWithJson adds it as extra.defaultBgm when it
            // is non-empty, and ShareVideo does not send it.
            _defaultBgmPath = defaultBgm;
        }
        public override void SetEnabled(bool enabled)
        {
            // Outside the container runtime the call is dropped and the cached status is left
            // alone, so GetEnabled keeps returning false there.
            if (!TTUtils.IsContainerRuntime())
            {
                return;
            }

            // The method descriptor is a shared static, so earlier parameters are cleared before
            // slot 0 gets the new flag.
            SetGameRecorderEnabledMethod.ClearAllParams();
            SetGameRecorderEnabledMethod.AppendParam(0, enabled);
            // The cache takes the value the native side returns, not the one requested: asking for
            // true and getting false back caches 0.
            enabled = TTBridge.CallSync<bool>(SetGameRecorderEnabledMethod);
            _enabledStatus = enabled ? 1 : 0;
        }

        public override bool GetEnabled()
        {
            // The native query runs only while the cache is -1 and the container runtime is
            // present. After one query or one SetEnabled, the cached 0 or 1 answers without a
            // bridge call; outside the container the cache stays -1 and the result is false.
            if (_enabledStatus == -1 && TTUtils.IsContainerRuntime())
            {
                GetGameRecorderEnabledMethod.ClearAllParams();
                bool enabled = TTBridge.CallSync<bool>(GetGameRecorderEnabledMethod);
                _enabledStatus = enabled ? 1 : 0;
            }
            return _enabledStatus == 1;
        }

        public override void SetCustomKeyFrameInterval(int millisecond, Action<bool> callBack)
        {
            // When the capability is absent the callback still fires with false, so the caller
            // always gets an answer.
            if (!CanIUse.TTGameRecorder.SetCustomKeyFrameInterval)
            {
                TTSDKLog.Warning(TAG, "SetCustomKeyFrameInterval is not supported on WebGL");
                callBack?.Invoke(false);
                return;
            }

            // The interval in milliseconds goes under "interval". Success reports true, while
            // failure and timeout are logged and report false.
            var jsonInput = new JsonData { ["interval"] = millisecond };
            Call("setCustomKeyFrameInterval", jsonInput, new BridgeCallBack
            {
                OnSuccess = (data) =>
                {
                    callBack?.Invoke(true);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"setCustomKeyFrameInterval failed, code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    callBack?.Invoke(false);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "setCustomKeyFrameInterval timeout");
                    callBack?.Invoke(false);
                }
            });
        }

        public override bool Start(
            bool isRecordAudio = true,
            int maxRecordTimeSec = 60 * 10,
            OnRecordStartCallback startCallback = null,
            OnRecordErrorCallback errorCallback = null,
            OnRecordCompleteCallback timeoutCallback = null)
        {
            // A second start is refused while one is pending or running; any other state lets a
            // new recording begin.
            if (_recordState == VideoRecordState.RECORD_STARTING ||
                _recordState == VideoRecordState.RECORD_STARTED)
            {
                TTSDKLog.Warning(TAG, $"Recorder already started, state:{_recordState}");
                return false;
            }
            // The previous path is cleared before the native call, so ShareVideoWithJson refuses
            // to share until the new recording reports a path. The callbacks are stored because
            // the result arrives asynchronously.
            _videoPath = null;
            _onRecordStart = startCallback;
            // The timeout callback sits in the completion slot, so a complete event arriving
            // before Stop reaches it through CompleteRecord. The default limit is 60 * 10 = 600
            // seconds.
            _onRecordComplete = timeoutCallback;
            _onRecordError = errorCallback;
            // STARTING blocks another Start and also makes Stop refuse, until RecordStarted moves
            // the state to STARTED.
            _recordState = VideoRecordState.RECORD_STARTING;

            var jsonData = new JsonData { ["maxRecordTimeSec"] = maxRecordTimeSec };
            // Success moves the state to STARTED via RecordStarted; failure or timeout moves it to
            // ERROR via RecordFailed, with code -1 for a timeout.
            Call("StartRecord", jsonData, new BridgeCallBack
            {
                OnSuccess = (_) => RecordStarted(),
                OnFail = (errorInfo) => RecordFailed(errorInfo.ErrorCode, errorInfo.ErrMsg),
                OnTimeout = () => RecordFailed(-1, "StartRecord timeout")
            });
            // True only means the request was sent; the real outcome comes through the callbacks.
            return true;
        }


        public override bool Stop(
            OnRecordCompleteCallback completeCallback = null,
            OnRecordErrorCallback errorCallback = null,
            List<TimeRange> clipRanges = null,
            bool autoMerge = true)
        {
            // Only a running or paused recording can be stopped. In any other state, including
            // STARTING, the error callback fires at once with -1 and nothing is sent.
            if (_recordState != VideoRecordState.RECORD_STARTED &&
                _recordState != VideoRecordState.RECORD_PAUSED)
            {
                TTSDKLog.Warning(TAG, $"Recorder is not running, state:{_recordState}");
                errorCallback?.Invoke(-1, "record not start");
                return false;
            }

            // These replace the callbacks given to Start, so Start's timeout callback no longer
            // fires once Stop is called.
            _onRecordComplete = completeCallback;
            _onRecordError = errorCallback;
            // STOPING lasts until the bridge result or a state event moves the state to COMPLETED,
            // ERROR or STOPED.
            _recordState = VideoRecordState.RECORD_STOPING;

            Call("StopRecord", null, new BridgeCallBack
            {
                OnSuccess = (data) =>
                {
                    // The path is read from outputURL. An exception while reading it, or one
                    // thrown inside the completion callback, is logged and turned into
                    // RecordFailed(-1, message).
                    try
                    {
                        string videoPath = data?.OptGetString("outputURL");
                        CompleteRecord(videoPath);
                    }
                    catch (Exception e)
                    {
                        TTSDKLog.Exception(TAG, e);
                        RecordFailed(-1, e.Message);
                    }
                },
                OnFail = (errorInfo) => RecordFailed(errorInfo.ErrorCode, errorInfo.ErrMsg),
                OnTimeout = () => RecordFailed(-1, "StopRecord timeout")
            });
            return true;
        }

        public override int GetRecordDuration()
        {
            // The result is always 0 with a warning; no native query is made.
            TTSDKLog.Warning(TAG, "GetRecordDuration is not supported on WebGL");
            return 0;
        }

        public override VideoRecordState GetVideoRecordState()
        {
            return _recordState;
        }

        public override VideoShareState GetVideoShareState()
        {
            return _shareState;
        }

        public override bool ShareVideo(OnShareVideoSuccessCallback successCallback, OnShareVideoFailedCallback failedCallback, OnShareVideoCancelledCallback cancelledCallback)
        {
            // Only a share already in progress is refused here; there is no container or path
            // check, so the current _videoPath is sent as it stands.
            if (_shareState == VideoShareState.SHARING)
            {
                failedCallback?.Invoke("Video is sharing");
                return false;
            }
            _shareState = VideoShareState.SHARING;
            // The callbacks are also kept in fields because a share_video state event settles the
            // share through HandleShareResult using them. The direct bridge callbacks use the ones
            // captured in this call instead.
            _onShareVideoSuccess = successCallback;
            _onShareVideoFailed = failedCallback;
            _onShareVideoCancelled = cancelledCallback;
            var jsonInput = new JsonData { ["videoPath"] = _videoPath };
            Call("ShareVideo", jsonInput, new BridgeCallBack
            {
                OnSuccess = (data) =>
                {
                    ShareSucceeded(successCallback);
                },
                OnFail = (errorInfo) =>
                {
                    ShareFailed(errorInfo.ErrMsg, failedCallback);
                },
                OnTimeout = () =>
                {
                    ShareFailed("ShareVideo timeout", failedCallback);
                }
            });
            return true;
        }
        public override bool ShareVideoWithTitleTopics(OnShareVideoSuccessCallback successCallback, OnShareVideoFailedCallback failedCallback, OnShareVideoCancelledCallback cancelledCallback, string title, List<string> topics)
        {
            JsonData shareJson = new JsonData();
            JsonData extra = new JsonData();

            if (!string.IsNullOrEmpty(title))
            {
                shareJson["title"] = title;
            }

            if (topics != null && topics.Count > 0)
            {
                // The topic array is built once and the same object is set under both videoTopics
                // and hashtag_list. A null or empty list adds neither key, though an empty extra
                // object is still attached.
                var topicArray = JsonData.NewJsonArray();
                foreach (var item in topics)
                {
                    topicArray.Add(item);
                }

                extra["videoTopics"] = topicArray;
                extra["hashtag_list"] = topicArray;
            }

            shareJson["extra"] = extra;

            // All checks and the filling of the video fields happen in ShareVideoWithJson.
            return ShareVideoWithJson(successCallback, failedCallback, cancelledCallback, shareJson);
        }

        /// <summary>
        /// 使用传入的JsonData分享视频
        /// </summary>
        public override bool ShareVideoWithJson(OnShareVideoSuccessCallback successCallback, OnShareVideoFailedCallback failedCallback, OnShareVideoCancelledCallback cancelledCallback, JsonData shareJson)
        {
            // There are three refusals, each reported through failedCallback with a false return:
            // not in the container runtime, no recorded path yet, or a share already running.
            if (!TTUtils.IsContainerRuntime())
            {
                failedCallback?.Invoke("not in container runtime environment");
                return false;
            }
            if (string.IsNullOrEmpty(_videoPath))
            {
                failedCallback?.Invoke("video path is empty");
                return false;
            }
            if (_shareState == VideoShareState.SHARING)
            {
                failedCallback?.Invoke("Video is sharing");
                return false;
            }

            // A null request, or one without extra, is accepted; the missing parts are created so
            // the video fields below always have a place.
            if (shareJson == null) shareJson = new JsonData();

            if (!shareJson.ContainsKey("extra") || shareJson["extra"] == null)
            {
                shareJson["extra"] = new JsonData();
            }

            JsonData extra = shareJson["extra"];

            // channel and withShareTicket are always overwritten whatever the caller passed, and
            // the recorded path goes into extra.videoPath.
            shareJson["channel"] = "video";
            shareJson["withShareTicket"] = false;
            extra["videoPath"] = _videoPath;
            if (!string.IsNullOrEmpty(_defaultBgmPath))
            {
                extra["defaultBgm"] = _defaultBgmPath;
            }
            // This route is settled by the share module's callbacks, which update the share state
            // but show no toast. These callbacks are not stored in the fields used by share_video
            // events.
            _shareState = VideoShareState.SHARING;
            TTShareImpl.Instance.ShareAppMessage(
                (Dictionary<string, object> data) =>
                {
                    _shareState = VideoShareState.SHARE_SUCCESS;
                    successCallback?.Invoke(data);
                },
                (string errMsg) =>
                {
                    _shareState = VideoShareState.SHARE_FAILED;
                    failedCallback?.Invoke(errMsg);
                },
                () =>
                {
                    _shareState = VideoShareState.SHARE_CANCELLED;
                    cancelledCallback?.Invoke();
                },
                shareJson);
            return true;
        }
        #endregion

        /// <summary>
        /// Shared by the StartRecord success callback and the start and resume events, so a resume
        /// also calls the start callback again.
        /// </summary>
        private void RecordStarted()
        {
            _recordState = VideoRecordState.RECORD_STARTED;
            _onRecordStart?.Invoke();
        }

        private void CompleteRecord(string videoPath)
        {
            // A repeat report of the same path after completion is skipped. For example, a
            // StopRecord success and a complete event carrying the same path call back only once,
            // while a different path is still accepted and replaces _videoPath.
            if (_recordState == VideoRecordState.RECORD_COMPLETED
                && string.Equals(_videoPath, videoPath, StringComparison.Ordinal))
            {
                // 部分平台可能会重复回调
                return;
            }
            _videoPath = videoPath;
            _recordState = VideoRecordState.RECORD_COMPLETED;
            // The callback is taken and cleared before it runs, so each stored callback fires at
            // most once, even if running it leads to another completion.
            var temp = _onRecordComplete;
            _onRecordComplete = null;
            temp?.Invoke(videoPath);
        }

        private void RecordFailed(int errorCode, string errorMessage)
        {
            // Every failure, including an exception in the state handler, lands in ERROR, which
            // allows a new Start but makes Stop refuse. The error callback is cleared before it
            // runs, so it fires once.
            _recordState = VideoRecordState.RECORD_ERROR;

            var temp = _onRecordError;
            _onRecordError = null;
            temp?.Invoke(errorCode, errorMessage);
        }

        private void ShareSucceeded(OnShareVideoSuccessCallback callback)
        {
            _shareState = VideoShareState.SHARE_SUCCESS;
            // Whether the toast shows depends on m_IsShowShareVideoToastMessage. The success
            // callback always receives an empty dictionary here, since no result data is passed
            // on.
            if (m_IsShowShareVideoToastMessage)
            {
                TTUIManager.ShowToast("视频分享成功");
            }
            callback?.Invoke(new Dictionary<string, object>());
        }

        private void ShareFailed(string errorMessage, OnShareVideoFailedCallback callback)
        {
            _shareState = VideoShareState.SHARE_FAILED;
            if (m_IsShowShareVideoToastMessage)
            {
                TTUIManager.ShowToast("视频分享失败");
            }
            callback?.Invoke(errorMessage);
        }

        private void ShareCancelled(OnShareVideoCancelledCallback callback)
        {
            _shareState = VideoShareState.SHARE_CANCELLED;
            if (m_IsShowShareVideoToastMessage)
            {
                TTUIManager.ShowToast("您取消了视频分享");
            }
            callback?.Invoke();
        }

        /// <summary>
        /// Receives the onGameRecorderStateChanged events registered in the constructor and writes
        /// straight into the recorder's private state.
        /// </summary>
        private sealed class GameRecorderStateHandler : IBridgeAPI
        {
            private readonly TTGameRecorderImpl _recorder;

            public GameRecorderStateHandler(TTGameRecorderImpl recorder)
            {
                _recorder = recorder;
            }

            public void OnCall(UNBridgeContext context, JsonData data)
            {
                try
                {
                    // 不同平台对应不同的枚举，这里统一转为小写再比较
                    string state = data.OptGetString("state").ToLowerInvariant();
                    // Unknown states are ignored. pause and stop set the state directly without
                    // any callback, and a complete event reads its path from "path" rather than
                    // "outputURL".
                    switch (state)
                    {
                        case "start":
                        case "resume":
                            _recorder.RecordStarted();
                            break;
                        case "pause":
                            _recorder._recordState = VideoRecordState.RECORD_PAUSED;
                            break;
                        case "stop":
                            _recorder._recordState = VideoRecordState.RECORD_STOPED;
                            break;
                        case "complete":
                            string videoPath = data.OptGetString("path");
                            _recorder.CompleteRecord(videoPath);
                            break;
                        case "error":
                            // Missing fields fall back to -1 and "record failed".
                            int errorCode = data.OptGetInt("errCode", -1);
                            string errorMessage = data.OptGetString("errMsg", "record failed");
                            _recorder.RecordFailed(errorCode, errorMessage);
                            break;
                        case "share_video":
                            HandleShareResult(data);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // A failure while handling any event, a share_video one included, is reported
                    // as a recording error and sets the record state to ERROR.
                    TTSDKLog.Exception(TAG, e);
                    _recorder.RecordFailed(-1, e.Message);
                }
            }

            private void HandleShareResult(JsonData data)
            {
                int errCode = data.OptGetInt("errCode", -1);
                string errMsg = data.OptGetString("errMsg", "");
                // errCode defaults to -1 when absent, which counts as failure unless it matches a
                // known code. Both the cancel code and that code plus 100 count as cancellation.
                if (errCode == ErrorCode.ErrOk) // 成功
                {
                    _recorder.ShareSucceeded(_recorder._onShareVideoSuccess);
                }
                else if (errCode == ErrorCode.ErrShareVideoCancel ||
                    errCode == ErrorCode.ErrShareVideoCancel + 100) // 取消
                {
                    _recorder.ShareCancelled(_recorder._onShareVideoCancelled);
                }
                else // 失败
                {
                    _recorder.ShareFailed(errMsg, _recorder._onShareVideoFailed);
                }
            }
        }

        private sealed class LazyLoad : SingletonBase<LazyLoad>
        {
            /// <summary>
            /// Creating this field runs the private constructor, and with it the handler
            /// registration.
            /// </summary>
            public readonly TTGameRecorderImpl Value = new TTGameRecorderImpl();
        }
    }
}
