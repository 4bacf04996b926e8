using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// Gyroscope through the host: start and stop are bridge calls, and the host's
    /// "onGyroscopeChange" events are handed to OnGyroscopeChangedHandler. The handler is
    /// registered when the singleton is created.
    /// </summary>
    internal class TTGyroscopeImpl : TTGyroscope
    {
        private const string TAG = nameof(TTGyroscopeImpl);
        private const string ON_GYROSCOPE_CHANGE = "onGyroscopeChange";

        public static readonly TTGyroscopeImpl Instance = new TTGyroscopeImpl();

        private TTGyroscopeImpl()
        {
            UNBridge.RegisterAPI(ON_GYROSCOPE_CHANGE, new EventCallback(OnGyroscopeChange));
        }

        public override void StartGyroscope(double interval = 50, Action<bool, string> statusCallback = null)
        {
            var param = new JsonData
            {
                ["interval"] = interval
            };
            CallWithStatus("startGyroscope", param, statusCallback);
        }

        public override void StopGyroscope(Action<bool, string> statusCallback = null)
        {
            CallWithStatus("stopGyroscope", null, statusCallback);
        }

        /// <summary>
        /// Success gives (true, ""), a host failure (false, its message), a timeout a fixed text.
        /// </summary>
        private static void CallWithStatus(string method, JsonData param, Action<bool, string> statusCallback)
        {
            UNBridge.Call(method, param, new BridgeCallBack
            {
                OnSuccess = (JsonData _) => statusCallback?.Invoke(true, ""),
                OnFail = (ErrorInfo errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "{0} failed, code: {1}, msg: {2}", method, errorInfo.ErrorCode, errorInfo.ErrMsg);
                    statusCallback?.Invoke(false, errorInfo.ErrMsg);
                },
                OnTimeout = () => statusCallback?.Invoke(false, "call " + method + " timeout"),
            });
        }

        private void OnGyroscopeChange(UNBridgeContext context, JsonData data)
        {
            if (data == null)
            {
                TTSDKLog.Warning(TAG, "onGyroscopeChange data is null");
                return;
            }

            // A missing field is read as 0.
            OnGyroscopeChangedHandler?.Invoke(
                data.OptGetDouble("x"), data.OptGetDouble("y"), data.OptGetDouble("z"), data.OptGetDouble("t"),
                data.OptGetDouble("roll"), data.OptGetDouble("pitch"), data.OptGetDouble("yaw"),
                data.OptGetDouble("result"));
        }
    }
}
