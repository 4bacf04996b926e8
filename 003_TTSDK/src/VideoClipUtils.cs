/*
 * Builds a clip time range around the recorder's current duration. Negative offsets are treated as
 * zero, and both ends are clamped to at least zero. For example, duration 3000 with before 5000
 * and after 2000 gives a range from 0 to 5000.
 */
using System;

namespace TTSDK
{
    public class VideoClipUtils
    {
        public static TTGameRecorder.TimeRange CreateClipTimeRange(int beforeNowMs, int afterNowInMillis)
        {
            if (beforeNowMs < 0)
            {
                beforeNowMs = 0;
            }
            if (afterNowInMillis < 0)
            {
                afterNowInMillis = 0;
            }
            int currentTimestamp = TTSDKInner.API.GetTTGameRecorder().GetRecordDuration();
            var timeRange = new TTGameRecorder.TimeRange(currentTimestamp - beforeNowMs, currentTimestamp + afterNowInMillis);
            timeRange.start = Math.Max(timeRange.start, 0);
            timeRange.end = Math.Max(timeRange.end, 0);

            return timeRange;
        }
    }
}
