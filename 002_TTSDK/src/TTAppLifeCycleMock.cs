using System;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// 编辑器下的应用生命周期：退出前的回调保存在这里，播放模式结束（Application.quitting）时调用。
    /// 编辑器里退出不能取消，回调的返回值只记入日志。
    /// </summary>
    internal class TTAppLifeCycleMock : TTAppLifeCycle
    {
        private const string TAG = "TTAppLifeCycleMock";

        public static readonly TTAppLifeCycleMock Instance = new TTAppLifeCycleMock();

        private Func<bool> _onBeforeExitApp;

        public override void SetOnBeforeExitAppListener(Func<bool> onBeforeExitApp)
        {
            // A later call replaces the earlier listener; null removes it. Hooking again on each
            // call keeps the hook when play mode is entered anew.
            _onBeforeExitApp = onBeforeExitApp;
            Application.quitting -= OnQuitting;
            Application.quitting += OnQuitting;
        }

        private void OnQuitting()
        {
            if (_onBeforeExitApp == null)
            {
                return;
            }

            var stay = _onBeforeExitApp.Invoke();
            TTSDKLog.Info(TAG, "OnBeforeExitApp returned " + stay + ", play mode ends anyway");
        }
    }
}
