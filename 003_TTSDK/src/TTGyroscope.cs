/*
 * Declares gyroscope control for subclasses: start sampling at an interval that defaults to 50 and
 * stop it, each with an optional bool/string status callback. The public OnGyroscopeChangedHandler
 * field takes eight double values.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 陀螺仪数据。
    /// </summary>
    public abstract class TTGyroscope
    {
        [TTVersion(MinTTContainerAndroidVersion = "5.37.0", WebGLMethod = "startGyroscope")]
        public abstract void StartGyroscope(double interval = 50, Action<bool, string> statusCallback = null);

        public OnGyroscopeChanged OnGyroscopeChangedHandler;

        [TTVersion(MinTTContainerAndroidVersion = "5.37.0", WebGLMethod = "stopGyroscope")]
        public abstract void StopGyroscope(Action<bool, string> statusCallback = null);

        public delegate void OnGyroscopeChanged(
            double x, double y, double z, double t,
            double roll, double pitch, double yaw, double result);
    }
}
