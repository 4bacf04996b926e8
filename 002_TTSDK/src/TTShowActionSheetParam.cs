/*
 * Holds the list of entries to offer in an action sheet.
 */
namespace TTSDK
{
    public class TTShowActionSheetParam : ICallback<TTShowActionSheetSuccessCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        public string[] itemList;
        
    }
}
