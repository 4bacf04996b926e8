/*
 * Parameter with amount and type fields for a callback-based request whose result adds an
 * is_sufficient flag.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTCheckBalanceParam : ICallback<TTCheckBalanceResult, ErrorInfo, GeneralCallbackResult>
    {
        public float amount;
        public string type;

    }

    public class TTCheckBalanceResult : GeneralCallbackResult
    {
        public bool is_sufficient;
    }
}
