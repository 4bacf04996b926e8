/*
 * Tracks bridge callbacks that are waiting for a reply, keyed by callback id, each with an
 * absolute deadline in milliseconds. A caller adds an entry when it sends a request, takes it out
 * by id when the reply arrives, and from time to time asks for the entries whose deadline has
 * passed. A taken entry is removed, so each callback is handed out at most once, either as a reply
 * or as a timeout. One lock guards the dictionary and the default timeout, and the registry stores
 * and removes callbacks without invoking them.
 */
using System;
using System.Collections.Generic;

namespace TTSDK.UNBridgeLib
{
    /// <summary>
    /// Thread-safe registry for pending JS bridge callbacks.
    /// It centralizes registration, one-shot removal, timeout scanning and cleanup.
    /// </summary>
    internal sealed class BridgeCallbackRegistry
    {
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

        private readonly object _sync = new object();
        private readonly Dictionary<string, PendingCallback> _callbacks = new Dictionary<string, PendingCallback>();
        /// <summary>
        /// Scratch list reused by TakeExpired so a scan does not build a new key list each time. It
        /// is only touched under the lock.
        /// </summary>
        private readonly List<string> _expiredKeys = new List<string>();

        /// <summary>
        /// Read only when TryAdd runs, so changing it leaves deadlines already stored as they were.
        /// </summary>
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

        internal bool TryAdd(string callbackId, BridgeCallBack callback, long timeoutMilliseconds, long nowMilliseconds)
        {
            if (string.IsNullOrEmpty(callbackId) || callback == null)
            {
                return false;
            }

            lock (_sync)
            {
                // A duplicate id is refused rather than overwritten, so the earlier callback stays
                // pending.
                if (_callbacks.ContainsKey(callbackId))
                {
                    return false;
                }

                if (nowMilliseconds < 0)
                {
                    nowMilliseconds = 0;
                }

                // A zero or negative timeout falls back to the default. For example, with now at
                // 1000, timeout 0 and default 5000, the deadline is 6000.
                long timeoutMsec = timeoutMilliseconds > 0 ? timeoutMilliseconds : _defaultTimeoutMilliseconds;

                long deadline;
                // Comparing against MaxValue minus now before adding avoids signed overflow. For
                // example, now 10 with a timeout of long.MaxValue - 5 gives a deadline of
                // long.MaxValue, not a negative number that would expire at once.
                if (timeoutMsec >= long.MaxValue - nowMilliseconds)
                {
                    deadline = long.MaxValue;
                }
                else
                {
                    deadline = nowMilliseconds + timeoutMsec;
                }

                _callbacks.Add(callbackId, new PendingCallback(callback, deadline));
                return true;
            }
        }

        internal BridgeCallBack TryTake(string callbackId)
        {
            if (string.IsNullOrEmpty(callbackId))
            {
                return null;
            }

            lock (_sync)
            {
                PendingCallback pending;
                if (!_callbacks.TryGetValue(callbackId, out pending))
                {
                    return null;
                }

                // Removing on take makes delivery one-shot: a second reply or a later timeout scan
                // for the same id finds nothing.
                _callbacks.Remove(callbackId);
                return pending.Callback;
            }
        }

        internal List<BridgeCallBack> TakeExpired(long nowMilliseconds)
        {
            lock (_sync)
            {
                _expiredKeys.Clear();

                // Keys are gathered first and removed in a second pass, because a Dictionary
                // cannot be changed while it is being enumerated.
                foreach (KeyValuePair<string, PendingCallback> item in _callbacks)
                {
                    PendingCallback pending = item.Value;
                    // The comparison is inclusive, so a deadline of 6000 already counts as expired
                    // when now is 6000.
                    if (pending == null || nowMilliseconds >= pending.DeadlineMilliseconds)
                    {
                        _expiredKeys.Add(item.Key);
                    }
                }

                if (_expiredKeys.Count == 0)
                {
                    // Returns null rather than an empty list when nothing has expired, so callers
                    // must check for null.
                    return null;
                }

                List<BridgeCallBack> expired = new List<BridgeCallBack>(_expiredKeys.Count);
                foreach (string callbackId in _expiredKeys)
                {
                    PendingCallback pending;
                    if (_callbacks.TryGetValue(callbackId, out pending))
                    {
                        _callbacks.Remove(callbackId);
                        if (pending != null && pending.Callback != null)
                        {
                            expired.Add(pending.Callback);
                        }
                    }
                }

                return expired;
            }
        }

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

        internal void Reset(long defaultTimeoutMilliseconds)
        {
            lock (_sync)
            {
                _callbacks.Clear();
                _expiredKeys.Clear();
                _defaultTimeoutMilliseconds = defaultTimeoutMilliseconds;
            }
        }
    }
}
