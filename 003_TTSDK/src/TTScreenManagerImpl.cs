/*
 * Keeps the screen on and reads or sets screen brightness through bridge calls. Each method first
 * checks CanIUse. On an unsupported container it passes a fixed message to failCallback, shows a
 * not-supported notice and returns without calling the bridge. Every error path, whether a bridge
 * failure, a timeout or bad input, reaches the caller only as a string on failCallback, and both
 * callbacks are optional.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTScreenManagerImpl : TTScreenManager
    {
        /// <summary>
        /// A single shared instance, created eagerly with the class.
        /// </summary>
        public static readonly TTScreenManagerImpl Instance = new TTScreenManagerImpl();
        private const string TAG = "TTScreenManagerImpl";
        
        public override void SetKeepScreenOn(bool keepScreenOn, Action successCallback = null,
            Action<string> failCallback = null)
        {
            if (!CanIUse.SetKeepScreenOn)
            {
                failCallback?.Invoke("current container version not support");
                ITTAPI.ShowNotSupportMessage("SetKeepScreenOn");
                return;
            }
            JsonData jsonData = new JsonData
            {
                ["keepScreenOn"] = keepScreenOn
            };
            UNBridge.Call("setKeepScreenOn", jsonData, new BridgeCallBack
            {
                OnSuccess = delegate(JsonData _)
                {
                    successCallback?.Invoke();
                },
                OnFail = delegate(ErrorInfo errorInfo)
                {
                    // Only the message is passed on; the ErrorInfo code and type are dropped.
                    failCallback?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = delegate
                {
                    // A timeout is reported as an ordinary failure message, not through a separate
                    // callback.
                    failCallback?.Invoke("call setKeepScreenOn timeout");
                }
            });
        }

        public override void GetScreenBrightness(Action<double> successCallback = null, Action<string> failCallback = null)
        {
            if (!CanIUse.GetScreenBrightness)
            {
                failCallback?.Invoke("current container version not support");
                ITTAPI.ShowNotSupportMessage("GetScreenBrightness");
                return;
            }
            // No parameters are sent, so the payload is null.
            UNBridge.Call("getScreenBrightness", null, new BridgeCallBack
            {
                OnSuccess = delegate(JsonData jsonData)
                {
                    // The reply must hold a double under "value". A missing key, or a value of
                    // another JSON type, goes to failCallback instead.
                    if (jsonData.ContainsKey("value") && jsonData["value"].IsDouble)
                    {
                        var currentValue = (double)jsonData["value"];
                        successCallback?.Invoke(currentValue);
                    }
                    else
                    {
                        failCallback?.Invoke("getScreenBrightness callback data invalid");
                    }
                },
                OnFail = delegate(ErrorInfo errorInfo)
                {
                    failCallback?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = delegate
                {
                    failCallback?.Invoke("call getScreenBrightness timeout");
                }
            });
        }

        public override void SetScreenBrightness(float value, Action successCallback = null, Action<string> failCallback = null)
        {
            if (!CanIUse.SetScreenBrightness)
            {
                failCallback?.Invoke("current container version not support");
                ITTAPI.ShowNotSupportMessage("SetScreenBrightness");
                return;
            }

            // Brightness must lie between 0 and 1 inclusive: 0.5 and 1 are sent, while 1.2 or -0.1
            // fail here without a bridge call.
            if (value < 0 || value > 1)
            {
                failCallback?.Invoke("SetScreenBrightness value is invalid");
                return;
            }

            // The float is widened to double before it goes into the JSON payload.
            JsonData jsonData = new JsonData
            {
                ["value"] = (double)value
            };
            UNBridge.Call("setScreenBrightness", jsonData, new BridgeCallBack
            {
                OnSuccess = delegate(JsonData _)
                {
                    successCallback?.Invoke();
                },
                OnFail = delegate(ErrorInfo errorInfo)
                {
                    failCallback?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = delegate
                {
                    failCallback?.Invoke("call setScreenBrightness timeout");
                }
            });

        }
    }
}
