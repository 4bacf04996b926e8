/*
 * Defines the touch data the host reports and the abstract contract for subscribing to it. A
 * TTTouchEvent carries every current touch plus the ones that changed in this event, each as a
 * TTTouch with an identifier and screen coordinates. TTInput pairs each phase (start, move, end,
 * cancel) with an On and an Off method taking the same TouchEventCallback type. Every method is
 * tagged with TTVersion: On methods name the WebGL method "startTouchEventsListening", Off methods
 * "stopTouchEventsListening", all with the same minimum container version string.
 */
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    public struct TTTouch
    {
        public int identifier;
        public float screenX;
        public float screenY;

        public override string ToString()
        {
            // Prints fixed-point coordinates with the culture's default decimals, e.g. [TTTouch
            // id=2 (10.00,20.50)] under a two-decimal culture.
            return $"[{nameof(TTTouch)} id={identifier} ({screenX:F},{screenY:F})]";
        }
    }

    public struct TTTouchEvent
    {
        public IEnumerable<TTTouch> touches;
        public IEnumerable<TTTouch> changedTouches;
        public long timestamp; // ms

        public override string ToString()
        {
            // Both sequences must be non-null, since Enumerable.Count throws on null; each
            // sequence is also walked twice, once to count and once to join.
            return $"{nameof(TTTouchEvent)} {{ touches({System.Linq.Enumerable.Count(touches):d}): {string.Join(",", touches)}," +
                   $" changedTouches({System.Linq.Enumerable.Count(changedTouches)}): {string.Join(",", changedTouches)}, timestamp: {timestamp} }}";

        }
    }

    public abstract class TTInput
    {
        public delegate void TouchEventCallback(TTTouchEvent touchEvent);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "startTouchEventsListening")]
        public abstract void OnTouchStart(TouchEventCallback callback);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "startTouchEventsListening")]
        public abstract void OnTouchMove(TouchEventCallback callback);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "startTouchEventsListening")]
        public abstract void OnTouchEnd(TouchEventCallback callback);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "startTouchEventsListening")]
        public abstract void OnTouchCancel(TouchEventCallback callback);

        /// <summary>
        /// callback defaults to null; what a null callback removes is left to the implementing
        /// class.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "stopTouchEventsListening")]
        public abstract void OffTouchStart(TouchEventCallback callback = null);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "stopTouchEventsListening")]
        public abstract void OffTouchMove(TouchEventCallback callback = null);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "stopTouchEventsListening")]
        public abstract void OffTouchEnd(TouchEventCallback callback = null);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "stopTouchEventsListening")]
        public abstract void OffTouchCancel(TouchEventCallback callback = null);
    }
}
