/*
 * Adds and removes window-resize callbacks on the inherited onWindowResize delegate through one
 * shared static instance, which then holds every subscriber it has been given.
 */
using System;

namespace TTSDK
{
    public class TTWindowListenerMock : TTWindowListener
    {
        private static TTWindowListenerMock _instance = new TTWindowListenerMock();

        internal static TTWindowListenerMock Instance => _instance;

        public override void OnWindowResize(Action<OnWindowResizeListenerResult> action)
        {
            onWindowResize += action;
        }
        public override void OffWindowResize(Action<OnWindowResizeListenerResult> action)
        {
            onWindowResize -= action;
        }
    }
}
