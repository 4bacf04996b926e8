/*
 * Turns callback-style bridge calls into awaitable Tasks of CallResult. Callers pick a timeout or
 * a no-callback mode through CallBridgeOptions. The async Call then either fires the call and
 * returns NoCallback, or registers success, fail and timeout handlers that complete one
 * TaskCompletionSource with the matching result.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal struct CallBridgeOptions
    {
        /// <summary>
        /// Uses int.MaxValue (2147483647), not long.MaxValue, even though Timeout is a long.
        /// </summary>
        public static CallBridgeOptions InfinityTimeout => new CallBridgeOptions()
                                                     { Timeout = int.MaxValue };

        /// <summary>
        /// Timeout stays 0 here, and the no-callback path never passes it to the bridge.
        /// </summary>
        public static CallBridgeOptions OptNoCallback => new CallBridgeOptions()
                                                   { NoCallback = true };

        public long Timeout;
        public bool NoCallback;
    }

    internal static class CallBridgeExt
    {
        internal static Task<CallResult> Call(this ICallBridge callBridge, string target, JsonData param, long timeout)
        {
            return Call( callBridge, target, param, new CallBridgeOptions()
                                                    {
                                                        Timeout = timeout
                                                    } );
        }

        internal static async Task<CallResult> Call(this ICallBridge callBridge, string target, JsonData param, CallBridgeOptions opts)
        {
            TTSDKLog.Debug( "[CallBridge]", $"call '{target}', timeout={opts.Timeout}, callback={!opts.NoCallback}" );
            if ( opts.NoCallback )
            {
                // Yielding first hands control back to the caller. Even this path therefore makes
                // the bridge call later, as a continuation, never inside the caller's own call.
                await Task.Yield();
                callBridge.Call( target, param );
                return CallResult.CreateNoCallback();
            }

            // RunContinuationsAsynchronously keeps awaiting code from running inline inside the
            // bridge's handler when SetResult is called. SetResult throws if the task is already
            // complete, so the bridge must invoke exactly one handler per call.
            var tcs = new TaskCompletionSource<CallResult>( TaskCreationOptions.RunContinuationsAsynchronously );
            callBridge.Call( target,
                             param,
                             new BridgeCallBack
                             {
                                 OnSuccess = data =>
                                 {
                                     TTSDKLog.Debug( "[CallBridge]", $"call '{target}' success" );
                                     tcs.SetResult( CallResult.CreateSuccess( data ) );
                                 },
                                 OnFail = info =>
                                 {
                                     TTSDKLog.Debug( "[CallBridge]",
                                                     $"call '{target}' fail. errCode={info.ErrorCode}, errMsg={info.ErrMsg}, errType={info.ErrorType}" );
                                     tcs.SetResult( CallResult.CreateFailed( info ) );
                                 },
                                 OnTimeout = () =>
                                 {
                                     TTSDKLog.Debug( "[CallBridge]", $"call '{target}' timeout." );
                                     // A timeout becomes error code -1 with type "F". For example,
                                     // a call to "vibrate" would report the message "vibrate
                                     // timeout".
                                     var info = new ErrorInfo( -1, $"{target} timeout", "F" );
                                     tcs.SetResult( CallResult.CreateTimeout( info ) );
                                 }
                             },
                             opts.Timeout );
            return await tcs.Task;
        }
    }
}
