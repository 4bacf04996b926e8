/*
 * Sends realtime log messages and filter settings to the native realtime log module. Initialize
 * creates the one instance, which immediately sends a configuration operation carrying
 * SyncToConsole. After that, each log level method and each filter call builds a new
 * OperateRealtimeLogParam. It hands the module call to AsyncCallbackContract.RunFireAndForget, so
 * callers get no result or error back.
 */
namespace TTSDK
{
    internal sealed class TTRealtimeLogManagerImpl : TTRealtimeLogManager, TTLogManagerService
    {
        private static TTRealtimeLogManagerImpl _instance;

        private readonly INativeRealtimeLogManagerModule _module;

        /// <summary>
        /// Only the first call creates the instance. Later calls return it and ignore their param,
        /// so a second Initialize with a different SyncToConsole changes nothing.
        /// </summary>
        public static TTRealtimeLogManagerImpl Initialize(GetRealtimeManagerParam param)
        {
            return _instance ?? ( _instance = new TTRealtimeLogManagerImpl( param ) );
        }

        /// <summary>
        /// Resolves the module from NativeModuleManager. The internal constructor below accepts any
        /// module, so a module can also be supplied directly.
        /// </summary>
        private TTRealtimeLogManagerImpl(GetRealtimeManagerParam param)
            : this( param, NativeModuleManager.Instance.Get<INativeRealtimeLogManagerModule>() )
        {
        }

        internal TTRealtimeLogManagerImpl(GetRealtimeManagerParam param, INativeRealtimeLogManagerModule module)
        {
            _module = module;
            // The parameter object is built inside the lambda, so param is read when
            // RunFireAndForget runs the lambda, not here. The class name and an operation label
            // are passed with each call.
            AsyncCallbackContract.RunFireAndForget( () => _module.sendRealtimeLog( new OperateRealtimeLogParam
                                                                                   {
                                                                                       SyncToConsole = param.SyncToConsole,
                                                                                       OperateLogType = OperateLogType.Config
                                                                                   } ),
                                                    nameof( TTRealtimeLogManagerImpl ),
                                                    "ConfigureRealtimeLog" );
        }

        public void AddFilterMsg(string msg)
        {
            // Only Args is set, so type and method stay null in the parameters sent.
            AsyncCallbackContract.RunFireAndForget( () => _module.addFilterMsg( new OperateRealtimeLogParam
                                                                                {
                                                                                    Args = msg
                                                                                } ),
                                                    nameof( TTRealtimeLogManagerImpl ),
                                                    nameof( AddFilterMsg ) );
        }

        public void SetFilterMsg(string msg)
        {
            AsyncCallbackContract.RunFireAndForget( () => _module.setFilterMsg( new OperateRealtimeLogParam
                                                                                {
                                                                                    Args = msg
                                                                                } ),
                                                    nameof( TTRealtimeLogManagerImpl ),
                                                    nameof( SetFilterMsg ) );
        }


        public void Debug(string args)
        {
            CallLog( Method.Debug, args );
        }

        public void Log(string args)
        {
            CallLog( Method.Log, args );
        }

        public void Info(string args)
        {
            CallLog( Method.Info, args );
        }

        public void Warn(string args)
        {
            CallLog( Method.Warn, args );
        }

        public void Error(string args)
        {
            CallLog( Method.Error, args );
        }

        /// <summary>
        /// The five level methods share this and differ only in Method. For example, Warn("x")
        /// sends OperateLogType.Send with Method.Warn and args "x".
        /// </summary>
        private void CallLog(Method method, string args)
        {
            AsyncCallbackContract.RunFireAndForget( () => _module.sendRealtimeLog( new OperateRealtimeLogParam()
                                                                                   {
                                                                                       OperateLogType = OperateLogType.Send,
                                                                                       Method = method,
                                                                                       Args = args
                                                                                   } ),
                                                    nameof( TTRealtimeLogManagerImpl ),
                                                    "SendRealtimeLog" );
        }
    }
}
