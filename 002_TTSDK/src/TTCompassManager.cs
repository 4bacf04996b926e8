/*
 * Declares the compass contract that platform implementations fill in. StartCompass and
 * StopCompass take parameter objects typed through ICallback with GeneralCallbackResult and
 * ErrorInfo, and add no fields of their own. OnCompassChanged and OffCompassChanged take the
 * listener delegate that receives OnCompassChangedResult readings.
 */
using System;

namespace TTSDK
{
    /// <summary>
    /// 指南针管理器
    /// </summary>
    public abstract class TTCompassManager
    {
        /// <summary>
        /// 开启指南针监听
        /// </summary>
        /// <param name="param"></param>
        public abstract void StartCompass(TTStartCompassParam param);

        /// <summary>
        /// 关闭指南针监听
        /// </summary>
        /// <param name="param"></param>
        public abstract void StopCompass(TTStopCompassParam param);

        /// <summary>
        /// 监听指南针朝向
        /// </summary>
        /// <param name="onCompassChanged"></param>
        public abstract void OnCompassChanged(Action<OnCompassChangedResult> onCompassChanged);

        /// <summary>
        /// 取消监听指南针朝向
        /// </summary>
        /// <param name="onCompassChanged"></param>
        public abstract void OffCompassChanged(Action<OnCompassChangedResult> onCompassChanged);
    }


    /// <summary>
    /// 开启指南针监听方法 入参
    /// </summary>
    public class TTStartCompassParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {

    }

    /// <summary>
    /// 关闭指南针监听方法 入参
    /// </summary>
    public class TTStopCompassParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {

    }

    /// <summary>
    /// 监听指南针朝向数据结构
    /// </summary>
    public class OnCompassChangedResult
    {
        /// <summary>
        /// Heading in degrees as a double; nothing here limits its range.
        /// </summary>
        public double direction; // 面对的方向度数
    }
}
