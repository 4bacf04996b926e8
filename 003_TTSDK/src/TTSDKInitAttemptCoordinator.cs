/*
 * Coordinates SDK initialization so that concurrent callers share one attempt and a failed attempt
 * can be retried. A completion gate keeps a lock-guarded state that moves from its default value
 * to Completing and then to Succeeded or Failed, or straight to Failed. It completes a Task<int>
 * with 0 on success or with the error code on failure. The coordinator hands out the current gate
 * and creates a new one, telling the caller to start, only when none exists or the last one
 * failed.
 */
namespace TTSDK
{
    using System.Threading.Tasks;

    /// <summary>
    /// Completion gate of a single SDK initialization attempt.
    /// </summary>
    internal sealed class TTSDKInitCompletionGate
    {
        private readonly object _stateLock = new object();
        /// <summary>
        /// RunContinuationsAsynchronously keeps awaiters from running inline on the thread that
        /// completes the task, which happens after the state lock is released.
        /// </summary>
        private readonly TaskCompletionSource<int> _completion = new TaskCompletionSource<int>(
            TaskCreationOptions.RunContinuationsAsynchronously);

        private TTSDKInitState _state;

        internal Task<int> Task
        {
            get { return _completion.Task; }
        }

        internal TTSDKInitState State
        {
            get
            {
                lock (_stateLock)
                {
                    return _state;
                }
            }
        }

        internal bool TryBeginCompletion()
        {
            lock (_stateLock)
            {
                if (_state != default(TTSDKInitState))
                {
                    return false;
                }

                _state = TTSDKInitState.Completing;
                return true;
            }
        }

        internal bool TrySucceed()
        {
            lock (_stateLock)
            {
                if (_state != TTSDKInitState.Completing)
                {
                    return false;
                }

                _state = TTSDKInitState.Succeeded;
            }

            return _completion.TrySetResult(0);
        }

        internal bool TryFailBeforeCompletion(int errorCode)
        {
            lock (_stateLock)
            {
                if (_state != default(TTSDKInitState))
                {
                    return false;
                }

                _state = TTSDKInitState.Failed;
            }

            // A failure with error code 0 completes the task with the same value as success, so
            // State is what tells the two apart.
            return _completion.TrySetResult(errorCode);
        }

        internal bool TryFailDuringCompletion(int errorCode)
        {
            lock (_stateLock)
            {
                if (_state != TTSDKInitState.Completing)
                {
                    return false;
                }

                _state = TTSDKInitState.Failed;
            }

            return _completion.TrySetResult(errorCode);
        }
    }

    internal sealed class TTSDKInitAttemptCoordinator
    {
        private readonly object _lock = new object();

        private TTSDKInitCompletionGate _current;

        internal TTSDKInitCompletionGate Current
        {
            get
            {
                lock (_lock)
                {
                    return _current;
                }
            }
        }

        internal TTSDKInitCompletionGate GetOrCreate(out bool shouldStart)
        {
            lock (_lock)
            {
                // In-progress and succeeded gates are reused, so every caller awaits the same
                // task. Reading State takes the gate's lock while this lock is held.
                if (_current == null ||
                    _current.State == TTSDKInitState.Failed)
                {
                    _current = new TTSDKInitCompletionGate();
                    shouldStart = true;
                    return _current;
                }

                shouldStart = false;
                return _current;
            }
        }

        /// <summary>
        /// Later GetOrCreate calls start fresh, while holders of the old gate keep their reference
        /// and its task.
        /// </summary>
        internal void Reset()
        {
            lock (_lock)
            {
                _current = null;
            }
        }
    }
}
