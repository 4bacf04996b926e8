/*
 * Lets code await a UnityWebRequestAsyncOperation directly. The GetAwaiter extension wraps the
 * operation, and the awaiter runs the stored continuation when the operation's completed event
 * fires.
 */
using System;
using System.Runtime.CompilerServices;
using AOT;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using TTWebGL.JsAbility;
using TTWebGL.JsAbility.API;
using Screen = TTWebGL.JsAbility.API.Screen;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.Network;
using TTSDK.Asyncs;
using TTSDK.Blocks;

namespace TTSDK
{
    public class UnityWebRequestAwaiter : INotifyCompletion
    {
        private UnityWebRequestAsyncOperation asyncOp;
        private Action continuation;

        public UnityWebRequestAwaiter(UnityWebRequestAsyncOperation asyncOp)
        {
            this.asyncOp = asyncOp;
            // The handler is attached at construction, so it is in place before await hands over
            // the continuation.
            asyncOp.completed += OnRequestCompleted;
        }

        /// <summary>
        /// When the request is already done, await skips OnCompleted and continues synchronously.
        /// </summary>
        public bool IsCompleted { get { return asyncOp.isDone; } }

        /// <summary>
        /// Returns nothing, so callers read the outcome from the request object itself.
        /// </summary>
        public void GetResult() {}
        public void OnCompleted(Action continuation)
        {
            this.continuation = continuation;
        }
        private void OnRequestCompleted(AsyncOperation obj)
        {
            // A null-conditional call, so the event does nothing if no continuation was stored.
            continuation?.Invoke();
        }
    }

    public static class ExtensionMethods
    {
        public static UnityWebRequestAwaiter GetAwaiter(this UnityWebRequestAsyncOperation asyncOp)
        {
            return new UnityWebRequestAwaiter(asyncOp);
        }
    }
}
