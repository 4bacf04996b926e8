/*
 * Offers a check that treats null and zero-length strings as empty.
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
