/*
 * Holds an ordered list of callbacks of one type and calls each with a shared argument through the
 * supplied invoke delegate. Each successful Add, Remove or RemoveAll rebuilds an array snapshot,
 * and Dispatch walks that snapshot. Changes made by a callback during dispatch therefore take
 * effect only on the next Dispatch. An exception from one callback is logged under the tag, and
 * the remaining callbacks still run.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    internal sealed class CallbackList<TCallback, TArgument> where TCallback : class
    {
        private readonly string _tag;
        private readonly Action<TCallback, TArgument> _invoke;
        private readonly List<TCallback> _callbacks = new List<TCallback>();
        /// <summary>
        /// Replaced as a whole and never edited in place, so an array that Dispatch already holds
        /// stays unchanged while the list is modified.
        /// </summary>
        private TCallback[] _snapshot = Array.Empty<TCallback>();

        internal CallbackList(string tag, Action<TCallback, TArgument> invoke)
        {
            _tag = tag;
            _invoke = invoke ?? throw new ArgumentNullException(nameof(invoke));
        }

        internal int Count
        {
            // Reads the snapshot, which matches the list after every Add, Remove, RemoveAll and
            // Clear.
            get { return _snapshot.Length; }
        }

        internal bool Add(TCallback callback)
        {
            if (callback == null)
            {
                // A null callback is never stored, so Dispatch never invokes null.
                return false;
            }

            _callbacks.Add(callback);
            RefreshSnapshot();
            return true;
        }

        internal bool Remove(TCallback callback)
        {
            // Remove drops only the first equal entry. RemoveAll drops every equal entry.
            if (callback == null || !_callbacks.Remove(callback))
            {
                return false;
            }

            RefreshSnapshot();
            return true;
        }

        internal int RemoveAll(TCallback callback)
        {
            if (callback == null)
            {
                return 0;
            }

            // Uses default equality. For [a, b, a], RemoveAll(a) returns 2 and leaves [b]. With no
            // match, the snapshot is not rebuilt.
            int removedCount = _callbacks.RemoveAll(item => EqualityComparer<TCallback>.Default.Equals(item, callback));
            if (removedCount > 0)
            {
                RefreshSnapshot();
            }

            return removedCount;
        }

        internal void Clear()
        {
            if (_callbacks.Count == 0)
            {
                return;
            }

            _callbacks.Clear();
            _snapshot = Array.Empty<TCallback>();
        }

        internal void Dispatch(TArgument argument)
        {
            // The local copy keeps this loop on one array even if a callback adds or removes
            // entries.
            TCallback[] snapshot = _snapshot;
            for (int i = 0; i < snapshot.Length; i++)
            {
                try
                {
                    _invoke(snapshot[i], argument);
                }
                catch (Exception ex)
                {
                    TTSDKLog.Exception(_tag, ex);
                }
            }
        }

        private void RefreshSnapshot()
        {
            _snapshot = _callbacks.ToArray();
        }
    }
}
