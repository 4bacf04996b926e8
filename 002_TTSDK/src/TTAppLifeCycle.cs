/*
 * Lets a game register for the host app's exit, hide and show notifications. Game code subscribes
 * to the OnHide and OnShow events, and the internal OnHideCall and OnShowCall methods let code in
 * this assembly raise them. Subclasses decide how the exit listener is installed.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    /// <summary>
    /// 应用生命周期服务
    /// </summary>
    public abstract class TTAppLifeCycle
    {
        /// <summary>
        /// 监听应用退出前的事件
        /// </summary>
        /// <param name="onBeforeExitApp">监听退出前触发的事件，返回 true : 继续退出 / 返回 false : 取消退出 </param>
        [TTVersion(MinTTContainerAndroidVersion = "5.36.0",
                   WebGLMethod = "onBeforeExitMiniProgram")]
        public abstract void SetOnBeforeExitAppListener(Func<bool> onBeforeExitApp);

        /// <summary>
        /// 通知小游戏切换到后台的事件
        /// </summary>
        public delegate void OnAppHideEvent();

        /// <summary>
        /// 通知小游戏切换到前台的事件
        /// </summary>
        public delegate void OnAppShowEvent();

        /// <summary>
        /// 通知小游戏切换到前台事件带参数
        /// </summary>
        public delegate void OnShowEvent(string scene,
                                         Dictionary<string, string> query,
                                         Dictionary<string, string> refererInfo);

        /// <summary>
        /// 带参数的通知小游戏切换到前台事件，支持更多参数
        /// </summary>
        public delegate void OnShowEventWithDict(Dictionary<string, object> param);

        /// <summary>
        /// C# only lets the declaring class raise an event, so other code raises OnHide through
        /// this method. With no subscribers, nothing happens.
        /// </summary>
        internal void OnHideCall()
        {
            OnHide?.Invoke();
        }


        /// <summary>
        /// Passes the show parameter dictionary to subscribers unchanged.
        /// </summary>
        internal void OnShowCall(Dictionary<string, object> param)
        {
            OnShow?.Invoke( param );
        }

        /// <summary>
        /// 通知小游戏切换到后台的事件
        /// </summary>
        public event OnAppHideEvent OnHide;

        /// <summary>
        /// 通知小游戏切换到前台事件带参数，支持更多参数
        /// </summary>
        public event OnShowEventWithDict OnShow;
    }
}
