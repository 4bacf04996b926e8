/*
 * Defines the result and parameter types for the update flow and the abstract update manager that
 * uses them. OnCheckForUpdate delivers an OnCheckForUpdateResult whose HasUpdate says whether a
 * newer version exists. OnUpdateReady and OnUpdateFailed report how the download went, and
 * OnUpdateFailedResult carries an Err string. ApplyUpdate takes an ApplyUpdateParams holding
 * success, fail and complete callbacks. Every member requires Android container 6.8.0 and maps to
 * the UpdateManager method named in its WebGL attribute.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class OnCheckForUpdateResult
    {
        /// <summary>
        /// True when the check found a newer version to download.
        /// </summary>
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

    /// <summary>
    /// Bundles the three outcome callbacks so ApplyUpdate takes a single argument.
    /// </summary>
    public class ApplyUpdateParams
    {
        public OnApplyUpdateSuccessCallback Success;
        public OnApplyUpdateFailCallback Fail;
        public OnApplyUpdateCompleteCallback Complete;
    }

    public abstract class TTUpdateManager
    {
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0",
            WebGLMethod = "UpdateManager.onCheckForUpdate")]
        public abstract void OnCheckForUpdate(OnCheckForUpdateCallback callback);
        /// <summary>
        /// 监听新版本下载完成。新版本下载成功后会进行回调。
        /// 开发者应该在监听到此回调后调用 UpdateManager.applyUpdate() 应用更新。
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0",
            WebGLMethod = "UpdateManager.onUpdateReady")]
        public abstract void OnUpdateReady(OnUpdateReadyCallback callback);
        /// <summary>
        /// 监听新版本下载失败。新版本已经上线，
        /// 但是因为网络或者服务器问题下载失败，开发者需要在监听到此回调后进行重试。
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0",
            WebGLMethod = "UpdateManager.onUpdateFailed")]
        public abstract void OnUpdateFailed(OnUpdateFailedCallback callback);
        /// <summary>
        /// 强制小游戏重启并使用新版本。小游戏客户端在版本更新后不会自动重启应用新更新的版本，
        /// 此时重新冷启动小游戏仍然会使用上一个版本，如果需要应用更新，
        /// 可以在收到下载成功回调后调用此方法。
        /// </summary>
        /// <param name="applyUpdateParams"></param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0",
            WebGLMethod = "UpdateManager.applyUpdate")]
        public abstract void ApplyUpdate(ApplyUpdateParams applyUpdateParams);
    }
}
