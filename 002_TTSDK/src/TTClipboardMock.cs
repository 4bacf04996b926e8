/*
 * Editor mock of the clipboard: the data set here is kept in memory for this play session and
 * read back by GetClipboardData. Checks and result texts follow TTClipboardImpl.
 */
using System;

namespace TTSDK
{
    internal class TTClipboardMock : TTClipboard
    {
        private const string TAG = "TTClipboardMock";

        public static readonly TTClipboardMock Instance = new TTClipboardMock();

        private string m_Data = "";

        public override void SetClipboardData(string data, Action<bool, string> action = null)
        {
            // As on the container, an empty value is logged and reported to the action as a failure.
            if (string.IsNullOrEmpty(data))
            {
                TTSDKLog.Error(TAG, "SetClipboard data is null or empty");
                action?.Invoke(false, "data is null or empty");
                return;
            }

            m_Data = data;
            action?.Invoke(true, "success");
        }

        public override void GetClipboardData(Action<bool, string> action)
        {
            action?.Invoke(true, m_Data);
        }
    }
}
