/*
 * Abstract on-screen keyboard API. Subclasses show, hide and update the keyboard, and typed text
 * is reported through three public delegate fields for input, confirm and completion. The optional
 * options and success and error callbacks may be null.
 */
using JetBrains.Annotations;

namespace TTSDK
{
    public abstract class TTKeyboard
    {
        public delegate void OnKeyboardInputEvent(string value);

        public delegate void OnKeyboardConfirmEvent(string value);
        
        public delegate void OnKeyboardCompleteEvent(string value);
        
        /// <summary>
        /// These are public fields, not events, so assigning with = replaces any handler set
        /// earlier, and outside code can invoke them directly.
        /// </summary>
        public OnKeyboardInputEvent onKeyboardInputEvent;
        
        public OnKeyboardConfirmEvent onKeyboardConfirmEvent;
        
        public OnKeyboardCompleteEvent onKeyboardCompleteEvent;

        /// <summary>
        /// A new instance asks for a single-line box, no keyboard kept after confirm, at most 100
        /// characters, an empty default value and a "done" confirm label.
        /// </summary>
        public class ShowKeyboardOptions 
        {
            /// <summary>
            /// 是否是多行输入框
            /// </summary>
            public bool multiple;

            /// <summary>
            /// 是否在点击确认按钮后保留键盘
            /// </summary>
            public bool confirmHold;

            /// <summary>
            /// 最大输入长度
            /// </summary>
            public int maxLength = 100;
            
            /// <summary>
            /// 输入框默认值
            /// </summary>
            public string defaultValue = "";
            
            /// <summary>
            /// 显示在键盘右下角按钮的文字
            /// </summary>
            public string confirmType = "done";
        }

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "showKeyboard")]
        public abstract void ShowKeyboard([CanBeNullAttribute] ShowKeyboardOptions options = null,
            [CanBeNullAttribute] System.Action onSuccess = null,
            [CanBeNullAttribute] System.Action<string> onError = null);

        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "hideKeyboard")]
        public abstract void HideKeyboard([CanBeNullAttribute] System.Action onSuccess = null,
            [CanBeNullAttribute] System.Action<string> onError = null);

        /// <summary>
        /// UpdateKeyboard is tagged with the same WebGL method name as ShowKeyboard.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999", WebGLMethod = "showKeyboard")]
        public abstract void UpdateKeyboard(string value,
            [CanBeNullAttribute] System.Action onSuccess = null,
            [CanBeNullAttribute] System.Action<string> onError = null);
    }
}
