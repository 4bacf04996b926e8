/*
 * Implements the side bar with asynchronous bridge calls through UNBridge.Call. CheckScene and
 * both NavigateToScene variants check CanIUse first. When the capability is missing they show the
 * not-supported message and report error -1 without calling the host. The promotion and coupon
 * calls go straight to the host. Call maps the three bridge outcomes onto the caller's callbacks,
 * so success or error runs before complete in every path.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// Side-bar calls sent to the host method named in each TTSideBar attribute. Every outcome
    /// calls success or error first and then complete; a timeout is error -1.
    /// </summary>
    internal class TTSideBarImpl : TTSideBar
    {
        private const string TAG = nameof(TTSideBarImpl);

        public static readonly TTSideBarImpl Instance = new TTSideBarImpl();

        public override void CheckScene(SceneEnum scene, Action<bool> success, Action complete, Action<int, string> error)
        {
            if (!CanIUse.CheckScene)
            {
                NotSupported(nameof(CheckScene), complete, error);
                return;
            }
            // The host answers whether the scene exists in a boolean "isExist"; missing reads false.
            Call("checkScene", SceneParam(scene), data => success?.Invoke(data.OptGetBoolean("isExist")), complete, error);
        }

        public override void NavigateToScene(SceneEnum scene, Action success, Action complete, Action<int, string> error)
        {
            if (!CanIUse.NavigateToScene)
            {
                NotSupported(nameof(NavigateToScene), complete, error);
                return;
            }
            // Navigation has no result; the reply data is ignored.
            Call("navigateToScene", SceneParam(scene), _ => success?.Invoke(), complete, error);
        }

        public override void NavigateToSceneV2(JsonData data, Action success, Action complete, Action<int, string> error)
        {
            // V2 is gated by the same NavigateToScene capability as the first version.
            if (!CanIUse.NavigateToScene)
            {
                NotSupported(nameof(NavigateToSceneV2), complete, error);
                return;
            }
            // V2 sends the caller's parameters as they are.
            Call("navigateToScene", data, _ => success?.Invoke(), complete, error);
        }

        public override void RequestPromotionActivity(JsonData data, Action<JsonData> success, Action complete, Action<int, string> error)
        {
            // There is no CanIUse check here; the host's reply, or an empty object if it sent
            // none, is passed to success.
            Call("requestPromotionActivity", data, result => success?.Invoke(result), complete, error);
        }

        public override void ReceiveCoupon(JsonData data, Action<JsonData> success, Action complete, Action<int, string> error)
        {
            // Like RequestPromotionActivity, this has no capability check and passes the host's
            // reply on as it is.
            Call("receiveCoupon", data, result => success?.Invoke(result), complete, error);
        }

        /// <summary>
        /// The scene is sent by its lowercase name, e.g. {"scene":"sidebar"}.
        /// </summary>
        private static JsonData SceneParam(SceneEnum scene)
        {
            // ToLowerInvariant keeps the sent name the same under any current culture.
            return new JsonData
            {
                ["scene"] = scene.ToString().ToLowerInvariant()
            };
        }

        private static void NotSupported(string method, Action complete, Action<int, string> error)
        {
            ITTAPI.ShowNotSupportMessage("TTSideBar." + method);
            // The code -1 is also used for timeouts; only the message tells the two apart.
            error?.Invoke(-1, "current container version not support");
            complete?.Invoke();
        }

        private static void Call(string method, JsonData param, Action<JsonData> onSuccess, Action complete, Action<int, string> error)
        {
            UNBridge.Call(method, param, new BridgeCallBack
            {
                OnSuccess = (JsonData data) =>
                {
                    // A success reply with no data becomes an empty JsonData, so the lambdas above
                    // that read fields from it never get null. onSuccess has no null check because
                    // every caller in this class passes a lambda.
                    onSuccess(data ?? new JsonData());
                    complete?.Invoke();
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "{0} failed, code: {1}, msg: {2}", method, errorInfo.ErrorCode, errorInfo.ErrMsg);
                    // The host's own error code and message are passed on unchanged.
                    error?.Invoke(errorInfo.ErrorCode, errorInfo.ErrMsg);
                    complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "{0} timeout", method);
                    error?.Invoke(-1, method + " timeout");
                    // complete runs last in every branch, including after an error or a timeout.
                    complete?.Invoke();
                }
            });
        }
    }
}
