/*
 * Bridges a native network module to game code: it fetches the device's network type on request
 * and relays two native events, network status and network level, to lists of game callbacks.
 * Building the instance subscribes both native events once. Each native event is logged and then
 * dispatched to every callback in its list. The On methods add callbacks to a list, and the Off
 * methods remove one callback or clear the list.
 */
namespace TTSDK
{
    /// <summary>
    /// 网络服务实现
    /// </summary>
    internal class TTNetworkServiceImpl : TTNetworkService
    {
        private const string TAG = "TTNetworkServiceImpl";
        private static TTNetworkServiceImpl _instance;
        private readonly INativeNetworkServiceModule _module;

        /// <summary>
        /// The instance is created on first read through the private constructor, which takes the
        /// module from NativeModuleManager.
        /// </summary>
        public static TTNetworkServiceImpl Instance => _instance ?? (_instance = new TTNetworkServiceImpl());

        private TTNetworkServiceImpl() : this(NativeModuleManager.Instance.Get<INativeNetworkServiceModule>())
        {
            TTSDKLog.Debug(TAG, $"{nameof(TTNetworkServiceImpl)} constructor");
        }

        private readonly CallbackList<OnNetworkStatusChangeCallback, OnNetworkStatusChangeResult> _onNetworkStatusChangeCallbacks = new CallbackList<OnNetworkStatusChangeCallback, OnNetworkStatusChangeResult>(TAG, (callback, result) => callback.Invoke(result));
        private readonly CallbackList<OnNetworkWeakChangeCallback, OnNetworkWeakChangeResult> _onNetworkWeakChangeCallbacks = new CallbackList<OnNetworkWeakChangeCallback, OnNetworkWeakChangeResult>(TAG, (callback, result) => callback.Invoke(result));

        /// <summary>
        /// Field initializers run before this body, so both callback lists exist before the native
        /// events are subscribed and can deliver.
        /// </summary>
        internal TTNetworkServiceImpl(INativeNetworkServiceModule module)
        {
            _module = module;
            // Native level changes are routed into the weak-change callback list, not the status
            // list.
            _module.onNetworkLevelChange += OnNetworkLevelChangeListener;
            _module.onNetworkStatusChange += OnNetworkStatusChangeListener;
        }

        private void OnNetworkStatusChangeListener(OnNetworkStatusChangeResult result)
        {
            TTSDKLog.Debug(TAG, $"{nameof(OnNetworkStatusChange)} received");
            _onNetworkStatusChangeCallbacks.Dispatch(result);
        }

        private void OnNetworkLevelChangeListener(OnNetworkWeakChangeResult result)
        {
            TTSDKLog.Debug(TAG, "OnNetworkLevelChange received");
            _onNetworkWeakChangeCallbacks.Dispatch(result);
        }

        public void GetNetworkType(GetNetworkTypeParam param)
        {
            // The module call's outcome goes to the matching handler below, and each handler logs
            // before it forwards.
            AsyncCallbackContract.Run<GetNetworkSuccessResult>(
                () => _module.getNetworkType(),
                result =>
                {
                    TTSDKLog.Info(TAG, $"GetNetworkType success -->{result}");
                    // param may be null, and so may either callback; the query still runs and its
                    // result is only logged.
                    param?.Success?.Invoke(result);
                },
                error =>
                {
                    TTSDKLog.Warning(TAG, "GetNetworkType OnFail -->" + error.ErrMsg);
                    param?.Fail?.Invoke(error);
                },
                null,
                TAG,
                nameof(GetNetworkType)
            );
        }

        public void OnNetworkStatusChange(OnNetworkStatusChangeCallback callback)
        {
            // The logged size is the count before this callback is added.
            TTSDKLog.Debug(TAG,
                $"{nameof(OnNetworkStatusChange)} callback -->{callback}," +
                $" {nameof(_onNetworkStatusChangeCallbacks)}.size --> {_onNetworkStatusChangeCallbacks.Count}");
            _onNetworkStatusChangeCallbacks.Add(callback);
        }

        public void OffNetworkStatusChange(OnNetworkStatusChangeCallback callback = null)
        {
            // Passing no callback removes every registered status callback, not just one.
            if (callback == null)
            {
                _onNetworkStatusChangeCallbacks.Clear();
            }
            else
            {
                _onNetworkStatusChangeCallbacks.Remove(callback);
            }

            // Logged after the change, so the size is the number of callbacks remaining.
            TTSDKLog.Debug(TAG,
                $"{nameof(OffNetworkStatusChange)} callback -->{callback}," +
                $" {nameof(OffNetworkStatusChange)}.size --> {_onNetworkStatusChangeCallbacks.Count}");
        }

        public void OnNetworkWeakChange(OnNetworkWeakChangeCallback callback)
        {
            TTSDKLog.Debug(TAG,
                $"{nameof(OnNetworkWeakChange)} callback -->{callback}, " +
                $"{nameof(_onNetworkWeakChangeCallbacks)}.size --> {_onNetworkWeakChangeCallbacks.Count}");
            _onNetworkWeakChangeCallbacks.Add(callback);
        }

        public void OffNetworkWeakChange(OnNetworkWeakChangeCallback callback = null)
        {
            // As with status callbacks, null clears the whole weak-change list.
            if (callback == null)
            {
                _onNetworkWeakChangeCallbacks.Clear();
            }
            else
            {
                _onNetworkWeakChangeCallbacks.Remove(callback);
            }

            TTSDKLog.Debug(TAG,
                $"{nameof(OffNetworkWeakChange)} callback -->{callback}," +
                $" {nameof(OffNetworkWeakChange)}.size --> {_onNetworkWeakChangeCallbacks.Count}");
        }
    }
}
