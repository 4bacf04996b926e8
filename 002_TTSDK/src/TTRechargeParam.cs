/*
 * Callback-carrying request parameter holding just a tier identifier string.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTRechargeParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        public string tier_id;
    }
}
