/*
 * Returns the current Unix time in milliseconds using DateTimeOffset.Now.
 */
using System;

namespace TTSDK
{
    public class TimeUtils
    {
        public static long GetCurrentTimeMs()
        {
            return DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }
    }
}
