/*
 * Holds the key names used to read configuration entries: the app ID, the user-data and Unity
 * cache limits, video and banner ad IDs for the mini APK and game variants, and two navigate-game
 * settings.
 */
namespace TTSDK
{
    internal class TTConfigConsts
    {
        internal const string APPID = "appID";
        
        internal const string USERDATE_LIMIT = "userdata_limit";

        internal const string UNITY_CACHE_LIMIT = "unity_cache_limit";
        
        internal const string MINI_APK_VIDEO_AD_ID = "miniapk_video_ad_id";
        
        internal const string GAME_VIDEO_AD_ID = "game_video_ad_id";
        
        internal const string MINI_APK_BANNER_AD_ID = "miniapk_banner_ad_id";
        
        internal const string GAME_BANNER_AD_ID = "game_banner_ad_id";

        /// <summary>
        /// The host and default keys for navigating to other games are kept together, separate from
        /// the ad keys.
        /// </summary>
        internal const string NAVIGATE_GAME_HOST = "navi_game_host";
        internal const string NAVIGATE_GAME_DEFAULT = "navi_game_default";
    }
}
