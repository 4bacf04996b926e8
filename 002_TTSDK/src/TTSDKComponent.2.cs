/*
 * Lives on the host GameObject named TTSDK and passes application focus, pause and quit to SDK
 * state and events. While enabled it runs a coroutine that measures the average frame rate and
 * sends a performance report, first after 60 seconds and then every 180. As a bridge API it
 * answers host close requests, optionally running mCloseCoroutine with the requested delay before
 * replying.
 */
using TTSDK.UNBridgeLib.LitJson;
using System;
using System.Collections;
using UnityEngine;

namespace TTSDK
{
    internal class TTSDKComponent : MonoBehaviour, TTSDK.UNBridgeLib.IBridgeAPI
    {
        private bool m_IsFirstReport = true;

        private const string TAG = "TTSDKComponent";
        public static TTSDKComponent s_Instance;
        private bool m_Enable;
        private Coroutine m_ReportTask;
        private int m_CurrnetFPS = 0;
        public Func<float, IEnumerator> mCloseCoroutine;

        public static void Initialize()
        {
            // An existing component is reused, so repeated calls do not add a second one; the
            // bridge is initialized after the component exists.
            GameObject go = global::UNBridge.AcquireHostGameObject("TTSDK");
            s_Instance = go.GetComponent<TTSDKComponent>();
            if (s_Instance == null)
            {
                s_Instance = go.AddComponent<TTSDKComponent>();
            }
            global::UNBridge.InitBridge();
            if (Debug.isDebugBuild)
            {
                TTUtils.RegisterDefaultOnCommandEvent();
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            TTUtils.s_InBackground = !focus;
        }

        void OnApplicationPause(bool pause)
        {
            TTEventManager.FireEvent(TTEvents.ON_APPLICATION_PAUSE, new object[] { pause });
        }

        void OnApplicationQuit()
        {
            TTSDK.UNBridgeLib.BridgeCore.ClearPendingCallbacks();
            TTCallbackHandler.ClearPendingCallbacks();
        }

        void OnEnable()
        {
            m_Enable = true;
            // Starts the report loop only if none is running; OnDisable stops it and nulls the
            // handle so the next enable starts a fresh loop.
            if (m_ReportTask == null)
            {
                m_ReportTask = StartCoroutine(ReportPerformance());
            }
        }

        /// <summary>
        /// Truncated frames per second, e.g. 3600 frames over 60.36 s gives 59; zero or negative
        /// time or frame count gives 0.
        /// </summary>
        internal static int CalculateAverageFps(int startFrame, int endFrame, float startTime, float endTime)
        {
            float elapsedSeconds = endTime - startTime;
            int frameCount = endFrame - startFrame;
            if (elapsedSeconds <= 0 || frameCount <= 0)
            {
                return 0;
            }
            return (int)(frameCount / elapsedSeconds);
        }

        /// <summary>
        /// True only when a first report was pending and this attempt did not complete it.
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
                StopCoroutine(m_ReportTask);
                m_ReportTask = null;
            }
        }

        IEnumerator ReportPerformance()
        {
            while (m_Enable)
            {
                // Frame count and time are taken before the wait, so the average also covers the
                // optional 0.36 s CPU sampling pause.
                bool isFirstReport = m_IsFirstReport;
                int startFrame = Time.frameCount;
                float startTime = Time.realtimeSinceStartup;
                yield return new WaitForSecondsRealtime(isFirstReport ? 60 : (3 * 60));
                if (TTUtils.CurrentVersionGreaterOrEqual(3, 6))
                {
                    TTUtils.CollectCPUInfo();
                    yield return new WaitForSecondsRealtime(0.36f);
                }
                // m_CurrnetFPS holds the average frame rate measured over this interval.
                m_CurrnetFPS = CalculateAverageFps(startFrame, Time.frameCount, startTime, Time.realtimeSinceStartup);
                TTUtils.PerformanceReport(m_CurrnetFPS);
                // Called with true, so after the first loop the interval switches from 60 to 180
                // seconds.
                m_IsFirstReport = IsFirstReportPendingAfterAttempt(isFirstReport, true);
            }
        }

        public void OnCall(TTSDK.UNBridgeLib.UNBridgeContext context, JsonData data)
        {
            // Without a context no reply is possible, so the call is only logged; with a context
            // but no data the reply is sent at once without any delay.
            if (context == null || data == null)
            {
                if (context == null)
                {
                    TTSDKLog.Error(TAG, "Close callback ignored because bridge context is null");
                    return;
                }
                CloseApp(context);
                return;
            }
            float closeDelay = 5f;
            if (data.ContainsKey("close_delay"))
            {
                // close_delay is in milliseconds, so 2500 gives 2.5 seconds; without it the delay
                // is 5 seconds.
                closeDelay = (long)data["close_delay"] / 1000f;
            }
            if (mCloseCoroutine != null)
            {
                StartCoroutine(OnTaskFinished(context, mCloseCoroutine, closeDelay));
            }
            else
            {
                CloseApp(context);
            }
        }

        IEnumerator OnTaskFinished(TTSDK.UNBridgeLib.UNBridgeContext context, Func<float, IEnumerator> func, float delaySecond)
        {
            // Yielding the started coroutine waits until it finishes before replying.
            yield return StartCoroutine(func(delaySecond));
            CloseApp(context);
        }

        private void CloseApp(TTSDK.UNBridgeLib.UNBridgeContext context)
        {
            var data = new JsonData();
            data["msg"] = "close game callback";
            context.CallBackResult(data);
        }
    }
}
