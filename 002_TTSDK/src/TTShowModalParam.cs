/*
 * Carries a modal dialog's title, content, button texts and optional cancel-button flag. Through
 * ICallback it is typed to a success result that reports confirm and cancel separately.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTShowModalParam : ICallback<TTShowModalSuccessCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        /// <summary>
        /// Dialog title; the fields below carry their own notes.
        /// </summary>
        public string title;
        /// <summary>
        /// 弹窗内容
        /// </summary>
        public string content;
        /// <summary>
        /// 确定按钮文案，最多 4 个字符
        /// </summary>
        public string confirmText;
        /// <summary>
        /// 是否显示取消按钮
        /// </summary>
        public Nullable<bool> showCancel;
        /// <summary>
        /// 取消按钮的文字，最多 4 个字符
        /// </summary>
        public string cancelText;

        private string v;

        public TTShowModalParam(string v)
        {
            this.v = v;
        }
    }
}
