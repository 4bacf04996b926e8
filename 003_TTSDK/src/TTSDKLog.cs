/*
 * Routes SDK log output to the Unity console, filtered by a single numeric level, and can also
 * show toasts. Each public method first passes its LogType through CanLog against LogLevel.
 * Messages then go through GetFormatMessageWithTAG, which builds a TYPE/tag: message line, before
 * going to Debug.Log, LogWarning, LogError or Assert. Setting LogLevel also switches the bridge
 * library's DEBUG flag. Methods marked Conditional on TTSDK_LOG_DEBUG are compiled only into
 * callers whose source defines that symbol, as this file does. Calls to those methods from
 * elsewhere vanish when the symbol is absent there.
 */
#define TTSDK_LOG_DEBUG
using System;
using System.Text;

using UnityEngine;

namespace TTSDK
{
    public class TTSDKLog : TTSingletonBehaviour<TTSDKLog>
    {
        // Log 级别，数值越大级别越高
        public enum LogType
        {
            DEBUG = 0,
            INFO = 1,
            WARNING = 2,
            ERROR = 3,
            EXCEPTION = 4,
            ASSERT = 5,
            TOAST = 6
        }

        // unity c#提供的log开关，用于控制log
        // DEBUG<INFO<WARNING<ERROR<ASSERT
        // H5 由于SDK本身兼容web，所以这里添加独立的log开关，实际使用时这里要与H5对齐
        private static int m_Level = 0;
        /// <summary>
        /// The default of 0 lets every type through. For example, setting 2 hides DEBUG and INFO,
        /// and setting 4 also turns the bridge's DEBUG flag off, because that flag stays on only
        /// for values up to ERROR (3).
        /// </summary>
        public static int LogLevel
        {
            get { return m_Level; }
            set
            {
                UNBridgeLib.LogUtils.DEBUG = value <= (int)LogType.ERROR;
                m_Level = value;
            }
        }
        public const string DefaultTag = "TTSDK";

        /// <summary>
        /// Debug, Info and Warning with a tag join any args after the message with commas rather
        /// than using them as format placeholders.
        /// </summary>
        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void Debug(string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.DEBUG)) return;
            UnityEngine.Debug.Log(GetFormatMessageWithTAG(tag, LogType.DEBUG, message, args));
        }

        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void Debug(string message)
        {
            if (!CanLog(LogType.DEBUG)) return;
            UnityEngine.Debug.Log(GetFormatMessageWithTAG(DefaultTag, LogType.DEBUG, message));
        }

        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void Debug(object message)
        {
            if (!CanLog(LogType.DEBUG)) return;
            UnityEngine.Debug.Log(GetFormatMessageWithTAG(DefaultTag, LogType.DEBUG, message?.ToString() ?? "null"));
        }

        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void Info(string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.INFO)) return;
            UnityEngine.Debug.Log(GetFormatMessageWithTAG(tag, LogType.INFO, message, args));
        }

        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void Info(string message)
        {
            if (!CanLog(LogType.INFO)) return;
            UnityEngine.Debug.Log(GetFormatMessageWithTAG(DefaultTag, LogType.INFO, message));
        }

        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void Warning(string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.WARNING)) return;
            UnityEngine.Debug.LogWarning(GetFormatMessageWithTAG(tag, LogType.WARNING, message, args));
        }

        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void Warning(string message)
        {
            if (!CanLog(LogType.WARNING)) return;
            UnityEngine.Debug.LogWarning(GetFormatMessageWithTAG(DefaultTag, LogType.WARNING, message));
        }

        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void Warning(object message)
        {
            if (!CanLog(LogType.WARNING)) return;
            UnityEngine.Debug.LogWarning(GetFormatMessageWithTAG(DefaultTag, LogType.WARNING, message?.ToString() ?? "null"));
        }

        /// <summary>
        /// Error, Exception and Assert are not Conditional, so they stay in builds that lack
        /// TTSDK_LOG_DEBUG and are filtered only by LogLevel.
        /// </summary>
        public static void Error(string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.ERROR)) return;
            UnityEngine.Debug.LogError(GetFormatMessageWithTAG(tag, LogType.ERROR, message, args));
        }

        public static void Error(string message)
        {
            if (!CanLog(LogType.ERROR)) return;
            UnityEngine.Debug.LogError(GetFormatMessageWithTAG(DefaultTag, LogType.ERROR, message));
        }

        public static void Error(object message)
        {
            if (!CanLog(LogType.ERROR)) return;
            UnityEngine.Debug.LogError(GetFormatMessageWithTAG(DefaultTag, LogType.ERROR, message?.ToString() ?? "null"));
        }

        public static void Exception(string tag, Exception exception)
        {
            if (!CanLog(LogType.EXCEPTION)) return;
            // A null exception is logged as the message "Empty exception" with no stack trace
            // section.
            bool hasStackTrace = true;
            if (exception == null)
            {
                exception = new Exception("Empty exception");
                hasStackTrace = false;
            }
            string message = GetFormatMessageWithTAG(tag, LogType.EXCEPTION, exception.Message);
            if (hasStackTrace)
            {
                // An exception that was created but never thrown has a null StackTrace, so the
                // section header is followed by nothing.
                message += ("\nStackTrace:\n" + exception.StackTrace);
            }
            UnityEngine.Debug.LogError(message);
        }

        public static void Assert(bool condition, string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.ASSERT)) return;
            // The message is formatted even when the condition holds, and Unity reports it only
            // when condition is false.
            string formatMessage = GetFormatMessageWithTAG(tag, LogType.ASSERT, message, args);
            UnityEngine.Debug.Assert(condition, formatMessage);
        }
        // 利用条件编译只在开发包有Toast信息，正式包不会打出Toast
        [System.Diagnostics.Conditional("TTSDK_LOG_DEBUG")]
        public static void ShowDebugToast(string msg)
        {
            if (!CanLog(LogType.TOAST)) return;
            if (msg == null || msg == "") return; // 当message长度小于等于0的时候小程序端会toast失效
            // Even when the level allows TOAST, which is the highest type at 6, the toast appears
            // only while the SDK debug-toast switch is on.
            if (TTSDKInner.EnableTTSDKDebugToast)
            {
                TTUIManager.ShowToastLong(msg);
            }
        }

        //format log message, e.g., DEBUG/TAG: Horizontal: -0.12 Vectical: -0.56
        private static string GetFormatMessageWithTAG(string tag, LogType logType, string message, params object[] args)
        {
            // For example, tag "Net", DEBUG, message "retry" and args {3, "x"} give "DEBUG/Net:
            // retry 3,x". A null message becomes empty, and no args adds no trailing space.
            var sb = new StringBuilder();
            if (message == null) message = "";
            sb.Append(logType.ToString()).Append("/").Append(tag).Append(": ");
            sb.Append(message);
            if (args != null && args.Length != 0)
            {
                sb.Append(" ").Append(string.Join(",", args));
            }
            return sb.ToString();
        }

        private static bool CanLog(LogType type)
        {
            // The level is compared as a LogType, so a level above 6 suppresses every call,
            // including toasts and exceptions.
            return (type >= (LogType)LogLevel);
        }
    }
}
