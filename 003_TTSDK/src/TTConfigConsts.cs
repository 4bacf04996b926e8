namespace TTSDK
{
    /// <summary>
    /// 外部请勿使用
    /// </summary>
    class TTConfigConsts
    {
        /******************** Debug config start Start ********************/
        // appID
        internal const string APPID = "appID";
        // userdata limit
        internal const string USERDATE_LIMIT = "userdata_limit";
        // unity cache limit
        internal const string UNITY_CACHE_LIMIT = "unity_cache_limit";
        /******************** Debug config start End ********************/

        /******************** Ad config start Start ********************/
        // miniapk video ad id
        internal const string MINI_APK_VIDEO_AD_ID = "miniapk_video_ad_id";
        // game video ad id
        internal const string GAME_VIDEO_AD_ID = "game_video_ad_id";
        // miniapk banner ad id
        internal const string MINI_APK_BANNER_AD_ID = "miniapk_banner_ad_id";
        // game banner ad id
        internal const string GAME_BANNER_AD_ID = "game_banner_ad_id";
        /******************** Ad config start End ********************/

        /****************** open game config Start ******************/
        // 打开小游戏域名地址，动态域名
        internal const string NAVIGATE_GAME_HOST = "navi_game_host";
        // 打开小游戏地址，静态域名
        internal const string NAVIGATE_GAME_DEFAULT = "navi_game_default";
        /***************** open game config End ******************/
    }
}
