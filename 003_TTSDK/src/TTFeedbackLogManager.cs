namespace TTSDK
{
    /// <summary>
    /// Feedback log manager handed out by GetLogManager: the five log levels of TTLogManagerService.
    /// </summary>
    public interface TTFeedbackLogManager : TTLogManagerService
    {
    }
}
