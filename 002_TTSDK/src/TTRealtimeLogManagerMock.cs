/*
 * Editor-side implementation of both the realtime log manager and the log service that performs no
 * bridge calls. Every method writes its argument to the local SDK log at Info level, prefixed with
 * the method name, so "Warn" with "x" is logged as "Warn: x".
 */
using TTSDK;
using UnityEngine;

namespace TTSDK
{
    internal class TTRealtimeLogManagerMock : TTRealtimeLogManager, TTLogManagerService
    {
        public static TTRealtimeLogManagerMock Instance = new TTRealtimeLogManagerMock();

        private const string TAG = "TTRealtimeLogManagerMock";

        private TTRealtimeLogManagerMock()
        {

        }

        public void AddFilterMsg(string msg)
        {
            TTSDKLog.Info(TAG, "AddFilterMsg: " + msg);
        }

        public void SetFilterMsg(string msg)
        {
            TTSDKLog.Info(TAG, "SetFilterMsg: " + msg);
        }

        public void Debug(string args)
        {
            TTSDKLog.Info(TAG, "Debug: " + args);
        }

        public void Log(string args)
        {
            TTSDKLog.Info(TAG, "Log: " + args);
        }

        public void Info(string args)
        {
            TTSDKLog.Info(TAG, "Info: " + args);
        }

        public void Warn(string args)
        {
            // Warn is logged at Info level, so it cannot be told apart by log severity.
            TTSDKLog.Info(TAG, "Warn: " + args);
        }

        public void Error(string args)
        {
            // Error also goes out at Info level; only the "Error: " prefix marks it.
            TTSDKLog.Info(TAG, "Error: " + args);
        }
    }
}
