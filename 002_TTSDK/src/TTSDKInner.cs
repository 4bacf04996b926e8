/*
 * Starts the SDK runtime and records what the host container reports about the launch. Init hands
 * off to InitAsync, which shares one completion gate across concurrent callers; only the caller
 * that creates the gate runs DoInit. In the editor, DoInit completes the gate at once. In a
 * container, it calls the native init method synchronously, and success arrives later through the
 * OnStarkContainerInit bridge event. That event parses launch, host and navigation data into
 * s_ContainerEnv before claiming success. A two-minute timer fails the gate with
 * INIT_ERROR_TIMEOUT if neither success nor failure has been recorded by then.
 */
#define TTSDK_LOG_DEBUG

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTSDKInner
    {
        /// <summary>
        /// Log tag shared by every message in this class and by the nested bridge handler.
        /// </summary>
        private static string TAG = "TTSDK";
        /// <summary>
        /// Holds the real or mock API once initialization succeeds; failure and reset paths set it
        /// back to null.
        /// </summary>
        private static ITTAPI s_API;
        /// <summary>
        /// Tracks the current init attempt, so repeated Init calls share one gate and one result
        /// until Reset.
        /// </summary>
        private static readonly TTSDKInitAttemptCoordinator _initAttempts = new TTSDKInitAttemptCoordinator();
        /// <summary>
        /// The three parameter names are filled in order by AppendParam indexes 0, 1 and 2 in
        /// DoInit.
        /// </summary>
        private static readonly TTNativeMethod s_TTUnitySdkInitMethod = new TTNativeMethod("StarkUnitySdkInit", "unitySDKVersion", "unityEngineVersion", "containerConfig");
        private static readonly TTNativeMethod s_WebGLIsInTTContainer = new TTNativeMethod("isInStarkContainer");
        /// <summary>
        /// Set only after a successful completion; s_IsInContainer relies on it to stop querying
        /// the bridge.
        /// </summary>
        private static bool _Inited;
        internal static TTNavigateGame.OnLaunchFromOtherGame s_LaunchFromOtherGame = null;

        /// <summary>
        /// Error codes passed to the init callback: -1 covers thrown exceptions and rejected
        /// completion, -2 covers timeout. DoInit may also return 1, 2 or a native error code.
        /// </summary>
        internal const int INIT_ERROR_INTERNAL = -1;
        internal const int INIT_ERROR_TIMEOUT = -2;
        /// <summary>
        /// 120000 ms is two minutes, measured from the end of a successful DoInit.
        /// </summary>
        internal const int INIT_TIMEOUT_MILLISECONDS = 120000;

        /// <summary>
        /// Unity Editor return false. Can use forceUseBridge to test async Init result.
        /// </summary>
        public static bool s_IsInContainer
        {
            get
            {
                // The editor never counts as a container, even if a value was assigned through the
                // setter.
                if (Application.isEditor)
                    return false;

                // After a successful init, the cached answer is returned without another bridge
                // call.
                if (_Inited)
                    return IsInContainer;

                try
                {
                    // Before init succeeds, every read queries the bridge again and overwrites the
                    // cached flag.
                    IsInContainer = IsRunningInTTContainer();
                }
                catch (Exception e)
                {
                    // A failed query is only logged, and the getter returns whatever value was
                    // cached before.
                    TTSDKLog.Error(e);
                }

                return IsInContainer;
            }
            internal set
            {
                IsInContainer = value;
            }

        }

        private static bool IsInContainer = false;
        private static bool s_CoreBridgeApisRegistered = false;
        private static readonly object s_CoreBridgeRegistrationLock = new object();

        public static ContainerEnv s_ContainerEnv = new ContainerEnv();
        internal static TeaSdk s_TTTea = new TeaSdk();
        public static bool EnableTTSDKDebugToast { get; set; } = false;

        /// <summary>
        /// Throws until a completion has created s_API, so callers must wait for the Init callback.
        /// </summary>
        public static ITTAPI API
        {
            get
            {
                if (s_API == null)
                {
                    throw new Exception("SDK 未初始化，请先调用 TT.InitSDK 方法，并且在 callback 回调后使用！");
                }
                return s_API;
            }
        }

        /// <summary>
        /// 在SDK初始化，并且准备好所有bridge可用之后，调用该接口
        /// </summary>
        private static bool TryBeginInitCompletion(out TTSDKInitCompletionGate initGate)
        {
            // A null Current means InitAsync has not created an attempt yet, so there is nothing
            // to complete.
            initGate = _initAttempts.Current;
            if (initGate == null)
            {
                TTSDKLog.Error(TAG, "TTSDK InitComplete called before Init");
                return false;
            }

            // Only one caller can move the gate into completion; a second bridge event or a late
            // caller after timeout is ignored here.
            if (!initGate.TryBeginCompletion())
            {
                TTSDKLog.Warning(TAG, "TTSDK InitComplete ignored in state: {0}", initGate.State);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used by the editor path in DoInit. In a container, OnTTContainerEvent claims the gate
        /// itself so it can parse host data before completing.
        /// </summary>
        private static bool InitComplete()
        {
            if (!TryBeginInitCompletion(out TTSDKInitCompletionGate initGate))
            {
                return false;
            }

            return CompleteClaimedInitialization(initGate);
        }

        /// <summary>
        /// The caller must already have claimed the gate through TryBeginInitCompletion. This
        /// method creates the API and then records success on the gate.
        /// </summary>
        private static bool CompleteClaimedInitialization(TTSDKInitCompletionGate initGate)
        {
            try
            {
                TTSDKLog.Info(TAG, "Init SDK Success, Now Is Running in Container");

                // The API instance survives a later attempt when it already exists, so only the
                // first successful completion picks between the real and mock implementations.
                if (s_API == null)
                {
                    // Components are initialized only alongside the real API; the mock path skips
                    // them.
                    if (TTUtils.IsContainerRuntime())
                    {
                        TTSDKLog.Debug(TAG, " create TTAPIImpl. ThreadID : " + Thread.CurrentThread.ManagedThreadId.ToString());
                        s_API = new TTAPIImpl();
                        InitSdkComponent();
                    }
                    else
                    {
                        TTSDKLog.Debug(TAG, " create TTAPIMock. ThreadID : " + Thread.CurrentThread.ManagedThreadId.ToString());
                        s_API = new TTAPIMock();
                    }
                }

                // Flags are set before TrySucceed so code resumed by the gate's task already sees
                // an initialized state.
                s_ContainerEnv.m_Inited = true;
                _Inited = true;
                // If the gate refuses success, the flags just set are rolled back and the caller
                // reports failure.
                if (!initGate.TrySucceed())
                {
                    TTSDKLog.Error(
                        TAG,
                        "TTSDK init success could not complete task in state: {0}",
                        initGate.State);
                    ResetFailedInitializationState();
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                FailClaimedInitialization(initGate, exception);
                return false;
            }
        }

        /// <summary>
        /// Reports INIT_ERROR_INTERNAL on the gate and clears shared state only when the gate
        /// accepts that failure, so a completed attempt is not wiped.
        /// </summary>
        private static void FailClaimedInitialization(
            TTSDKInitCompletionGate initGate,
            Exception exception)
        {
            TTSDKLog.Error(TAG, "TTSDK InitComplete failed: {0}", exception);
            if (initGate.TryFailDuringCompletion(TTSDKInner.INIT_ERROR_INTERNAL))
            {
                ResetFailedInitializationState();
            }
        }

        /// <summary>
        /// Runs inside the real-API branch. It still warns with a toast and error logs when the
        /// container check reports false.
        /// </summary>
        private static void InitSdkComponent()
        {
            TTSDKComponent.Initialize();
            if (!s_IsInContainer)
            {
                TTSDKRunInErrorEnvironment();
            }
        }

        /// <summary>
        /// Runs before the first scene loads, so static state left by an earlier play session does
        /// not leak into a new one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetRuntimeInitializationState()
        {
            _initAttempts.Reset();
            _Inited = false;
            s_API = null;
            IsInContainer = false;
            s_ContainerEnv = new ContainerEnv();
            s_TTTea = new TeaSdk();
            s_LaunchFromOtherGame = null;
            EnableTTSDKDebugToast = false;
            TTBridge.InvalidateAvailabilityCache();
            // Pending callbacks are dropped so responses to requests from a previous session are
            // never delivered into this one.
            TTSDK.UNBridgeLib.BridgeCore.ClearPendingCallbacks();
            TTCallbackHandler.ClearPendingCallbacks();
            TTSystemInfoManager.ResetCache();
        }

        internal static bool ContainerInited => _Inited;

        internal static bool InitializationInProgress
        {
            get
            {
                // No current attempt gives a null state, which counts as not in progress.
                var state = _initAttempts.Current?.State;
                return state == TTSDKInitState.Initializing ||
                    state == TTSDKInitState.Completing;
            }
        }

        /// <summary>
        /// 初始化 SDK
        /// </summary>
        /// <param name="callback">回调函数。
        /// container init 成功之后会调用该回调，传入code。code == 0 表示成功。
        /// 这个回调在container init 成功，并且完成一些内部初始化之后才会被调用。
        /// 所以推荐在该回调中进行游戏内的各种操作。
        /// </param>
        public static void Init(OnTTContainerInitCallback callback = null)
        {
            // Returns immediately; the callback runs later, after InitAsync resolves.
            AsyncCallbackContract.Observe(
                () => InvokeInitCallbackAsync(callback),
                TAG,
                nameof(Init));
        }

        /// <summary>
        /// Always calls the callback exactly once with a code: the gate result, or
        /// INIT_ERROR_INTERNAL if awaiting it threw.
        /// </summary>
        private static async Task InvokeInitCallbackAsync(OnTTContainerInitCallback callback)
        {
            int code;
            try
            {
                code = await InitAsync();
            }
            catch (Exception exception)
            {
                TTSDKLog.Error(TAG, "TTSDK Init failed unexpectedly: {0}", exception);
                code = TTSDKInner.INIT_ERROR_INTERNAL;
            }

            // Forces the callback onto a later continuation, so it never runs inline inside the
            // completion code that resolved the gate, even when the task was already finished.
            await Task.Yield();
            try
            {
                // The environment is passed on failure too, so callers must check the code before
                // trusting its fields.
                callback?.Invoke(code, s_ContainerEnv);
            }
            catch (Exception exception)
            {
                // A throwing user callback is logged and swallowed, so initialization state is not
                // affected.
                TTSDKLog.Error(TAG, "TTSDK Init callback threw an exception: {0}", exception);
            }
        }

        internal static Task<int> InitAsync()
        {
            // startedInit is true only for the caller that created the gate; other callers just
            // await the same task.
            TTSDKInitCompletionGate initGate =
                _initAttempts.GetOrCreate(out bool startedInit);
            if (startedInit)
            {
                StartInit(initGate);
            }
            // In the editor this task is already complete on return, because DoInit finished the
            // gate synchronously.
            return initGate.Task;
        }

        private static void StartInit(TTSDKInitCompletionGate initGate)
        {
            try
            {
                // A zero result only means the request was accepted; outside the editor, success
                // is reported later by the bridge event.
                int doInitResult = DoInit();
                if (doInitResult != 0)
                {
                    FailInitializationBeforeCompletion(
                        initGate,
                        doInitResult);
                    return;
                }
            }
            catch (Exception exception)
            {
                TTSDKLog.Error(TAG, "TTSDK DoInit threw an exception: {0}", exception);
                FailInitializationBeforeCompletion(
                    initGate,
                    TTSDKInner.INIT_ERROR_INTERNAL);
                return;
            }

            // Fire-and-forget; the monitor never throws to this caller.
            _ = MonitorInitTimeoutAsync(initGate);
        }

        private static async Task MonitorInitTimeoutAsync(TTSDKInitCompletionGate initGate)
        {
            // Covers the editor path, where DoInit already completed the gate, so no two-minute
            // delay is started.
            if (initGate.Task.IsCompleted)
            {
                return;
            }

            Task timeoutTask = Task.Delay(INIT_TIMEOUT_MILLISECONDS);
            Task completedTask = await Task.WhenAny(initGate.Task, timeoutTask);
            // If the gate finished first, whether by success or failure, the timer result is
            // ignored.
            if (completedTask != timeoutTask)
            {
                return;
            }

            // The error is logged only when the gate accepted the timeout; a completion that was
            // already claimed wins over the timer.
            if (FailInitializationBeforeCompletion(initGate, TTSDKInner.INIT_ERROR_TIMEOUT))
            {
                TTSDKLog.Error(
                    TAG,
                    "TTSDK Init timed out after {0}ms",
                    TTSDKInner.INIT_TIMEOUT_MILLISECONDS);
            }
        }

        /// <summary>
        /// Returns false when the gate is no longer in a state that accepts failure, and leaves
        /// shared state alone in that case.
        /// </summary>
        private static bool FailInitializationBeforeCompletion(
            TTSDKInitCompletionGate initGate,
            int errorCode)
        {
            if (!initGate.TryFailBeforeCompletion(errorCode))
            {
                return false;
            }
            ResetFailedInitializationState();
            return true;
        }

        /// <summary>
        /// Clears everything that marks the SDK as ready and drops the cached bridge availability,
        /// so a later attempt probes the container again.
        /// </summary>
        private static void ResetFailedInitializationState()
        {
            s_API = null;
            _Inited = false;
            IsInContainer = false;
            s_ContainerEnv.m_Inited = false;
            TTBridge.InvalidateAvailabilityCache();
        }

        /// <summary>
        /// Returns 0 when completion is done (editor) or pending (bridge event). Returns 1 when no
        /// bridge is available, or otherwise the native error code. Any non-zero value fails the
        /// gate in StartInit.
        /// </summary>
        private static int DoInit()
        {
            TTSDKLog.LogLevel = (int)TTSDKLog.LogType.WARNING;
            s_TTTea.Init(0, SystemInfo.deviceUniqueIdentifier, "StarkSDK", TTVersions.UnityVersion);
            // enable UNBridge power log
            UNBridgeLib.LogUtils.DEBUG = true;
            UNBridgeLib.LogUtils.LogLevel = UNBridgeLib.LogUtils.LD;

            var ttVersion = ITTAPI.Version;

            TTSDKLog.Info(TAG, "TTSDK Init : TTSDKVersion : {0}, UnityVersion : {1} , IsEditor : {2}. ThreadID : {3}", ttVersion, TTVersions.UnityVersion, Application.isEditor, Thread.CurrentThread.ManagedThreadId);
            // Goes through the setter, so the value is cached even though _Inited is still false.
            s_IsInContainer = IsRunningInTTContainer();

            if (!s_IsInContainer)
            {
                TTSDKLog.Debug(TAG, "Dont find anchor func");

                // Debug builds suppress the non-container warning here, and only here.
                if (!Debug.isDebugBuild)
                {
                    TTSDKRunInErrorEnvironment();
                }
            }

            if (Application.isEditor)
            {
                // The editor has no container to call back, so completion happens synchronously
                // and its result is not checked.
                InitComplete();
                return 0;
            }
            else
            {
                if (TTBridge.IsBridgeAvailable(true))
                {
                    TTSDKLog.Debug(TAG, ",CallLoad is Available. try to Init TTSDK");
                    // Handlers must be registered before the native init call, because the
                    // container answers through OnStarkContainerInit.
                    EnsureCoreBridgeApisRegistered();


                    // Stays an empty string when no ContainerConfig text asset is found in
                    // Resources.
                    string containerConfig = "";
                    TextAsset ttConfig = Resources.Load<TextAsset>("ContainerConfig");
                    if (ttConfig != null)
                    {
                        TTSDKLog.Debug(TAG, ",Load ContainerConfig : {0}", ttConfig.ToString());
                        containerConfig = ttConfig.text;
                    }

                    // The method object is static and reused across attempts, so old parameters
                    // are cleared before the three are appended again.
                    s_TTUnitySdkInitMethod.ClearAllParams();
                    s_TTUnitySdkInitMethod.AppendParam(0, ttVersion);
                    s_TTUnitySdkInitMethod.AppendParam(1, TTVersions.UnityVersion);
                    s_TTUnitySdkInitMethod.AppendParam(2, containerConfig);
                    long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    TTSDKLog.Debug(TAG, "unitytt StarkUnitySdkInit, C# time start: " + now.ToString());

                    // Blocks until the container returns a status; it is not the completion
                    // signal.
                    int errorCode = TTBridge.CallSync<int>(s_TTUnitySdkInitMethod);

                    if (errorCode == 0)
                    {
                        TTSDKLog.Info(TAG, "CallSync s_TTUnitySdkInitMethod Success.");
                        // 初始化完成之后会走到bridge 里调用 init complete
                    }
                    else if (errorCode == 1)
                    {
                        // Codes 1 and 2 log version mismatch messages but are still returned, so
                        // the gate fails with that code.
                        TTSDKLog.Assert(false, TAG, "Init SDK Error, Can NOT Running in Container，Please update TTSDK");
                    }
                    else if (errorCode == 2)
                    {
                        TTSDKLog.Assert(false, TAG, "Init SDK Error, Can NOT Running in Container，Please change UnityEngine");
                    }
                    else
                    {
                        TTSDKLog.Assert(false, TAG, "Init SDK Error, Can NOT Running in Container, errorCode : " + errorCode.ToString());
                    }

                    return errorCode; // if =0 success. else fail;
                }
                else
                {
                    TTSDKLog.Info(TAG, ",UNBridge is Not Available. Is NOT Running in Container");

                    // This 1 is the same value as the native "update TTSDK" code, so the callback
                    // cannot tell the two apart.
                    return 1; // error_code == 1：not running in container
                }
            }
        }

        /// <summary>
        /// A retry after a failed attempt runs DoInit again. The lock and flag make sure each
        /// handler is registered only once per process, because reset does not clear the flag.
        /// </summary>
        private static void EnsureCoreBridgeApisRegistered()
        {
            lock (s_CoreBridgeRegistrationLock)
            {
                if (s_CoreBridgeApisRegistered)
                {
                    return;
                }

                global::UNBridge.RegisterAPI("OnStarkContainerInit", new OnTTContainerEvent());
                global::UNBridge.RegisterAPI("OnGameResumeEvent", new OnGameResumeEvent());
                global::UNBridge.RegisterAPI("GetLocalNavigateList", new TTLocalNavigateList());
                TTAudioManager.RegisterAPI();
                s_CoreBridgeApisRegistered = true;
            }
        }

        /// <summary>
        /// Uses the bootstrap boolean call, which is separate from TTBridge.IsBridgeAvailable.
        /// </summary>
        private static bool IsRunningInTTContainer()
        {
            if (Application.isEditor)
            {
                return false;
            }

            return TTBridge.CallBootstrapBoolean(s_WebGLIsInTTContainer);
        }

        internal static void TTSDKRunInErrorEnvironment()
        {
            // Shown as a toast and logged as errors, but initialization continues afterwards.
            TTUIManager.ShowToastLong("当前在非 Container 环境下运行,广告接口将不可用！");

            TTSDKLog.Error(TAG, "************************************************");
            TTSDKLog.Error(TAG, "当前在非 Container 环境下运行,广告接口将不可用！");
            TTSDKLog.Error(TAG, "************************************************");
        }


        /// <summary>
        /// Returns UnKnown for null or non-string data. Checks run in a fixed order, so earlier
        /// rules win: "022020" ends with "020" and gives DeskTop before the "022" Search prefix is
        /// tested, while "022001" gives Search.
        /// </summary>
        private static LaunchFromEnum ConvertLaunchEnum(JsonData sceneData)
        {
            if (sceneData == null || !sceneData.IsString) {
                TTSDKLog.Error(TAG, string.Format("Invalidate sceneData: {0}", sceneData));
                return LaunchFromEnum.UnKnown;
            }
            string scene = (string) sceneData;
            TTSDKLog.Debug(TAG, "scene: " + scene);

            // The raw scene string is recorded before classification, including for scenes that
            // end up UnKnown.
            s_ContainerEnv.m_LaunchFromScene = scene;

            if (scene.EndsWith("020"))
            {
                return LaunchFromEnum.DeskTop;
            }

            switch (scene)
            {
                // 小游戏列表
                case "011004":
                case "011005":
                case "011006":
                case "061001":
                    return LaunchFromEnum.MP_List;

                default:
                    break;
            }

            // Ordinal prefix tests, for example "062005" gives Search and "014003" gives Share
            // further down.
            if (scene.StartsWith("012", StringComparison.Ordinal) || scene.StartsWith("022", StringComparison.Ordinal) || scene.StartsWith("062", StringComparison.Ordinal))
            {
                return LaunchFromEnum.Search;
            }

            switch (scene)
            {
                // 视频feed
                case "013013":
                case "063013":
                    return LaunchFromEnum.Feed;

                default:
                    break;
            }

            if (scene.StartsWith("024", StringComparison.Ordinal) || scene.StartsWith("014", StringComparison.Ordinal))
            {
                return LaunchFromEnum.Share;
            }

            switch (scene)
            {
                // 扫码
                case "011007":
                case "021002":
                    return LaunchFromEnum.Scan;

                // 图文
                case "023001":
                case "023002":
                case "023006":
                    return LaunchFromEnum.Video_Archor;

                default:
                    break;
            }

            // IDE
            if (scene == "990001")
                return LaunchFromEnum.IDE;

            // The one non-numeric scene that is matched, compared case-sensitively.
            if (scene.Equals("miniapk", StringComparison.Ordinal))
            {
                return LaunchFromEnum.MiniApk;
            }

            TTSDKLog.Debug(TAG, "UnKnow LaunchEnum : {0}", scene);
            return LaunchFromEnum.UnKnown;
        }


        /// <summary>
        /// Returns the same HostEnum member for every id; the id itself is stored separately in
        /// m_HostId.
        /// </summary>
        private static HostEnum ConvertHostIdEnum(int hostAppId)
        {
            return HostEnum.Tiktok;
        }

        /// <summary>
        /// 转换运行环境类型
        /// </summary>
        private static ContainerRuntime ConvertContainerRuntime(string ucRuntime)
        {
            // A missing value defaults to Unity; only "0" and "1" select the other runtimes, and
            // anything else is logged and also falls back to Unity.
            if (string.IsNullOrEmpty(ucRuntime)) return ContainerRuntime.Unity;
            if (ucRuntime.Equals("0")) return ContainerRuntime.Launcher;
            if (ucRuntime.Equals("1")) return ContainerRuntime.Standard;

            TTSDKLog.Error(TAG, "No such container runtime = " + ucRuntime);
            return ContainerRuntime.Unity;
        }

        /// <summary>
        /// 转换小游戏版本类型
        /// </summary>
        private static VersionType ConvertVersionType(string versionType)
        {
            // Exact, case-sensitive matches; an unknown string is logged and maps to None like an
            // empty one.
            if (string.IsNullOrEmpty(versionType)) return VersionType.None;
            if (versionType.Equals("preview")) return VersionType.Perview;
            if (versionType.Equals("latest")) return VersionType.Test;
            if (versionType.Equals("current")) return VersionType.Release;

            TTSDKLog.Error(TAG, "No such version type = " + versionType);
            return VersionType.None;
        }

        /// <summary>
        /// Does nothing when appId is null or empty, meaning the game was not opened from another
        /// game. Needs s_API to be set, so it is only called after completion succeeds.
        /// </summary>
        internal static void InvokeLaunchGameCallback(string appId, string extraData)
        {
            if (string.IsNullOrEmpty(appId))
            {
                return;
            }

            // The navigation message is saved before the game's callback runs.
            API.GetNavigateGameModule().SaveNavigateMsg();

            // Only extraData reaches the game's handler; the source appId is used for the report
            // and the return tip.
            s_LaunchFromOtherGame?.Invoke(extraData);

            // 来自其他小游戏的跳转，需要通用进行埋点
            TTNavigateGameImpl.ReportLaunchFromOtherGameStatisitc(s_ContainerEnv.GameAppId, appId);

            // The tip's action navigates back to the source game when the player triggers it.
            NavigateUIUtil.CreateNavigateTips(() =>
            {
                API.GetNavigateGameModule().NavigateToGame(new NavigateGameInfo() { m_AppId = appId }, null, "stark_navigate_return");
            });
        }

        /// <summary>
        /// Registered as the OnStarkContainerInit handler; the container sends the launch payload
        /// here once its own init is done.
        /// </summary>
        public class OnTTContainerEvent : IBridgeAPI
        {
            public void OnCall(UNBridgeContext context, JsonData data)
            {
                // Claiming the gate first means a duplicate event, or one that arrives after a
                // timeout, leaves the environment untouched.
                if (!TTSDKInner.TryBeginInitCompletion(out TTSDKInitCompletionGate initGate))
                {
                    return;
                }

                // Tells the catch block whether success was already recorded, so a post-success
                // error does not fail a completed init.
                bool containerReady = false;
                try
                {
                    TTSDKLog.Debug("OnTTContainerEventOnCall received");
                    // 使用JsonMapper 无法解析Int32类型
                    int hostAppId = 0;
                    // host_AppId must be a JSON string; a value that cannot be parsed leaves the
                    // id at 0.
                    Int32.TryParse((string)data["host_AppId"], out hostAppId);
                    s_ContainerEnv.m_HostId = hostAppId;
                    s_ContainerEnv.m_HostEnum = ConvertHostIdEnum(hostAppId);

                    // Optional fields overwrite the environment only when present and non-null, so
                    // absent keys keep their earlier values.
                    if (data.ContainsKey("uc_runtime") && data["uc_runtime"] != null)
                    {
                        s_ContainerEnv.m_containerRuntime = ConvertContainerRuntime(data["uc_runtime"].ToString());
                    }

                    if (data.ContainsKey("version_type") && data["version_type"] != null)
                    {
                        s_ContainerEnv.m_VersionType = ConvertVersionType((string)data["version_type"]);
                    }

                    if (data.ContainsKey("host_version_name") && data["host_version_name"] != null)
                    {
                        s_ContainerEnv.m_HostVersionName = (string)data["host_version_name"];
                    }

                    if (data.ContainsKey("device_id") && data["device_id"] != null)
                    {
                        s_ContainerEnv.m_DeviceId = (string)data["device_id"];
                    }

                    // Always replaced, even when the payload has no query, in which case it
                    // becomes an empty dictionary. Null JSON values are kept as null entries
                    // rather than skipped.
                    Dictionary<string, string> dictQuery = new Dictionary<string, string>();
                    if (data.ContainsKey("query"))
                    {
                        JsonData queryInfo = data["query"];
                        if (queryInfo != null)
                        {
                            var keySet = queryInfo.Keys;
                            foreach (var key in keySet)
                            {
                                if (queryInfo[key] != null)
                                {
                                    dictQuery.Add(key, queryInfo[key].ToString());
                                }
                                else
                                {
                                    dictQuery.Add(key, null);
                                }
                            }
                        }
                    }
                    //表示从后台开启App,window.tt.onShow获取到的query字段，为空时上报null
                    s_ContainerEnv.m_LaunchOptions.Query = dictQuery;

                    Dictionary<string, string> dictRefererInfo = new Dictionary<string, string>();
                    if (data.ContainsKey("refererInfo"))
                    {
                        JsonData refererInfo = data["refererInfo"];
                        if (refererInfo != null)
                        {
                            var keySet = refererInfo.Keys;
                            foreach (var key in keySet)
                            {
                                if (refererInfo[key] != null)
                                {
                                    dictRefererInfo.Add(key, refererInfo[key].ToString());
                                }
                                else
                                {
                                    dictRefererInfo.Add(key, null);
                                }
                            }
                        }
                    }
                    s_ContainerEnv.m_LaunchOptions.RefererInfo = dictRefererInfo;

                    // Only the path and scene keys are read; other keys, and keys with null
                    // values, are ignored.
                    if (data.ContainsKey("otherLaunchOption"))
                    {
                        JsonData otherLaunchOption = data["otherLaunchOption"];
                        if (otherLaunchOption != null)
                        {
                            TTSDKLog.Debug("otherLaunchOption", otherLaunchOption.ToString());

                            var keySet = otherLaunchOption.Keys;
                            foreach (var key in keySet)
                            {
                                if (otherLaunchOption[key] != null)
                                {
                                    var value = otherLaunchOption[key].ToString();
                                    switch (key)
                                    {
                                        case "path":
                                            s_ContainerEnv.m_LaunchOptions.Path = value;
                                            break;

                                        case "scene":
                                            s_ContainerEnv.m_LaunchOptions.Scene = value;
                                            s_ContainerEnv.m_LaunchFromEnum = ConvertLaunchEnum(otherLaunchOption[key]);
                                            break;

                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    if (data.ContainsKey("navigate_msg"))
                    {
                        if (data["navigate_msg"] != null)
                        {
                            // navigate_msg carries nested JSON as a string, which is parsed again
                            // by UnPackNavigateInfo.
                            s_ContainerEnv.m_LastNavigateMsg = UnPackNavigateInfo((string)data["navigate_msg"]);
                        }
                    }

                    if (data.ContainsKey("navigate_from_appId"))
                    {
                        if (data["navigate_from_appId"] != null)
                        {
                            s_ContainerEnv.m_NavigateFormAppId = (string)data["navigate_from_appId"];
                        }
                    }

                    if (data.ContainsKey("extraData"))
                    {
                        if (data["extraData"] != null)
                        {
                            s_ContainerEnv.m_ExtraData = (string)data["extraData"];
                        }
                    }

                    // A value from the payload wins; otherwise the config center value is used,
                    // defaulting to an empty string. Note that the game id uses the config key
                    // "appID", not "game_app_id".
                    s_ContainerEnv.m_NavigateGameHost = TryReadString(data, "navi_game_host")
                        ?? TTUtils.GetConfigCenterValueByKey<string>(key: "navi_game_host", defaultValue: "");
                    s_ContainerEnv.m_DefaultNavigateItemStr = TryReadString(data, "navi_game_default")
                        ?? TTUtils.GetConfigCenterValueByKey<string>(key: "navi_game_default", defaultValue: "");
                    s_ContainerEnv.GameAppId = TryReadString(data, "game_app_id")
                        ?? TTUtils.GetConfigCenterValueByKey<string>(key: "appID", defaultValue: "");

                    // Without app_info in the payload, it is fetched synchronously before the
                    // schema is parsed; missing schema fields become empty strings.
                    JsonData appInfo = TryReadJsonData(data, "app_info") ?? TTUtils.GetAppInfoSync(true);
                    JsonData schema = TTUtils.ParseSchema(appInfo);
                    s_ContainerEnv.m_launchFrom = schema.OptGetString("m_launchFrom", "");
                    s_ContainerEnv.m_location = schema.OptGetString("m_location", "");

                    s_ContainerEnv.m_Inited = true;

                    // A refused or failed completion has already cleaned up, so nothing else runs.
                    if (!CompleteClaimedInitialization(initGate))
                    {
                        return;
                    }
                    containerReady = true;
                    // Any exception from this point on is caught as a post-success error and does
                    // not change the init result.
                    InvokeLaunchGameCallback(s_ContainerEnv.m_NavigateFormAppId, s_ContainerEnv.m_ExtraData);

                    TTSDKLog.Debug(TAG, "OnTTContainerEvent : APPHostID : {0}, APPHostName : {1}, LaunchFrom : {2}, ContainerRuntime : {3}, VersionType : {4}, EnableMiniAPK : {5}, AppId : {6}", hostAppId, s_ContainerEnv.m_HostEnum, s_ContainerEnv.m_LaunchFromEnum,s_ContainerEnv.m_containerRuntime,s_ContainerEnv.m_VersionType,s_ContainerEnv.m_EnableMiniAPK,s_ContainerEnv.GameAppId);
                    TTSDKLog.Debug(
                        TAG,
                        "OnTTContainerEvent navigate source present={0}, extra data present={1}",
                        !string.IsNullOrEmpty(s_ContainerEnv.m_NavigateFormAppId),
                        !string.IsNullOrEmpty(s_ContainerEnv.m_ExtraData));
                }
                catch (Exception exception)
                {
                    if (containerReady)
                    {
                        TTSDKLog.Error(
                            TAG,
                            "TTSDK post-init observer failed after success: {0}",
                            exception);
                    }
                    else
                    {
                        // Parsing failed before success was claimed, so the gate fails with
                        // INIT_ERROR_INTERNAL.
                        FailClaimedInitialization(initGate, exception);
                    }
                }
            }

            /// <summary>
            /// Returns null, not an empty string, when the key is missing or null, so callers can
            /// fall back with ??.
            /// </summary>
            private static string TryReadString(JsonData d, string key) =>
                d != null && d.ContainsKey(key) && d[key] != null ?
                    d[key].ToString() : null;

            private static JsonData TryReadJsonData(JsonData d, string key) =>
                d != null && d.ContainsKey(key) && d[key] != null ? d[key] : null;

            /// <summary>
            /// Missing keys fall back to 0 or an empty string. Keys that are present are cast
            /// directly, so a value of the wrong JSON type throws into OnCall's catch.
            /// </summary>
            private NavigateMsg UnPackNavigateInfo(string jsonStr)
            {
                JsonData jsObj = JsonMapper.ToObject(jsonStr);
                TTSDKLog.Debug(TAG, "Navigate info received");

                NavigateMsg msgResonse = new NavigateMsg();

                if (jsObj.ContainsKey("time"))
                {
                    msgResonse.m_PlayTime = (int)jsObj["time"];
                }
                else
                {
                    msgResonse.m_PlayTime = 0;
                }

                if (jsObj.ContainsKey("cp_customize_msg"))
                {
                    msgResonse.m_CpCustomizMsg = (string)jsObj["cp_customize_msg"];
                }
                else
                {
                    msgResonse.m_CpCustomizMsg = "";
                }

                if (jsObj.ContainsKey("navigate_to_app_id"))
                {
                    msgResonse.m_NavigateToAppId = (string)jsObj["navigate_to_app_id"];
                }
                else
                {
                    msgResonse.m_NavigateToAppId = "";
                }

                return msgResonse;
            }
        }

        private const string KeyOfQuery = "disaster_recovery";
        private const string ReportEvent = "mp_load_result";

        [Serializable]
        class RecoveryData
        {
            public string timeStamp;
        }

        private static bool _isRecovery = false;
        /// <summary>
        /// When the flag is set, every call sends one mp_load_result report tagged IsRecovery, not
        /// just the first.
        /// </summary>
        public static bool IsRecovery()
        {
            if (_isRecovery)
            {
                JsonData jsonData = new JsonData
                {
                    ["apiName"] = "IsRecovery",
                    ["result"] = "true"
                };

                ReportTea.Report(ReportEvent,jsonData);
            }
            return _isRecovery;
        }

        private static void InitRecovery()
        {
        }
    }
}
