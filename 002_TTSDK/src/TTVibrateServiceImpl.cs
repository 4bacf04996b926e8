/*
 * Implements vibration through two routes. Vibrate sends a single "vibrate" call straight through
 * UNBridge and reduces the pattern to a short-or-long flag. VibrateShort and VibrateLong go
 * through the native vibrate module from NativeModuleManager and report through the caller's
 * success, fail and complete callbacks. Instance creates one shared object lazily.
 */
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    /// <summary>
    /// 震动服务的具体实现类。
    /// </summary>
    public class TTVibrateServiceImpl : TTVibrateService
    {
        /// <summary>
        /// Serves both as the log tag and as the tag passed to AsyncCallbackContract.
        /// </summary>
        private const string TAG = "TTVibrateServiceImpl";
        private static TTVibrateServiceImpl _instance;

        private readonly INativeVibrateServiceModule _module;

        public static TTVibrateServiceImpl Instance => _instance ?? ( _instance = new TTVibrateServiceImpl() );

        private TTVibrateServiceImpl()
            : this( NativeModuleManager.Instance.Get<INativeVibrateServiceModule>() )
        {
        }

        /// <summary>
        /// Takes the module directly, so a different module can be supplied instead of the one
        /// NativeModuleManager resolves.
        /// </summary>
        internal TTVibrateServiceImpl(INativeVibrateServiceModule module)
        {
            _module = module;
            TTSDKLog.Debug( TAG, "TTVibrateServiceImpl constructor" );
        }

        private void VibrateForWebGL(long[] pattern)
        {
            // A null or empty pattern only logs a warning. No call is made and nothing is reported
            // to the caller.
            if ( pattern == null || pattern.Length < 1 )
            {
                TTSDKLog.Warning( TAG, "Vibrate - invalid param" );
                return;
            }

            // Only the first entry decides. {500, 200} is short because 500 < 1000, while {1500}
            // is long, and later entries are never read.
            bool isShortVibrate = pattern[0] < 1000;
            var jsonData = new JsonData()
                           { ["isShortVibrate"] = isShortVibrate };
            // No timeout is passed here and the handlers only log, so the caller of Vibrate never
            // learns the outcome.
            UNBridge.Call( "vibrate",
                           jsonData,
                           new BridgeCallBack
                           {
                               OnSuccess = jsonData => { TTSDKLog.Info( TAG, "Vibrate call success" ); },
                               OnFail = errorInfo =>
                               {
                                   TTSDKLog.Warning( TAG, "Vibrate call failed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg );
                               },
                               OnTimeout = () => { TTSDKLog.Warning( TAG, "Vibrate call timeout" ); },
                           } );
        }

        public void Vibrate(long[] pattern, int repeat = -1)
        {
            VibrateForWebGL( pattern );
        }

        public void VibrateShort(VibrateShortParam param)
        {
            // The module call runs even when param is null. The null checks only skip the
            // callbacks.
            AsyncCallbackContract.Run( () => _module.vibrateShort(),
                                       result =>
                                       {
                                           param?.Success?.Invoke( result );
                                       },
                                       error =>
                                       {
                                           param?.Fail?.Invoke( error );
                                       },
                                       () =>
                                       {
                                           param?.Complete?.Invoke();
                                       },
                                       TAG,
                                       nameof( VibrateShort ) );
        }

        public void VibrateLong(VibrateLongParam param)
        {
            // Follows the same flow as VibrateShort, with the long vibration module call and the
            // same callback handling.
            AsyncCallbackContract.Run( () => _module.vibrateLong(),
                                       result =>
                                       {
                                           param?.Success?.Invoke( result );
                                       },
                                       error =>
                                       {
                                           param?.Fail?.Invoke( error );
                                       },
                                       () =>
                                       {
                                           param?.Complete?.Invoke();
                                       },
                                       TAG,
                                       nameof( VibrateLong ) );
        }
    }
}
