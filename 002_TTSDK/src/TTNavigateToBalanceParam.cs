/*
 * Callback-carrying request parameter whose only data field is a type string.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTNavigateToBalanceParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        public string type;

    }
}
