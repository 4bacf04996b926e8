/*
 * Callbacks for a long vibration: success, failure with ErrorInfo, completion.
 */
using System;

namespace TTSDK
{
    public class VibrateLongParam
    {
        public VibrateLongSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;
    }
}
