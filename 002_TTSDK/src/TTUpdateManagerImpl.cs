namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG
    using TTSDK.UNBridgeLib;
    using TTSDK.UNBridgeLib.LitJson;

    public class TTUpdateManagerImpl : TTUpdateManager
    {
        private const string TAG = "TTUpdateManagerImpl";
        private const string MethodName_OnCheckForUpdate = "onCheckForUpdate";
        private const string MethodName_OnUpdateReady = "onUpdateReady";
        private const string MethodName_OnUpdateFailed = "onUpdateFailed";
        private const string MethodName_ApplyUpdate = "applyUpdate";
        private const int CallMethodWait_30s = 30 * 1000;
        public static readonly TTUpdateManagerImpl Instance = new TTUpdateManagerImpl();

        public override void OnCheckForUpdate(OnCheckForUpdateCallback callback)
        {
            OnCheckForUpdateResult result = new OnCheckForUpdateResult();
            global::UNBridge.Call(MethodName_OnCheckForUpdate, null, new BridgeCallBack()
            {
                OnSuccess = (res) =>
                {
                    TTSDKLog.Debug(TAG, "onCheckForUpdate callback received");
                    result.HasUpdate = res.OptGetBoolean("hasUpdate", false);
                    callback?.Invoke(result);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Debug(TAG, string.Format("onCheckForUpdate onFailed callback, errCode-->{0}, errMsg-->{1}", errorInfo.ErrorCode, errorInfo.ErrMsg));
                    result.HasUpdate = false;
                    callback?.Invoke(result);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Debug(TAG, "onCheckForUpdate onTimeout callback");
                    result.HasUpdate = false;
                    callback?.Invoke(result);
                }
            }, CallMethodWait_30s);
        }

        public override void OnUpdateReady(OnUpdateReadyCallback callback)
        {
            global::UNBridge.Call(MethodName_OnUpdateReady, null, new BridgeCallBack()
            {
                OnSuccess = (res) =>
                {
                    TTSDKLog.Debug(TAG, "onUpdateReady callback received");
                    callback?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Debug(TAG, string.Format("onUpdateReady onFailed callback, errCode ->{0}, errMsg-->{1}", errorInfo.ErrorCode, errorInfo.ErrMsg));
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Debug(TAG, "onUpdateReady onTimeout callback");
                }
            }, CallMethodWait_30s);
        }

        public override void OnUpdateFailed(OnUpdateFailedCallback callback)
        {
            OnUpdateFailedResult result = new OnUpdateFailedResult();
            global::UNBridge.Call(MethodName_OnUpdateFailed, null, new BridgeCallBack()
            {
                OnSuccess = (res) =>
                {
                    TTSDKLog.Debug(TAG, "onUpdateFailed callback received");
                    result.Err = res.OptGetString("err", "");
                    callback?.Invoke(result);

                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Debug(TAG, string.Format("onUpdateFailed onFailed callback, errCode -->{0}, errMsg -->{1}", errorInfo.ErrorCode, errorInfo.ErrMsg));
                    result.Err = errorInfo.ErrMsg;
                    callback?.Invoke(result);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Debug(TAG, "onUpdateFailed OnTimeout callback");
                }
            }, CallMethodWait_30s);
        }

        public override void ApplyUpdate(ApplyUpdateParams applyUpdateParams)
        {
            global::UNBridge.Call(MethodName_ApplyUpdate, null, new BridgeCallBack()
            {
                OnSuccess = (res) =>
                {
                    TTSDKLog.Debug(TAG, "onUpdateFailed callback received");
                    var result = new ApplyUpdateSuccessResult()
                    {
                        ErrMsg = "UpdateManager.applyUpdate:ok"
                    };
                    applyUpdateParams.Success?.Invoke(result);
                    applyUpdateParams.Complete?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Debug(TAG, string.Format("onUpdateFailed onFailed callback, errCode -->{0}, errMsg -->{1}", errorInfo.ErrorCode, errorInfo.ErrMsg));
                    var result = new ApplyUpdateFailResult()
                    {
                        ErrMsg = errorInfo.ErrMsg
                    };
                    applyUpdateParams.Fail?.Invoke(result);
                    applyUpdateParams.Complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    var result = new ApplyUpdateFailResult()
                    {
                        ErrMsg = "applyUpdate OnTimeout"
                    };
                    applyUpdateParams.Fail?.Invoke(result);
                    applyUpdateParams.Complete?.Invoke();
                    TTSDKLog.Debug(TAG, "applyUpdate OnTimeout callback");
                }
            });
        }
    }
#endif
}
