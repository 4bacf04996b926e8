/*
 * Empty success result for a long vibration, adding nothing to SuccessResult.
 */
namespace TTSDK
{
    public class VibrateLongSuccessResult : SuccessResult
    {
        
    }
}
