/*
 * Routes two kinds of app-level notice to listener lists: errors and memory warnings. Errors come
 * from two sources, the host's "onError" bridge event and Unity's own log stream, where only Error
 * and Exception entries count; both end in the same _onError list, so a listener sees host and
 * Unity errors alike. Memory warnings arrive only from the host's "onMemoryWarning" event. All
 * registration happens in the constructor, which runs when the shared instance is built, so
 * nothing is hooked until Instance is read. Bridge payloads are turned back into JSON text and
 * mapped into typed results before dispatch.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    public class TTAppManagerImpl : TTAppManager
    {
        private const string TAG = "TTAppManagerImpl";
        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public TTAppManagerImpl s_Instance = new TTAppManagerImpl();
        }

        /// <summary>
        /// Every caller gets the one instance held by InstanceHolder; building it runs the
        /// constructor, which registers both bridge handlers and the log hook.
        /// </summary>
        public static TTAppManagerImpl Instance => InstanceHolder.Instance.s_Instance;

        private const string appErrorEvent = "onError";
        private readonly CallbackList<Action<OnMemoryWarningListenerResult>, OnMemoryWarningListenerResult>
            _onMemoryWarning =
                new CallbackList<Action<OnMemoryWarningListenerResult>, OnMemoryWarningListenerResult>(TAG,
                    (callback, res) => callback.Invoke(res));

        private readonly CallbackList<Action<Error>, Error> _onError =
            new CallbackList<Action<Error>, Error>(TAG, (callback, error) => callback.Invoke(error));

        private const string onMemoryWarningEvent = "onMemoryWarning";

        /// <summary>
        /// Marks that this thread is already inside HandleUnityLog's dispatch; being thread-static,
        /// each thread has its own flag, starting false.
        /// </summary>
        [ThreadStatic] private static bool s_DispatchingUnityError;

        public TTAppManagerImpl()
        {
            TTSDKLog.Info(TAG, "Register AppManager API");
            UNBridge.RegisterAPI(appErrorEvent, new OnAppErrorEvent(this));
            UNBridge.RegisterAPI(onMemoryWarningEvent, new OnMemoryWarningEvent(this));
            RegisterUnityErrorListener();
        }

        private void RegisterUnityErrorListener()
        {
            Application.logMessageReceived += HandleUnityLog;
        }

        private void HandleUnityLog(string logString, string stackTrace, LogType type)
        {
            if (type != LogType.Error && type != LogType.Exception)
            {
                return;
            }

            // A listener that itself logs an error would re-enter this method through
            // logMessageReceived; dropping the nested entry stops that from recursing without end.
            if (s_DispatchingUnityError)
            {
                return;
            }

            s_DispatchingUnityError = true;
            try
            {
                var error = new Error
                {
                    message = logString,
                    stack = stackTrace
                };
                _onError.Dispatch(error);
            }
            finally
            {
                // Cleared in finally so that a throwing listener does not leave the flag set,
                // which would silently drop every later Unity error on this thread.
                s_DispatchingUnityError = false;
            }
        }

        public override void OnError(Action<Error> onError)
        {
            _onError.Add(onError);
        }

        public override void OffError(Action<Error> onError)
        {
            _onError.Remove(onError);
        }

        public override void OnMemoryWarning(Action<OnMemoryWarningListenerResult> onMemoryWarning)
        {
            TTSDKLog.Info(TAG, "OnMemoryWarning Registered");
            _onMemoryWarning.Add(onMemoryWarning);
        }

        public override void TriggerGC()
        {
            TTSDKLog.Info(TAG, "TriggerGC");
            UNBridge.Call("triggerGC");
        }
        
        private class OnAppErrorEvent : IBridgeAPI
        {
            private TTAppManagerImpl _impl;
            public OnAppErrorEvent(TTAppManagerImpl impl) {
                _impl = impl;
            }
            public void OnCall(UNBridgeContext context, JsonData jsonData) {
                TTSDKLog.Info(TAG, "OnAppErrorEvent received");
                // The payload is serialized back to JSON text and mapped into Error, so listeners
                // get the same Error shape as for Unity log errors.
                var error = JsonMapper.ToObject<Error>(jsonData.ToJson());
                _impl._onError.Dispatch(error);
            }
        }
        
        private class OnMemoryWarningEvent : IBridgeAPI
        {
            private TTAppManagerImpl _impl;
            public OnMemoryWarningEvent(TTAppManagerImpl impl) {
                _impl = impl;
            }
            public void OnCall(UNBridgeContext context, JsonData jsonData) {
                TTSDKLog.Info(TAG, "OnMemoryWarningEvent received");
                var result = JsonMapper.ToObject<OnMemoryWarningListenerResult>(jsonData.ToJson());
                _impl._onMemoryWarning.Dispatch(result);
            }
        }
        
    }
}
