/*
 * Holds an ordered list of subscriber callbacks and delivers one argument to each through the
 * supplied invoke delegate. Every change rebuilds an array copy, and dispatch reads only that
 * array, so adding or removing during a dispatch affects the next dispatch, not the current one.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    /// <summary>
    /// One subscriber list: callbacks can be added and removed.
    /// </summary>
    internal sealed class CallbackList<TCallback, TArgument> where TCallback : class
    {
        private readonly string _tag;
        private readonly Action<TCallback, TArgument> _invoke;
        /// <summary>
        /// Duplicates are allowed; a callback added twice is invoked twice per dispatch.
        /// </summary>
        private readonly List<TCallback> _callbacks = new List<TCallback>();
        /// <summary>
        /// Replaced, never mutated, so the reference Dispatch takes stays stable.
        /// </summary>
        private TCallback[] _snapshot = Array.Empty<TCallback>();

        internal CallbackList(string tag, Action<TCallback, TArgument> invoke)
        {
            _tag = tag;
            // A null invoke is rejected at construction, so Dispatch never has to check it.
            _invoke = invoke ?? throw new ArgumentNullException(nameof(invoke));
        }

        /// <summary>
        /// Number of subscriber callbacks.
        /// </summary>
        internal int Count => _snapshot.Length;

        /// <summary>
        /// Add a subscriber callback.
        /// </summary>
        internal bool Add(TCallback callback)
        {
            if (callback == null)
            {
                TTSDKLog.Warning(_tag, "Ignore null event callback");
                return false;
            }

            _callbacks.Add(callback);
            RefreshSnapshot();
            return true;
        }

        /// <summary>
        /// Remove one subscriber callback.
        /// </summary>
        internal bool Remove(TCallback callback)
        {
            // List.Remove uses default equality and drops only the first match: with [A, A, B],
            // Remove(A) leaves [A, B].
            if (callback == null || !_callbacks.Remove(callback))
            {
                return false;
            }

            RefreshSnapshot();
            return true;
        }

        /// <summary>
        /// Remove every slot equal to callback; null removes nothing.
        /// </summary>
        internal int RemoveAll(TCallback callback)
        {
            if (callback == null)
            {
                return 0;
            }

            // Like Remove, this uses default equality, but removes every copy: [A, A, B] becomes
            // [B] and 2 is returned.
            int removed = _callbacks.RemoveAll(item => EqualityComparer<TCallback>.Default.Equals(item, callback));
            if (removed > 0)
            {
                RefreshSnapshot();
            }

            return removed;
        }

        /// <summary>
        /// Remove every subscriber callback.
        /// </summary>
        internal void Clear()
        {
            if (_callbacks.Count == 0)
            {
                return;
            }

            _callbacks.Clear();
            // The snapshot is swapped directly instead of through RefreshSnapshot, with the same
            // empty result.
            _snapshot = Array.Empty<TCallback>();
        }

        /// <summary>
        /// Deliver a stable snapshot. Subscriber exceptions are logged and do not reach the caller.
        /// </summary>
        internal void Dispatch(TArgument argument)
        {
            TCallback[] callbacks = _snapshot;
            for (int i = 0; i < callbacks.Length; i++)
            {
                try
                {
                    // Each call is isolated: a throwing subscriber is logged and the remaining
                    // ones still run.
                    _invoke(callbacks[i], argument);
                }
                catch (Exception exception)
                {
                    TTSDKLog.Exception(_tag, exception);
                }
            }
        }

        private void RefreshSnapshot()
        {
            _snapshot = _callbacks.ToArray();
        }
    }
}
