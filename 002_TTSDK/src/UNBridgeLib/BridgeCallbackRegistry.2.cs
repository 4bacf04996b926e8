/*
 * Keeps pending bridge callbacks by id, each with an absolute deadline, and hands each one out
 * exactly once: either as a reply through TryTake or as expired through TakeExpired. Every member
 * works under one lock, and callers pass the current time in, so adds and sweeps must use the same
 * millisecond clock.
 */
using System.Collections.Generic;

namespace TTSDK.UNBridgeLib
{
    internal sealed class BridgeCallbackRegistry
    {
        /// <summary>
        /// Deadline is absolute in the caller's clock, fixed when the entry is added.
        /// </summary>
        private sealed class PendingCallback
        {
            internal readonly BridgeCallBack Callback;
            internal readonly long DeadlineMilliseconds;
            internal PendingCallback(BridgeCallBack callback, long deadlineMilliseconds)
            {
                this.Callback = callback;
                this.DeadlineMilliseconds = deadlineMilliseconds;
            }
        }

        private readonly object _sync = new object();
        private readonly Dictionary<string, PendingCallback> _callbacks = new Dictionary<string, PendingCallback>();
        /// <summary>
        /// Scratch list reused by every sweep so expired keys can be gathered without removing
        /// entries during dictionary enumeration; only touched inside the lock.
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
        /// Returns false, leaving any existing entry untouched, for an empty id, a null callback or
        /// an id already pending.
        /// </summary>
        internal bool TryAdd(string callbackId, BridgeCallBack callback, long timeoutMilliseconds, long nowMilliseconds)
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

                // A negative clock reading is clamped to 0 before the deadline is computed.
                if (nowMilliseconds < 0)
                {
                    nowMilliseconds = 0;
                }

                // A timeout of zero or less falls back to the default. Example: now 1000, timeout
                // 0, default 5000 gives deadline 6000.
                var effectiveTimeout = timeoutMilliseconds > 0 ? timeoutMilliseconds : _defaultTimeoutMilliseconds;
                // Guards against overflow. With now 10 and timeout long.MaxValue, the sum would
                // wrap negative and expire at once; instead the deadline becomes long.MaxValue.
                var deadline = effectiveTimeout >= long.MaxValue - nowMilliseconds
                    ? long.MaxValue
                    : nowMilliseconds + effectiveTimeout;
                _callbacks.Add(callbackId, new PendingCallback(callback, deadline));
                return true;
            }
        }

        /// <summary>
        /// Removes the entry as it returns it, so a second take or a later sweep cannot deliver the
        /// same callback again. Returns null for an empty or unknown id.
        /// </summary>
        internal BridgeCallBack TryTake(string callbackId)
        {
            if (string.IsNullOrEmpty(callbackId))
            {
                return null;
            }

            lock (_sync)
            {
                if (!_callbacks.TryGetValue(callbackId, out PendingCallback pending))
                {
                    return null;
                }

                _callbacks.Remove(callbackId);
                return pending.Callback;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing has expired. The deadline is
        /// inclusive: with deadline 6000, a sweep at now 6000 takes the entry.
        /// </summary>
        internal List<BridgeCallBack> TakeExpired(long nowMilliseconds)
        {
            lock (_sync)
            {
                _expiredKeys.Clear();
                foreach (var pair in _callbacks)
                {
                    var pending = pair.Value;
                    if (pending == null || nowMilliseconds >= pending.DeadlineMilliseconds)
                    {
                        _expiredKeys.Add(pair.Key);
                    }
                }

                if (_expiredKeys.Count == 0)
                {
                    return null;
                }

                var expired = new List<BridgeCallBack>(_expiredKeys.Count);
                foreach (var key in _expiredKeys)
                {
                    if (_callbacks.TryGetValue(key, out PendingCallback pending))
                    {
                        _callbacks.Remove(key);
                        if (pending?.Callback != null)
                        {
                            expired.Add(pending.Callback);
                        }
                    }
                }

                return expired;
            }
        }

        /// <summary>
        /// Affects only later TryAdd calls; deadlines already stored keep their values.
        /// </summary>
        internal void SetDefaultTimeout(long timeoutMilliseconds)
        {
            lock (_sync)
            {
                _defaultTimeoutMilliseconds = timeoutMilliseconds;
            }
        }

        /// <summary>
        /// Drops pending callbacks without invoking any of them.
        /// </summary>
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
