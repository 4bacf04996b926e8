using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.UNBridgeLib
{
    /// <summary>
    /// 调用API接口 参数体
    /// </summary>
    public delegate void OnCallBridgeAPI(UNBridgeContext context, JsonData para);

    /// <summary>
    /// 回调函数 成功时携带数据
    /// </summary>
    public delegate void OnSuccessDelegate(JsonData data);

    /// <summary>
    /// 回调函数 失败时携带Error信息
    /// </summary>
    public delegate void OnFailedDelegate(int code, string failMsg);

    /// <summary>
    /// 回调函数 超时
    /// </summary>
    public delegate void OnTimeoutDelegate();

    /// <summary>
    /// 错误回调函数
    /// </summary>
    public delegate void FailedDelegate(ErrorInfo errorInfo);

}
