/*
 * Holds the parameter and result types for showing and hiding a toast. Each parameter class gets
 * its callbacks from ICallback, and the toast fields are public so callers set them directly.
 */
namespace TTSDK
{
    /// <summary>
    /// showToast参数
    /// </summary>
    public class TTShowToastParam : ICallback<TTShowToastSuccessCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        public string icon;
        public int? duration;
        public string title;
    }

    /// <summary>
    /// showToast 成功回调返回值
    /// </summary>
    public class TTShowToastSuccessCallbackResult : GeneralCallbackResult
    {
        public string path;
        public int width;
        public int height;
        public string type;
    }

    public class TTHideToastParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {

    }
}
