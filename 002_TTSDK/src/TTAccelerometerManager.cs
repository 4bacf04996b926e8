/*
 * Relays accelerometer readings from the host to one game callback. The static constructor, which
 * runs on first use of the class, registers the "onAccelerometerChanged" handler, but only inside
 * the container runtime. StartAccelerometer stores the callback, replacing any earlier one, and
 * asks the host to start; StopAccelerometer asks it to stop. Each call reports its outcome to an
 * optional status callback as (true, "success") or (false, message), and a timeout reports "call
 * timeout".
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal static class TTAccelerometerManager
    {
        private static readonly string sOnAccelerometerChangedEvent;

        private static OnAccelerometerChanged sOnAccelerometerChangedCallback;

        private const string TAG = "TTAccelerometerManager";

        static TTAccelerometerManager()
        {
            sOnAccelerometerChangedEvent = "onAccelerometerChanged";

            if (TTUtils.IsContainerRuntime())
            {
                UNBridge.RegisterAPI(sOnAccelerometerChangedEvent,
                    new OnAccelerometerChangedHandler());
            }
        }

        internal static void StartAccelerometer(OnAccelerometerChanged onAccelerometerChanged,
            Action<bool, string> statusCallback = null)
        {
            // Stored before the start request is sent, so readings arriving right after success
            // already reach it; a later start replaces it, and stopping leaves it in place.
            sOnAccelerometerChangedCallback = onAccelerometerChanged;

            UNBridge.Call("startAccelerometer", null, new BridgeCallBack()
            {
                OnSuccess = data => { statusCallback?.Invoke(true, "success"); },
                OnFail = errorInfo =>
                {
                    TTSDKLog.Error(TAG, $"StartAccelerometer failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                    statusCallback?.Invoke(false, errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "StartAccelerometer timeout");
                    statusCallback?.Invoke(false, "call timeout");
                }
            });
        }

        public static void StopAccelerometer(Action<bool, string> statusCallback)
        {
            UNBridge.Call("stopAccelerometer", null, new BridgeCallBack()
            {
                OnSuccess = data => { statusCallback?.Invoke(true, "success"); },
                OnFail = errorInfo =>
                {
                    TTSDKLog.Error(TAG, $"StopAccelerometer failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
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
                // Each axis is read in order x, y, z; if a read throws, the event is logged and
                // not passed to the callback.
                double x = 0, y = 0, z = 0;
                try
                {
                    x = ReadAxis(param["x"]);
                    y = ReadAxis(param["y"]);
                    z = ReadAxis(param["z"]);
                }
                catch (Exception e)
                {
                    TTSDKLog.Warning(TAG, "parse accelerometer data failed: " + e?.Message);
                    return;
                }

                sOnAccelerometerChangedCallback?.Invoke(x,y,z);
            }

            private static double ReadAxis(JsonData value)
            {
                if (value.IsInt) return (int) value;
                if (value.IsLong) return (long) value;
                return (double) value;
            }
        }
    }
}
