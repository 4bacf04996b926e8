/*
 * Builds a clip time range around the current recording position. Negative offsets are first
 * clamped to zero, and the recorder's current recorded duration serves as now. The range runs from
 * now minus beforeNowMs to now plus afterNowInMillis, with both ends floored at zero. For example,
 * a duration of 3000 with 5000 before and 2000 after gives start -2000, raised to 0, and end 5000.
 */
namespace TTSDK
{
    /// <summary>
	/// 游戏录屏视频编辑管理器实现类
    /// </summary>
    public class VideoClipUtils
    {
         /// <summary>
		/// 根据当前时间点之前delayBeforeNowInMillis毫秒和之后delayAfterNowInMillis毫秒的时间范围
		/// </summary>
		/// <param name="beforeNowMs">当前时间点之前delayBeforeNowInMillis毫秒</param>
		/// <param name="afterNowInMillis">当前时间点之后delayAfterNowInMillis毫秒</param>
		/// <returns>包含开始和结束时间的结构体</returns>
		public static TTGameRecorder.TimeRange CreateClipTimeRange(int beforeNowMs, int afterNowInMillis)
        {
            // 边界检查，确保时间值不为负数
            if (beforeNowMs < 0)
            {
                beforeNowMs = 0;
            }
            if (afterNowInMillis < 0)
            {
                afterNowInMillis = 0;
            }
            // 获取当前时间（以毫秒为单位）
            int currentTime = TTSDKInner.API.GetTTGameRecorder().GetRecordDuration();
            // 计算开始和结束时间
            TTGameRecorder.TimeRange validatedClipTime = new TTGameRecorder.TimeRange(currentTime - beforeNowMs, currentTime + afterNowInMillis);
            // 确保开始时间不小于0
            validatedClipTime.start = System.Math.Max(validatedClipTime.start, 0);
            // 确保结束时间不小于0
            validatedClipTime.end = System.Math.Max(validatedClipTime.end, 0);
            return validatedClipTime;
        }
    }
}
