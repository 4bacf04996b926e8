/*
 * Provides a no-op feedback log manager for mock mode: one static instance whose five log methods
 * discard their text without any native call.
 */
namespace TTSDK {
    internal class TTFeedbackLogManagerMock : TTFeedbackLogManager, TTLogManagerService {
        public static TTFeedbackLogManagerMock Instance = new TTFeedbackLogManagerMock();
        private const string TAG = nameof(TTFeedbackLogManagerMock);

        private TTFeedbackLogManagerMock() { }

        public void Debug(string args) { }

        public void Info(string args) { }

        public void Log(string args) { }

        public void Warn(string args) { }

        public void Error(string args) { }
    }
}
