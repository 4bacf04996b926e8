/*
 * Offers vibration in two ways. Vibrate sends a short-or-long flag straight through UNBridge,
 * while VibrateShort and VibrateLong go through the native vibrate module and pass its outcome to
 * the caller's success, fail and complete callbacks. The shared instance is built lazily and
 * resolves its module from NativeModuleManager.
 */
namespace TTSDK
{
    public class TTVibrateServiceImpl : TTVibrateService
    {
        private const string TAG = nameof(TTVibrateServiceImpl);
        private static TTVibrateServiceImpl _instance;
        private readonly INativeVibrateServiceModule _module;

        public static TTVibrateServiceImpl Instance => _instance ?? (_instance = new TTVibrateServiceImpl());

        private TTVibrateServiceImpl() : this(NativeModuleManager.Instance.Get<INativeVibrateServiceModule>())
        {
        }

        internal TTVibrateServiceImpl(INativeVibrateServiceModule module)
        {
            _module = module;
        }

        void VibrateForWebGL(long[] pattern)
        {
            // A null or empty pattern sends nothing.
            if (pattern == null || pattern.Length < 1)
            {
                return;
            }

            // Only the first element decides: [400] gives true, while [1000] or [1500, 200] gives
            // false.
            var isShortVibrate = pattern[0] < 1000;
            var param = new UNBridgeLib.LitJson.JsonData
            {
                ["isShortVibrate"] = isShortVibrate
            };

            // All three callbacks are empty, so the outcome of this call is discarded.
            UNBridge.Call("vibrate", param, new UNBridgeLib.BridgeCallBack
            {
                OnSuccess = (UNBridgeLib.LitJson.JsonData jsonData) => { },
                OnFail = (ErrorInfo errorInfo) => { },
                OnTimeout = () => { },
            });
        }

        /// <summary>
        /// 震动馈赠方法
        /// </summary>
        /// <param name="pattern">震动数组，仅限制1个震动元素：小于1000为短震动，大于1000为长震动</param>
        /// <param name="repeat">重复播放次数</param>
        public void Vibrate(long[] pattern, int repeat = -1)
        {
            // repeat is not used; the call depends only on pattern.
            VibrateForWebGL(pattern);
        }

        /// <summary>
        /// 震动短时结果
        /// </summary>
        public void VibrateShort(VibrateShortParam param)
        {
            // A null param or a missing callback is skipped by the null-conditional calls, so the
            // module call still runs without anyone being notified.
            AsyncCallbackContract.Run<VibrateShortSuccessResult>(
                () => _module.vibrateShort(),
                (result) => { param?.Success?.Invoke(result); },
                (error) => { param?.Fail?.Invoke(error); },
                () => { param?.Complete?.Invoke(); },
                TAG, nameof(VibrateShort));
        }

        /// <summary>
        /// 震动长时
        /// </summary>
        public void VibrateLong(VibrateLongParam param)
        {
            AsyncCallbackContract.Run<VibrateLongSuccessResult>(
                () => _module.vibrateLong(),
                (result) => { param?.Success?.Invoke(result); },
                (error) => { param?.Fail?.Invoke(error); },
                () => { param?.Complete?.Invoke(); },
                TAG, nameof(VibrateLong));
        }
    }
}
