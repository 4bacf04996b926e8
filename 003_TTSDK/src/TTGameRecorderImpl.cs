/*
 * Tracks one game screen recording and its sharing through a single instance that talks to the
 * host over UNBridge. Start and Stop send bridge requests, and their success, fail and timeout
 * handlers move the record state and fire the stored start, complete and error callbacks. The host
 * can also push state changes through the registered onGameRecorderStateChanged handler, which
 * drives the same private helpers. A completed recording stores the video path that the share
 * methods later send, and the share state blocks overlapping shares.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using System;
using System.Collections.Generic;

namespace TTSDK
{
    internal sealed class TTGameRecorderImpl : TTGameRecorder
    {
        /// <summary>
        /// Creating the holder constructs the recorder, and the recorder's constructor registers
        /// the bridge handler.
        /// </summary>
        class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public readonly TTGameRecorderImpl Value = new TTGameRecorderImpl();
        }
        
        /// <summary>
        /// These descriptors are shared by every call, so their params are cleared before each use.
        /// </summary>
        static readonly TTNativeMethod SetGameRecorderEnabledMethod = new TTNativeMethod("setGameRecorderEnabled", new string[] { "enabled" });
        static readonly TTNativeMethod GetGameRecorderEnabledMethod = new TTNativeMethod("getGameRecorderEnabled", new string[] { });

        /// <summary>
        /// Handles state events pushed by the host; the state string is lowercased, so "Pause" and
        /// "pause" match, and unknown states are ignored.
        /// </summary>
        class GameRecorderStateHandler : UNBridgeLib.IBridgeAPI
        {
            readonly TTGameRecorderImpl _recorder;

            public GameRecorderStateHandler(TTGameRecorderImpl recorder)
            {
                _recorder = recorder;
            }

            public void OnCall(UNBridgeContext context, JsonData data)
            {
                try
                {
                    var state = data.OptGetString("state", "").ToLowerInvariant();
                    switch (state)
                    {
                    // Start and resume both mark the recording started and fire the start
                    // callback.
                    case "start":
                    case "resume":
                        _recorder.RecordStarted();
                        break;
                    case "pause":
                        // Pause and stop only set the state; no callback runs.
                        _recorder._recordState = VideoRecordState.RECORD_PAUSED;
                        break;
                    case "stop":
                        _recorder._recordState = VideoRecordState.RECORD_STOPED;
                        break;
                    case "complete":
                        // A repeated complete with the same path is ignored by CompleteRecord.
                        _recorder.CompleteRecord(data.OptGetString("path", ""));
                        break;
                    case "error":
                        // A missing errCode becomes -1 and a missing errMsg becomes "record
                        // failed".
                        _recorder.RecordFailed(data.OptGetInt("errCode", -1), data.OptGetString("errMsg", "record failed"));
                        break;
                    case "share_video":
                        HandleShareResult(data);
                        break;
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception while handling the event is reported as a record failure with
                    // code -1, which also consumes the error callback.
                    TTSDKLog.Exception(TAG, e);
                    _recorder.RecordFailed(-1, e.Message);
                }
            }

            void HandleShareResult(JsonData data)
            {
                // A missing errCode gives -1, which falls through to the failure branch.
                int errCode = data.OptGetInt("errCode", -1);
                string errMsg = data.OptGetString("errMsg", "");
                if (errCode == ErrorCode.ErrOk)
                {
                    // These are the callbacks stored by the last ShareVideo call, not arguments of
                    // any current call.
                    _recorder.ShareSucceeded(_recorder._onShareVideoSuccess);
                }
                else if (errCode == ErrorCode.ErrShareVideoCancel || errCode == ErrorCode.ErrShareVideoCancel + 100)
                {
                    _recorder.ShareCancelled(_recorder._onShareVideoCancelled);
                }
                else
                {
                    _recorder.ShareFailed(errMsg, _recorder._onShareVideoFailed);
                }
            }
        }
        
        const string TAG = "TTGameRecorderImpl";
        const string GameRecorderStateEvent = "onGameRecorderStateChanged";
        
        /// <summary>
        /// Starting as stopped lets the first Start go through.
        /// </summary>
        VideoRecordState _recordState = VideoRecordState.RECORD_STOPED;
        OnRecordStartCallback _onRecordStart;
        OnRecordCompleteCallback _onRecordComplete;
        OnRecordErrorCallback _onRecordError;
        /// <summary>
        /// -1 means not yet known; 1 and 0 cache enabled and disabled, so GetEnabled asks the host
        /// only while nothing is cached.
        /// </summary>
        int _enabledStatus = -1;

        OnShareVideoSuccessCallback _onShareVideoSuccess;
        OnShareVideoFailedCallback _onShareVideoFailed;
        OnShareVideoCancelledCallback _onShareVideoCancelled;
        VideoShareState _shareState;
        /// <summary>
        /// Set by CompleteRecord and cleared by Start; the share methods send it.
        /// </summary>
        string _videoPath;
        string _defaultBgmPath;

        TTGameRecorderImpl()
        {
            // The handler keeps a reference to this instance and calls back into its private
            // helpers.
            UNBridge.RegisterAPI(GameRecorderStateEvent, new GameRecorderStateHandler(this));
        }

        public static TTGameRecorderImpl Instance => InstanceHolder.Instance.Value;

        public override void SetDefaultBgm(string defaultBgm)
        {
            _defaultBgmPath = defaultBgm;
        }

        public override void SetEnabled(bool enabled)
        {
            // Outside the container runtime this does nothing and the cached status stays as it
            // was.
            if (!TTUtils.IsContainerRuntime())
            {
                return;
            }
            SetGameRecorderEnabledMethod.ClearAllParams();
            SetGameRecorderEnabledMethod.AppendParam(0, enabled);
            // The value the host returns is cached, not the requested one, so the cache follows
            // what the host reports.
            enabled = TTBridge.CallSync<bool>(SetGameRecorderEnabledMethod);
            _enabledStatus = enabled ? 1 : 0;
        }

        public override bool GetEnabled()
        {
            // Only asks the host when nothing is cached; outside the container runtime with no
            // cache this returns false.
            if (_enabledStatus == -1 && TTUtils.IsContainerRuntime())
            {
                GetGameRecorderEnabledMethod.ClearAllParams();
                bool enabled = TTBridge.CallSync<bool> (GetGameRecorderEnabledMethod);
                _enabledStatus = enabled ? 1 : 0;
            }
            return _enabledStatus == 1;
        }

        public override void SetCustomKeyFrameInterval(int millisecond, System.Action<bool> callBack)
        {
            // When the feature is unsupported, false is reported at once and no bridge call is
            // made.
            if (!CanIUse.TTGameRecorder.SetCustomKeyFrameInterval)
            {
                callBack?.Invoke(false);
                return;
            }
            JsonData method = new JsonData
            {
                ["interval"] = millisecond,
            };
            // Success reports true; fail and timeout log an error and report false.
            UNBridge.Call("setCustomKeyFrameInterval", method, new BridgeCallBack()
            {
                OnSuccess = (JsonData _) =>
                {
                    callBack?.Invoke(true);
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"setCustomKeyFrameInterval failed, code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    callBack?.Invoke(false);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, $"setCustomKeyFrameInterval timeout");
                    callBack?.Invoke(false);
                }
            });
        }

        public override bool Start(bool isRecordAudio = true, int maxRecordTimeSec = 600, OnRecordStartCallback startCallback = null, OnRecordErrorCallback errorCallback = null, OnRecordCompleteCallback timeoutCallback = null)
        {
            // A second start while already started or still starting is refused. The audio flag
            // is not sent.
            if (_recordState == VideoRecordState.RECORD_STARTING || _recordState == VideoRecordState.RECORD_STARTED)
            {
                return false;
            }
            // Clearing the path means a ShareVideoWithJson call made before the new recording
            // completes fails with "video path is empty".
            _videoPath = null;
            _onRecordStart = startCallback;
            // The timeout callback is stored as the complete callback, so a complete event that
            // arrives before Stop is delivered to it.
            _onRecordComplete = timeoutCallback;
            _onRecordError = errorCallback;
            // STARTING is set before the bridge call, so a second Start during the round trip is
            // refused.
            _recordState = VideoRecordState.RECORD_STARTING;
            // Only maxRecordTimeSec is sent; it defaults to 600.
            JsonData method = new JsonData
            {
                ["maxRecordTimeSec"] = maxRecordTimeSec,
            };
            UNBridge.Call("StartRecord", method, new BridgeCallBack()
            {
                OnSuccess = (JsonData _) =>
                {
                    RecordStarted();
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    RecordFailed(errorInfo.ErrorCode, errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    RecordFailed(-1, "StartRecord timeout");
                }
            });
            return true;
        }

        public override bool Stop(OnRecordCompleteCallback completeCallback = null, OnRecordErrorCallback errorCallback = null, List<TimeRange> clipRanges = null, bool autoMerge = true)
        {
            // Stop is accepted only from STARTED or PAUSED. From STARTING, STOPING, COMPLETED or
            // ERROR it reports code -1 to errorCallback directly and sends nothing.
            if (_recordState != VideoRecordState.RECORD_STARTED && _recordState != VideoRecordState.RECORD_PAUSED)
            {
                errorCallback?.Invoke(-1, "record not start");
                return false;
            }
            // These replace the callbacks given to Start, so the Start timeout callback no longer
            // fires.
            _onRecordComplete = completeCallback;
            _onRecordError = errorCallback;
            _recordState = VideoRecordState.RECORD_STOPING;
            UNBridge.Call("StopRecord", null, new BridgeCallBack()
            {
                OnSuccess = (JsonData data) =>
                {
                    try
                    {
                        // The path comes from outputURL; a null response gives null, and a missing
                        // key gives an empty string.
                        string videoPath = data?.OptGetString("outputURL", "");
                        // If a host complete event already delivered path "a", this success with
                        // "a" returns early, so the callback fires once.
                        CompleteRecord(videoPath);
                    }
                    catch (System.Exception e)
                    {
                        TTSDKLog.Exception(TAG, e);
                        RecordFailed(-1, e.Message);
                    }
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    RecordFailed(errorInfo.ErrorCode, errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    RecordFailed(-1, "StopRecord timeout");
                }
            });
            return true;
        }

        public override int GetRecordDuration()
        {
            // UNBridge 接口未提供录制时长查询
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
            // Only a share in progress blocks here; there is no container or empty-path check,
            // unlike ShareVideoWithJson, so a null path can be sent.
            if (_shareState == VideoShareState.SHARING)
            {
                failedCallback?.Invoke("Video is sharing");
                return false;
            }
            _shareState = VideoShareState.SHARING;
            _onShareVideoSuccess = successCallback;
            _onShareVideoFailed = failedCallback;
            _onShareVideoCancelled = cancelledCallback;

            var shareJson = new JsonData
            {
                ["videoPath"] = _videoPath,
            };

            // These handlers use the argument callbacks; the stored fields serve host-pushed
            // share_video events.
            UNBridge.Call("ShareVideo", shareJson, new BridgeCallBack
            {
                OnSuccess = (JsonData _) =>
                {
                    ShareSucceeded(successCallback);
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    ShareFailed(errorInfo.ErrMsg, failedCallback);
                },
                OnTimeout = () =>
                {
                    ShareFailed("ShareVideo timeout", failedCallback);
                },
            });

            return true;
        }

        /// <summary>
        /// Puts the title at the top level only when it is non-empty. A non-empty topics list goes
        /// under extra as both videoTopics and hashtag_list, both pointing at the same array.
        /// </summary>
        public override bool ShareVideoWithTitleTopics(OnShareVideoSuccessCallback successCallback, OnShareVideoFailedCallback failedCallback, OnShareVideoCancelledCallback cancelledCallback, string title, List<string> topics)
        {
            var shareJson = new JsonData();
            var extraJson = new JsonData();
            if (!string.IsNullOrEmpty(title))
            {
                shareJson["title"] = title;
            }
            if (topics != null && topics.Count > 0)
            {
                JsonData topicsArray = JsonData.NewJsonArray();
                foreach (string topic in topics)
                {
                    topicsArray.Add(topic);
                }
                extraJson["videoTopics"] = topicsArray;
                extraJson["hashtag_list"] = topicsArray;
            }
            // extra is always set, even when empty, before delegating.
            shareJson["extra"] = extraJson;
            return ShareVideoWithJson(successCallback, failedCallback, cancelledCallback, shareJson);
        }

        /// <summary>
        /// Checks run in order: container runtime, non-empty video path, no share in progress. Each
        /// failure reports a message and returns false without touching the share state.
        /// </summary>
        public override bool ShareVideoWithJson(OnShareVideoSuccessCallback successCallback, OnShareVideoFailedCallback failedCallback, OnShareVideoCancelledCallback cancelledCallback, JsonData shareJson)
        {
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

            // A null JSON, or one with no extra, is filled in. A caller's own extra gets videoPath
            // and defaultBgm added, and channel and withShareTicket are always overwritten.
            if (shareJson == null)
            {
                shareJson = new JsonData();
            }
            if (!shareJson.ContainsKey("extra") || shareJson["extra"] == null)
            {
                shareJson["extra"] = new JsonData();
            }
            JsonData extraJson = shareJson["extra"];
            shareJson["channel"] = "video";
            shareJson["withShareTicket"] = false;
            extraJson["videoPath"] = _videoPath;
            if (!string.IsNullOrEmpty(_defaultBgmPath))
            {
                extraJson["defaultBgm"] = _defaultBgmPath;
            }
            // SHARING is set only after the checks pass. Each outcome sets its final state before
            // its callback, and no toast is shown on this path.
            _shareState = VideoShareState.SHARING;
            TTShareImpl.Instance.ShareAppMessage(success: (Dictionary<string, object> data) =>
            {
                _shareState = VideoShareState.SHARE_SUCCESS;
                successCallback?.Invoke(data);
            }, failed: (string errMsg) =>
            {
                _shareState = VideoShareState.SHARE_FAILED;
                failedCallback?.Invoke(errMsg);
            }, cancelled: () =>
            {
                _shareState = VideoShareState.SHARE_CANCELLED;
                cancelledCallback?.Invoke();
            }, shareInfo: shareJson);
            return true;
        }

        /// <summary>
        /// Called by the Start success handler and by host start and resume events.
        /// </summary>
        void RecordStarted()
        {
            _recordState = VideoRecordState.RECORD_STARTED;
            _onRecordStart?.Invoke();
        }

        void CompleteRecord(string videoPath)
        {
            // Duplicate guard: a second completion with the same path returns early. A different
            // path, or any state other than COMPLETED, goes through.
            if (_recordState == VideoRecordState.RECORD_COMPLETED && string.Equals(_videoPath, videoPath, System.StringComparison.Ordinal))
            {
                return;
            }
            _videoPath = videoPath;
            _recordState = VideoRecordState.RECORD_COMPLETED;
            // The callback is cleared before it is invoked, so it fires at most once for each
            // Start or Stop that set it, even if it re-enters the recorder.
            OnRecordCompleteCallback callback = _onRecordComplete;
            _onRecordComplete = null;
            callback?.Invoke(videoPath);
        }

        void RecordFailed(int errorCode, string errorMessage)
        {
            // The ERROR state lets a new Start proceed; the error callback is likewise one-shot.
            _recordState = VideoRecordState.RECORD_ERROR;
            OnRecordErrorCallback callback = _onRecordError;
            _onRecordError = null;
            callback?.Invoke(errorCode, errorMessage);
        }

        void ShareSucceeded(OnShareVideoSuccessCallback callback)
        {
            _shareState = VideoShareState.SHARE_SUCCESS;
            // The toast appears only when m_IsShowShareVideoToastMessage is set; the same rule
            // holds for the failure and cancel helpers.
            if (m_IsShowShareVideoToastMessage)
            {
                TTUIManager.ShowToast("视频分享成功");
            }
            // The bridge result is not forwarded; success always passes an empty dictionary.
            callback?.Invoke(new Dictionary<string, object>());
        }

        void ShareFailed(string errorMessage, OnShareVideoFailedCallback callback)
        {
            _shareState = VideoShareState.SHARE_FAILED;
            if (m_IsShowShareVideoToastMessage)
            {
                TTUIManager.ShowToast("视频分享失败");
            }
            callback?.Invoke(errorMessage);
        }

        void ShareCancelled(OnShareVideoCancelledCallback callback)
        {
            _shareState = VideoShareState.SHARE_CANCELLED;
            if (m_IsShowShareVideoToastMessage)
            {
                TTUIManager.ShowToast("您取消了视频分享");
            }
            callback?.Invoke();
        }
    }
}
