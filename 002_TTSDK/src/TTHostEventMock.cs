/*
 * Editor mock of host events: listeners are kept per event name and removed by name, as in
 * TTHostEventImpl. The editor has no host, so no host event is ever sent to them.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    internal class TTHostEventMock : TTHostEvent
    {
        private const string TAG = "TTHostEventMock";

        internal static readonly TTHostEventMock Instance = new TTHostEventMock();

        private readonly Dictionary<string, List<Action<JsonData>>> m_Callbacks = new Dictionary<string, List<Action<JsonData>>>();

        public override void AddHostEventListener(string eventName, Action<JsonData> callback)
        {
            if (string.IsNullOrEmpty(eventName) || callback == null)
            {
                return;
            }

            if (!m_Callbacks.TryGetValue(eventName, out var callbacks))
            {
                callbacks = new List<Action<JsonData>>();
                m_Callbacks[eventName] = callbacks;
            }
            callbacks.Add(callback);
            TTSDKLog.Debug(TAG, "AddHostEventListener: {0}", eventName);
        }

        public override void RemoveHostEventListener(string eventName)
        {
            if (eventName != null)
            {
                m_Callbacks.Remove(eventName);
            }
        }
    }
}
