/*
 * Success result of an action sheet, carrying the tapped entry's index.
 */
namespace TTSDK
{
    public class TTShowActionSheetSuccessCallbackResult : GeneralCallbackResult
    {
        public int tapIndex;
    }
}
