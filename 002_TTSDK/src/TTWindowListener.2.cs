/*
 * Forwards the host's window-resize events to game code. Creating the singleton registers an
 * OnWindowResizeListener with the bridge under "onWindowResize". When the host fires that event,
 * the listener reads the width and height from the JSON payload and passes a result object to the
 * impl's OnWindowResizeCall. The impl holds the delegates that games add and remove through
 * OnWindowResize and OffWindowResize. The bridge registration runs only once, when Instance is
 * first touched.
 */
using System;
using TTSDK;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTWindowListenerImpl : TTWindowListener
    {
        internal const string TAG = "TTWindowListenerImpl";
        private const string ON_WINDOW_RESIZE_EVENT = "onWindowResize";

        /// <summary>
        /// Built eagerly by the static initializer, so the constructor's bridge registration runs
        /// before any caller can subscribe through this instance.
        /// </summary>
        public static readonly TTWindowListenerImpl Instance = new TTWindowListenerImpl();

        private TTWindowListenerImpl()
        {
            TTSDKLog.Debug(TAG, "Unity TTWindowListenerImpl init");
            // 注册 onWindowResize 事件监听
            UNBridge.RegisterAPI(ON_WINDOW_RESIZE_EVENT, new OnWindowResizeListener(this));
        }

        public override void OnWindowResize(Action<OnWindowResizeListenerResult> action)
        {
            // This is ordinary multicast delegate combining: adding the same delegate twice makes
            // it fire twice per event, and each OffWindowResize call removes one occurrence.
            onWindowResize += action;
        }

        public override void OffWindowResize(Action<OnWindowResizeListenerResult> action)
        {
            onWindowResize -= action;
        }
    }

    internal class OnWindowResizeListener : IBridgeAPI
    {
        private TTWindowListenerImpl _impl;

        public OnWindowResizeListener(TTWindowListenerImpl impl)
        {
            _impl = impl;
        }

        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            TTSDKLog.Debug(TTWindowListenerImpl.TAG, "OnWindowResize received");
            // A null payload is dropped without notifying subscribers.
            if (jsonData == null) return;

            try
            {
                // A missing key becomes 0, so a payload of {"windowWidth":720} yields width 720
                // and height 0 rather than an error.
                OnWindowResizeListenerResult data = new OnWindowResizeListenerResult
                {
                    windowWidth = jsonData.OptGetInt("windowWidth", 0),
                    windowHeight = jsonData.OptGetInt("windowHeight", 0)
                };

                _impl.OnWindowResizeCall(data);
            }
            catch (Exception e)
            {
                // Any exception thrown inside the try is only logged at Debug level and not
                // rethrown, including one raised by a subscriber during OnWindowResizeCall, so
                // later events are still handled.
                TTSDKLog.Debug(TTWindowListenerImpl.TAG, $"OnWindowResize Json Exception: {e}");
            }
        }
    }
}
