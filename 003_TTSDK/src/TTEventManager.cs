/*
 * Keeps a static map from event name to an EventSet, which wraps a CallbackList of EventAction
 * delegates. RegisterEvent creates the set on first use. UnregisterEvent removes every equal
 * delegate and drops the name once its set is empty. FireEvent dispatches the arguments to the
 * set's callbacks.
 */
using System.Collections.Generic;

namespace TTSDK
{
    internal class TTEventManager
    {
        private const string TAG = nameof(TTEventManager);

        internal delegate void EventAction(params object[] arguments);
        /// <summary>
        /// Shared by all callers, with names compared case-sensitively by the default string
        /// comparer.
        /// </summary>
        private static Dictionary<string, EventSet> _eventDict = new Dictionary<string, EventSet>();

        internal static void RegisterEvent(string eventName, EventAction action)
        {
            // Empty names and null actions are ignored. Adding the same delegate twice registers
            // it twice, so it runs twice per fire.
            if (string.IsNullOrEmpty(eventName) || action == null)
            {
                return;
            }

            if (_eventDict.TryGetValue(eventName, out var eventSet))
            {
                eventSet.PushBack(action);
            }
            else
            {
                eventSet = new EventSet();
                eventSet.PushBack(action);
                _eventDict.Add(eventName, eventSet);
            }
        }

        internal static void UnregisterEvent(string eventName, EventAction action)
        {
            if (string.IsNullOrEmpty(eventName) || action == null)
            {
                return;
            }
            if (_eventDict.TryGetValue(eventName, out var eventSet))
            {
                // RemoveAll drops every copy, so one unregister undoes any number of duplicate
                // registrations.
                eventSet.Actions.RemoveAll(action);
                if (eventSet.Actions.Count == 0)
                {
                    _eventDict.Remove(eventName);
                }
            }
        }

        internal static void FireEvent(string eventName, params object[] args)
        {
            // There is no name check here: a null eventName makes TryGetValue throw
            // ArgumentNullException, and an unknown name does nothing.
            if (_eventDict.TryGetValue(eventName, out var eventSet))
            {
                eventSet.Fire(args);
            }
        }

        private class EventSet
        {
            private readonly CallbackList<EventAction, object[]> _actions;

            internal CallbackList<EventAction, object[]> Actions => _actions;

            internal EventSet()
            {
                // The args array is passed on as the params array itself, so every callback
                // receives the same array instance.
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
    }
}
