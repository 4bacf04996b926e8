/*
 * Empty success result for a short vibration, adding nothing to SuccessResult.
 */
namespace TTSDK
{
    public class VibrateShortSuccessResult : SuccessResult
    {
        
    }
}
