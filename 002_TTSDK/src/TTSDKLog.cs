/*
 * Writes Unity console messages in the form "LEVEL/tag: text", dropping any message below the
 * current LogLevel. It can also show debug toasts. Debug, Info, Warning and ShowDebugToast carry
 * Conditional("TTSDK_LOG_DEBUG"), so calls to them vanish from any file compiled without that
 * symbol. Error, Exception and Assert are always compiled and are filtered only by level. Every
 * method passes through CanLog and then GetFormatMessageWithTAG.
 */
using System.Diagnostics;
using UnityEngine;
using Object = System.Object;


namespace TTSDK
{
    public class TTSDKLog : TTSingletonBehaviour<TTSDKLog>
    {
        /// <summary>
        /// Minimum LogType value that still prints. The default 0 (DEBUG) lets everything through.
        /// </summary>
        private static int m_Level = 0;
        public static int LogLevel
        {
            set
            {
                // Bridge debug output stays on only while the level is ERROR (3) or lower, so
                // setting 4 also silences the bridge.
                TTSDK.UNBridgeLib.LogUtils.DEBUG = value <= (int)LogType.ERROR;
                m_Level = value;
            }
            get => m_Level;
        }

        public enum LogType
        {
            DEBUG = 0,
            INFO = 1,
            WARNING = 2,
            ERROR = 3,
            EXCEPTION = 4,
            ASSERT = 5,
            TOAST = 6,
        }

        public const string DefaultTag = "TTSDK";

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void Debug(string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.DEBUG)) return;
            string logMessage = GetFormatMessageWithTAG(tag, LogType.DEBUG, message, args);
            UnityEngine.Debug.Log(logMessage);
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void Debug(string message)
        {
            if (!CanLog(LogType.DEBUG)) return;
            string logMessage = GetFormatMessageWithTAG(DefaultTag, LogType.DEBUG, message);
            UnityEngine.Debug.Log(logMessage);
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void Debug(Object message)
        {
            if (!CanLog(LogType.DEBUG)) return;
            string logMessage = GetFormatMessageWithTAG(DefaultTag, LogType.DEBUG, message?.ToString() ?? "null");
            UnityEngine.Debug.Log(logMessage);
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void Info(string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.INFO)) return;
            string logMessage = GetFormatMessageWithTAG(tag, LogType.INFO, message, args);
            UnityEngine.Debug.Log(logMessage);
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void Info(string message)
        {
            if (!CanLog(LogType.INFO)) return;
            string logMessage = GetFormatMessageWithTAG(DefaultTag, LogType.INFO, message);
            UnityEngine.Debug.Log(logMessage);
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void Warning(string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.WARNING)) return;
            string logMessage = GetFormatMessageWithTAG(tag, LogType.WARNING, message, args);
            UnityEngine.Debug.LogWarning(logMessage);
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void Warning(string message)
        {
            if (!CanLog(LogType.WARNING)) return;
            string logMessage = GetFormatMessageWithTAG(DefaultTag, LogType.WARNING, message);
            UnityEngine.Debug.LogWarning(logMessage);
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void Warning(Object message)
        {
            if (!CanLog(LogType.WARNING)) return;
            string logMessage = GetFormatMessageWithTAG(DefaultTag, LogType.WARNING, message?.ToString() ?? "null");
            UnityEngine.Debug.LogWarning(logMessage);
        }

        public static void Error(string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.ERROR)) return;
            string logMessage = GetFormatMessageWithTAG(tag, LogType.ERROR, message, args);
            UnityEngine.Debug.LogError(logMessage);
        }

        public static void Error(string message)
        {
            if (!CanLog(LogType.ERROR)) return;
            string logMessage = GetFormatMessageWithTAG(DefaultTag, LogType.ERROR, message);
            UnityEngine.Debug.LogError(logMessage);
        }

        public static void Error(Object message)
        {
            if (!CanLog(LogType.ERROR)) return;
            string logMessage = GetFormatMessageWithTAG(DefaultTag, LogType.ERROR, message?.ToString() ?? "null");
            UnityEngine.Debug.LogError(logMessage);
        }

        public static void Exception(string tag, System.Exception exception)
        {
            if (!CanLog(LogType.EXCEPTION)) return;
            bool bHasStackTrace = true;
            // A null exception is still logged, as "Empty exception" with no stack trace appended.
            if (exception == null)
            {
                exception = new System.Exception("Empty exception");
                bHasStackTrace = false;
            }
            string logMessage = GetFormatMessageWithTAG(tag, LogType.EXCEPTION, exception.Message);

            if (bHasStackTrace)
            {
                logMessage += "\nStackTrace:\n" + exception.StackTrace;
            }
            UnityEngine.Debug.LogError(logMessage);
        }

        public static void Assert(bool condition, string tag, string message, params object[] args)
        {
            if (!CanLog(LogType.ASSERT)) return;
            string logMessage = GetFormatMessageWithTAG(tag, LogType.ASSERT, message, args);
            // Unity's Debug.Assert reports the message only when the condition is false, but the
            // message is formatted on every call that passes the level check.
            UnityEngine.Debug.Assert(condition, logMessage);
        }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void ShowDebugToast(string msg)
        {
            // Toasts are the highest level, so they survive any LogLevel up to 6 and are
            // suppressed only by 7 or more.
            if (!CanLog(LogType.TOAST)) return;
            if (msg == null || msg == "")
            {
                return;
            }

            // Even with logging allowed, a toast appears only when
            // TTSDKInner.EnableTTSDKDebugToast is set.
            if (TTSDKInner.EnableTTSDKDebugToast)
            {
                TTUIManager.ShowToastLong(msg);
            }
        }

        private static string GetFormatMessageWithTAG(string tag, LogType logType, string message, params object[] args)
        {
            var sb = new System.Text.StringBuilder();
            if (message == null) message = "";
            // StringBuilder.Append of an enum writes its name, giving for example "WARNING/TTSDK:
            // ".
            sb.Append(logType).Append("/").Append(tag).Append(": ");
            try
            {
                // With tag "TTRPC", message "{0} ok" and args ["load"], the result is
                // "DEBUG/TTRPC: load ok". Overloads without args pass an empty array, so text such
                // as "a{b" throws FormatException and is appended unformatted.
                sb.Append(string.Format(message, args));
            }
            catch (System.FormatException)
            {
                sb.Append(message);
            }

            return sb.ToString();
        }

        private static bool CanLog(LogType type)
        {
            // Level 2 lets WARNING and above through, while INFO is dropped because 1 < 2.
            return type >= (LogType) LogLevel;
        }
    }
}
