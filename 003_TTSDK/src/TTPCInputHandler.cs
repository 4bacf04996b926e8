/*
 * The container's PC keyboard/mouse event functions, reached through "__Internal" as a Unity
 * WebGL plug-in reaches its JS. Each setter hands the container the function it calls with a
 * pointer to the event data; null stops the events.
 */
using System;
using System.Runtime.InteropServices;

namespace TTSDK
{
    internal static class TTPCInputHandler
    {
        internal delegate void PCInputCallback(IntPtr ptr);

        /// <summary>
        /// Kept here so the delegates handed to the container are not collected while it holds
        /// them.
        /// </summary>
        private static PCInputCallback s_OnKeyDown, s_OnKeyUp, s_OnMouseDown, s_OnMouseUp, s_OnMouseMove, s_OnWheel;

        internal static void SetOnKeyDownCallback(PCInputCallback callback)
        {
            s_OnKeyDown = callback;
            StarkPCInputSetOnKeyDown(callback);
        }

        internal static void SetOnKeyUpCallback(PCInputCallback callback)
        {
            s_OnKeyUp = callback;
            StarkPCInputSetOnKeyUp(callback);
        }

        internal static void SetOnMouseDownCallback(PCInputCallback callback)
        {
            s_OnMouseDown = callback;
            StarkPCInputSetOnMouseDown(callback);
        }

        internal static void SetOnMouseUpCallback(PCInputCallback callback)
        {
            s_OnMouseUp = callback;
            StarkPCInputSetOnMouseUp(callback);
        }

        internal static void SetOnMouseMoveCallback(PCInputCallback callback)
        {
            s_OnMouseMove = callback;
            StarkPCInputSetOnMouseMove(callback);
        }

        internal static void SetOnWheelCallback(PCInputCallback callback)
        {
            s_OnWheel = callback;
            StarkPCInputSetOnWheel(callback);
        }

        [DllImport("__Internal")]
        private static extern void StarkPCInputSetOnKeyDown(PCInputCallback callback);

        [DllImport("__Internal")]
        private static extern void StarkPCInputSetOnKeyUp(PCInputCallback callback);

        [DllImport("__Internal")]
        private static extern void StarkPCInputSetOnMouseDown(PCInputCallback callback);

        [DllImport("__Internal")]
        private static extern void StarkPCInputSetOnMouseUp(PCInputCallback callback);

        [DllImport("__Internal")]
        private static extern void StarkPCInputSetOnMouseMove(PCInputCallback callback);

        [DllImport("__Internal")]
        private static extern void StarkPCInputSetOnWheel(PCInputCallback callback);
    }
}
