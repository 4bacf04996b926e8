/*
 * Implements the screen operations as bridge calls through a single shared instance. Each method
 * first checks the matching CanIUse flag. When the flag is false, it reports the failure through
 * failCallback and shows a not-supported notice without calling the bridge. Otherwise, bridge
 * success, failure and timeout are each mapped onto the optional callbacks. Timeouts are reported
 * through failCallback with their own message.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.Assertions;

namespace TTSDK
{
    public class TTScreenManagerImpl : TTScreenManager
    {
        /// <summary>
        /// Single shared instance that callers use instead of constructing their own.
        /// </summary>
        public static readonly TTScreenManagerImpl Instance = new TTScreenManagerImpl();
        private const string TAG = "TTScreenManagerImpl";

        public override void SetKeepScreenOn(bool keepScreenOn, Action successCallback = null, Action<string> failCallback = null)
        {
            // The capability check runs first. failCallback fires before the notice is shown, and
            // no bridge request is sent.
            if (!CanIUse.SetKeepScreenOn)
            {
                failCallback?.Invoke("current container version not support");
                ITTAPI.ShowNotSupportMessage("SetKeepScreenOn");
                return;
            }

            JsonData param = new JsonData();
            param["keepScreenOn"] = keepScreenOn;

            UNBridge.Call("setKeepScreenOn", param, new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = (jsonData) =>
                {
                    successCallback?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    // Only the error's message text reaches the caller.
                    failCallback?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    failCallback?.Invoke($"call setKeepScreenOn timeout");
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
            UNBridge.Call("getScreenBrightness", null, new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = (jsonData) =>
                {
                    // Only a "value" entry that the JsonData marks as a double is accepted. A
                    // missing or differently typed value goes to failCallback rather than to
                    // success.
                    if (jsonData.ContainsKey("value") && jsonData["value"].IsDouble)
                    {
                        double value = (double)jsonData["value"];
                        successCallback?.Invoke(value);
                    }
                    else
                    {
                        failCallback?.Invoke("getScreenBrightness callback data invalid");
                    }
                },
                OnFail = (errorInfo) =>
                {
                    failCallback?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    failCallback?.Invoke($"call getScreenBrightness timeout");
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
            // The range is inclusive, so 0 and 1 are accepted. A value such as 1.2 fails here
            // without any bridge call.
            if (value < 0 || value > 1)
            {
                failCallback?.Invoke($"SetScreenBrightness value is invalid");
                return;
            }
            var param = new JsonData();
            param["value"] = value;
            UNBridge.Call("setScreenBrightness", param, new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = (jsonData) =>
                {
                    successCallback?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    failCallback?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    // A timeout reaches the same failCallback as a bridge error, so callers tell
                    // the two apart only by the message text.
                    failCallback?.Invoke($"call setScreenBrightness timeout");
                }
            });
        }
    }
}
