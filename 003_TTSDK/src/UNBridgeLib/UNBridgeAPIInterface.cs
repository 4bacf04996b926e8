/*
 * Callback signatures for bridge calls, plus IBridgeAPI, whose OnCall receives a context and JSON
 * parameters.
 */
using TTSDK.UNBridgeLib.LitJson;



namespace TTSDK.UNBridgeLib
{
    public delegate void OnSuccessDelegate(JsonData data);
    /// <summary>
    /// Reports failure as a code and message, unlike FailedDelegate's single ErrorInfo.
    /// </summary>
    public delegate void OnFailedDelegate(int code, string failMsg);
    public delegate void OnTimeoutDelegate();
    public delegate void FailedDelegate(ErrorInfo errorInfo);

    public delegate void OnCallBridgeAPI(UNBridgeContext context, JsonData para);

    public interface IBridgeAPI
    {
        void OnCall(UNBridgeContext context, JsonData jsonData);
    }
}
