/*
 * Exposes device orientation to callers. A singleton wraps a native device-manager module and
 * relays the module's orientation-change event to subscribers held in a callback list. It also
 * forwards orientation requests to the module along with the caller's success, fail and complete
 * handlers. The constructor subscribes to the module, so events are relayed from creation onward.
 */
namespace TTSDK
{
    public class TTDeviceManagerImpl : TTDeviceManager
    {
        private const string TAG = "TTDeviceManagerImpl";

        private static TTDeviceManagerImpl _instance;

        /// <summary>
        /// The instance is created lazily on first access, and the private constructor resolves the
        /// native module from NativeModuleManager.
        /// </summary>
        public static TTDeviceManagerImpl Instance => _instance ?? (_instance = new TTDeviceManagerImpl());

        private readonly INativeDeviceManagerModule _module;

        private TTDeviceManagerImpl() : this(NativeModuleManager.Instance.Get<INativeDeviceManagerModule>()) { }

        /// <summary>
        /// The lambda tells the list how to invoke a stored callback with a dispatched result; TAG
        /// is handed to the list for its own use.
        /// </summary>
        private readonly CallbackList<OnDeviceOrientationChangeCallback, OnDeviceOrientationChangeResult> _onDeviceOrientationCallbacks =
            new CallbackList<OnDeviceOrientationChangeCallback, OnDeviceOrientationChangeResult>(TAG, (callback, result) => callback(result));

        internal TTDeviceManagerImpl(INativeDeviceManagerModule module)
        {
            _module = module;
            // Subscribing here means native events reach the list from construction on, even
            // before any caller registers.
            _module.onDeviceOrientationChange += OnDeviceOrientationChangeListener;
        }

        private void OnDeviceOrientationChangeListener(OnDeviceOrientationChangeResult result)
        {
            _onDeviceOrientationCallbacks.Dispatch(result);
        }

        public void SetDeviceOrientation(SetDeviceOrientationParam param)
        {
            // param may be null: the null-conditional calls then skip every handler, while the
            // module still receives null.
            AsyncCallbackContract.Run(() => _module.setDeviceOrientation(param),
                result => param?.Success?.Invoke(result),
                error => param?.Fail?.Invoke(error),
                () => param?.Complete?.Invoke(),
                TAG, nameof(SetDeviceOrientation));
        }

        public void OnDeviceOrientationChange(OnDeviceOrientationChangeCallback callback)
        {
            _onDeviceOrientationCallbacks.Add(callback);
        }

        public void OffDeviceOrientationChange(OnDeviceOrientationChangeCallback callback = null)
        {
            // Calling with no argument removes every subscriber; passing a callback removes only
            // that one.
            if (callback == null)
            {
                _onDeviceOrientationCallbacks.Clear();
            }
            else
            {
                _onDeviceOrientationCallbacks.Remove(callback);
            }
        }
    }
}
