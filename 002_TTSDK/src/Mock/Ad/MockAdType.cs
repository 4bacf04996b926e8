/*
 * Names the three ad views the editor mock can show.
 */
namespace TTSDK.Mock
{
    /// <summary>
    /// 编辑器模拟广告视图的类型
    /// </summary>
    internal enum MockAdType
    {
        Banner,
        Interstitial,
        Rewarded,
    }
}
