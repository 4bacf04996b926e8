/*
 * A lazily created singleton that passes mini-program navigation to a native module from
 * NativeModuleManager. It runs the call through AsyncCallbackContract.Run and sends the success,
 * failure and completion outcomes to the matching callbacks on the caller's parameter object.
 */
namespace TTSDK {
	public class TTNavigateManagerImpl : TTNavigateManager {
		private const string TAG = "TTNavigateManagerImpl";
		
		private static TTNavigateManagerImpl _instance;
		public static TTNavigateManagerImpl Instance {
			get { return _instance ?? (_instance = new TTNavigateManagerImpl()); }
		}

		private readonly INativeNavigateManagerModule _module;

		/// <summary>
		/// The private path fetches the module itself, while the internal constructor takes one
		/// directly.
		/// </summary>
		private TTNavigateManagerImpl():this(NativeModuleManager.Instance.Get<INativeNavigateManagerModule>()) {}
		internal TTNavigateManagerImpl(INativeNavigateManagerModule module){
			_module = module;
		}

		public void NavigateToMiniProgram(NavigateToMiniProgramParam param) {
			AsyncCallbackContract.Run(() => _module.navigateToMiniProgram(param),
				(NavigateToMiniProgramSuccessResult result) => {
					// If param is null, the null-conditionals silently drop every outcome.
					param?.Success?.Invoke(result);
				},
				(ErrorInfo error) => {
					param?.Fail?.Invoke(error);
				},
				() => {
					param?.Complete?.Invoke();
				},
				TAG, "NavigateToMiniProgram");
		}
	}
}
