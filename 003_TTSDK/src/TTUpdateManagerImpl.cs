/*
 * Implements the update-manager API by sending named calls over UNBridge and turning each bridge
 * outcome into the caller's callback. Three calls wait 30 seconds, while ApplyUpdate passes no
 * wait value. Failure and timeout are handled differently per call. Check-for-update reports
 * HasUpdate as false, and update-ready reports nothing. Update-failed reports bridge failures but
 * ignores timeouts, and apply-update calls Fail and then Complete.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    public class TTUpdateManagerImpl : TTUpdateManager
    {
        /// <summary>
        /// A single shared instance is created when the class is first used.
        /// </summary>
        public static readonly TTUpdateManagerImpl Instance = new TTUpdateManagerImpl();
        private const string TAG = "TTUpdateManagerImpl";
        private const string MethodName_OnCheckForUpdate = "onCheckForUpdate";
        private const string MethodName_OnUpdateReady = "onUpdateReady";
        private const string MethodName_OnUpdateFailed = "onUpdateFailed";
        private const string MethodName_ApplyUpdate = "applyUpdate";
        private const int CallMethodWait_30s = 30000;

        public override void OnCheckForUpdate(OnCheckForUpdateCallback callback)
        {
            // One result object is shared by whichever branch fires, and only HasUpdate is set on
            // it.
            var checkUpdateRes = new OnCheckForUpdateResult();
            UNBridge.Call(MethodName_OnCheckForUpdate, null, new BridgeCallBack
            {
                OnSuccess = res =>
                {
                    // A response without the hasUpdate key reads as false.
                    var hasUpdate = res.OptGetBoolean("hasUpdate", false);
                    checkUpdateRes.HasUpdate = hasUpdate;
                    callback?.Invoke(checkUpdateRes);
                },
                OnFail = (errorInfo) =>
                {
                    // Failure and timeout are reported the same way as "no update", so the caller
                    // cannot tell the three cases apart.
                    checkUpdateRes.HasUpdate = false;
                    callback?.Invoke(checkUpdateRes);
                },
                OnTimeout = () =>
                {
                    checkUpdateRes.HasUpdate = false;
                    callback?.Invoke(checkUpdateRes);
                }
            }, CallMethodWait_30s);
        }

        public override void OnUpdateReady(OnUpdateReadyCallback callback)
        {
            // Only success reaches the callback. Failure and timeout are silently dropped.
            UNBridge.Call(MethodName_OnUpdateReady, null, new BridgeCallBack
            {
                OnSuccess = res =>
                {
                    callback?.Invoke();
                },
                OnFail = (errorInfo) =>
                {

                },
                OnTimeout = () =>
                {

                }
            }, CallMethodWait_30s);
        }

        public override void OnUpdateFailed(OnUpdateFailedCallback callback)
        {
            var updateFailedRes = new OnUpdateFailedResult();
            UNBridge.Call(MethodName_OnUpdateFailed, null, new BridgeCallBack
            {
                OnSuccess = res =>
                {
                    // A missing 'err' key gives an empty string.
                    updateFailedRes.Err = res.OptGetString("err", "");
                    callback?.Invoke(updateFailedRes);
                },
                OnFail = (errorInfo) =>
                {
                    // A bridge failure is passed on using the bridge's own message as Err.
                    updateFailedRes.Err = errorInfo.ErrMsg;
                    callback?.Invoke(updateFailedRes);
                },
                OnTimeout = () =>
                {
                }
            }, CallMethodWait_30s);
        }

        public override void ApplyUpdate(ApplyUpdateParams applyUpdateParams)
        {
            // applyUpdateParams is read inside every branch, so it must not be null.
            UNBridge.Call(MethodName_ApplyUpdate, null, new BridgeCallBack
            {
                OnSuccess = res =>
                {
                    // Success carries a fixed ok message rather than anything from res.
                    var applyUpdateRes = new ApplyUpdateSuccessResult { ErrMsg = "UpdateManager.applyUpdate:ok" };
                    applyUpdateParams.Success?.Invoke(applyUpdateRes);
                    // Complete runs after Success or Fail in all three branches.
                    applyUpdateParams.Complete?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    var applyUpdateRes = new ApplyUpdateFailResult { ErrMsg = errorInfo.ErrMsg };
                    applyUpdateParams.Fail?.Invoke(applyUpdateRes);
                    applyUpdateParams.Complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    var applyUpdateRes = new ApplyUpdateFailResult { ErrMsg = "applyUpdate OnTimeout" };
                    applyUpdateParams.Fail?.Invoke(applyUpdateRes);
                    applyUpdateParams.Complete?.Invoke();
                }
            });
        }
    }
}
