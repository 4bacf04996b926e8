using System;
using System.Threading.Tasks;

namespace TTSDK
{
    /// <summary>
    /// Runs the SDK's asynchronous work for callers that return at once, and delivers game
    /// callbacks so that an exception thrown by one is logged under the caller's tag and operation
    /// and never escapes into the SDK. A complete callback always follows the terminal one.
    /// </summary>
    internal static class AsyncCallbackContract
    {
        /// <summary>
        /// Starts the task and returns; a fault of the task is logged, not thrown.
        /// </summary>
        internal static void Observe(Func<Task> taskFactory, string tag, string operation)
        {
            ObserveAsync(taskFactory, tag, operation);
        }

        private static async void ObserveAsync(Func<Task> taskFactory, string tag, string operation)
        {
            try
            {
                await taskFactory();
            }
            catch (Exception exception)
            {
                TTSDKLog.Error(tag, "{0} failed: {1}", operation, exception);
            }
        }

        /// <summary>
        /// Awaits a module call and routes its result: success to onSuccess, failure to onFail,
        /// each followed by onComplete. A call that throws counts as a failure with code -1; a call
        /// that expects no callback only completes.
        /// </summary>
        internal static void Run<T>(
            Func<Task<CallResult<T>>> call,
            Action<T> onSuccess,
            Action<ErrorInfo> onFail,
            Action onComplete,
            string tag,
            string operation) where T : IJsonObject
        {
            Observe(async () =>
            {
                CallResult<T> result;
                try
                {
                    result = await call();
                }
                catch (Exception exception)
                {
                    TTSDKLog.Error(tag, "{0} threw: {1}", operation, exception);
                    result = CallResult<T>.CreateFailed(new ErrorInfo(-1, exception.Message, null));
                }

                if (result.Success)
                {
                    InvokeTerminalAndComplete(() => onSuccess?.Invoke(result.SuccessData), onComplete, tag, operation);
                }
                else if (result.FailedData != null)
                {
                    InvokeTerminalAndComplete(() => onFail?.Invoke(result.FailedData), onComplete, tag, operation);
                }
                else
                {
                    InvokeCallback(onComplete, tag, operation, "complete");
                }
            }, tag, operation);
        }

        /// <summary>
        /// Awaits a module call whose result nobody waits for; a failure is only logged.
        /// </summary>
        internal static void RunFireAndForget(Func<Task<CallResult>> call, string tag, string operation)
        {
            Observe(async () =>
            {
                CallResult result = await call();
                if (result.FailedData != null)
                {
                    TTSDKLog.Warning(tag, "{0} failed: {1}", operation, result.FailedData);
                }
            }, tag, operation);
        }

        /// <summary>
        /// Calls one game callback; an exception from it is logged with the callback's kind.
        /// </summary>
        internal static void InvokeCallback(Action callback, string tag, string operation, string kind)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception exception)
            {
                TTSDKLog.Error(tag, "{0} {1} callback threw: {2}", operation, kind, exception);
            }
        }

        /// <summary>
        /// Calls the terminal (success or fail) callback, then complete, even if the first threw.
        /// </summary>
        internal static void InvokeTerminalAndComplete(Action terminal, Action complete, string tag, string operation)
        {
            InvokeCallback(terminal, tag, operation, "terminal");
            InvokeCallback(complete, tag, operation, "complete");
        }
    }
}
