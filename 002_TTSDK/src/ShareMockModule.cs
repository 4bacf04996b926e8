/*
 * Editor mock of the sharing API. When the share mock flag is set, the message-sharing calls fill
 * a shared dictionary of labeled outcomes and pass it to the mock UI, where the tester picks
 * success, one of two failures or cancel; showing and hiding the menu succeed at once. With the
 * flag off, sharing reports success immediately, while the menu calls report failure; in both
 * cases the menu calls then call complete.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class ShareMockModule : TTShare, IMockModule
    {
        /// <summary>
        /// One dictionary serves both share methods, and each call clears it first, so only the
        /// outcomes of the most recent share can be picked.
        /// </summary>
        private Dictionary<string, Action> m_MockAction = new Dictionary<string, Action>();
        public Dictionary<string, Action> MockAction => m_MockAction;

        public override void ShareAppMessage(OnShareSuccessCallback successCallback,
            OnShareFailedCallback failedCallback, OnShareCancelledCallback cancelledCallback, JsonData shareJson)
        {
            if (MockSetting.HasFlag(MockModule.Share))
            {
                MockAction.Clear();
                MockAction.Add("成功", () => { successCallback?.Invoke(null); });
                MockAction.Add("失败-1", () => { failedCallback?.Invoke("分享失败-1"); });
                MockAction.Add("失败-2", () => { failedCallback?.Invoke("分享失败-2"); });
                MockAction.Add("取消", () => { cancelledCallback?.Invoke(); });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Share);
            }
            else
            {
                // With mocking off, sharing succeeds immediately with a null payload; failure and
                // cancel are never reported.
                successCallback?.Invoke(null);
            }
        }

        /// <summary>
        /// Registration is ignored, so listeners passed here never fire in the mock.
        /// </summary>
        public override void OnShareAppMessage(OnshareAppMessageCallback callback)
        {
        }

        public override void OffShareAppMessage(OnshareAppMessageCallback callback)
        {
        }

        public override void ShowShareMenu(OnShowShareMenuSuccessCallback successCallback = null,
            OnShowShareMenuFailCallback failCallback = null, OnShowShareMenuCompleteCallback completeCallback = null)
        {
            if (MockSetting.HasFlag(MockModule.Share))
            {
                successCallback?.Invoke();
                completeCallback?.Invoke();
            }
            else
            {
                // With the flag off, menu calls fail while share calls succeed.
                failCallback?.Invoke("showShareMenu: module disabled in mock setting.");
                completeCallback?.Invoke();
            }
        }

        public override void HideShareMenu(OnHideShareMenuSuccessCallback successCallback = null,
            OnHideShareMenuFailCallback failCallback = null, OnHideShareMenuCompleteCallback completeCallback = null)
        {
            if (MockSetting.HasFlag(MockModule.Share))
            {
                successCallback?.Invoke();
                completeCallback?.Invoke();
            }
            else
            {
                failCallback?.Invoke("hideShareMenu: module disabled in mock setting.");
                completeCallback?.Invoke();
            }
        }

        public override void ShareMessageToFriend(JsonData options, OnShareSuccessCallback successCallback,
            OnShareFailedCallback failedCallback,
            OnShareCancelledCallback cancelledCallback)
        {
            // Same mock flow as ShareAppMessage; options are not read.
            if (MockSetting.HasFlag(MockModule.Share))
            {
                MockAction.Clear();
                MockAction.Add("成功", () => { successCallback?.Invoke(null); });
                MockAction.Add("失败-1", () => { failedCallback?.Invoke("分享失败-1"); });
                MockAction.Add("失败-2", () => { failedCallback?.Invoke("分享失败-2"); });
                MockAction.Add("取消", () => { cancelledCallback?.Invoke(); });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Share);
            }
            else
            {
                successCallback?.Invoke(null);
            }
        }
    }
}
