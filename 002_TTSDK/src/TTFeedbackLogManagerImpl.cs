/*
 * Forwards feedback-log calls to the native log module as fire-and-forget operations. Construction
 * queues one config request built from the caller's settings; each of the five log methods then
 * queues a send request carrying its method name and text. One static instance is created lazily
 * by Initialize.
 */
namespace TTSDK {
    internal sealed class TTFeedbackLogManagerImpl : TTFeedbackLogManager, TTLogManagerService {
        internal static TTFeedbackLogManagerImpl _instance;

        private readonly INativeLogManagerModule _module;

        /// <summary>
        /// Later calls return the first instance and ignore their param, so the settings passed on
        /// the first call stay in force.
        /// </summary>
        public static TTFeedbackLogManagerImpl Initialize(GetLogManagerParam param) =>
                _instance ?? (_instance = new TTFeedbackLogManagerImpl(param));

        private TTFeedbackLogManagerImpl(GetLogManagerParam param)
                : this(param, NativeModuleManager.Instance.Get<INativeLogManagerModule>()) { }

        /// <summary>
        /// The module is taken as given, and the config request is queued here, before the instance
        /// is returned for any log call.
        /// </summary>
        internal TTFeedbackLogManagerImpl(GetLogManagerParam param, INativeLogManagerModule module) {
            _module = module;
            AsyncCallbackContract.RunFireAndForget(
                    () => _module.operateFeedbackLog(new OperateFeedbackLogParam(param) { OperateLogType = OperateLogType.Config }),
                    nameof(TTFeedbackLogManagerImpl),
                    "ConfigureFeedbackLog");
        }

        public void Debug(string args) => CallLog(Method.Debug, args);

        public void Info(string args) => CallLog(Method.Info, args);

        public void Log(string args) => CallLog(Method.Log, args);

        public void Warn(string args) => CallLog(Method.Warn, args);

        public void Error(string args) => CallLog(Method.Error, args);

        /// <summary>
        /// Each call builds a fresh param without the base settings; only type, method and args are
        /// set.
        /// </summary>
        private void CallLog(Method method, string args) =>
                AsyncCallbackContract.RunFireAndForget(
                        () => _module.operateFeedbackLog(new OperateFeedbackLogParam {
                                OperateLogType = OperateLogType.Send,
                                Method = method,
                                Args = args
                        }),
                        nameof(TTFeedbackLogManagerImpl),
                        "SendFeedbackLog");
    }
}
