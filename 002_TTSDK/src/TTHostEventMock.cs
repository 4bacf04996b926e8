/*
 * Editor mock of host events. The editor has no host, so no host event is ever sent: adding a
 * listener is only logged, and there is nothing to remove.
 */
using System;

namespace TTSDK
{
    internal class TTHostEventMock : TTHostEvent
    {
        private const string TAG = "TTHostEventMock";

        internal static readonly TTHostEventMock Instance = new TTHostEventMock();

        public override void AddHostEventListener(string eventName, Action<JsonData> callback)
        {
            if (string.IsNullOrEmpty(eventName) || callback == null)
            {
                return;
            }

            TTSDKLog.Debug(TAG, "AddHostEventListener: {0}", eventName);
        }

        public override void RemoveHostEventListener(string eventName)
        {
        }
    }
}
