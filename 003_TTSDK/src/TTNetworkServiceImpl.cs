/*
 * Gives game code the network service, built on the native network module. It subscribes once to
 * the module's status and level events and passes each result to the callbacks registered through
 * the On and Off methods. GetNetworkType forwards a one-off query and sends its success or failure
 * to the callbacks carried in its parameter.
 */
using TTSDK.Modules;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTNetworkServiceImpl : TTNetworkService
    {
        private const string TAG = "TTNetworkServiceImpl";
        private static TTNetworkServiceImpl _instance;
        /// <summary>
        /// Created on first access, using the module that the global native module manager
        /// provides.
        /// </summary>
        public static TTNetworkServiceImpl Instance => _instance ?? (_instance = new TTNetworkServiceImpl());

        private readonly INativeNetworkServiceModule _module;

        private TTNetworkServiceImpl() : this(NativeModuleManager.Instance.Get<INativeNetworkServiceModule>())
        {
        }

        /// <summary>
        /// Subscribing here triggers the module's one-time BridgeCore registration for both events;
        /// the internal constructor lets another module be passed in.
        /// </summary>
        internal TTNetworkServiceImpl(INativeNetworkServiceModule module)
        {
            _module = module;
            _module.onNetworkLevelChange += OnNetworkLevelChangeListener;
            _module.onNetworkStatusChange += OnNetworkStatusChangeListener;
        }


        //回调列表
        private readonly CallbackList<OnNetworkStatusChangeCallback, OnNetworkStatusChangeResult>
            _onNetworkStatusChangeCallbacks =
                new CallbackList<OnNetworkStatusChangeCallback, OnNetworkStatusChangeResult>(TAG,
                    (callback, result) => callback(result));

        /// <summary>
        /// The weak-change list is fed by the module's onNetworkLevelChange event.
        /// </summary>
        private readonly CallbackList<OnNetworkWeakChangeCallback, OnNetworkWeakChangeResult>
            _onNetworkWeakChangeCallbacks =
                new CallbackList<OnNetworkWeakChangeCallback, OnNetworkWeakChangeResult>(TAG,
                    (callback, result) => callback(result));

        private void OnNetworkStatusChangeListener(OnNetworkStatusChangeResult result)
        {
            // Each native status change is dispatched to every callback in the list.
            _onNetworkStatusChangeCallbacks.Dispatch(result);
        }

        private void OnNetworkLevelChangeListener(OnNetworkWeakChangeResult result)
        {
            _onNetworkWeakChangeCallbacks.Dispatch(result);
        }

        /// <summary>
        /// param may be null; the query still runs, but its result goes nowhere.
        /// </summary>
        public void GetNetworkType(GetNetworkTypeParam param)
        {
            AsyncCallbackContract.Run(() => _module.getNetworkType(), res => { param?.Success?.Invoke(res); },
                err => { param?.Fail?.Invoke(err); }, null, TAG, nameof(GetNetworkType));
        }

        public void OnNetworkStatusChange(OnNetworkStatusChangeCallback callback)
        {
            _onNetworkStatusChangeCallbacks.Add(callback);
        }

        /// <summary>
        /// Called with no argument, it clears every status callback; with a callback, it removes
        /// only that one.
        /// </summary>
        public void OffNetworkStatusChange(OnNetworkStatusChangeCallback callback = null)
        {
            if (callback == null)
            {
                _onNetworkStatusChangeCallbacks.Clear();
            }
            else
            {
                _onNetworkStatusChangeCallbacks.Remove(callback);
            }
        }

        public void OnNetworkWeakChange(OnNetworkWeakChangeCallback callback)
        {
            _onNetworkWeakChangeCallbacks.Add(callback);
        }

        /// <summary>
        /// Uses the same rule for weak-change callbacks: null clears them all, and a callback
        /// removes only itself.
        /// </summary>
        public void OffNetworkWeakChange(OnNetworkWeakChangeCallback callback = null)
        {
            if (callback == null)
            {
                _onNetworkWeakChangeCallbacks.Clear();
            }
            else
            {
                _onNetworkWeakChangeCallbacks.Remove(callback);
            }
        }
    }
}
