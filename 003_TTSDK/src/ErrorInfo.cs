/*
 * Carries a numeric error code, a message and a parsed error category, and maps the single-letter
 * category strings to ErrorType values.
 */
namespace TTSDK
{
    public class ErrorInfo
    {
        public int ErrorCode;

        public string ErrMsg;

        public ErrorType ErrorType;
        
        internal ErrorInfo()
        {
        }

        /// <summary>
        /// errorType defaults to null, which Parse turns into ErrorType.Unknown.
        /// </summary>
        internal ErrorInfo(int errCode, string errMsg, string errorType = null)
        {
            this.ErrorCode = errCode;
            this.ErrMsg = errMsg;
            this.ErrorType = ErrorTypeUtils.Parse(errorType);
        }

        public override string ToString()
        {
            return $"ErrorCode: {ErrorCode}, ErrMsg: {ErrMsg}, ErrorType: {ErrorType}";
        }
    }

    public static class ErrorTypeUtils
    {
        public static ErrorType Parse(string s)
        {
            // Matching is exact and case-sensitive, so "d" or null yields Unknown.
            switch (s)
            {
                case "D": return ErrorType.D;
                case "U": return ErrorType.U;
                case "F": return ErrorType.F;
                case "I": return ErrorType.I;
                default: return ErrorType.Unknown;
            }
        }
    }
}
