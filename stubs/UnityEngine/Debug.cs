// Stands in for Unity's UnityEngine.Debug: writes to the console (errors/warnings/exceptions
// marked) and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Always true in this stub; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => LogException(exception, null);

        /// <summary>
        /// The context argument is ignored here, while Unity uses it to tie the console message to
        /// that object.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message is Object o && !o ? "null" : message.ToString();
            Emit(type, text, Environment.StackTrace);
        }

        private static void Emit(LogType type, string text, string stack)
        {
            lock (s_Lock)
            {
                string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : type == LogType.Assert ? "Assert: " : "Error: ";
                Console.WriteLine(prefix + text);
            }
            Application.RaiseLog(text, stack, type);
        }
    }
}
