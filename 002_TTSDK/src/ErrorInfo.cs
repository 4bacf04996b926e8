/*
 * Holds an error's numeric code, message and category, and the three-argument constructor turns a
 * one-letter category string into the ErrorType enum; ToString prints all three fields on one
 * line.
 */
namespace TTSDK
{
    public class ErrorInfo
    {
        public int ErrorCode;
        public string ErrMsg;
        public ErrorType ErrorType;

        internal ErrorInfo() { }
        internal ErrorInfo(int errCode, string errMsg, string errorType) {
            ErrorCode = errCode;
            ErrMsg = errMsg;
            ErrorType = ErrorTypeUtils.Parse(errorType);
        }

        public override string ToString() { 
            return string.Format("ErrorCode: {0}, ErrMsg: {1}, ErrorType: {2}", ErrorCode, ErrMsg, ErrorType); 
        }
    }

    public static class ErrorTypeUtils
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so lowercase letters, other strings, empty and
        /// null all fall to the default case and give ErrorType.Unknown.
        /// </summary>
        public static ErrorType Parse(string s) {
            switch (s) {
                case "D":
                    return ErrorType.D;
                case "U":
                    return ErrorType.U;
                case "F":
                    return ErrorType.F;
                case "I":
                    return ErrorType.I;
                default:
                    return ErrorType.Unknown;
            }
        }
    }
}
