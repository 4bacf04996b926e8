/*
 * Declares the touch-listening contract. Four methods attach a TouchEventCallback for start, move,
 * end and cancel events, and four detach one; the callback is optional when detaching. Every
 * member carries a TTVersion attribute with the same Android container version string. The On
 * methods name the WebGL method startTouchEventsListening, and the Off methods name
 * stopTouchEventsListening.
 */
#nullable enable
using TTSDK;
using UnityEngine;
using UnityEngine.Networking;

namespace TTSDK
{
    public abstract class TTInput
    {
        /// <summary>
        /// Signature shared by all eight methods; each call receives a single TTTouchEvent.
        /// </summary>
        public delegate void TouchEventCallback(TTTouchEvent touchEvent);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "startTouchEventsListening")]
        public abstract void OnTouchStart(TouchEventCallback callback);
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "startTouchEventsListening")]
        public abstract void OnTouchMove(TouchEventCallback callback);
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "startTouchEventsListening")]
        public abstract void OnTouchEnd(TouchEventCallback callback);
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "startTouchEventsListening")]
        public abstract void OnTouchCancel(TouchEventCallback callback);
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
