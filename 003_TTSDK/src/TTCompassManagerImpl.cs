/*
 * Exposes the compass to game code by relaying calls over UNBridge. StartCompass and StopCompass
 * send a named bridge call with no arguments. They route success, failure or timeout to the
 * caller's success or fail callback, and each path then calls complete with null. Direction
 * updates arrive as the bridge event onCompassChanged, which the constructor registers. The
 * handler turns each payload into an OnCompassChangedResult and dispatches it to every listener
 * added through OnCompassChanged.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    class TTCompassManagerImpl : TTCompassManager
    {
        private const string TAG = nameof(TTCompassManagerImpl);
        private static readonly String compassStateEvent = "onCompassChanged";
        /// <summary>
        /// Listener list shared by OnCompassChanged, OffCompassChanged and the bridge handler; the
        /// lambda tells the list how to call one listener with a result.
        /// </summary>
        private readonly CallbackList<Action<OnCompassChangedResult>, OnCompassChangedResult> _onCompassChanged =
            new CallbackList<Action<OnCompassChangedResult>, OnCompassChangedResult>(nameof(TTCompassManagerImpl),
                    (callback, result) => callback(result));

        /// <summary>
        /// The instance is held by InstanceHolder's singleton, and creating it is what registers
        /// the onCompassChanged handler.
        /// </summary>
        public static TTCompassManagerImpl Instance { get { return InstanceHolder.Instance.s_Instance; } }

        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public TTCompassManagerImpl s_Instance = new TTCompassManagerImpl();
        }

        public TTCompassManagerImpl()
        {
            // Registration is tied to construction and not to StartCompass, so direction events
            // reach the listener list whenever the bridge sends them.
            UNBridge.RegisterAPI(compassStateEvent, new OnCompassChangedHandler(this));
        }

        public override void StartCompass(TTStartCompassParam param)
        {
            UNBridge.Call("startCompass", null, new BridgeCallBack
            {
                OnSuccess = (jsonData) =>
                {
                    // The success payload goes through a JSON string and is mapped by LitJson's
                    // JsonMapper into a GeneralCallbackResult.
                    GeneralCallbackResult resultObject = JsonMapper.ToObject<GeneralCallbackResult>(jsonData.ToJson());
                    param.success?.Invoke(resultObject);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    // A timeout reaches the caller through fail as an ErrorInfo built from -1,
                    // "timeout" and "F"; complete still follows.
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                    param.complete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// Uses the same callback routing as StartCompass, for the stopCompass call.
        /// </summary>
        public override void StopCompass(TTStopCompassParam param)
        {
            UNBridge.Call("stopCompass", null, new BridgeCallBack
            {
                OnSuccess = (jsonData) =>
                {
                    GeneralCallbackResult resultObject = JsonMapper.ToObject<GeneralCallbackResult>(jsonData.ToJson());
                    param.success?.Invoke(resultObject);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                    param.complete?.Invoke(null);
                }
            });
        }

        public override void OnCompassChanged(Action<OnCompassChangedResult> onCompassChanged)
        {
            _onCompassChanged.Add(onCompassChanged);
        }

        public override void OffCompassChanged(Action<OnCompassChangedResult> onCompassChanged)
        {
            _onCompassChanged.Remove(onCompassChanged);
        }

        private class OnCompassChangedHandler : TTSDK.UNBridgeLib.IBridgeAPI
        {
            private TTCompassManagerImpl _impl;

            public OnCompassChangedHandler(TTCompassManagerImpl impl)
            {
                this._impl = impl;
            }

            public void OnCall(UNBridgeLib.UNBridgeContext context, JsonData param)
            {
                try
                {
                    var directionData = param["direction"];
                    // The branches mix int, long and double, so the whole expression is a double.
                    // For example, a direction of 90 stored as an int becomes 90.0.
                    var direction = directionData.IsInt ? (int)directionData
                        : directionData.IsLong ? (long)directionData : (double)directionData;
                    var result = new OnCompassChangedResult
                    {
                        direction = direction
                    };
                    _impl._onCompassChanged.Dispatch(result);
                }
                catch (Exception e)
                {
                    // An exception from reading the payload or from Dispatch is logged here and is
                    // not rethrown to the bridge.
                    TTSDKLog.Error(TAG, "OnCompassChangedHandler OnCall error: ", e);
                }
            }
        }
    }
}
