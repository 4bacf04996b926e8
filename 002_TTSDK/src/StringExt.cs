/*
 * Defines UnicodeToUtf8, a string extension that returns its argument unchanged.
 */
namespace TTSDK
{
    using System;

    /// <summary>
    /// String extensions
    /// </summary>
    public static class StringExt
    {
        public static string UnicodeToUtf8(this string s)
        {
            return s;
        }
    }
}
