/*
 * Declares the scan-code request parameter type and its success result type, which adds one result
 * string to the general callback result.
 */
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
        public class TTScanCodeParam : ICallback<TTScanCodeSuccessCallbackResult, ErrorInfo, GeneralCallbackResult>
        {
        }

        public class TTScanCodeSuccessCallbackResult : GeneralCallbackResult
        {
#pragma warning disable 649
            public string result;
        }
#pragma warning restore 649
}
