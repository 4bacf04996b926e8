/*
 * Holds the success, fail and complete callbacks for a short vibration, and its result type.
 */
using System;

namespace TTSDK
{
    public class VibrateShortSuccessResult : SuccessResult
    {
    }
    public class VibrateShortParam
    {
        public VibrateShortSuccessCallback Success;
        
        public Action<ErrorInfo> Fail;
        
        public Action Complete;
    }
}
