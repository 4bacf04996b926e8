using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// API 参数基类
    /// </summary>
    public class TTBaseParam
    {
        /// <summary>
        /// 用户点击 API 调用的成功的回调
        /// </summary>
        public Action<JsonData> success;

        /// <summary>
        /// 用户点击 API 调用的失败的回调
        /// </summary>
        public Action<ErrorInfo> fail;

        /// <summary>
        /// 用户点击 API 调用的结束的回调
        /// </summary>
        public Action complete;
    }
}
