/*
 * Wraps the callback-style ICallBridge in awaitable Task<CallResult> calls, and adapts a plain
 * delegate to the bridge's IBridgeAPI interface. Callers pick a timeout or no-callback mode
 * through CallBridgeOptions. The options overload then either fires the call and returns a
 * NoCallback result, or routes the bridge's success, fail and timeout callbacks into one
 * TaskCompletionSource that the caller awaits.
 */
using System;
using System.Threading.Tasks;

namespace TTSDK
{
    internal class EventCallback : UNBridgeLib.IBridgeAPI
    {
        private readonly Action<UNBridgeLib.UNBridgeContext, UNBridgeLib.LitJson.JsonData> _callback;

        public EventCallback(Action<UNBridgeLib.UNBridgeContext, UNBridgeLib.LitJson.JsonData> callback)
        {
            _callback = callback;
        }

        public void OnCall(UNBridgeLib.UNBridgeContext context, UNBridgeLib.LitJson.JsonData jsonData)
        {
            _callback?.Invoke(context, jsonData);
        }
    }

    internal struct CallBridgeOptions
    {
        public long Timeout;
        public bool NoCallback;
        /// <summary>
        /// Timeout is a long, but this preset uses int.MaxValue; NoCallback stays false, so the
        /// call still waits for a reply.
        /// </summary>
        public static CallBridgeOptions InfinityTimeout => new CallBridgeOptions { Timeout = int.MaxValue };
        public static CallBridgeOptions OptNoCallback => new CallBridgeOptions { NoCallback = true };
    }

    internal static class CallBridgeExt
    {
        internal static async Task<CallResult> Call(this ICallBridge callBridge,
            string target,
            UNBridgeLib.LitJson.JsonData param,
            long timeout)
        {
            return await Call(callBridge, target, param, new CallBridgeOptions
            {
                Timeout = timeout
            });
        }

        internal static async Task<CallResult> Call(this ICallBridge callBridge,
            string target,
            UNBridgeLib.LitJson.JsonData param,
            CallBridgeOptions opts)
        {
            // In no-callback mode the bridge gets no callback object and no timeout, so the result
            // carries neither data nor an error.
            if (opts.NoCallback)
            {
                // Task.Yield makes the rest of the method run asynchronously, so the bridge call
                // happens after Call has already handed back its Task.
                await Task.Yield();
                callBridge.Call(target, param);
                return CallResult.CreateNoCallback();
            }

            // RunContinuationsAsynchronously keeps the awaiting code from running inline inside
            // the bridge's callback when SetResult is called.
            var tcs = new TaskCompletionSource<CallResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            callBridge.Call(target, param, new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = (data) => tcs.SetResult(CallResult.CreateSuccess(data)),
                OnFail = (info) => tcs.SetResult(CallResult.CreateFailed(info)),
                OnTimeout = () =>
                {
                    // A timeout is reported as a failed result with code -1 and a message naming
                    // the target, e.g. "login timeout" for the target "login".
                    var error = new ErrorInfo(-1, $"{target} timeout", "F");
                    tcs.SetResult(CallResult.CreateTimeout(error));
                }
            }, opts.Timeout);

            var result = await tcs.Task;
            return result;
        }
    }
}
