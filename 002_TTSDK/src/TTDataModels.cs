/*
 * Plain parameter and result types passed to the API methods. Callers fill in the fields and
 * callback delegates, and the implementation reads the fields and invokes the callbacks. Two
 * styles appear: some types declare their own Success/Fail/Complete delegate fields, while others
 * take their callbacks from an ICallback base with the success, error and complete result types
 * given as type arguments.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// Passed to GetShortcutMissionRewardParam.Success. A false CanReceiveReward still comes
    /// through the success path, because the call itself worked.
    /// </summary>
    public class GetShortcutMissionRewardSuccessResult
    {
        /// <summary>
        /// 是否可领取创建快捷方式奖励。
        /// </summary>
        public bool CanReceiveReward;
    }

    /// <summary>
    /// The delegates default to null, so a caller may leave out any of them.
    /// </summary>
    public class GetShortcutMissionRewardParam
    {
        /// <summary>
        /// 接口调用成功的回调。
        /// </summary>
        public Action<GetShortcutMissionRewardSuccessResult> Success;

        /// <summary>
        /// 接口调用失败的回调。
        /// </summary>
        public Action<ErrorInfo> Fail;

        /// <summary>
        /// 接口调用结束的回调。
        /// 调用成功、失败两种情况，都会执行complete回调。
        /// </summary>
        public Action Complete;
    }

    /// <summary>
    /// TemplateType defaults to 1, so a caller who never sets it gets the share list. Every other
    /// field defaults to null.
    /// </summary>
    public class ShareAppMessageParam
    {
        /// <summary>
        /// 分享列表图片地址
        /// </summary>
        public string ImageUrl;

        /// <summary>
        /// 1(default)：显示分享列表，2：每日监督分享弹窗
        /// </summary>
        public int TemplateType = 1;

        /// <summary>
        /// 分享列表副标题
        /// </summary>
        public string Subtitle;

        /// <summary>
        /// 分享列表标题文字
        /// </summary>
        public string Title;

        /// <summary>
        /// 分享路径，需要以 'pages/' 开头的相对路径，如:"pages/index"
        /// </summary>
        public string Path;

        /// <summary>
        /// query 参数，如:"id=1&key=123"
        /// </summary>
        public string Query;

        /// <summary>
        /// 成功后回调
        /// </summary>
        public Action Success;

        /// <summary>
        /// 失败后回调
        /// </summary>
        public Action<ErrorInfo> Fail;

        /// <summary>
        /// 不管成功失败都会执行的回调
        /// </summary>
        public Action Complete;
    }


    /// <summary>
    /// The @ prefix lets the field be called params despite the C# keyword.
    /// </summary>
    public class ReportEventParam
    {
        /// <summary>
        /// 事件名
        /// </summary>
        public string eventName;

        /// <summary>
        /// 事件参数
        /// </summary>
        public JsonData @params;

        /// <summary>
        /// success, fail and complete are all parameterless, so unlike ShareAppMessageParam.Fail, a
        /// failure here carries no ErrorInfo.
        /// </summary>
        public Action success;

        public Action fail;

        public Action complete;
    }

    /// <summary>
    /// Besides the title, every callback comes from the ICallback base: GeneralCallbackResult for
    /// success, ErrorInfo for failure and GeneralCallbackResult for completion.
    /// </summary>
    public class TTShowLoadingParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        /// <summary>
        /// 提示的内容。
        /// </summary>
        public string title;
    }

    /// <summary>
    /// Declares no members of its own; everything comes from the ICallback base.
    /// </summary>
    public class TTHideLoadingParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
    }
}
