/*
 * Defines the result and parameter classes and the abstract API for game updates. One listener
 * learns whether a newer version exists, others are told when its download finishes or fails, and
 * ApplyUpdate restarts into the new version. Each method carries a TTVersion attribute naming the
 * minimum Android container version and the matching WebGL method.
 */
namespace TTSDK
{
    /// <summary>
    /// Payload of the check-for-update callback. HasUpdate tells whether a newer version was found.
    /// </summary>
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

    /// <summary>
    /// Groups the success, fail and complete callbacks that ApplyUpdate receives as a single
    /// argument.
    /// </summary>
    public class ApplyUpdateParams
    {
        public OnApplyUpdateSuccessCallback Success;
        public OnApplyUpdateFailCallback Fail;
        public OnApplyUpdateCompleteCallback Complete;
    }

    public abstract class TTUpdateManager
    {
        /// *Tip**注意：请确保该方法在app发布后的5秒内被调用**
        /// <summary>
        /// 尝试获取检查游戏是否有新版本
        /// </summary>
        /// <param name="callback">无论成功失败都调用该回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0", WebGLMethod = "UpdateManager.onCheckForUpdate")]
        public abstract void OnCheckForUpdate(OnCheckForUpdateCallback callback);

        /// *Tip**注意：请确保该方法在app发布后的5秒内被调用**
        /// <summary>
        /// 游戏新版本下载成功时调用
        /// </summary>
        /// <param name="callback">监听游戏新版本下载成功，没有参数</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0", WebGLMethod = "UpdateManager.onUpdateReady")]
        public abstract void OnUpdateReady(OnUpdateReadyCallback callback);

        /// <summary>
        /// 游戏新版本下载失败时调用
        /// </summary>
        /// <param name="callback">监听游戏新版本下载失败</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0", WebGLMethod = "UpdateManager.onUpdateFailed")]
        public abstract void OnUpdateFailed(OnUpdateFailedCallback callback);

        /// <summary>
        /// 重启并应用新版本，该方法失败是内部做的兜底逻辑，外部不用处理
        /// </summary>
        /// <param name="applyUpdateParams">回调参数，成功或者失败</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0", WebGLMethod = "UpdateManager.applyUpdate")]
        public abstract void ApplyUpdate(ApplyUpdateParams applyUpdateParams);
    }
}
