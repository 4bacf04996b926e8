/*
 * Declares the abstract gyroscope API: start and stop listening, each with an optional callback
 * object, plus a public delegate field that receives alpha, beta and gamma readings. Start takes a
 * sampling interval that defaults to normal.
 */
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// 陀螺仪功能
    /// </summary>
    public abstract class TTDeviceMotion
    {
        /// <summary>
        /// One delegate field; assigning it with = replaces any earlier handler.
        /// </summary>
        public OnDeviceMotionChangeEvent OnDeviceMotionChange;
        public delegate void OnDeviceMotionChangeEvent(double alpha, double beta, double gamma);

        /// <summary>
        /// 监听陀螺仪数据变化的控制类
        /// </summary>
        public class MotionCallback
        {
            public OnSuccessDelegate OnSuccess { get; set; }
            public delegate void OnSuccessDelegate();
            public OnFailedDelegate OnFailed { get; set; }
            public delegate void OnFailedDelegate(int code, string msg);
            public OnCompleteDelegate OnComplete { get; set; }

            public delegate void OnCompleteDelegate();
        }
        /// <summary>
        /// Numbering starts at game = 0, so default(Interval) is game, not the normal used as the
        /// method default.
        /// </summary>
        public enum Interval
        {
            game = 0,
            ui = 1,
            normal = 2
        }
        /// <summary>
        /// 开始监听陀螺仪数据的变化
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.46", WebGLMethod = "startDeviceMotionListening")]
        public abstract void StartDeviceMotionListening(Interval interval = Interval.normal, MotionCallback callback = null);
        /// <summary>
        /// 停止监听陀螺仪数据的变化
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.46", WebGLMethod = "stopDeviceMotionListening")]
        public abstract void StopDeviceMotionListening(MotionCallback callback = null);
    }
}
