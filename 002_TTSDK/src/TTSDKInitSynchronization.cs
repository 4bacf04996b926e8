/*
 * Coordinates SDK initialization so that only one attempt runs at a time. A gate moves from
 * Initializing to Completing and then to Succeeded, or to Failed from either of the first two
 * states. Its task resolves with 0 on success or with the error code on failure. The coordinator
 * gives every caller the current gate and asks for a new attempt only when no gate exists or the
 * last one failed.
 */
using System.Threading.Tasks;

namespace TTSDK
{
    internal sealed class TTSDKInitCompletionGate
    {
        private readonly object _stateLock = new object();
        /// <summary>
        /// Continuations run asynchronously, so code awaiting Task does not run inside
        /// TrySetResult. The result is set only after the state lock is released.
        /// </summary>
        private readonly TaskCompletionSource<int> _completion =
            new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
        private TTSDKInitState _state = TTSDKInitState.Initializing;

        internal Task<int> Task => _completion.Task;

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

        /// <summary>
        /// Only the first caller while the state is Initializing wins. Later callers, and calls
        /// made after a failure, get false and must not go on to complete.
        /// </summary>
        internal bool TryBeginCompletion()
        {
            lock (_stateLock)
            {
                if (_state != TTSDKInitState.Initializing)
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

        /// <summary>
        /// Handles failures before completion has begun; once TryBeginCompletion has won, only
        /// TryFailDuringCompletion can fail the gate.
        /// </summary>
        internal bool TryFailBeforeCompletion(int errorCode)
        {
            lock (_stateLock)
            {
                if (_state != TTSDKInitState.Initializing)
                {
                    return false;
                }

                _state = TTSDKInitState.Failed;
            }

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

        /// <summary>
        /// shouldStart is true only for the caller that created the gate, and that caller must run
        /// initialization. Every other caller shares the running or succeeded gate and awaits its
        /// task. A failed gate is replaced with a new one, which allows a retry.
        /// </summary>
        internal TTSDKInitCompletionGate GetOrCreate(out bool shouldStart)
        {
            lock (_lock)
            {
                if (_current == null ||
                    _current.State == TTSDKInitState.Failed)
                {
                    _current = new TTSDKInitCompletionGate();
                    shouldStart = true;
                }
                else
                {
                    shouldStart = false;
                }

                return _current;
            }
        }

        /// <summary>
        /// Drops the current gate so the next GetOrCreate starts a new attempt, even after a
        /// success; callers already holding the old gate keep it.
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
