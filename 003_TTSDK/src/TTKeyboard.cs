/*
 * Drives the host's on-screen keyboard over UNBridge. Show, hide and update each send a named
 * bridge call and turn its success, failure or timeout into the caller's onSuccess or onError.
 * Input, confirm and completion events come back the other way: the singleton's constructor
 * registers three IBridgeAPI listeners under fixed event names, and each listener forwards the
 * payload's "value" string to the matching keyboard event on the instance. Because the constructor
 * runs when the static Instance is initialised, the listeners are registered once, before any
 * caller can reach the object.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using System;

namespace TTSDK
{
    /// <summary>
    /// TTKeyboardImpl
    /// @singleton
    /// </summary>
    internal class TTKeyboardImpl : TTKeyboard
    {
        private const string TAG = "TTKeyboardImpl";

        /// <summary>
        /// These names must match the event names the native side sends; if one differs, its
        /// listener stays registered but is never called.
        /// </summary>
        private const string ON_KEYBOARD_INPUT = "OnKeyboardInput";
        private const string ON_KEYBOARD_CONFIRM = "OnKeyboardConfirm";
        private const string ON_KEYBOARD_COMPLETE = "OnKeyboardComplete";

        private const string MESSAGE_DEPRECATED = "TTKeyboardImpl is no longer needed on Unity 2022, as InputField now automatically invokes the keyboard.";

        /// <summary>
        /// This instance is built by the static field initialiser, and the private constructor
        /// prevents outside code from creating another copy that would register the listeners a
        /// second time.
        /// </summary>
        public static readonly TTKeyboardImpl Instance = new TTKeyboardImpl();

        private TTKeyboardImpl()
        {
             UNBridge.RegisterAPI(ON_KEYBOARD_INPUT, new KeyboardInputListener(this));
             UNBridge.RegisterAPI(ON_KEYBOARD_CONFIRM, new KeyboardConfirmListener(this));
             UNBridge.RegisterAPI(ON_KEYBOARD_COMPLETE, new KeyboardCompleteListener(this));
        }

        private static bool _isDeprecatedMessagePrint = false;
        public override void ShowKeyboard(ShowKeyboardOptions options = null, System.Action onSuccess = null, System.Action<string> onError = null)
        {
            if(UnityVersion.IsGraterOrEqual("2022") && !_isDeprecatedMessagePrint)
            {
                _isDeprecatedMessagePrint = true;
            }

            // A null options argument is replaced with a default ShowKeyboardOptions, so the JSON
            // always carries all five fields, using that type's defaults when the caller passes
            // nothing.
            if (options == null)
            {
                options = new ShowKeyboardOptions();
            }
            JsonData data = new JsonData
            {
                ["defaultValue"] = options.defaultValue,
                ["confirmType"] = options.confirmType,
                ["maxLength"] = options.maxLength,
                ["multiple"] = options.multiple,
                ["confirmHold"] = options.confirmHold,
            };
            UNBridge.Call("showKeyboard", data, new BridgeCallBack
            {
                OnSuccess = (JsonData res) =>
                {
                    onSuccess?.Invoke();
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    // On failure the error code is only logged, and the caller receives just the
                    // message. On timeout the caller receives the fixed text "call timeout".
                    TTSDKLog.Error($"{TAG} show keyboard failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                    onError?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error("TTKeyboardImpl show keyboard timeout");
                    onError?.Invoke("call timeout");
                }
            });
        }
        
        public override void HideKeyboard(System.Action onSuccess = null, System.Action<string> onError = null)
        {
            // Hide sends no payload, and the data returned in the success callback is ignored.
            UNBridge.Call("hideKeyboard", null, new BridgeCallBack
            {
                OnSuccess = (JsonData data) =>
                {
                    onSuccess?.Invoke();
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    TTSDKLog.Error($"{TAG} hide keyboard failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                    onError?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error("TTKeyboardImpl hide keyboard timeout");
                    onError?.Invoke("call timeout");
                }
            });
        }
        
        public override void UpdateKeyboard(string value, System.Action onSuccess = null, System.Action<string> onError = null)
        {
            // Sends the text under the single key "value"; results are reported the same way as in
            // ShowKeyboard.
            JsonData data = new JsonData
            {
                ["value"] = value
            };
            UNBridge.Call("updateKeyboard", data, new BridgeCallBack
            {
                OnSuccess = (JsonData res) =>
                {
                    onSuccess?.Invoke();
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    TTSDKLog.Error($"{TAG} update keyboard failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                    onError?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error("TTKeyboardImpl update keyboard timeout");
                    onError?.Invoke("call timeout");
                }
            });
        }
    }

    /// <summary>
    /// Forwards each native input event to the keyboard's onKeyboardInputEvent; a payload that is
    /// null or lacks "value" is dropped without raising anything.
    /// </summary>
    internal class KeyboardInputListener: IBridgeAPI
    {
        private TTKeyboardImpl _keyboard;

        public KeyboardInputListener(TTKeyboardImpl keyboard)
        {
            _keyboard = keyboard;
        }

        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            if (jsonData != null && jsonData.ContainsKey("value"))
            {
                // The cast expects "value" to be a JSON string, and the ?. operator skips the call
                // when no handler is attached.
                _keyboard.onKeyboardInputEvent?.Invoke((string)jsonData["value"]);
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as the input listener, but for confirm events.
    /// </summary>
    internal class KeyboardConfirmListener: IBridgeAPI
    {
        private TTKeyboardImpl _keyboard;

        public KeyboardConfirmListener(TTKeyboardImpl keyboard)
        {
            _keyboard = keyboard;
        }
        
        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            if (jsonData != null && jsonData.ContainsKey("value"))
            {
                _keyboard.onKeyboardConfirmEvent?.Invoke((string)jsonData["value"]);
            }
        }
    }

    /// <summary>
    /// Follows the same pattern again, for the completion event.
    /// </summary>
    internal class KeyboardCompleteListener: IBridgeAPI
    {
        private TTKeyboardImpl _keyboard;

        public KeyboardCompleteListener(TTKeyboardImpl keyboard)
        {
            _keyboard = keyboard;
        }
        
        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            if (jsonData != null && jsonData.ContainsKey("value"))
            {
                _keyboard.onKeyboardCompleteEvent?.Invoke((string)jsonData["value"]);
            }
        }
    }
}
