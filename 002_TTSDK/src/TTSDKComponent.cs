/*
 * Keeps a single MonoBehaviour on the bridge host object that forwards application lifecycle
 * events to the SDK, sends periodic performance reports and answers the host's close request.
 * Initialize must run first: it finds or adds the component, sets s_Instance and starts the
 * bridge. While the component is enabled a coroutine reports after one minute and then every three
 * minutes. OnCall receives the close request, optionally runs mCloseCoroutine with the requested
 * delay, and ends by sending a result back through the bridge context.
 */
using System;
using System.Collections;
using TTSDK.UNBridgeInternal;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    using TTSDK.UNBridgeLib;
    internal class TTSDKComponent : MonoBehaviour, IBridgeAPI
    {
        private const string TAG = "TTSDKComponent";
        private bool m_Enable = false;
        private Coroutine m_ReportTask = null;
        private int m_CurrnetFPS = 0;
        private bool m_IsFirstReport = true;
        public static TTSDKComponent s_Instance;

        public Func<float, IEnumerator> mCloseCoroutine;

        public static void Initialize()
        {
            // Reusing an existing component keeps a repeated Initialize from adding a second copy.
            GameObject ttRoot = global::UNBridge.AcquireHostGameObject("TTSDK");
            s_Instance = ttRoot.GetComponent<TTSDKComponent>();
            if (s_Instance == null)
            {
                s_Instance = ttRoot.AddComponent<TTSDKComponent>();
            }
            global::UNBridge.InitBridge();
            if (Debug.isDebugBuild)
            {
                TTUtils.RegisterDefaultOnCommandEvent();
            }
            TTSDKLog.Info(TAG, $"Current runtime isUC={TTUtils.IsContainerRuntime()}");
            TTSDKLog.Info(TAG, $"[Unity]Container Versions: GameVersion:{TTVersions.GameVersion}," +
                $"GamePublishVersion{TTVersions.GamePublishVersion}, " +
                $"UnitySDKVersion:{TTVersions.UnitySDKVersion}, AndroidSDKVersion:{TTVersions.AndroidSDKVersion.String}, " +
                $"UnityVersion:{TTVersions.UnityVersion}");
        }

        void OnApplicationFocus(bool focus)
        {
            // Losing focus marks the app as in background; regaining focus clears the flag.
            TTUtils.s_InBackground = !focus;
        }

        void OnApplicationPause(bool pause)
        {
            TTSDKLog.Debug(TAG, "OnApplicationPause: {0}", pause);
            TTEventManager.FireEvent(TTEvents.ON_APPLICATION_PAUSE, pause);
        }

        void OnApplicationQuit()
        {
            TTSDKLog.Debug(TAG, "TTSDK Quit");
            // Callbacks still waiting on the bridge are dropped before the app exits.
            BridgeCore.ClearPendingCallbacks();
            TTCallbackHandler.ClearPendingCallbacks();
        }

        void OnEnable()
        {
            m_Enable = true;
            // Guards against starting a second report loop.
            if (m_ReportTask == null)
            {
                m_ReportTask = this.StartCoroutine(ReportPerformance());
            }
        }

        /// <summary>
        /// Frames per second, truncated: 300 frames over 5 seconds gives 60, 100 frames over 1.5
        /// seconds gives 66; no elapsed time or no frames gives 0.
        /// </summary>
        internal static int CalculateAverageFps(int startFrame, int endFrame, float startTime, float endTime)
        {
            float elapsedSeconds = endTime - startTime;
            int frameCount = endFrame - startFrame;
            if (elapsedSeconds <= 0f || frameCount <= 0)
            {
                return 0;
            }

            return (int)(frameCount / elapsedSeconds);
        }

        /// <summary>
        /// True only while the first report is still owed: once an attempt completes the flag turns
        /// false and later waits use the longer interval.
        /// </summary>
        internal static bool IsFirstReportPendingAfterAttempt(bool wasFirstReportPending, bool reportCompleted)
        {
            return wasFirstReportPending && !reportCompleted;
        }

        void OnDisable()
        {
            m_Enable = false;
            if (m_ReportTask != null)
            {
                this.StopCoroutine(m_ReportTask);
                // Reset to null so the next OnEnable starts a fresh loop.
                m_ReportTask = null;
            }
        }

        IEnumerator ReportPerformance()
        {
            while (m_Enable)
            {
                // Captured before the wait so the interval and the flag update refer to the same
                // pass: 60 seconds on the first, 180 after.
                bool isFirstReport = m_IsFirstReport;
                int startFrame = Time.frameCount;
                float startTime = Time.realtimeSinceStartup;
                //第一次上报时只等待1min
                yield return new WaitForSecondsRealtime(isFirstReport ? 60 : 180);
                if (TTUtils.CurrentVersionGreaterOrEqual(3, 6))
                {
                    TTUtils.CollectCPUInfo();
                    // By default, InvokeByCommand will be bundled in next frame
                    // To ensure that the CPU information can be sent at the same time, wait 0.36s for 1 frame and then send
                    yield return new WaitForSecondsRealtime(0.36f);
                }
                m_CurrnetFPS = CalculateAverageFps(startFrame, Time.frameCount, startTime, Time.realtimeSinceStartup);
                TTUtils.PerformanceReport(m_CurrnetFPS);
                m_IsFirstReport = IsFirstReportPendingAfterAttempt(isFirstReport, true);
            }
        }

        public void OnCall(UNBridgeContext context, JsonData data)
        {
            // With no context there is nothing to answer, so only an error is logged; with a
            // context but no data the game closes at once.
            if (context == null || data == null)
            {
                if (context == null)
                {
                    TTSDKLog.Error(TAG, "Close callback ignored because bridge context is null");
                }
                else
                {
                    CloseApp(context);
                }
            }
            else
            {
                // Delay defaults to 5 seconds; close_delay arrives in milliseconds, so 2500
                // becomes 2.5.
                float second = 5;
                if (data.ContainsKey("close_delay"))
                {
                    second = ((long)data["close_delay"]) / 1000.0f;
                    TTSDKLog.Info(TAG, "Close delay received:{0}", second);

                }

                // The delay only matters when a close coroutine is set; without one the answer is
                // sent immediately.
                if (mCloseCoroutine != null)
                {
                    this.StartCoroutine(OnTaskFinished(context, mCloseCoroutine, second));
                }
                else
                {
                    CloseApp(context);
                }
            }
        }

        IEnumerator OnTaskFinished(UNBridgeContext context, Func<float, IEnumerator> func, float delaySecond)
        {
            // Yielding the nested coroutine holds CloseApp back until the game's close work has
            // finished.
            yield return this.StartCoroutine(func.Invoke(delaySecond));
            CloseApp(context);
        }

        /// <summary>
        /// Answers the host's call with a fixed message through the bridge context.
        /// </summary>
        void CloseApp(UNBridgeContext context)
        {
            JsonData result = new JsonData();
            result["msg"] = "close game callback";
            context.CallBackResult(result);
            TTSDKLog.Debug(TAG, "callback success");
        }
    }
}
