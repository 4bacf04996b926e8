/*
 * Callback-carrying request parameter holding just a trade order identifier string.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTPayParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        public string trade_order_id;
    }
}
