/*
 * Static helper that reports true for a null or a zero-length string.
 */
namespace TTSDK
{
    public class StringUtils
    {
        public static bool IsEmpty(string str)
        {
            return str == null || "".Equals(str);
        }
    }
}
