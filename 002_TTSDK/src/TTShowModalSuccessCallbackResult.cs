/*
 * Success result of a modal dialog, with separate confirm and cancel flags.
 */
namespace TTSDK
{
    public class TTShowModalSuccessCallbackResult : GeneralCallbackResult
    {
      public bool confirm;
      public bool cancel;
    }
}
