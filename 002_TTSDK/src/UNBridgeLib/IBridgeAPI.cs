/*
 * Handles one bridge API call, given its UNBridgeContext and JSON payload.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.UNBridgeLib
{
    /// <summary>
    /// API代理方法 Callback
    /// </summary>
    public interface IBridgeAPI
    {
      void OnCall(UNBridgeContext context, JsonData jsonData);

    }

}
