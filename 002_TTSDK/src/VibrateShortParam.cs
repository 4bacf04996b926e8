/*
 * Callbacks for a short vibration: success, failure with ErrorInfo, completion.
 */
using System;

namespace TTSDK
{
    public class VibrateShortParam
    {
        public VibrateShortSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;
    }
}
