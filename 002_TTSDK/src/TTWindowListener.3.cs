/*
 * Base for window resize listeners: subclasses implement subscribe and unsubscribe, and
 * OnWindowResizeCall passes a width and height result to the stored onWindowResize delegate when
 * one is set.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public abstract class TTWindowListener
    {
        protected Action<OnWindowResizeListenerResult> onWindowResize;

        public abstract void OnWindowResize(Action<OnWindowResizeListenerResult> action);

        public abstract void OffWindowResize(Action<OnWindowResizeListenerResult> action);

        internal void OnWindowResizeCall(OnWindowResizeListenerResult result)
        {
            onWindowResize?.Invoke(result);
        }
    }

    public class OnWindowResizeListenerResult
    {
        public int windowWidth;
        public int windowHeight;
    }
}
