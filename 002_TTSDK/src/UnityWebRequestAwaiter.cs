/*
 * Lets a UnityWebRequestAsyncOperation be awaited: the GetAwaiter extension wraps each operation
 * in a new awaiter, which subscribes to the operation's completed event and runs the continuation
 * that OnCompleted stored. GetResult returns nothing, so an await on a request yields no value.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine.Networking;

namespace TTSDK
{
    public class UnityWebRequestAwaiter : INotifyCompletion
    {
        private UnityWebRequestAsyncOperation asyncOp;
        private Action continuation;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="asyncOp">
        /// 异步任务
        /// </param>
        public UnityWebRequestAwaiter(UnityWebRequestAsyncOperation asyncOp)
        {
            this.asyncOp = asyncOp;
            asyncOp.completed += OnRequestCompleted;
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsCompleted
        {
            // An await reads this first; when the request is already done, the awaiting method
            // goes on at once and OnCompleted is never called.
            get { return asyncOp.isDone; }
        }

        /// <summary>
        /// 获取执行结果
        /// </summary>
        public void GetResult() { }

        /// <summary>
        /// 操作完成回调
        /// </summary>
        public void OnCompleted(Action continuation)
        {
            this.continuation = continuation;
        }

        private void OnRequestCompleted(UnityEngine.AsyncOperation obj)
        {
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
