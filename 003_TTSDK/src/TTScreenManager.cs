using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
#if UNITY_WEBGL
#endif

namespace TTSDK
{
    public abstract class TTScreenManager
    {
        /// <summary>
        /// 设置是否保持常亮状态
        /// </summary>
        /// <param name="keepScreenOn"> 	true 保持屏幕常亮 	false 取消屏幕常亮 </param>
        /// <param name="successCallback"> 成功时回调</param>
        /// <param name="failCallback"> 失败时回调 </param>
        [TTVersion(MinTTContainerAndroidVersion = "5.45", WebGLMethod = "setKeepScreenOn")]
        public abstract void SetKeepScreenOn(bool keepScreenOn, Action successCallback = null, Action<string> failCallback = null);
    
        /// <summary>
        /// 获取屏幕亮度
        /// </summary>
        /// <param name="successCallback"> 成功时回调</param>
        /// <param name="failCallback"> 失败时回调 </param>
        [TTVersion(MinTTContainerAndroidVersion = "5.45", WebGLMethod = "getScreenBrightness")]
        public abstract void GetScreenBrightness(Action<double> successCallback = null, Action<string> failCallback = null);

        /// <summary>
        ///  设置屏幕亮度 屏幕亮度值，范围 0~1，0 最暗，1 最亮。
        /// </summary>
        /// <param name="value"> 屏幕亮度。范围0-1.字段<see cref="value"/> </param>
        /// <param name="successCallback"> 成功时回调</param>
        /// <param name="failCallback"> 失败时回调 </param>
        [TTVersion(MinTTContainerAndroidVersion = "5.45", WebGLMethod = "setScreenBrightness")]
        public abstract void SetScreenBrightness(float value, Action successCallback = null, Action<string> failCallback = null);
    }
}
