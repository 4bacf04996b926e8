/*
 * Offers live-stream operations to the game in three styles. Room checks and navigation take
 * JsonData and plain Action callbacks and go through CallBridge. Status and game-live operations
 * go through the injected native module via AsyncCallbackContract. Settings and progress calls go
 * straight to UNBridge with their own BridgeCallBack. Screen-size and instant-play events come
 * from the module, which the constructor subscribes to once, and are passed on to the game
 * callbacks held in two CallbackLists.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    public class TTLiveManagerImpl : TTLiveManager
    {
        private const string TAG = "TTLiveManagerImpl";

        private static TTLiveManagerImpl _instance;
        /// <summary>
        /// Created on first access with the public constructor, so the module is taken from
        /// NativeModuleManager at that moment.
        /// </summary>
        public static TTLiveManagerImpl Instance => _instance ?? (_instance = new TTLiveManagerImpl());

        private readonly INativeLiveManagerModule _module;
        /// <summary>
        /// Dispatch on each list calls every stored callback through the lambda given in the
        /// constructor, which passes the result on unchanged.
        /// </summary>
        private readonly CallbackList<OnXScreenSizeChangeCallback, OnXScreenSizeChangeResult> _onXScreenChangeCallbacks;
        private readonly CallbackList<OnInstantPlayStatusChangeCallback, OnInstantPlayStatusChangeResult> _onInstantPlayStatusChangeCallbacks;

        /// <summary>
        /// Resolves the module from NativeModuleManager; the internal constructor accepts a module
        /// directly instead.
        /// </summary>
        public TTLiveManagerImpl() : this(NativeModuleManager.Instance.Get<INativeLiveManagerModule>())
        {
        }

        internal TTLiveManagerImpl(INativeLiveManagerModule module)
        {
            _module = module;
            _onXScreenChangeCallbacks =
                new CallbackList<OnXScreenSizeChangeCallback, OnXScreenSizeChangeResult>(TAG, (callback, result) => callback.Invoke(result));
            _onInstantPlayStatusChangeCallbacks =
                new CallbackList<OnInstantPlayStatusChangeCallback, OnInstantPlayStatusChangeResult>(TAG, (callback, result) => callback.Invoke(result));
            // The module events are subscribed once per instance. The Off methods only change the
            // CallbackLists, so this subscription stays in place.
            _module.onXScreenSizeChange += OnXScreenChangeListener;
            _module.onInstantPlayStatusChange += OnInstantPlayStatusChangeListener;
        }

        public void CheckRoomIsValid(JsonData param, Action<JsonData> successCallback = null, Action<int, string>
            failedCallback = null, Action completeCallback = null)
        {
            // The support check runs before the roomID check, so on an unsupported version even a
            // missing roomID reports the unsupported message.
            if (!CanIUse.TTLiveManager.CheckRoomIsValid)
            {
                FailUnsupported("CheckRoomIsValid not supported in the current sc version",
                    failedCallback, completeCallback);
                return;
            }

            // A null param or a missing or empty roomID fails with code -1 and runs complete,
            // without calling the bridge.
            if (!HasRoomId(param))
            {
                FailInvalidRoomId(failedCallback, completeCallback);
                return;
            }

            CallBridge("livemanager.checkRoomIsValid", param, successCallback, failedCallback, completeCallback);
        }

        public void NavigateToLive(JsonData param, Action<JsonData> successCallback = null, Action<int, string>
            failedCallback = null, Action completeCallback = null)
        {
            // Uses the same guard order and failure reporting as CheckRoomIsValid.
            if (!CanIUse.TTLiveManager.NavigateToLive)
            {
                FailUnsupported("NavigateToLive not supported in the current sc version",
                    failedCallback, completeCallback);
                return;
            }

            if (!HasRoomId(param))
            {
                FailInvalidRoomId(failedCallback, completeCallback);
                return;
            }

            CallBridge("livemanager.navigateToLive", param, successCallback, failedCallback, completeCallback);
        }

        public void GetLiveStatus(GetLiveStatusParam param)
        {
            // Every handler uses ?. on param, so a null param still runs the module call and
            // simply skips the game callbacks.
            AsyncCallbackContract.Run(
                () => _module.getLiveStatus(param),
                result =>
                {
                    TTSDKLog.Info(TAG, $"GetLiveStatus success -->{result}");
                    param?.Success?.Invoke(result);
                },
                error =>
                {
                    TTSDKLog.Warning(TAG, "GetLiveStatus failed -->" + error.ErrMsg);
                    param?.Fail?.Invoke(error);
                },
                () =>
                {
                    param?.Complete?.Invoke();
                },
                TAG,
                "GetLiveStatus");
        }

        public void OnXScreenSizeChange(OnXScreenSizeChangeCallback callback)
        {
            // The logged count is taken before the add, so it is one lower than the new size.
            TTSDKLog.Debug(TAG, $"add OnXScreenSizeChange -->{_onXScreenChangeCallbacks.Count}");
            _onXScreenChangeCallbacks.Add(callback);
        }

        public void OffXScreenSizeChange(OnXScreenSizeChangeCallback callback = null)
        {
            // A null argument removes every registered callback; otherwise only the given one is
            // removed. The log after it shows the count after removal.
            if (callback == null)
            {
                _onXScreenChangeCallbacks.Clear();
            }
            else
            {
                _onXScreenChangeCallbacks.Remove(callback);
            }

            TTSDKLog.Debug(TAG, $"add OffXScreenSizeChange -->{_onXScreenChangeCallbacks.Count}");
        }

        public void OperateGameLive(OperateGameLiveParam param)
        {
            // Follows the same contract as GetLiveStatus but writes no success or failure log.
            AsyncCallbackContract.Run(
                () => _module.operateGameLive(param),
                result =>
                {
                    param?.Success?.Invoke(result);
                },
                error =>
                {
                    param?.Fail?.Invoke(error);
                },
                () =>
                {
                    param?.Complete?.Invoke();
                },
                TAG,
                "OperateGameLive");
        }


        public void OnInstantPlayStatusChange(OnInstantPlayStatusChangeCallback callback)
        {
            TTSDKLog.Debug(TAG, $"add OnInstantPlayStatusChange -->{_onInstantPlayStatusChangeCallbacks.Count}");
            _onInstantPlayStatusChangeCallbacks.Add(callback);
        }

        public void OffInstantPlayStatusChange(OnInstantPlayStatusChangeCallback callback = null)
        {
            if (callback == null)
            {
                _onInstantPlayStatusChangeCallbacks.Clear();
            }
            else
            {
                _onInstantPlayStatusChangeCallbacks.Remove(callback);
            }

            TTSDKLog.Debug(TAG, $"add OffInstantPlayStatusChange -->{_onInstantPlayStatusChangeCallbacks.Count}");
        }

        public void GetLiveSetting(GetLiveSettingParam param)
        {
            TTSDKLog.Info(TAG, "Call TTLiveManager.GetLiveSetting");
            // Sends no parameters. Each branch ends with Complete after either Success or Fail,
            // and a timeout is reported to Fail as ErrorInfo(-1, "timeout", "F").
            UNBridge.Call("livemanager.getLiveSetting", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    TTSDKLog.Info(TAG, "Call TTLiveManager.GetLiveSetting onSuccess");
                    // The raw JsonData reply is converted to GetLiveSettingResult before Success
                    // receives it.
                    param.Success?.Invoke(jsonData.ToJObject<GetLiveSettingResult>());
                    param.Complete?.Invoke();
                },
                OnFail = (errInfo) =>
                {
                    TTSDKLog.Error(TAG, $"Call TTLiveManager.GetLiveSetting OnFail, err: {errInfo}");
                    param.Fail?.Invoke(errInfo);
                    param.Complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "Call TTLiveManager.GetLiveSetting OnTimeout");
                    param.Fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                    param.Complete?.Invoke();
                }
            });
        }

        public void UploadGameProgress(UploadGameProgressParam param)
        {
            TTSDKLog.Info(TAG, "Call TTLiveManager.UploadGameProgress");
            // param is serialized with ToJData when the call is made, so later changes to it do
            // not reach the bridge.
            UNBridge.Call("livemanager.uploadGameProgress", param.ToJData(), new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    TTSDKLog.Info(TAG, "Call TTLiveManager.UploadGameProgress onSuccess");
                    param.Success?.Invoke(jsonData.ToJObject<UploadGameProgressResult>());
                    param.Complete?.Invoke();
                },
                OnFail = (errInfo) =>
                {
                    TTSDKLog.Error(TAG, $"Call TTLiveManager.UploadGameProgress OnFail, err: {errInfo}");
                    param.Fail?.Invoke(errInfo);
                    param.Complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "Call TTLiveManager.UploadGameProgress OnTimeout");
                    param.Fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                    param.Complete?.Invoke();
                }
            });
        }

        public void SyncGameProgress(SyncGameProgressParam param)
        {
            TTSDKLog.Info(TAG, "Call TTLiveManager.SyncGameProgress");
            // Like GetLiveSetting, it sends no parameters, and the reply is converted to
            // SyncGameProgressResult.
            UNBridge.Call("livemanager.syncGameProgress", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    TTSDKLog.Info(TAG, "Call TTLiveManager.SyncGameProgress onSuccess");
                    param.Success?.Invoke(jsonData.ToJObject<SyncGameProgressResult>());
                    param.Complete?.Invoke();
                },
                OnFail = (errInfo) =>
                {
                    TTSDKLog.Error(TAG, $"Call TTLiveManager.SyncGameProgress OnFail, err: {errInfo}");
                    param.Fail?.Invoke(errInfo);
                    param.Complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "Call TTLiveManager.SyncGameProgress OnTimeout");
                    param.Fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                    param.Complete?.Invoke();
                }
            });
        }

        private void OnXScreenChangeListener(OnXScreenSizeChangeResult result)
        {
            // Runs whenever the module raises onXScreenSizeChange and passes the result to every
            // callback registered at that moment.
            TTSDKLog.Debug(TAG, "OnXScreenChangeListener received, callbacks Count:{0}",
                _onXScreenChangeCallbacks.Count);
            _onXScreenChangeCallbacks.Dispatch(result);
        }

        private void OnInstantPlayStatusChangeListener(OnInstantPlayStatusChangeResult result)
        {
            TTSDKLog.Debug(TAG, "OnInstantPlayStatusChangeListener received, callbacks Count:{0}",
                _onInstantPlayStatusChangeCallbacks.Count);
            _onInstantPlayStatusChangeCallbacks.Dispatch(result);
        }

        private static bool HasRoomId(JsonData param)
        {
            // OptGetString defaults to an empty string, so a missing key and an empty value both
            // fail. For example, {"roomID":""} gives false and {"roomID":"123"} gives true.
            return param != null && !string.IsNullOrEmpty(param.OptGetString("roomID", ""));
        }

        private static void CallBridge(string method, JsonData param, Action<JsonData> successCallback,
            Action<int, string> failedCallback, Action completeCallback)
        {
            // Turns BridgeCallBack results into the plain Action shape. ErrorInfo is split into
            // its ErrorCode and ErrMsg, a timeout becomes code -1 with "call <method> timeout",
            // and completeCallback follows every outcome.
            UNBridge.Call(method, param, new BridgeCallBack
            {
                OnSuccess = data =>
                {
                    TTSDKLog.Debug(TAG, "{0} success", method);
                    successCallback?.Invoke(data);
                    completeCallback?.Invoke();
                },
                OnFail = errorInfo =>
                {
                    failedCallback?.Invoke(errorInfo.ErrorCode, errorInfo.ErrMsg);
                    completeCallback?.Invoke();
                },
                OnTimeout = () =>
                {
                    failedCallback?.Invoke(-1, $"call {method} timeout");
                    completeCallback?.Invoke();
                }
            });
        }

        private static void FailUnsupported(string message, Action<int, string> failedCallback,
            Action completeCallback)
        {
            // The message is logged and also passed to failedCallback with code -1; complete still
            // runs so callers always get a final signal.
            TTSDKLog.Error(TAG, message);
            failedCallback?.Invoke(-1, message);
            completeCallback?.Invoke();
        }

        private static void FailInvalidRoomId(Action<int, string> failedCallback, Action completeCallback)
        {
            // The same fixed message is logged and reported with code -1, followed by
            // completeCallback.
            TTSDKLog.Error(TAG, "'roomID' parameter cannot be empty");
            failedCallback?.Invoke(-1, "'roomID' parameter cannot be empty");
            completeCallback?.Invoke();
        }
    }
}
