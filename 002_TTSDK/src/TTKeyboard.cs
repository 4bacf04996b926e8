/*
 * Declares the on-screen keyboard API: show, update and hide calls with optional success and error
 * callbacks. It also has three delegate fields that fire as the user types, confirms or closes the
 * keyboard, and each receives the text currently in the input box. These are public fields, not
 * events, so assigning one with = replaces any handler already set. UpdateKeyboard is tagged with
 * the same WebGL method as ShowKeyboard, showKeyboard.
 */
using JetBrains.Annotations;
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <remarks>
    /// 开发者工具暂无输入能力, 联调请在真机测试
    /// </remarks>
    public abstract class TTKeyboard
    {
        /// <summary>
        /// 键盘输入状态变化时触发
        /// </summary>
        /// <param name="value">输入框中当前文本值内容</param>
        public delegate void OnKeyboardInputEvent(string value);

        /// <summary>
        /// 点击键盘确认时触发
        /// </summary>
        /// <param name="value">输入框中当前文本值内容</param>
        public delegate void OnKeyboardConfirmEvent(string value);

        /// <summary>
        /// 点击收起键盘按钮时触发
        /// </summary>
        /// <param name="value">输入框中当前文本值内容</param>
        public delegate void OnKeyboardCompleteEvent(string value);

        /// <summary>
        /// 键盘输入状态变化监听
        /// </summary>
        public OnKeyboardInputEvent onKeyboardInputEvent;

        /// <summary>
        /// 监听用户点击键盘 完成按钮 时触发的事件
        /// </summary>
        public OnKeyboardConfirmEvent onKeyboardConfirmEvent;

        /// <summary>
        /// 监听用户点击 收起键盘 按钮时触发的事件
        /// </summary>
        public OnKeyboardCompleteEvent onKeyboardCompleteEvent;

        /// <summary>
        /// 显示键盘输入框
        /// </summary>
        /// <param name="options"></param>
        /// <param name="onSuccess"></param>
        /// <param name="onError"></param>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999",
                   WebGLMethod = "showKeyboard")]
        public abstract void ShowKeyboard([CanBeNull] ShowKeyboardOptions options = null,
                                          [CanBeNull] Action onSuccess = null,
                                          [CanBeNull] Action<string> onError = null);

        /// <summary>
        /// ShowKeyboard's signature also allows null options, so callers may skip building this
        /// object.
        /// </summary>
        public class ShowKeyboardOptions
        {
            /// <summary>
            /// Field defaults: maxLength 100, multiple and confirmHold false, confirmType "done"
            /// and defaultValue empty.
            /// </summary>
            public int maxLength = 100;
            public bool multiple = false;
            public bool confirmHold = false;
            public string confirmType = "done";
            /// <summary>
            /// Starts as an empty string, not null.
            /// </summary>
            public string defaultValue = "";
        }

        /// <summary>
        /// 隐藏键盘
        /// </summary>
        /// <param name="onSuccess"></param>
        /// <param name="onError"></param>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999",
                   WebGLMethod = "hideKeyboard")]
        public abstract void HideKeyboard([CanBeNull] Action onSuccess = null,
                                          [CanBeNull] Action<string> onError = null);

        /// <summary>
        /// 更新键盘
        /// </summary>
        /// <param name="value"></param>
        /// <param name="onSuccess"></param>
        /// <param name="onError"></param>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999",
                   WebGLMethod = "showKeyboard")]
        public abstract void UpdateKeyboard(string value,
                                            [CanBeNull] Action onSuccess = null,
                                            [CanBeNull] Action<string> onError = null);
    }
}
