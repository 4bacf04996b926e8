/*
 * Reports the editor machine's network state. NetworkInterface.GetIsNetworkAvailable being true
 * reads as "wifi", false as "none". GetNetworkType answers at once through param.Success. When the
 * first status callback is added, the class records the caller's SynchronizationContext and
 * subscribes to NetworkChange.NetworkAddressChanged. That event is posted back to the recorded
 * context, where DispatchNetworkStatus sends a fresh status to every stored callback. When Off
 * empties the list, the subscription is dropped, so the next add records the context again.
 * Weak-network callbacks are kept and removed but never called.
 */
using System.Net.NetworkInformation;
using System.Threading;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 编辑器下的网络服务：网络类型取自本机网卡，有可用的非回环网卡即按局域网（wifi）报告，否则 none；
    /// 本机网络变化时把状态发给已注册的回调。本机分不出弱网，弱网回调只保存与移除。
    /// </summary>
    internal class TTNetworkMock : TTNetworkService
    {
        private const string TAG = "TTNetworkMock";

        public static readonly TTNetworkMock Instance = new TTNetworkMock();

        /// <summary>
        /// Each list calls its callbacks through the delegate given here, passing the one result
        /// built for a dispatch.
        /// </summary>
        private readonly CallbackList<OnNetworkStatusChangeCallback, OnNetworkStatusChangeResult> _onNetworkStatusChangeCallbacks = new CallbackList<OnNetworkStatusChangeCallback, OnNetworkStatusChangeResult>(TAG, (callback, result) => callback.Invoke(result));
        private readonly CallbackList<OnNetworkWeakChangeCallback, OnNetworkWeakChangeResult> _onNetworkWeakChangeCallbacks = new CallbackList<OnNetworkWeakChangeCallback, OnNetworkWeakChangeResult>(TAG, (callback, result) => callback.Invoke(result));

        /// <summary>
        /// Captured when watching starts; _watching is true exactly while the handler is
        /// subscribed, which prevents a second subscription.
        /// </summary>
        private SynchronizationContext _context;
        private bool _watching;

        private static string GetMachineNetworkType()
        {
            return NetworkInterface.GetIsNetworkAvailable() ? "wifi" : "none";
        }

        public void GetNetworkType(GetNetworkTypeParam param)
        {
            var networkType = GetMachineNetworkType();
            var result = new JsonData
            {
                ["errMsg"] = "getNetworkType:ok",
                ["networkType"] = networkType
            }.ToJObject<GetNetworkSuccessResult>();
            TTSDKLog.Info(TAG, "GetNetworkType -->" + networkType);
            param?.Success?.Invoke(result);
        }

        /// <summary>
        /// Sends the machine's current status to the status callbacks; raised on the main thread
        /// when the machine's addresses change.
        /// </summary>
        internal void DispatchNetworkStatus()
        {
            var networkType = GetMachineNetworkType();
            // isConnected follows the type: "wifi" gives true and "none" gives false.
            _onNetworkStatusChangeCallbacks.Dispatch(new JsonData
            {
                ["networkType"] = networkType,
                ["isConnected"] = networkType != "none"
            }.ToJObject<OnNetworkStatusChangeResult>());
        }

        private void OnNetworkAddressChanged(object sender, System.EventArgs e)
        {
            // Without a captured context, for example when watching started on a thread that has
            // none, the dispatch runs on the thread that raised the event.
            if (_context != null)
            {
                _context.Post(_ => DispatchNetworkStatus(), null);
            }
            else
            {
                DispatchNetworkStatus();
            }
        }

        public void OnNetworkStatusChange(OnNetworkStatusChangeCallback callback)
        {
            // Watching starts only when Add reports success and no subscription exists yet.
            if (_onNetworkStatusChangeCallbacks.Add(callback) && !_watching)
            {
                _context = SynchronizationContext.Current;
                NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
                _watching = true;
            }
        }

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

            // The handler is removed only once no status callbacks remain; removing one unknown
            // callback leaves watching on.
            if (_watching && _onNetworkStatusChangeCallbacks.Count == 0)
            {
                NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
                _watching = false;
            }
        }

        public void OnNetworkWeakChange(OnNetworkWeakChangeCallback callback)
        {
            // Nothing ever dispatches to this list, so these callbacks are only stored until
            // removed.
            _onNetworkWeakChangeCallbacks.Add(callback);
        }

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
