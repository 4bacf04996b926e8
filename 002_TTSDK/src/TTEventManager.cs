/*
 * Keeps a process-wide map from event names to lists of callbacks, so code can register,
 * unregister and fire named events with any arguments. Each name owns one EventSet that wraps a
 * callback list. The map entry is created on first registration and dropped once removal leaves it
 * empty. Firing an unknown name does nothing beyond the debug log.
 */
#define TTSDK_LOG_DEBUG
using System.Collections.Generic;

namespace TTSDK
{
    internal class TTEventManager
    {
        private const string TAG = "TTEventManager";
        private static  Dictionary<string, EventSet> _eventDict = new Dictionary<string, EventSet>();

        internal delegate void EventAction(params object[] arguments);

        private class EventSet
        {
            private readonly CallbackList<EventAction, object[]> _actions;
            internal CallbackList<EventAction, object[]> Actions => _actions;

            internal EventSet()
            {
                // Each stored action receives the whole argument array, so FireEvent("x", 1, "a")
                // hands every listener the array [1, "a"].
                _actions = new CallbackList<EventAction, object[]>(TAG, (action, arguments) => action(arguments));
            }

            internal void PushBack(EventAction action)
            {
                _actions.Add(action);
            }

            internal void Fire(params object[] args)
            {
                _actions.Dispatch(args);
            }

            internal void Clear()
            {
                _actions.Clear();
            }
        }

        internal static void RegisterEvent(string eventName, EventAction action)
        {
            // Null or empty names and null actions are ignored, so neither can ever become a key
            // or an entry.
            if (string.IsNullOrEmpty(eventName) || action == null) return;

            TTSDKLog.Debug(TAG, "RegisterEvent: {0}", eventName);

            if (_eventDict.TryGetValue(eventName, out var set))
            {
                set.PushBack(action);
            }
            else
            {
                set = new EventSet();
                set.PushBack(action);
                _eventDict.Add(eventName, set);
            }
        }

        internal static void UnregisterEvent(string eventName, EventAction action)
        {
            if (string.IsNullOrEmpty(eventName) || action == null) return;

            TTSDKLog.Debug(TAG, "UnregisterEvent: {0}", eventName);

            if (_eventDict.TryGetValue(eventName, out var set))
            {
                set.Actions.RemoveAll(action);
                // An emptied set is removed so the map holds only names that still have listeners.
                if (set.Actions.Count == 0)
                {
                    _eventDict.Remove(eventName);
                }
            }
        }

        internal static void FireEvent(string eventName, params object[] args)
        {
            TTSDKLog.Debug(TAG, "FireEvent: {0}", eventName);

            if (_eventDict.TryGetValue(eventName, out var set))
            {
                set.Fire(args);
            }
        }
    }
}
