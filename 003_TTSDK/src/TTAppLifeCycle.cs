/*
 * Abstract base for app lifecycle notifications. Subscribers attach to OnHide and OnShow, internal
 * code raises those events through OnHideCall and OnShowCall, and subclasses supply the
 * before-exit listener hook.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    /// <summary>
    /// App生命周期通知相关
    /// </summary>
    public abstract class TTAppLifeCycle
    {
        /// <summary>
        /// 小游戏切后台的事件通知
        /// </summary>
        public delegate void OnAppHideEvent();

        /// <summary>
        /// App切换到前台的事件通知
        /// </summary>
        public delegate void OnAppShowEvent();

        public delegate void OnShowEvent(string scene, Dictionary<string, string> query,
            Dictionary<string, string> refererInfo);

        public delegate void OnShowEventWithDict(Dictionary<string, object> param);
        public event OnAppHideEvent OnHide;

        public event OnShowEventWithDict OnShow;


        /// <summary>
        /// 当小游戏即将关闭时，你有机会调用该方法阻止小游戏关闭。
        /// </summary>
        /// <param name="onBeforeExitApp">开发者回调方法，在自定义逻辑中，判断无法实现需求的情况下，请返回 true, 否则，返回 false</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.36.0", WebGLMethod = "onBeforeExitMiniProgram")]
        public abstract void SetOnBeforeExitAppListener(Func<bool> onBeforeExitApp);

        internal void OnHideCall()
        {
            // With no subscribers, the null-conditional call does nothing.
            OnHide?.Invoke();
        }

        internal void OnShowCall(Dictionary<string, object> param)
        {
            // The same dictionary instance is passed to every handler, so a change made by one
            // handler is seen by the handlers after it.
            OnShow?.Invoke(param);
        }
    }
}
