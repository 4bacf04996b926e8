/*
 * Declares host-event listening and the SDK's MonoBehaviour. Initialize attaches one
 * TTSDKComponent to the bridge host object and starts the bridge. While enabled, the component
 * runs a coroutine that averages FPS over timed windows and reports it. Its OnCall answers the
 * bridge's close-game request, optionally after a caller-supplied coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{

    public abstract class TTHostEvent
    {
        [TTVersion(MinTTContainerAndroidVersion = "5.36.0", WebGLMethod = "addHostEventListener")]
        public abstract void AddHostEventListener(string eventName, Action<JsonData> callback);

        [TTVersion(MinTTContainerAndroidVersion = "5.36.0", WebGLMethod = "addHostEventListener")]
        public abstract void RemoveHostEventListener(string eventName);
        
    }


    internal class TTSDKComponent : MonoBehaviour, UNBridgeLib.IBridgeAPI
    {
        private const string TAG = "TTSDKComponent";
        public static TTSDKComponent s_Instance;
        private bool m_Enable;
        private Coroutine m_ReportTask;
        private int m_CurrnetFPS;

        /// <summary>
        /// Optional hook run before closing; it receives the close delay in seconds, and the bridge
        /// is answered only after its coroutine ends.
        /// </summary>
        public Func<float,IEnumerator> mCloseCoroutine;

        private bool m_IsFirstReport = true;

        public static void Initialize()
        {
            // Reuses an existing TTSDKComponent on the host object, so repeated calls do not stack
            // components.
            var sdkGameObject = UNBridge.AcquireHostGameObject(nameof(TTSDK));
            s_Instance = sdkGameObject.GetComponent<TTSDKComponent>();
            if (s_Instance == null)
            {
                s_Instance = sdkGameObject.AddComponent<TTSDKComponent>();
            }
            //初始化UNBridge
            UNBridge.InitBridge();

            if (Debug.isDebugBuild)
            {
                TTUtils.RegisterDefaultOnCommandEvent();
            }
        }


        private void OnApplicationFocus(bool focus)
        {
            TTUtils.s_InBackground = !focus;
        }

        private void OnApplicationPause(bool pause)
        {
            TTEventManager.FireEvent(TTEvents.ON_APPLICATION_PAUSE, pause);
        }

        private void OnApplicationQuit()
        {
            UNBridgeLib.BridgeCore.ClearPendingCallbacks();
            TTCallbackHandler.ClearPendingCallbacks();
        }

        private void OnEnable()
        {
            m_Enable = true;
            // Starts the report loop only when none is running; OnDisable stops and forgets it, so
            // re-enabling starts a fresh sampling window.
            if (m_ReportTask == null)
            {
                m_ReportTask = StartCoroutine(ReportPerformance());
            }
        }

        /// <summary>
        /// Truncated frames per second: 3600 frames in 60 s gives 60, 100 frames in 3 s gives 33; a
        /// non-positive time span or frame count gives 0.
        /// </summary>
        internal static int CalculateAverageFps(int startFrame, int endFrame, float startTime, float endTime)
        {
            var deltaTime = endTime - startTime;
            var deltaFrames = endFrame - startFrame;
            if (deltaTime <= 0 || deltaFrames <= 0)
            {
                return 0;
            }

            return (int)(deltaFrames / deltaTime);
        }

        internal static bool IsFirstReportPendingAfterAttempt(bool wasFirstReportPending, bool reportCompleted)
        {
            return wasFirstReportPending && !reportCompleted;
        }

        private void OnDisable()
        {
            m_Enable = false;
            if (m_ReportTask != null)
            {
                StopCoroutine(m_ReportTask);
                m_ReportTask = null;
            }
        }

        /// <summary>
        /// The first window lasts 60 real-time seconds and later ones 180, unaffected by time
        /// scale; m_Enable is checked only between windows. The attempt is always passed as
        /// completed, so the first pass clears m_IsFirstReport.
        /// </summary>
        private IEnumerator ReportPerformance()
        {
            while (m_Enable)
            {
                // Shorter sampling window for the first report.
                bool isFirstReport = m_IsFirstReport;
                var sampleStartFrame = Time.frameCount;
                var sampleStartTime = Time.realtimeSinceStartup;
                yield return new WaitForSecondsRealtime(isFirstReport ? 60 : 180);
                m_CurrnetFPS = CalculateAverageFps(sampleStartFrame, Time.frameCount, sampleStartTime, Time.realtimeSinceStartup);

                // From version 3.6 on, CPU info is collected and 0.36 s passes before the report.
                if (TTUtils.CurrentVersionGreaterOrEqual(3, 6))
                {
                    TTUtils.CollectCPUInfo();
                    yield return new WaitForSecondsRealtime(0.36f);
                }

                TTUtils.PerformanceReport(m_CurrnetFPS);
                m_IsFirstReport = IsFirstReportPendingAfterAttempt(isFirstReport, reportCompleted: true);
                
            }
        }

        public void OnCall(UNBridgeLib.UNBridgeContext context, JsonData data)
        {
            // With a null context nothing can be answered, so only an error is logged; null data
            // with a context closes at once, without the delay or hook.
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
                return;
            }

            float delay = 5;

            // close_delay is in milliseconds, so 2500 becomes 2.5 seconds; without it the hook
            // gets 5.
            if (data.ContainsKey("close_delay"))
            {
                delay =  ((long)data["close_delay"])/1000f;
            }

            if (mCloseCoroutine != null)
            {
                StartCoroutine(OnTaskFinished(context,mCloseCoroutine,delay));
            }
            else
            {
                CloseApp(context);
            }

            return;


        }

        IEnumerator OnTaskFinished(UNBridgeLib.UNBridgeContext context, Func<float,IEnumerator> func,float delaySecond)
        {
            // Waits for the hook's coroutine to finish before answering.
            yield return StartCoroutine(func.Invoke(delaySecond));
            CloseApp(context);
        }

        void CloseApp(UNBridgeLib.UNBridgeContext context)
        {
            JsonData dataJD = new JsonData();
            dataJD["msg"] = "close game callback";
            context.CallBackResult(dataJD);
        }
        

    }
}
