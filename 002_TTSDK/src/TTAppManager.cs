/*
 * Defines the result payloads handed to app callbacks, a memory-warning level and an error's
 * message and stack, marked Preserve so Unity code stripping keeps them.
 */
using System;
using Object = UnityEngine.Object;

namespace TTSDK
{
    [UnityEngine.Scripting.Preserve]
    public class OnMemoryWarningListenerResult
    {
        public double level = 0;
    }

    /// <summary>
    ///  app错误回调结果
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    public class Error
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public string message;

        /// <summary>
        /// 错误堆栈
        /// </summary>
        public string stack;
    }
}
