/*
 * Base for window-resize listeners: subclasses register and remove actions, and OnWindowResizeCall
 * passes the new width and height to whatever is registered, doing nothing when none is.
 */
using System;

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
