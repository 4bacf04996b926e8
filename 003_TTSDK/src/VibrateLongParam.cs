/*
 * Holds the success, fail and complete callbacks for a long vibration, and its result type.
 */
using System;

namespace TTSDK
{
    public class VibrateLongSuccessResult : SuccessResult
    {
    }
    public class VibrateLongParam
    {
        public VibrateLongSuccessCallback Success;
        
        public Action<ErrorInfo> Fail;
        
        public Action Complete;
    }
}
