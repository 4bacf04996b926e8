/*
 * Declares the update manager contract with its result and parameter types. Implementations
 * register listeners for the update-check result, a ready update and a failed download.
 * ApplyUpdate takes its success, fail and complete callbacks bundled in ApplyUpdateParams. Each
 * abstract method carries TTVersion metadata naming a minimum Android container version and the
 * matching WebGL method.
 */
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    public class OnCheckForUpdateResult
    {

        public bool HasUpdate;
    }

    public class OnUpdateFailedResult
    {

        public string Err;
    }

    public class ApplyUpdateSuccessResult
    {

        public string ErrMsg;
    }

    public class ApplyUpdateFailResult
    {

        public string ErrMsg;
    }

    public class ApplyUpdateParams
    {

        public OnApplyUpdateSuccessCallback Success;

        public OnApplyUpdateFailCallback Fail;

        public OnApplyUpdateCompleteCallback Complete;
    }

    public abstract class TTUpdateManager
    {
        /// <summary>
        /// 监听向后台请求检查更新结果事件
        /// </summary>
        /// <param name="callback">监听向后台请求检查更新结果事件的回调函数</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0",WebGLMethod = "UpdateManager.onCheckForUpdate")]
        public abstract void OnCheckForUpdate(OnCheckForUpdateCallback callback);

        /// <summary>
        /// 监听新的更新准备就绪事件
        /// </summary>
        /// <param name="callback">监听新的更新准备就绪事件的回调函数</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0",WebGLMethod = "UpdateManager.onUpdateReady")]
        public abstract void OnUpdateReady(OnUpdateReadyCallback callback);

        /// <summary>
        /// 监听小游戏更新下载失败事件
        /// </summary>
        /// <param name="callback">监听小游戏更新下载失败事件的回调函数</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0",WebGLMethod = "UpdateManager.onUpdateFailed")]
        public abstract void OnUpdateFailed(OnUpdateFailedCallback callback);

        /// <summary>
        /// 强制小游戏应用上一个已经下载好的更新；成功应用更新后，会触发app.onShow
        /// </summary>
        /// <param name="applyUpdateParams">applyUpdate参数</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0",WebGLMethod = "UpdateManager.applyUpdate")]
        public abstract void ApplyUpdate(ApplyUpdateParams applyUpdateParams);
    }
}
