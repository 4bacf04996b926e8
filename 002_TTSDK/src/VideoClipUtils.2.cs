/*
 * Builds a clip time range around the recorder's current duration. Negative inputs are clamped to
 * zero. The start is the duration minus beforeNowMs, the end is the duration plus
 * afterNowInMillis, and both are floored at zero.
 */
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
            
            var recordDuration = TTSDKInner.API.GetTTGameRecorder().GetRecordDuration();
            // Example: duration 3000, before 5000, after 2000 gives start -2000, floored to 0
            // below, and end 5000.
            var result = new TTGameRecorder.TimeRange(recordDuration - beforeNowMs, recordDuration + afterNowInMillis);
            result.start = System.Math.Max(result.start, 0);
            result.end = System.Math.Max(result.end, 0);
            return result;
        }
    }
}
