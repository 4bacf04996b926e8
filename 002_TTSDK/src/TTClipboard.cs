using System;

namespace TTSDK
{
    /// <summary>
    /// 剪贴板管理器
    /// </summary>
    public abstract class TTClipboard
    {

        /// <summary>
        /// 将data数据设置到剪贴板
        /// </summary>
        /// <param name="data">字符串内容</param>
        /// <param name="action">第一个bool参数标识设置结果，true表示成功，false表示失败；第二个string参数，当第一个bool参数为false时，返回失败原因，否则为“”</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.43",WebGLMethod = "setClipboardData")]
        public abstract void SetClipboardData(string data, Action<bool, string> action = null);

        /// <summary>
        /// 从剪贴板获取数据
        /// </summary>
        /// <param name="action">获取结果回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.43",WebGLMethod = "getClipboardData")]
        public abstract void GetClipboardData(Action<bool, string> action);
    }
}
