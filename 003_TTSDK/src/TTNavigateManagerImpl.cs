/*
 * Opens another mini program or mini game by handing the request to a native navigate module.
 * AsyncCallbackContract.Run relays the outcome to the param's Success, Fail and Complete
 * callbacks.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 跳转【小程序／小游戏】
    /// </summary>
    public class TTNavigateManagerImpl: TTNavigateManager
    {
        private const string TAG = "TTNavigateManagerImpl";
        
        private static TTNavigateManagerImpl _instance;

        /// <summary>
        /// Created on first access, with the module looked up from NativeModuleManager.
        /// </summary>
        public static TTNavigateManagerImpl Instance => _instance ?? (_instance = new TTNavigateManagerImpl());

        private readonly INativeNavigateManagerModule _module;

        private TTNavigateManagerImpl(): this(
            NativeModuleManager.Instance.Get<INativeNavigateManagerModule>())
        {
        }

        /// <summary>
        /// Lets a module be supplied directly instead of through NativeModuleManager.
        /// </summary>
        internal TTNavigateManagerImpl(INativeNavigateManagerModule module)
        {
            _module = module;
        }

        public void NavigateToMiniProgram(NavigateToMiniProgramParam param)
        {
            // param and each of its callbacks may be null, since every callback invocation is
            // null-conditional.
            AsyncCallbackContract.Run<NavigateToMiniProgramSuccessResult>(
                () => _module.navigateToMiniProgram(param),
                result => param?.Success?.Invoke(result),
                error => param?.Fail?.Invoke(error),
                () => param?.Complete?.Invoke(),
                TAG,
                nameof(NavigateToMiniProgram));
        }
    }
}
