/*
 * Keeps pending bridge callbacks keyed by callback id, each with an absolute deadline fixed when
 * it is added, and hands each one out at most once. TryAdd registers a callback, TryTake removes
 * it when its reply arrives, and TakeExpired removes and returns every callback whose deadline has
 * passed so the caller can fire its timeout. All state sits behind one lock, and callbacks are
 * only returned here, never invoked.
 */
using System;
using System.Collections.Generic;

namespace TTSDK.UNBridgeLib
{
    internal sealed class BridgeCallbackRegistry
    {
        private readonly object _sync = new object();
        private readonly Dictionary<string, PendingCallback> _callbacks =
            new Dictionary<string, PendingCallback>();
        /// <summary>
        /// Scratch list reused by TakeExpired, because entries cannot be removed from the
        /// dictionary while it is being enumerated.
        /// </summary>
        private readonly List<string> _expiredKeys = new List<string>();
        private long _defaultTimeoutMilliseconds;

        internal BridgeCallbackRegistry(long defaultTimeoutMilliseconds)
        {
            _defaultTimeoutMilliseconds = defaultTimeoutMilliseconds;
        }

        internal int Count
        {
            get
            {
                lock (_sync)
                {
                    return _callbacks.Count;
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing for an empty id, a null callback or an id that is
        /// already pending.
        /// </summary>
        internal bool TryAdd(
            string callbackId,
            BridgeCallBack callback,
            long timeoutMilliseconds,
            long nowMilliseconds)
        {
            if (string.IsNullOrEmpty(callbackId) || callback == null)
            {
                return false;
            }
            lock (_sync)
            {
                if (_callbacks.ContainsKey(callbackId))
                {
                    return false;
                }
                // Clamping to zero keeps long.MaxValue - nowMilliseconds from overflowing in the
                // deadline check below.
                if (nowMilliseconds < 0)
                {
                    nowMilliseconds = 0L;
                }
                // A zero or negative timeout falls back to the default. With now at 1000 and a
                // default of 5000, the deadline is 6000.
                var timeout = timeoutMilliseconds > 0
                    ? timeoutMilliseconds
                    : _defaultTimeoutMilliseconds;
                // The deadline saturates at long.MaxValue instead of wrapping when now plus
                // timeout would overflow.
                var deadline = timeout >= long.MaxValue - nowMilliseconds
                    ? long.MaxValue
                    : nowMilliseconds + timeout;
                _callbacks.Add(callbackId, new PendingCallback(callback, deadline));
                return true;
            }
        }

        /// <summary>
        /// Removes the callback as it returns it, so a second call or a later TakeExpired for the
        /// same id finds nothing. Returns null for an empty or unknown id.
        /// </summary>
        internal BridgeCallBack TryTake(string callbackId)
        {
            if (string.IsNullOrEmpty(callbackId))
            {
                return null;
            }
            lock (_sync)
            {
                PendingCallback pendingCallback;
                if (!_callbacks.TryGetValue(callbackId, out pendingCallback))
                {
                    return null;
                }
                _callbacks.Remove(callbackId);
                return pendingCallback.Callback;
            }
        }

        /// <summary>
        /// A callback expires once nowMilliseconds reaches its deadline, so a deadline of 6000
        /// expires at 6000 but not at 5999. Returns null rather than an empty list when nothing has
        /// expired.
        /// </summary>
        internal List<BridgeCallBack> TakeExpired(long nowMilliseconds)
        {
            lock (_sync)
            {
                _expiredKeys.Clear();
                foreach (var item in _callbacks)
                {
                    var pending = item.Value;
                    if (pending == null || !(nowMilliseconds < pending.DeadlineMilliseconds))
                    {
                        _expiredKeys.Add(item.Key);
                    }
                }
                if (_expiredKeys.Count == 0)
                {
                    return null;
                }
                // This second pass removes the collected keys. Entries that hold a null callback
                // are dropped without being returned.
                var expired = new List<BridgeCallBack>(_expiredKeys.Count);
                foreach (var callbackId in _expiredKeys)
                {
                    PendingCallback pendingCallback;
                    if (_callbacks.TryGetValue(callbackId, out pendingCallback))
                    {
                        _callbacks.Remove(callbackId);
                        if (pendingCallback != null && pendingCallback.Callback != null)
                        {
                            expired.Add(pendingCallback.Callback);
                        }
                    }
                }
                return expired;
            }
        }

        /// <summary>
        /// Only callbacks added afterwards are affected, since TryAdd fixes each deadline when the
        /// callback is added.
        /// </summary>
        internal void SetDefaultTimeout(long timeoutMilliseconds)
        {
            lock (_sync)
            {
                _defaultTimeoutMilliseconds = timeoutMilliseconds;
            }
        }

        internal void Clear()
        {
            lock (_sync)
            {
                _callbacks.Clear();
                _expiredKeys.Clear();
            }
        }

        /// <summary>
        /// Does the same as Clear and also replaces the default timeout, all under one lock.
        /// </summary>
        internal void Reset(long defaultTimeoutMilliseconds)
        {
            lock (_sync)
            {
                _callbacks.Clear();
                _expiredKeys.Clear();
                _defaultTimeoutMilliseconds = defaultTimeoutMilliseconds;
            }
        }

        private sealed class PendingCallback
        {
            internal readonly BridgeCallBack Callback;
            internal readonly long DeadlineMilliseconds;

            internal PendingCallback(BridgeCallBack callback, long deadlineMilliseconds)
            {
                Callback = callback;
                DeadlineMilliseconds = deadlineMilliseconds;
            }
        }
    }
}
