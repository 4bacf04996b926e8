/*
 * Generic callbacks: raw JsonData on success, ErrorInfo on failure, then completion.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTBaseParam
    {
        public Action<JsonData> success;
        public Action<ErrorInfo> fail;
        public Action complete;
    }
}
