/*
 * Simulates the game screen recorder. When the GameRecorder mock flag is set, each recording or
 * sharing call fills a shared table of labelled outcome actions and hands it to MockUIUtil;
 * otherwise it reports a fixed outcome at once. The chosen start, stop or share action sets the
 * recording flag and the timestamps that GetRecordDuration reads. Start also arms a time limit
 * that Update checks against accumulated frame time, forcing one Stop. Instance lazily creates the
 * shared module and a GameObject named after TAG.
 */
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// GameRecorder Module Mock Class.
    /// </summary>
    internal class GameRecorderMockModule: TTGameRecorder, IMockModule
    {
        private const string TAG = "GameRecorderMockModule";


        /// <summary>
        /// Each mocking method clears and refills this table, so only the latest call's options are
        /// present; MockAction returns this same dictionary.
        /// </summary>
        private Dictionary<string, System.Action> m_MockAction = new Dictionary<string, System.Action>();
        public Dictionary<string, System.Action> MockAction { get { return m_MockAction; } }

        private bool m_Enable = true;

        /// <summary>
        /// Seconds after Start before Update forces a Stop; int.MaxValue means disarmed, both
        /// initially and after an automatic stop.
        /// </summary>
        private int m_MaxRecordTimeSec = int.MaxValue;
        /// <summary>
        /// Sum of Time.deltaTime since the last mock Start or automatic stop.
        /// </summary>
        private float m_Timer = 0;
        private TTGameRecorder.OnRecordErrorCallback m_OnRecordErrorCallback;

        /// <summary>
        /// Time.time stamps in seconds that GetRecordDuration subtracts; both are zero before any
        /// start, giving a duration of 0.
        /// </summary>
        private float m_StartTime;
        private float m_LastTime;
        /// <summary>
        /// Selects which pair GetRecordDuration subtracts: the current time while recording, or the
        /// stop time afterwards.
        /// </summary>
        private bool m_IsRecording = false;

        private static object s_InstLock = new object();
        private static volatile GameRecorderMockModule s_Instance = null;

        /// <summary>
        /// Instance.
        /// </summary>
        public static GameRecorderMockModule Instance
        {
            get
            {
                // The unlocked check skips the lock once the instance exists; the second check
                // inside the lock stops two threads that both saw null from each creating one.
                if (s_Instance == null)
                {
                    lock (s_InstLock)
                    {
                        if (s_Instance == null)
                        {
                            s_Instance = CreateGameObjectInstance();
                        }
                    }
                }
                return s_Instance;
            }
        }

        /// <summary>
        ///Set BGM played by default when recording video.
        /// </summary>
        public override void SetDefaultBgm(string defaultBgm)
        {
            TTUIManager.ShowToast("当前BGM设置为:" + defaultBgm);
        }

        public override bool GetEnabled()
        {
            return m_Enable;
        }

        /// <summary>
        /// The result is truncated toward zero, so a start at Time.time 12.7 read at 20.2 gives
        /// (int)7.5 = 7.
        /// </summary>
        public override int GetRecordDuration()
        {
            if (m_IsRecording)
            {
                return (int)(Time.time - m_StartTime);
            }
            else
            {
                return (int)(m_LastTime - m_StartTime);
            }
        }

        /// <summary>
        /// Fixed answers that do not track Start, Stop or share calls.
        /// </summary>
        public override TTGameRecorder.VideoRecordState GetVideoRecordState()
        {
            return TTGameRecorder.VideoRecordState.RECORD_COMPLETED;
        }

        public override TTGameRecorder.VideoShareState GetVideoShareState()
        {
            return TTGameRecorder.VideoShareState.SHARE_SUCCESS;
        }

        public override void SetEnabled(bool enabled)
        {
            m_Enable = enabled;
        }

        public override bool ShareVideo(OnShareVideoSuccessCallback successCallback, OnShareVideoFailedCallback failedCallback, OnShareVideoCancelledCallback cancelledCallback)
        {
            // When the version check passes, the call goes to ShareVideoWithJson with null JSON,
            // so the picker shows that method's options and its success choice also resets the
            // recording timestamps.
            if (TTUtils.CurrentVersionGreaterOrEqual(3, 1))
            {
                return ShareVideoWithJson(successCallback, failedCallback, cancelledCallback, null);
            }
            if (MockSetting.HasFlag(MockModule.GameRecorder))
            {
                // Clearing first is required because Dictionary.Add throws on an existing key, so
                // a repeated call would fail on the same labels.
                m_MockAction.Clear();
                m_MockAction.Add("ShareVideo-成功", () =>
                {
                    successCallback?.Invoke(null);
                });
                m_MockAction.Add("ShareVideo-取消", () =>
                {
                    cancelledCallback?.Invoke();
                });
                m_MockAction.Add("ShareVideo-失败-1", () =>
                {
                    failedCallback?.Invoke("分享失败-1");
                });
                m_MockAction.Add("ShareVideo-失败-2", () =>
                {
                    failedCallback?.Invoke("分享失败-2");
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(m_MockAction, MockModule.GameRecorder);
            }
            else
            {
                successCallback?.Invoke(null);
            }
            // True is returned before any option is chosen; the outcome reaches the caller only
            // through the callback the picked action invokes.
            return true;
        }

        public override bool ShareVideoWithJson(OnShareVideoSuccessCallback successCallback,
            OnShareVideoFailedCallback failedCallback, OnShareVideoCancelledCallback cancelledCallback, JsonData shareJson)
        {
            if (MockSetting.HasFlag(MockModule.GameRecorder))
            {
                m_MockAction.Clear();
                m_MockAction.Add("ShareVideoWithJson-成功", () =>
                {
                    // Unlike the ShareVideo success choice, this one marks recording active and
                    // restarts both timestamps, so GetRecordDuration then counts from this moment.
                    m_IsRecording = true;
                    m_StartTime = Time.time;
                    m_LastTime = m_StartTime;
                    successCallback?.Invoke(null);
                });
                m_MockAction.Add("ShareVideoWithJson-取消", () =>
                {
                    cancelledCallback?.Invoke();
                });
                m_MockAction.Add("ShareVideoWithJson-失败-1", () =>
                {
                    failedCallback?.Invoke("分享失败-1");
                });
                m_MockAction.Add("ShareVideoWithJson-失败-2", () =>
                {
                    failedCallback?.Invoke("分享失败-2");
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(m_MockAction, MockModule.GameRecorder);
            }
            else
            {
                successCallback?.Invoke(null);
            }
            return true;
        }

        public override bool ShareVideoWithTitleTopics(OnShareVideoSuccessCallback successCallback,
            OnShareVideoFailedCallback failedCallback, OnShareVideoCancelledCallback cancelledCallback, string title, List<string> topics)
        {
            // Title and topics are not forwarded, and ShareVideoWithJson does not read its JSON
            // argument.
            return ShareVideoWithJson(successCallback, failedCallback, cancelledCallback, new JsonData());
        }

        public override void SetCustomKeyFrameInterval(int millisecond, System.Action<bool> callBack)
        {
            if (MockSetting.HasFlag(MockModule.GameRecorder))
            {
                m_MockAction.Clear();
                m_MockAction.Add("SetCustomKeyFrameInterval-成功", () =>
                {
                    callBack?.Invoke(true);
                });
                m_MockAction.Add("SetCustomKeyFrameInterval-失败", () =>
                {
                    callBack?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(m_MockAction, MockModule.GameRecorder);
            }
            else
            {
                // Without the mock flag this reports failure, unlike the other methods here; the
                // interval value is never used.
                callBack?.Invoke(false);
            }
        }

        public override bool Start(bool isRecordAudio = true, int maxRecordTimeSec = 600, OnRecordStartCallback startCallback = null, OnRecordErrorCallback errorCallback = null, OnRecordCompleteCallback timeoutCallback = null)
        {
            if (MockSetting.HasFlag(MockModule.GameRecorder))
            {
                m_MockAction.Clear();
                m_MockAction.Add("StartRecord-成功", () =>
                {
                    // A successful start marks recording as active and stamps the start time.
                    m_IsRecording = true;
                    m_StartTime = Time.time;
                    startCallback?.Invoke();
                });
                m_MockAction.Add("StartRecord-失败-1", () =>
                {
                    errorCallback?.Invoke(-1, "StartRecord-失败-1");
                });
                m_MockAction.Add("StartRecord-失败-2", () =>
                {
                    errorCallback?.Invoke(-2, "StartRecord-失败-2");
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(m_MockAction, MockModule.GameRecorder);
                // These run when the picker is shown, not when an option is chosen, so the limit
                // counts from this call even if a failure is picked.
                m_OnRecordErrorCallback = errorCallback;
                m_MaxRecordTimeSec = maxRecordTimeSec;
                m_Timer = 0;
            }
            else
            {
                // The start is reported at once, but the recording state and timestamps are left
                // unchanged and no limit is armed; Stop's non-mock branch likewise leaves them
                // alone.
                startCallback?.Invoke();
            }
            return true;
        }

        public override bool Stop(OnRecordCompleteCallback completeCallback = null, OnRecordErrorCallback errorCallback = null, List<TimeRange> clipRanges = null, bool autoMerge = true)
        {
            if (MockSetting.HasFlag(MockModule.GameRecorder))
            {
                m_MockAction.Clear();
                m_MockAction.Add("StopRecord-成功", () =>
                {
                    m_IsRecording = false;
                    m_LastTime = Time.time;
                    completeCallback?.Invoke("Path/MockTest");
                });
                m_MockAction.Add("StopRecord-失败-1", () =>
                {
                    errorCallback?.Invoke(-1, "StartRecord-失败-1");
                });
                m_MockAction.Add("StopRecord-失败-2", () =>
                {
                    errorCallback?.Invoke(-2, "StartRecord-失败-2");
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(m_MockAction, MockModule.GameRecorder);
            }
            else
            {
                completeCallback?.Invoke("Path/MockTest");
            }
            return true;
        }

        void Update(){
            m_Timer += Time.deltaTime;
            // Once accumulated frame time passes the limit, an automatic Stop opens the stop
            // picker with the saved error callback; the limit then resets to int.MaxValue so it
            // fires once. The timer counts from the latest Start.
            if (m_Timer > m_MaxRecordTimeSec)
            {
                // With a null completion callback, a success choice here only updates the
                // recording state; failure choices go to the error callback Start saved.
                Stop(null, m_OnRecordErrorCallback, null,true);
                m_MaxRecordTimeSec = int.MaxValue;
                m_Timer = 0;
            }
        }

        private static GameRecorderMockModule CreateGameObjectInstance()
        {
            // A GameObject named TAG is created only if none exists; the module itself is
            // constructed separately with new.
            if (GameObject.Find(TAG) == null)
            {
                new GameObject(TAG);
            }
            return new GameRecorderMockModule();
        }
    }
}
