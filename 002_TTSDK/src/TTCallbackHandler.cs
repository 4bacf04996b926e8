using System;
using System.Collections.Generic;

namespace TTSDK
{
    /// <summary>
    /// Game callbacks the SDK still holds for answers outside the bridge registry, keyed by id.
    /// They are dropped when a play session starts again or the app quits.
    /// </summary>
    internal static class TTCallbackHandler
    {
        private static readonly Dictionary<string, Delegate> s_PendingCallbacks = new Dictionary<string, Delegate>();

        internal static void ClearPendingCallbacks()
        {
            lock (s_PendingCallbacks)
            {
                s_PendingCallbacks.Clear();
            }
        }
    }
}
