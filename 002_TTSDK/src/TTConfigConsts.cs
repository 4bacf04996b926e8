namespace TTSDK
{
    /// <summary>
    /// SDK配置的常量值
    /// </summary>
    internal class TTConfigConsts
    {
        /// <summary>
        /// app id配置key
        /// 只能通过editor扩展配置
        /// </summary>
        internal const string APPID = "appID";
        /// <summary>
        /// 用户数据存储上限配置key
        /// </summary>
        internal const string USERDATE_LIMIT = "userdata_limit";
        /// <summary>
        /// unity引擎缓存上限配置key
        /// </summary>
        internal const string UNITY_CACHE_LIMIT = "unity_cache_limit";
        /// <summary>
        /// miniApk视频id配置key
        /// </summary>
        internal const string MINI_APK_VIDEO_AD_ID = "miniapk_video_ad_id";
        /// <summary>
        /// 在线视频id配置key
        /// </summary>
        internal const string GAME_VIDEO_AD_ID = "game_video_ad_id";
        /// <summary>
        /// miniApk Banner广告位ID配置key
        /// </summary>
        internal const string MINI_APK_BANNER_AD_ID = "miniapk_banner_ad_id";
        /// <summary>
        /// 在线Banner广告位ID配置key
        /// </summary>
        internal const string GAME_BANNER_AD_ID = "game_banner_ad_id";
        /// <summary>
        /// 互跳配置
        /// </summary>
        internal const string NAVIGATE_GAME_HOST = "navi_game_host";
        /// <summary>
        /// 互跳配置
        /// </summary>
        internal const string NAVIGATE_GAME_DEFAULT = "navi_game_default";
    }
}
