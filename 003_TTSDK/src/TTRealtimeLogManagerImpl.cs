/*
 * Sends realtime log operations to a native module. Each operation is wrapped as an
 * OperateRealtimeLogParam and handed to AsyncCallbackContract.RunFireAndForget, with no result
 * returned to the caller. The first Initialize builds the single instance, resolves the module
 * from NativeModuleManager and immediately dispatches a Config operation with the given
 * SyncToConsole setting. The five level methods share CallLog, and the two filter methods pass
 * only the message text.
 */
namespace TTSDK
{
    /// <summary>
    /// 日志管理器，负责开发阶段的日志处理和反馈工具
    /// </summary>
    internal sealed class TTRealtimeLogManagerImpl : TTRealtimeLogManager, TTLogManagerService
    {
        private static TTRealtimeLogManagerImpl _instance;
        private readonly INativeRealtimeLogManagerModule _module;

        /// <summary>
        /// 获取日志管理器的子管理器(实时日志管理器)
        /// </summary>
        /// <returns>实时日志管理对象</returns>
        public static TTRealtimeLogManagerImpl Initialize(GetRealtimeManagerParam param)
        {
            // Only the first call's param is used; later calls return the existing instance and
            // ignore their param.
            return _instance ?? (_instance = new TTRealtimeLogManagerImpl(param));
        }

        private TTRealtimeLogManagerImpl(GetRealtimeManagerParam param) :
            this(param, NativeModuleManager.Instance.Get<INativeRealtimeLogManagerModule>())
        {
        }

        /// <summary>
        /// Takes the module directly instead of resolving it through NativeModuleManager.
        /// </summary>
        internal TTRealtimeLogManagerImpl(GetRealtimeManagerParam param, INativeRealtimeLogManagerModule module)
        {
            _module = module;
            // The configuration is dispatched from the constructor, ahead of any call made on the
            // new instance.
            AsyncCallbackContract.RunFireAndForget(() =>
            {
                return _module.sendRealtimeLog(new OperateRealtimeLogParam
                {
                    SyncToConsole = param.SyncToConsole,
                    OperateLogType = OperateLogType.Config
                });
            }, nameof(TTRealtimeLogManagerImpl), "ConfigureRealtimeLog");
        }

        /// <summary>
        /// 增加过滤日志时的过滤串
        /// </summary>
        /// <param name="msg">消息</param>
        public void AddFilterMsg(string msg)
        {
            AsyncCallbackContract.RunFireAndForget(() =>
            {
                // Only Args is set, so type and method stay unset for filter operations;
                // SetFilterMsg builds the same shape.
                return _module.addFilterMsg(new OperateRealtimeLogParam {Args = msg});
            }, nameof(TTRealtimeLogManagerImpl), nameof(AddFilterMsg));
        }

        /// <summary>
        /// 设置过滤日志时的过滤串
        /// </summary>
        /// <param name="msg">消息</param>
        public void SetFilterMsg(string msg)
        {
            AsyncCallbackContract.RunFireAndForget(() =>
            {
                return _module.setFilterMsg(new OperateRealtimeLogParam {Args = msg});
            }, nameof(TTRealtimeLogManagerImpl), nameof(SetFilterMsg));
        }

        /// <summary>
        /// 发送debug级别的日志
        /// </summary>
        /// <param name="args">消息</param>
        public void Debug(string args)
        {
            CallLog(Method.Debug, args);
        }

        /// <summary>
        /// 发送log级别的日志
        /// </summary>
        /// <param name="args">消息</param>
        public void Log(string args)
        {
            CallLog(Method.Log, args);
        }

        /// <summary>
        /// 发送info级别的日志
        /// </summary>
        /// <param name="args">消息</param>
        public void Info(string args)
        {
            CallLog(Method.Info, args);
        }

        /// <summary>
        /// 发送warn级别的日志
        /// </summary>
        /// <param name="args">消息</param>
        public void Warn(string args)
        {
            CallLog(Method.Warn, args);
        }

        /// <summary>
        /// 发送error级别的日志
        /// </summary>
        /// <param name="args">消息</param>
        public void Error(string args)
        {
            CallLog(Method.Error, args);
        }

        /// <summary>
        /// Each level method passes its own Method value; for example, Warn("low fps") sends a Send
        /// operation with Method.Warn and Args set to "low fps".
        /// </summary>
        private void CallLog(Method method, string args)
        {
            AsyncCallbackContract.RunFireAndForget(() =>
            {
                return _module.sendRealtimeLog(new OperateRealtimeLogParam
                {
                    OperateLogType = OperateLogType.Send,
                    Method = method,
                    Args = args
                });
            }, nameof(TTRealtimeLogManagerImpl), "SendRealtimeLog");
        }
    }
}
