using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 错误码
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// 正常
        /// </summary>
        public static readonly int ErrOk = 0;

        /// <summary>
        /// 录屏管理器未设置开启
        /// </summary>
        public static readonly int ErrGameRecorderNotEnabled = -101;

        /// <summary>
        /// 录屏管理器未初始化
        /// </summary>
        public static readonly int ErrGameRecorderNotInit = -102;

        /// <summary>
        /// 视频文件不存在
        /// </summary>
        public static readonly int ErrVideoFileNotExists = -103;

        /// <summary>
        /// 开始录屏失败
        /// </summary>
        public static readonly int ErrStartRecordError = -104;

        /// <summary>
        /// 裁剪视频失败
        /// </summary>
        public static readonly int ErrClipVideoFailed = -105;

        /// <summary>
        /// 分享视频失败
        /// </summary>
        public static readonly int ErrShareVideoFail = -106;

        /// <summary>
        /// 取消分享视频
        /// </summary>
        public static readonly int ErrShareVideoCancel = -107;

        /// <summary>
        /// 视频文件错误
        /// </summary>
        public static readonly int ErrVideoFile = -108;

        /// <summary>
        /// 广告模块未初始化
        /// </summary>
        public static readonly int ErrAdModuleNotInit = -201;

        /// <summary>
        /// 广告id为 empty
        /// </summary>
        public static readonly int ErrEmptyAdId = -202;

        /// <summary>
        /// 广告模块错误
        /// </summary>
        public static readonly int ErrAdModule = -203;

        /// <summary>
        /// 加载广告失败
        /// </summary>
        public static readonly int ErrLoadAdFailed = -204;
    }
}
