/*
 * Declares the callback parameter type and the success result type for a scan-code call.
 */
namespace TTSDK
{
    public class TTScanCodeParam : 
        ICallback<
        TTScanCodeSuccessCallbackResult,
        ErrorInfo,
        GeneralCallbackResult
        >
    {
    }

    public class TTScanCodeSuccessCallbackResult : GeneralCallbackResult
    {
        public string result; // 所扫码的内容
    }
}
