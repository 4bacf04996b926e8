/*
 * Declares the abstract favorites API. Collect and CancelCollection report through an
 * Action<bool>, IsCollected answers synchronously, and ShowFavoriteGuide and ShowRevisitGuide
 * display prompts. Each member carries a TTVersion attribute with a minimum Android container
 * version. ShowFavoriteGuide and ShowRevisitGuide also name a WebGL method. Implementations are
 * not part of this class.
 */
using System;

namespace TTSDK
{
    /// <summary>
    /// 收藏相关逻辑
    /// </summary>
    public abstract class TTFavorite
    {
        /// <summary>
        /// Explicit values 0, 1 and 2 fix each style's integer, whatever order the members are
        /// written in. ShowFavoriteGuide defaults to BottomBar.
        /// </summary>
        public enum Style
        {
            TopBar = 0,
            BottomBar = 1,
            Tip = 2
        }

        /// <summary>
        /// 收藏（此能力需要登录账号后才能使用）
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion( MinTTContainerAndroidVersion = "3.3")]
        public abstract void Collect(Action<bool> callback);

        /// <summary>
        /// 取消收藏（此能力需要登录账号后才能使用）
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion( MinTTContainerAndroidVersion = "3.3")]
        public abstract void CancelCollection(Action<bool> callback);
        
        /// <summary>
        /// 查询是否已收藏（此能力需要登录账号后才能使用）
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.3")]
        public abstract bool IsCollected();

        /// <summary>
        /// 弹出收藏提示（5.3版本及以上支持）
        /// </summary>
        [TTVersion( MinTTContainerAndroidVersion = "3.3", WebGLMethod = "showFavoriteGuide")]
        public abstract void ShowFavoriteGuide(Style style = Style.BottomBar, string content = "");

        /// <summary>
        /// 创建用户二访关注提示 button 控件（6.2版本及以上支持）
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "showRevisitGuide")]
        public abstract void ShowRevisitGuide(Action<bool> callback);
    }
}
