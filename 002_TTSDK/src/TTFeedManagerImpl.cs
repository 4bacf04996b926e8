/*
 * Routes feed subscription calls from the game to the host container and fans out feed status
 * events to registered callbacks. A lazily created singleton wraps the native feed module and
 * subscribes to its status event once, in the constructor, forwarding each event to a callback
 * list. Subscribe and status-check requests check the container version and their JSON parameters
 * locally, report problems through failed with code -1, and otherwise go through UNBridge, where
 * every outcome calls success or failed and then complete. Storing and reading feed data go
 * through the native module via AsyncCallbackContract instead, with the callbacks carried on the
 * param object.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using Object = System.Object;

namespace TTSDK
{
    public class TTFeedManagerImpl : TTFeedManager
    {
        /// <summary>
        /// TAG
        /// </summary>
        private const string TAG = "TTFeedManagerImpl";
        
        /// <summary>
        /// Created on first access of Instance and reused after that.
        /// </summary>
        private static TTFeedManagerImpl _instance;

        public static TTFeedManagerImpl Instance => _instance ?? (_instance = new TTFeedManagerImpl());

        /// <summary>
        /// 底层桥接模块
        /// </summary>
        private readonly INativeFeedManagerModule _module;

        /// <summary>
        /// 订阅消息状态回调列表
        /// </summary>
        private readonly CallbackList<OnFeedStatusChangeCallback, OnFeedStatusChangeResult>
            _onFeedStatusChangeCallbacks;
        

        /// <summary>
        /// Resolves the native feed module from the module manager; the internal overload accepts a
        /// module supplied by its caller.
        /// </summary>
        private TTFeedManagerImpl() : this(NativeModuleManager.Instance.Get<INativeFeedManagerModule>())
        {
        }

        internal TTFeedManagerImpl(INativeFeedManagerModule module)
        {
            TTSDKLog.Debug(TAG, "Initialized TTFeedManagerImpl");
            _module = module;
            // 状态收集列表
            _onFeedStatusChangeCallbacks =
                new CallbackList<OnFeedStatusChangeCallback, OnFeedStatusChangeResult>(
                    TAG,
                    (callback, result) => callback.Invoke(result)
                );

            // Registered once here, so each native status event is dispatched once no matter how
            // many game callbacks are added.
            _module.onFeedStatusChange +=
                OnFeedStatusChangeListener;
        }
        
        private void OnFeedStatusChangeListener(OnFeedStatusChangeResult result)
        {
            TTSDKLog.Debug(TAG, "OnFeedStatusChange received");
            // The list invokes each registered callback through the lambda given at construction,
            // passing the same result object to all of them.
            _onFeedStatusChangeCallbacks.Dispatch(result);
        }
        
        /// <summary>
        /// Before calling the bridge, type must be a non-empty string, and unless allScene is true
        /// both the scene and contentIDs keys must be present. For example, {type:"t", scene:1} has
        /// allScene false and no contentIDs, so it fails with -1 and "param 'contentIDs' cannot be
        /// empty". A failed local check calls failed but not complete, while every bridge outcome
        /// calls complete after success or failed.
        /// </summary>
        public void RequestFeedSubscribe(JsonData param, Action<JsonData> success = null, Action<int, string> failed = null,
            Action complete = null)
        {
            // Checked first, so an unsupported container reports -1 before any parameter is read.
            if (!CanIUse.RequestFeedSubscribe)
            {
                TTSDKLog.Warning(TAG, "RequestFeedSubscribe not supported in the current sc version");
                failed?.Invoke(-1, "RequestFeedSubscribe not supported");
                return;
            }
            
            // Given the empty default passed here, a missing type and an empty one are both
            // rejected by the check below.
            var type = param.OptGetString("type", "");
            if (string.IsNullOrEmpty(type))
            {
                TTSDKLog.Warning(TAG, "param 'type' cannot be empty");
                failed?.Invoke(-1, "param 'type' cannot be empty");
                return;
            }
            
            // allScene defaults to false, so scene and contentIDs are required unless the caller
            // sets it to true.
            var allScene = param.OptGetBoolean("allScene", false);
            if (!allScene)
            {
                // Only the key's presence is checked; its value is not inspected.
                if (!param.ContainsKey("scene"))
                {
                    TTSDKLog.Warning(TAG, "param 'scene' cannot be empty");
                    failed?.Invoke(-1, "param 'scene' cannot be empty");
                    return;
                }

                if (!param.ContainsKey("contentIDs"))
                {
                    TTSDKLog.Warning(TAG, "param 'contentIDs' cannot be empty");
                    failed?.Invoke(-1, "param 'contentIDs' cannot be empty");
                    return;
                }
            }

            // A timeout is reported as code -1 with the message "timeout", the same code used by
            // the local checks, so callers must look at the message to tell them apart.
            UNBridge.Call(
                "requestFeedSubscribe",
                param,
                new BridgeCallBack()
                {
                    OnSuccess = (jsonData) =>
                    {
                        success?.Invoke(jsonData);
                        complete?.Invoke();
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, "RequestFeedSubscribe - BridgeCallBack.OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                        failed?.Invoke(errorInfo.ErrorCode ,errorInfo.ErrMsg);
                        complete?.Invoke();
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "RequestFeedSubscribe - BridgeCallBack.OnTimeout");
                        failed?.Invoke(-1, "timeout");
                        complete?.Invoke();
                    }
                });
        }
        
        /// <summary>
        /// Same flow as RequestFeedSubscribe, except contentIDs is never required; with allScene
        /// false, only the scene key must be present.
        /// </summary>
        public void CheckFeedSubscribeStatus(JsonData param, Action<JsonData> success = null, Action<int, string> failed = null,
            Action complete = null)
        {
            if (!CanIUse.CheckFeedSubscribeStatus)
            {
                TTSDKLog.Warning(TAG, "CheckFeedSubscribeStatus not supported in the current sc version");
                failed?.Invoke(-1, "CheckFeedSubscribeStatus not supported");
                return;
            }
            
            var type = param.OptGetString("type", "");
            if (string.IsNullOrEmpty(type))
            {
                TTSDKLog.Warning(TAG, "param 'type' cannot be empty");
                failed?.Invoke(-1, "param 'type' cannot be empty");
                return;
            }
            
            var allScene = param.OptGetBoolean("allScene", false);
            if (!allScene)
            {
                if (!param.ContainsKey("scene"))
                {
                    TTSDKLog.Warning(TAG, "param 'scene' cannot be empty");
                    failed?.Invoke(-1, "param 'scene' cannot be empty");
                    return;
                }
            }

            UNBridge.Call(
                "checkFeedSubscribeStatus",
                param,
                new BridgeCallBack()
                {
                    OnSuccess = (jsonData) =>
                    {
                        success?.Invoke(jsonData);
                        complete?.Invoke();
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, "CheckFeedSubscribeStatus - BridgeCallBack.OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                        failed?.Invoke(errorInfo.ErrorCode ,errorInfo.ErrMsg);
                        complete?.Invoke();
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "CheckFeedSubscribeStatus - BridgeCallBack.OnTimeout");
                        failed?.Invoke(-1, "timeout");
                        complete?.Invoke();
                    }
                });
        }
        /// <summary>
        /// Adds a listener for the status events forwarded from the native module; the log line
        /// reports the listener count afterwards.
        /// </summary>
        public void OnFeedStatusChange(OnFeedStatusChangeCallback callback)
        {
            _onFeedStatusChangeCallbacks.Add(callback);
            TTSDKLog.Debug(TAG, $"OnFeedStatusChange -->{_onFeedStatusChangeCallbacks.Count}");
        }

        /// <summary>
        /// A null callback clears every listener, including ones added elsewhere, so pass the
        /// specific callback to remove only that one.
        /// </summary>
        public void OffFeedStatusChange(OnFeedStatusChangeCallback callback = null)
        {
            if (callback == null)
            {
                _onFeedStatusChangeCallbacks.Clear();
            }
            else
            {
                _onFeedStatusChangeCallbacks.Remove(callback);
            }
            TTSDKLog.Debug(TAG, $"OffFeedStatusChange -->{_onFeedStatusChangeCallbacks.Count}");
        }

       
       /// <summary>
       /// Unlike the subscribe calls, there is no version check or parameter check here.
       /// AsyncCallbackContract runs the module call and routes its outcome to the success or
       /// failure lambda, with the third lambda for completion. If param is null, the ?. chains
       /// skip every callback, but the module still receives null.
       /// </summary>
       public void StoreFeedData(StoreFeedDataParam param)
       {
           AsyncCallbackContract.Run(() => _module.storeFeedData(param),
               result =>
               {
                   TTSDKLog.Info(TAG, $"StoreFeedData success -->{result}");
                   param?.Success?.Invoke(result);
               }, 
               error => 
               {
                   TTSDKLog.Warning(TAG, "StoreFeedData OnFail -->" + error.ErrMsg);
                   param?.Fail?.Invoke(error);
               }, 
               () =>
               {
                   param?.Complete?.Invoke();
               },TAG, "StoreFeedData");
       }
       
       /// <summary>
       /// Mirrors StoreFeedData, handing the result of getFeedData to param.Success.
       /// </summary>
       public void GetFeedData(GetFeedDataParam param)
       {
           AsyncCallbackContract.Run(() => _module.getFeedData(param),
               result =>
               {
                   TTSDKLog.Info(TAG, $"GetFeedData success -->{result}");
                   param?.Success?.Invoke(result);
               }, 
               error => 
               {
                   TTSDKLog.Warning(TAG, "GetFeedData OnFail -->" + error.ErrMsg);
                   param?.Fail?.Invoke(error);
               }, 
               () =>
               {
                   param?.Complete?.Invoke();
               },TAG, "GetFeedData");
       }
    }
}
