/*
 * Forwards feedback-log calls to a native log module as JSON parameters. A single instance is
 * created through Initialize, and its constructor at once sends one "config" operation built from
 * the caller's GetLogManagerParam. After that, Debug, Info, Log, Warn and Error each send a "send"
 * operation that carries the method name and the text. LogManagerUtils turns the enum values into
 * lowercase strings. Every native call goes through RunFireAndForget, so these methods return
 * nothing from it.
 */
namespace TTSDK
{
    internal static class LogManagerUtils
    {
        /// <summary>
        /// Only Config maps to "config"; every other value, Send included, maps to "send".
        /// </summary>
        public static string ParseLogType(OperateLogType operateLogType)
        {
            switch(operateLogType){
                case OperateLogType.Config:
                    return "config";
                default:
                    return "send";
            }
        }

        /// <summary>
        /// Unknown values fall back to "log", the same string as Method.Log.
        /// </summary>
        public static string ParseLogMethod(Method method)
        {
            switch(method){
                case Method.Debug:
                    return "debug";
                case Method.Info:
                    return "info";
                case Method.Log:
                    return "log";
                case Method.Warn:
                    return "warn";
                case Method.Error:
                    return "error";
                default:
                    return "log";
            }
        }
    }

    /// <summary>
    /// The private string fields hold enum values that are already converted, and the write-only
    /// properties below are the only way to set them.
    /// </summary>
    [JObject]
    internal class OperateFeedbackLogParam : GetLogManagerParam, IJsonObject
    {
        [JField(Name = "type")]
        private string _type;
        [JField(Name = "method")]
        private string _method;
        [JField(Name = "args")]
        public string Args;

        public OperateLogType OperateLogType
        {
            set { _type = LogManagerUtils.ParseLogType(value); }
        }

        public Method Method
        {
            set { _method = LogManagerUtils.ParseLogMethod(value); }
        }

        /// <summary>
        /// Copies only SyncToConsole and Level from the given parameter; type, method and args stay
        /// unset until they are assigned.
        /// </summary>
        public OperateFeedbackLogParam(GetLogManagerParam param)
        {
            SyncToConsole = param.SyncToConsole;
            Level = param.Level;
        }

        public OperateFeedbackLogParam(){}

        /// <summary>
        /// Base fields are written first, then the three local keys; ReadJson reads in the same
        /// order.
        /// </summary>
        public override void WriteJson(IJsonWriter writer)
        {
            base.WriteJson(writer);
            writer.Write("type", _type);
            writer.Write("method", _method);
            writer.Write("args", Args);
        }

        public override void ReadJson(IJsonReader reader)
        {
            base.ReadJson(reader);
            reader.Read("type", ref _type);
            reader.Read("method", ref _method);
            reader.Read("args", ref Args);
        }
    }

    internal sealed class TTFeedbackLogManagerImpl: TTFeedbackLogManager, TTLogManagerService
    {
        internal static TTFeedbackLogManagerImpl _instance;
        private readonly INativeLogManagerModule _module;

        /// <summary>
        /// Returns the existing instance when there is one, so later calls ignore their param and
        /// no second config operation is sent.
        /// </summary>
        public static TTFeedbackLogManagerImpl Initialize(GetLogManagerParam param)
        {
            return _instance ?? (_instance = new TTFeedbackLogManagerImpl(param));
        }

        private TTFeedbackLogManagerImpl(GetLogManagerParam param) : this(param, NativeModuleManager.Instance.Get<INativeLogManagerModule>())
        {
        }

        /// <summary>
        /// Takes the module directly so a substitute can be passed in; the config operation is
        /// started during construction, before any log call.
        /// </summary>
        internal TTFeedbackLogManagerImpl(GetLogManagerParam param, INativeLogManagerModule module)
        {
            _module = module;
            
            AsyncCallbackContract.RunFireAndForget(() => _module.operateFeedbackLog(new OperateFeedbackLogParam(param)
            {
                OperateLogType = OperateLogType.Config
            }), "TTFeedbackLogManagerImpl", "ConfigureFeedbackLog");
        }

        public void Debug(string args)
        {
           CallLog(Method.Debug, args);
        }

        public void Info(string args)
        {
           CallLog(Method.Info, args);
        }

        public void Log(string args)
        {
           CallLog(Method.Log, args);
        }

        public void Warn(string args)
        {
           CallLog(Method.Warn, args);
        }

        public void Error(string args)
        {
           CallLog(Method.Error, args);
        }

        /// <summary>
        /// Each call builds a fresh parameter object with the parameterless constructor, so
        /// SyncToConsole and Level are not set on send operations.
        /// </summary>
        private void CallLog(Method method, string args)
        {
            AsyncCallbackContract.RunFireAndForget(() => _module.operateFeedbackLog(new OperateFeedbackLogParam
            {
                OperateLogType = OperateLogType.Send,
                Method = method,
                Args = args
            }), "TTFeedbackLogManagerImpl", "SendFeedbackLog");
        }
    }

}
