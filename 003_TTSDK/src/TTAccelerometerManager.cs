/*
 * Passes accelerometer readings from the host bridge to one C# callback. The static constructor
 * registers the onAccelerometerChanged handler only when TTUtils.IsContainerRuntime() is true;
 * otherwise no reading reaches the callback. StartAccelerometer stores the callback before it asks
 * the bridge to start. Because of that order, readings that arrive right after success find the
 * callback already set, and a second start replaces the earlier callback. StopAccelerometer only
 * asks the bridge to stop; the stored callback stays in place.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal static class TTAccelerometerManager
    {
        private static readonly string sOnAccelerometerChangedEvent;

        private const string TAG = "TTAccelerometerManager";

        /// <summary>
        /// Only one callback is held. Each StartAccelerometer call overwrites it, and the event
        /// handler reads it.
        /// </summary>
        private static OnAccelerometerChanged sOnAccelerometerChangedCallback;

        static TTAccelerometerManager()
        {
            sOnAccelerometerChangedEvent = "onAccelerometerChanged";
            if (TTUtils.IsContainerRuntime())
            {
                UNBridge.RegisterAPI(sOnAccelerometerChangedEvent, new OnAccelerometerChangedHandler());
            }
        }

        internal static void StartAccelerometer(OnAccelerometerChanged onAccelerometerChanged,
            System.Action<bool, string> statusCallback = null)
        {
            // Set before the bridge call, so it is already in place when the first event arrives.
            sOnAccelerometerChangedCallback = onAccelerometerChanged;

            UNBridge.Call("startAccelerometer", null,
                new BridgeCallBack
                {
                    OnSuccess = (data) =>
                    {
                        statusCallback?.Invoke(true, "success");
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG,
                            $"StartAccelerometer failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                        // Failure and timeout both report false. The message is the bridge's error
                        // text or "call timeout".
                        statusCallback?.Invoke(false, errorInfo.ErrMsg);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "StartAccelerometer timeout");
                        statusCallback?.Invoke(false, "call timeout");
                    }
                });
        }

        public static void StopAccelerometer(System.Action<bool, string> statusCallback)
        {
            UNBridge.Call("stopAccelerometer", null,
                new BridgeCallBack
                {
                    OnSuccess = (data) => { statusCallback?.Invoke(true, "success"); },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG,
                            $"StopAccelerometer failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                        statusCallback?.Invoke(false, errorInfo.ErrMsg);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "StopAccelerometer timeout");
                        statusCallback?.Invoke(false, "call timeout");
                    }
                });
        }

        private class OnAccelerometerChangedHandler : IBridgeAPI
        {
            public void OnCall(UNBridgeContext context, JsonData param)
            {
                // If a field is missing or not numeric, the read throws, and the event
                // is logged and not passed to the callback.
                double x = 0, y = 0, z = 0;
                try
                {
                    x = ReadAxis(param["x"]);
                    y = ReadAxis(param["y"]);
                    z = ReadAxis(param["z"]);
                }
                catch (System.Exception e)
                {
                    TTSDKLog.Error(TAG, $"OnAccelerometerChanged invalid data: {e.Message}");
                    return;
                }

                // Null-conditional, so events that arrive before any StartAccelerometer call are
                // dropped.
                sOnAccelerometerChangedCallback?.Invoke(x, y, z);
            }

            /// <summary>
            /// Converts by the stored JSON kind. An int or a long widens to double; any other kind
            /// goes through the double cast, so it must already be a double.
            /// </summary>
            private static double ReadAxis(JsonData value)
            {
                if (value.IsInt) return (int)value;
                if (value.IsLong) return (long)value;
                return (double)value;
            }
        }
    }
}
