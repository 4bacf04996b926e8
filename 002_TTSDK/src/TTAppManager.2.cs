/*
 * Declares the abstract app-level hooks: adding and removing error callbacks, listening for memory
 * warnings, and forcing a garbage collection.
 */
using System;

namespace TTSDK
{
    public abstract class TTAppManager
    {
        public abstract void OnError(Action<Error> onError);
        public abstract void OffError(Action<Error> onError);
        public abstract void OnMemoryWarning(Action<OnMemoryWarningListenerResult> result);
        public abstract void TriggerGC();
    }
}
