/*
 * Declares the abstract clipboard API: one method writes text and one reads it. Each reports
 * through a callback that takes a success flag and a string, and each is tagged with a minimum
 * container version and a WebGL method name.
 */
using System;

namespace TTSDK
{
    public abstract class TTClipboard
    {
        /// <summary>
        /// 调用该接口设置剪贴板
        /// </summary>
        /// <param name="data">拷贝的内容</param>
        /// <param name="action">设置剪贴板的回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.43", WebGLMethod = "setClipboardData")]
        public abstract void SetClipboardData(string data, Action<bool, string> action = null);

        /// <summary>
        /// 调用该接口获取剪贴板
        /// </summary>
        /// <param name="action">获取剪贴板的回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.43", WebGLMethod = "getClipboardData")]
        public abstract void GetClipboardData(Action<bool, string> action);
    }
}
