/*
 * Declares the abstract contract for app-level error listeners, memory-warning listeners and a
 * garbage-collection trigger, along with the payload types those listeners receive.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    using System;

    public abstract class TTAppManager
    {
        public abstract void OnError(Action<Error> onError);

        public abstract void OffError(Action<Error> onError);

        public abstract void OnMemoryWarning(Action<OnMemoryWarningListenerResult> result);

        public abstract void TriggerGC();

        protected TTAppManager()
        {
            
        } 
    }

    /// <summary>
    /// Preserve stops Unity's managed code stripping from removing this type even when no code
    /// references it directly.
    /// </summary>
    [Preserve]
    public class Error
    {
        public string message;
        public string stack;
    }

    [Preserve]
    public class OnMemoryWarningListenerResult
    {

        /// <summary>
        /// 内存告警级别。有如下值
        /// 5 TRIM_MEMORY_RUNNING_MODERATE
        /// 10 TRIM_MEMORY_RUNNING_LOW
        /// 15 TRIM_MEMORY_RUNNING_CRITICAL
        /// 20 TRIM_MEMORY_UI_HIDDEN
        /// 40 TRIM_MEMORY_BACKGROUND
        /// 60 TRIM_MEMORY_MODERATE
        /// 80 TRIM_MEMORY_COMPLETE
        /// </summary>
        public double level;
    }
}
