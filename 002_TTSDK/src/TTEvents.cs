/*
 * Holds the event-name string used for the application-pause event.
 */
namespace TTSDK
{
    internal class TTEvents
    {
        public TTEvents() {}
        internal static readonly string ON_APPLICATION_PAUSE = "TTEventOnApplicationPause";
    }
}
