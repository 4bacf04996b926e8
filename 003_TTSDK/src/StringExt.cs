/*
 * UnicodeToUtf8 returns its input unchanged, including null.
 */
namespace TTSDK
{
    public static class StringExt
    {
        public static string UnicodeToUtf8(this string s)
        {
            return s;
        }
    }
}
