/*
 * Runs SDK initialization and holds the global state it produces: the API object, the in-container
 * flag, and ContainerEnv filled from the container's launch data. Init and InitAsync get a
 * completion gate from _initAttempts. Only the caller that owns its start runs DoInit, which sets
 * up logging and reporting, checks for the container, registers bridge handlers and calls the
 * native init method synchronously. If DoInit returns 0, the gate is settled later by
 * OnTTContainerEvent, or inline in the editor, or by the 120-second timeout monitor. Failures that
 * the gate accepts clear the shared state. ResetRuntimeInitializationState wipes everything when
 * Unity registers subsystems.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Scripting;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace TTSDK
{
    /// <summary>
    /// Unity-TTSDK 管理类
    /// </summary>
    internal class TTSDKInner
    {
        static string TAG = "TTSDK";
        /// <summary>
        /// Holds the current attempt's gate. Its Task is what InitAsync returns, and its state
        /// decides whether a caller may complete or fail the attempt.
        /// </summary>
        static readonly TTSDKInitAttemptCoordinator _initAttempts = new TTSDKInitAttemptCoordinator();
        /// <summary>
        /// Created only in CompleteClaimedInitialization and set back to null by both reset
        /// methods. API throws while it is null.
        /// </summary>
        static ITTAPI s_API;
        /// <summary>
        /// Set to true only during a claimed completion. Once true, s_IsInContainer returns the
        /// cached flag instead of querying the bridge again.
        /// </summary>
        static bool _Inited;
        /// <summary>
        /// The negative codes mark failures raised by this class. Nonzero codes from DoInit are
        /// positive in the shown paths, for example 1 when no bridge is available.
        /// </summary>
        internal const int INIT_ERROR_INTERNAL = -1;
        internal const int INIT_ERROR_TIMEOUT = -2;
        /// <summary>
        /// 120000 ms is two minutes, counted from the moment DoInit returns 0.
        /// </summary>
        internal const int INIT_TIMEOUT_MILLISECONDS = 120000;

        

        /// <summary>
        /// 外部访问的API
        /// </summary>
        public static ITTAPI API
        {
            // Throws until a completion has created s_API, and throws again after any reset.
            get
            {
                if (s_API == null)
                {
                    throw new Exception("SDK 未初始化，请先调用 TT.InitSDK 方法，并且在 callback 回调后使用！");
                }
                return s_API;
            }
        }

        [Serializable]
        private class RecoveryData
        {
            public string timeStamp; // 数据上报时间 ms
        }

        /// <summary>
        /// The native init descriptor takes three positional parameters. DoInit fills them by index
        /// 0, 1 and 2 in this order.
        /// </summary>
        static readonly TTNativeMethod s_TTUnitySdkInitMethod = new TTNativeMethod("StarkUnitySdkInit", new[]{
            "unitySDKVersion",
            "unityEngineVersion",
            "containerConfig"
        });
        static readonly TTNativeMethod s_WebGLIsInTTContainer = new TTNativeMethod("isInStarkContainer");
        /// <summary>
        /// Guards the one-time bridge handler registration in EnsureCoreBridgeApisRegistered.
        /// </summary>
        static readonly object s_CoreBridgeRegistrationLock = new object();

        /// <summary>
        /// Both InitComplete and OnTTContainerEvent.OnCall go through this method, so only a caller
        /// whose claim the gate accepts goes on to complete. It returns false with a log when Init
        /// has not created a gate yet. It returns false silently when the gate's TryBeginCompletion
        /// refuses.
        /// </summary>
        private static bool TryBeginInitCompletion(out TTSDKInitCompletionGate initGate)
        {
            initGate = _initAttempts.Current;
            if (initGate == null)
            {
                TTSDKLog.Error(TAG, "TTSDK InitComplete called before Init");
                return false;
            }

            if (!initGate.TryBeginCompletion())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  初始化完成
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
        /// Call this only after a successful claim. It creates TTAPIImpl and runs InitSdkComponent,
        /// skipping both if s_API already exists, then sets the init flags and resolves the gate.
        /// If TrySucceed refuses, the flags just set are rolled back, so the globals do not report
        /// a success the gate never recorded. An exception anywhere here fails the claimed attempt
        /// instead of propagating.
        /// </summary>
        private static bool CompleteClaimedInitialization(TTSDKInitCompletionGate initGate)
        {
            try
            {
                if (s_API == null)
                {
                    s_API = new TTAPIImpl();
                    InitSdkComponent();
                }
                s_ContainerEnv.m_Inited = true;
                _Inited = true;
                if (!initGate.TrySucceed())
                {
                    TTSDKLog.Error(TAG, "TTSDK init success could not complete task in state: {0}", initGate.State);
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
        /// State is reset only when the gate accepts the failure. A failure that arrives after the
        /// gate has settled leaves that earlier outcome untouched.
        /// </summary>
        private static void FailClaimedInitialization(TTSDKInitCompletionGate initGate, Exception exception)
        {
            TTSDKLog.Error(TAG, "TTSDK InitComplete failed: {0}", exception);
            if (initGate.TryFailDuringCompletion(INIT_ERROR_INTERNAL))
            {
                ResetFailedInitializationState();
            }
        }

        /// <summary>
        /// SubsystemRegistration runs before the first scene loads. Static state from an earlier
        /// play session, for example when domain reload is disabled, is cleared before anything can
        /// call Init. Note that s_CoreBridgeApisRegistered is not cleared here.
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
            UNBridgeLib.BridgeCore.ClearPendingCallbacks();
            TTCallbackHandler.ClearPendingCallbacks();
            TTSystemInfoManager.ResetCache();
        }

        /// <summary>
        /// This runs before _Inited is set, so s_IsInContainer queries the bridge here instead of
        /// reading the cache. In the editor it returns false, so the non-container toast and logs
        /// appear on every editor completion.
        /// </summary>
        private static void InitSdkComponent()
        {
            TTSDKComponent.Initialize();

            if (!s_IsInContainer)
            {
                // 单机运行
                TTSDKRunInErrorEnvironment();
                return;
            }
            // 平台运行
        }

        /// <summary>
        /// Backing value for s_IsInContainer. It is cleared by both reset methods and by failed
        /// completions.
        /// </summary>
        private static bool IsInContainer;
        /// <summary>
        /// Set once, under s_CoreBridgeRegistrationLock. Neither reset method touches it.
        /// </summary>
        private static bool s_CoreBridgeApisRegistered;

        internal static bool ContainerInited => _Inited;
        /// <summary>
        /// True only while the current gate is Initializing or Completing. It is false when no gate
        /// exists (the state is null) and in any other state.
        /// </summary>
        internal static bool InitializationInProgress
        {
            get
            {
                var state = _initAttempts.Current?.State;
                return state.HasValue
                    && (state.Value == TTSDKInitState.Initializing
                        || state.Value == TTSDKInitState.Completing);
            }
        }

        /// <summary>
        /// 检查是否运行在抖音打开的环境，可以在初始化之前使用
        /// </summary>
        public static bool s_IsInContainer
        {
            // Always false in the editor. After init it returns the cached value. Before init,
            // each read queries the bridge and caches the answer; if the query throws, the
            // previous value is kept and returned.
            get
            {
                if (Application.isEditor)
                {
                    return false;
                }
                if (_Inited)
                {
                    return IsInContainer;
                }
                try
                {
                    IsInContainer = IsRunningInTTContainer();
                }
                catch (Exception e)
                {
                    TTSDKLog.Error(e);
                }
                return IsInContainer;
            }

            internal set
            {
                IsInContainer = value;
            }
        }

        /// <summary>
        /// 是否开启调试模式
        /// </summary>
        public static bool EnableTTSDKDebugToast { get; set; } = false;

        /// <summary>
        /// 初始化容器，异步
        /// </summary>
        public static void Init(OnTTContainerInitCallback callback = null)
        {
            AsyncCallbackContract.Observe(
                () => InvokeInitCallbackAsync(callback),
                TAG,
                "Init");
        }

        private static async Task InvokeInitCallbackAsync(OnTTContainerInitCallback callback)
        {
            int code;
            try
            {
                // ConfigureAwait(true) resumes on the captured synchronization context. On Unity's
                // main thread that keeps the callback on the main thread.
                code = await InitAsync().ConfigureAwait(true);
            }
            catch (Exception exception)
            {
                TTSDKLog.Error(TAG, "TTSDK Init failed unexpectedly: {0}", exception);
                // An exception from awaiting the gate still produces a callback, reported as
                // INIT_ERROR_INTERNAL.
                code = INIT_ERROR_INTERNAL;
            }

            // Yields once so that the callback does not run inline inside whatever settled the
            // gate, such as OnTTContainerEvent.OnCall.
            await Task.Yield();
            try
            {
                // Exceptions thrown by the callback are logged and swallowed, so they cannot
                // affect the init state.
                callback?.Invoke(code, s_ContainerEnv);
            }
            catch (Exception exception)
            {
                TTSDKLog.Error(TAG, "TTSDK Init callback threw an exception: {0}", exception);
            }
        }

        /// <summary>
        /// Only the caller for which GetOrCreate sets ownsStart runs StartInit. Each caller gets
        /// the returned gate's Task.
        /// </summary>
        internal static Task<int> InitAsync()
        {
            var initGate = _initAttempts.GetOrCreate(out bool ownsStart);
            if (ownsStart)
            {
                StartInit(initGate);
            }

            return initGate.Task;
        }

        /// <summary>
        /// A nonzero DoInit code or an exception fails the gate right away. A code of 0 leaves the
        /// gate pending until the container event or the timeout monitor settles it.
        /// </summary>
        private static void StartInit(TTSDKInitCompletionGate initGate)
        {
            try
            {
                int code = DoInit();
                if (code != 0)
                {
                    FailInitializationBeforeCompletion(initGate, code);
                    return;
                }

                // Not awaited, so StartInit returns while the timer runs. In the editor the gate
                // has already completed inside DoInit, and the monitor returns at once.
                _ = MonitorInitTimeoutAsync(initGate);
            }
            catch (Exception exception)
            {
                TTSDKLog.Error(TAG, "TTSDK DoInit threw an exception: {0}", exception);
                FailInitializationBeforeCompletion(initGate, INIT_ERROR_INTERNAL);
            }
        }

        private static async Task MonitorInitTimeoutAsync(TTSDKInitCompletionGate initGate)
        {
            if (initGate.Task.IsCompleted)
            {
                return;
            }

            var timeoutTask = Task.Delay(INIT_TIMEOUT_MILLISECONDS);
            // WhenAny gives back whichever task finished first. If the gate's task won, no timeout
            // is applied.
            if (await Task.WhenAny(initGate.Task, timeoutTask).ConfigureAwait(true) != timeoutTask)
            {
                return;
            }

            // The timeout takes effect, and is logged, only if the gate accepts it. Otherwise the
            // outcome that was reached first stands.
            if (FailInitializationBeforeCompletion(initGate, INIT_ERROR_TIMEOUT))
            {
                TTSDKLog.Error(TAG, "TTSDK Init timed out after {0}ms", INIT_TIMEOUT_MILLISECONDS);
            }
        }

        private static bool FailInitializationBeforeCompletion(
            TTSDKInitCompletionGate initGate, int errorCode)
        {
            if (!initGate.TryFailBeforeCompletion(errorCode))
            {
                return false;
            }

            ResetFailedInitializationState();
            return true;
        }

        /// <summary>
        /// Clears only the values that depend on success. Unlike the runtime reset, it keeps
        /// s_ContainerEnv's parsed launch fields, s_TTTea and the registered bridge handlers.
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
        /// 初始化SDK
        /// </summary>
        /// <returns></returns>
        private static int DoInit()
        {
            TTSDKLog.LogLevel = 2;
            s_TTTea.Init(4243, SystemInfo.deviceUniqueIdentifier, "StarkSDK", TTVersions.UnityVersion);
            LogUtils.DEBUG = false;
            LogUtils.LogLevel = LogUtils.LW;

            // Assigning the property caches the answer in IsInContainer. Outside a container, the
            // toast is shown here only in non-debug builds; in the editor Debug.isDebugBuild is
            // true, so it is skipped here.
            s_IsInContainer = IsRunningInTTContainer();
            if (!s_IsInContainer)
            {
                if (!Debug.isDebugBuild)
                {
                    TTSDKRunInErrorEnvironment();
                }
            }

			if (Application.isEditor)
			{
                // The bool result is ignored; the editor path always returns 0 once completion has
                // been attempted.
                InitComplete();
                return 0;
            }

            if(TTBridge.IsBridgeAvailable(true))
            {
                // Handlers are registered before the native init call, so the OnStarkContainerInit
                // event that completes the gate has a receiver.
                EnsureCoreBridgeApisRegistered();
                var containerConfig = "";
                // Loads an optional Resources/ContainerConfig text asset. When the asset is
                // missing, an empty string is sent.
                TextAsset configJson = Resources.Load<TextAsset>("ContainerConfig");
                if (configJson != null)
                {
                    containerConfig = configJson.text;
                }

                // The descriptor is a shared static reused on every attempt, so it is cleared and
                // refilled each time.
                s_TTUnitySdkInitMethod.ClearAllParams();
                s_TTUnitySdkInitMethod.AppendParam(0, ITTAPI.Version);
                s_TTUnitySdkInitMethod.AppendParam(1, TTVersions.UnityVersion);
                s_TTUnitySdkInitMethod.AppendParam(2, containerConfig);
                int result = TTBridge.CallSync<int>(s_TTUnitySdkInitMethod);

                //打errlog
                if (result != 0)
                {
                    if (result == 1)
                    {
                        TTSDKLog.Assert(false, TAG, "Init SDK Error, Can NOT Running in Container，Please update TTSDK");
                    }
                    else if (result == 2)
                    {
                        TTSDKLog.Assert(false, TAG, "Init SDK Error, Can NOT Running in Container，Please change UnityEngine");
                    }
                    else
                    {
                        TTSDKLog.Assert(false, TAG, "Init SDK Error, Can NOT Running in Container, errorCode : " + result);
                    }
                    return result;
                }
                return result;
            }

            return 1;
        }

        /// <summary>
        /// The lock makes a concurrent second caller wait, then see the flag and return without
        /// registering again.
        /// </summary>
        private static void EnsureCoreBridgeApisRegistered()
        {
            lock (s_CoreBridgeRegistrationLock)
            {
                if (s_CoreBridgeApisRegistered)
                {
                    return;
                }

                UNBridge.RegisterAPI("OnStarkContainerInit", new OnTTContainerEvent());
                UNBridge.RegisterAPI("OnGameResumeEvent", new OnGameResumeEvent());
                UNBridge.RegisterAPI("GetLocalNavigateList", new TTLocalNavigateList());
                TTAudioManager.RegisterAPI();
                s_CoreBridgeApisRegistered = true;
            }
        }

        /// <summary>
        /// The editor check comes first, so no bridge call is made in the editor.
        /// </summary>
        private static bool IsRunningInTTContainer()
        {
            return !Application.isEditor
                && TTBridge.CallBootstrapBoolean(s_WebGLIsInTTContainer);
        }

        /// <summary>
        /// 初始化环境结果判断（调用SDK接口时必须在Container中运行）
        /// </summary>
        internal static void TTSDKRunInErrorEnvironment()
        {
            TTUIManager.ShowToastLong("当前在非 Container 环境下运行,广告接口将不可用！");
            TTSDKLog.Error(TAG, "************************************************");
            TTSDKLog.Error(TAG, "当前在非 Container 环境下运行,广告接口将不可用！");
            TTSDKLog.Error(TAG, "************************************************");
        }

        /// <summary>
        /// Invoked with extraData by InvokeLaunchGameCallback. The runtime reset sets it back to
        /// null.
        /// </summary>
        internal static TTNavigateGame.OnLaunchFromOtherGame s_LaunchFromOtherGame = null;
        //start api部分数据
        public static ContainerEnv s_ContainerEnv = new ContainerEnv();

        /// <summary>
        /// Initialized in DoInit on every started attempt.
        /// </summary>
        internal static TeaSdk s_TTTea = new TeaSdk();

        /// <summary>
        /// 解析游戏启动来源的环境
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        private static LaunchFromEnum ConvertLaunchEnum(JsonData sceneData)
        {
            if (sceneData == null || !sceneData.IsString)
            {
                TTSDKLog.Error(TAG, string.Format("Invalidate sceneData: {0}", sceneData));
                return LaunchFromEnum.UnKnown;
            }

            string scene = (string)sceneData;
            s_ContainerEnv.m_LaunchFromScene = scene;

            if (scene.EndsWith("020"))
                return LaunchFromEnum.DeskTop;

            if (scene == "011004" || scene == "011005" || scene == "011006" || scene == "061001")
                return LaunchFromEnum.MP_List;

            if (scene.StartsWith("012", StringComparison.Ordinal) || scene.StartsWith("022", StringComparison.Ordinal) || scene.StartsWith("062", StringComparison.Ordinal))
                return LaunchFromEnum.Search;

            if (scene == "013013" || scene == "063013")
                return LaunchFromEnum.Feed;

            if (scene.StartsWith("024", StringComparison.Ordinal) || scene.StartsWith("014", StringComparison.Ordinal))
                return LaunchFromEnum.Share;

            if (scene == "011007" || scene == "021002")
                return LaunchFromEnum.Scan;

            if (scene == "023001" || scene == "023002" || scene == "023006")
                return LaunchFromEnum.Video_Archor;

            if (scene == "990001")
                return LaunchFromEnum.IDE;

            // 小程序 miniapk
            if (scene.Equals("miniapk", StringComparison.Ordinal))
                return LaunchFromEnum.MiniApk;

            else
                return LaunchFromEnum.UnKnown;
        }


        private static HostEnum ConvertHostIdEnum(int hostAppId)
        {
            //1128：tiktok
            return HostEnum.Tiktok;
        }

        /// <summary>
        /// 获取游戏运行的容器类型
        /// </summary>
        private static ContainerRuntime ConvertContainerRuntime(string ucRuntime)
        {
            if (string.IsNullOrEmpty(ucRuntime))
                return ContainerRuntime.Unity;

            if (ucRuntime.Equals("0", StringComparison.Ordinal))
                return ContainerRuntime.Launcher;

            if (ucRuntime.Equals("1", StringComparison.Ordinal))
                return ContainerRuntime.Standard;

            TTSDKLog.Error(TAG, "No such container runtime = " + ucRuntime);
            return ContainerRuntime.Unity;
        }

        /// <summary>
        ///  版本类型 version_type 包括：preview\latest\current
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        private static VersionType ConvertVersionType(string versionType)
        {
            if (string.IsNullOrEmpty(versionType))
                return VersionType.None;

            if (versionType.Equals("preview", StringComparison.Ordinal))
                return VersionType.Perview;

            if (versionType.Equals("latest", StringComparison.Ordinal))
                return VersionType.Test;

            if (versionType.Equals("current", StringComparison.Ordinal))
                return VersionType.Release;

            TTSDKLog.Error(TAG, "No such version type = " + versionType);
            return VersionType.None;
        }

        /// <summary>
        /// 游戏帮跃迁处理 调用由Container发起
        /// </summary>
        internal static void InvokeLaunchGameCallback(string appId, string extraData)
        {
            if (!string.IsNullOrEmpty(appId))
            {
                //保存跃迁信息
                API.GetNavigateGameModule().SaveNavigateMsg();

                //调用接口
                s_LaunchFromOtherGame?.Invoke(extraData);
                //上报来自其他游戏的跃迁前 和显示返回工具条的跃迁后两个数据点
                TTNavigateGameImpl.ReportLaunchFromOtherGameStatisitc(s_ContainerEnv.GameAppId, appId);
                //创建小游戏内返回TIPS，可返回到来源小游戏
                NavigateUIUtil.CreateNavigateTips(() => API.GetNavigateGameModule().NavigateToGame(new NavigateGameInfo() { m_AppId = appId }, null, "stark_navigate_return"));
            }
        }

        /// <summary>
        /// 是否为黑匣子模式：被动恢复
        /// </summary>
        public static bool IsRecovery()
        {
            if (_isRecovery)
            {
                JsonData body = new JsonData
                {
                    ["apiName"] = "IsRecovery",
                    ["result"] = "true"
                };
                ReportTea.Report(ReportEvent, body);
            }
            return _isRecovery;
        }

        /// <summary>
        /// '黑匣子'恢复的标识
        /// </summary>
        private static bool _isRecovery;
        /// <summary>
        /// 黑匣子检测查询的标识符
        /// </summary>
        private const string KeyOfQuery = "disaster_recovery";
        private const string ReportEvent = "mp_load_result";

        private static void InitRecovery()
        {
            // 去掉黑匣子逻辑
        }

        /// <summary>
        /// 来自Container回调
        /// </summary>
        public class OnTTContainerEvent : IBridgeAPI
        {
            /// <summary>
            /// Handler for the container's init event, where a pending attempt normally completes.
            /// Claiming the gate first means events that arrive before Init, or events the gate
            /// refuses, are dropped. Launch data is copied into s_ContainerEnv, then
            /// CompleteClaimedInitialization resolves the gate. The succeeded flag separates two
            /// kinds of error: errors during parsing or completion fail the gate, while errors from
            /// the launch callback afterwards are only logged.
            /// </summary>
            public void OnCall(UNBridgeContext context, JsonData data)
            {
                if (!TryBeginInitCompletion(out TTSDKInitCompletionGate initGate))
                {
                    return;
                }

                bool succeeded = false;
                try
                {
                    #region API_INIT_RESULT 解析Context
                    //HostId 1128：TikTok
                    int hostId = 0;
                    // A host_AppId that int.TryParse cannot read leaves hostId at 0.
                    int.TryParse((string)data["host_AppId"], out hostId);
                    s_ContainerEnv.m_HostId = hostId;
                    s_ContainerEnv.m_HostEnum = ConvertHostIdEnum(hostId);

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

                    // JSON null values are kept as null entries instead of being dropped. The
                    // dictionary is replaced even when "query" is absent, so values from an
                    // earlier event do not survive.
                    var query = new Dictionary<string, string>();
                    if (data.ContainsKey("query"))
                    {
                        var queryData = data["query"];
                        if (queryData != null)
                        {
                            foreach (string key in queryData.Keys)
                            {
                                if (queryData[key] != null)
                                {
                                    query.Add(key, queryData[key].ToString());
                                }
                                else
                                {
                                    query.Add(key, null);
                                }
                            }
                        }
                    }
                    s_ContainerEnv.m_LaunchOptions.Query = query;

                    // Built the same way as the query.
                    var refererInfo = new Dictionary<string, string>();
                    if (data.ContainsKey("refererInfo"))
                    {
                        var refererInfoData = data["refererInfo"];
                        if (refererInfoData != null)
                        {
                            foreach (string key in refererInfoData.Keys)
                            {
                                if (refererInfoData[key] != null)
                                {
                                    refererInfo.Add(key, refererInfoData[key].ToString());
                                }
                                else
                                {
                                    refererInfo.Add(key, null);
                                }
                            }
                        }
                    }
                    s_ContainerEnv.m_LaunchOptions.RefererInfo = refererInfo;

                    // Only "path" and "scene" are read; other keys are ignored. For "scene", the
                    // JsonData itself is passed to ConvertLaunchEnum, so a non-string scene gives
                    // UnKnown while Scene still holds its ToString text.
                    if (data.ContainsKey("otherLaunchOption"))
                    {
                        var otherLaunchOptionData = data["otherLaunchOption"];

                        if (otherLaunchOptionData != null)
                        {
                            foreach (string key in otherLaunchOptionData.Keys)
                            {
                                if (otherLaunchOptionData[key] != null)
                                {
                                    string value = otherLaunchOptionData[key].ToString();
                                    switch (key)
                                    {
                                        case "path":
                                            s_ContainerEnv.m_LaunchOptions.Path = value;
                                            break;
                                        case "scene":
                                            s_ContainerEnv.m_LaunchOptions.Scene = value;
                                            s_ContainerEnv.m_LaunchFromEnum = ConvertLaunchEnum(otherLaunchOptionData[key]);
                                            break;
                                        default:
                                            break;
                                    }

                                }
                            }
                        }
                    }

                    if (data.ContainsKey("navigate_msg") && data["navigate_msg"] != null)
                    {
                        s_ContainerEnv.m_LastNavigateMsg = UnPackNavigateInfo((string)data["navigate_msg"]);
                    }

                    if (data.ContainsKey("navigate_from_appId") && data["navigate_from_appId"] != null)
                    {
                        s_ContainerEnv.m_NavigateFormAppId = (string)data["navigate_from_appId"];
                    }

                    if (data.ContainsKey("extraData") && data["extraData"] != null)
                    {
                        s_ContainerEnv.m_ExtraData = (string)data["extraData"];
                    }

                    // Each value prefers the container payload and falls back to the config
                    // center. ?? falls back only when the key is missing or JSON null, so an empty
                    // string from the payload is kept.
                    s_ContainerEnv.m_NavigateGameHost = TryReadString(data, "navi_game_host")
                        ?? TTUtils.GetConfigCenterValueByKey<string>("navi_game_host", "");
                    s_ContainerEnv.m_DefaultNavigateItemStr = TryReadString(data, "navi_game_default")
                        ?? TTUtils.GetConfigCenterValueByKey<string>("navi_game_default", "");
                    s_ContainerEnv.GameAppId = TryReadString(data, "game_app_id")
                        ?? TTUtils.GetConfigCenterValueByKey<string>("appID", "");

                    // app_info comes from the payload, or from a synchronous fetch if absent, and
                    // goes through ParseSchema. Missing m_launchFrom or m_location become "".
                    JsonData appInfo = TTUtils.ParseSchema(TryReadJsonData(data, "app_info")
                        ?? TTUtils.GetAppInfoSync(true));
                    s_ContainerEnv.m_launchFrom = appInfo.OptGetString("m_launchFrom", "");
                    s_ContainerEnv.m_location = appInfo.OptGetString("m_location", "");
                    
                    #endregion

                    s_ContainerEnv.m_Inited = true;
                    // When this returns false, the failure has already been handled, either by a
                    // rollback or by failing the gate. Returning here skips the launch callback.
                    if (!CompleteClaimedInitialization(initGate))
                    {
                        return;
                    }

                    succeeded = true;
                    InvokeLaunchGameCallback(s_ContainerEnv.m_NavigateFormAppId, s_ContainerEnv.m_ExtraData);
                }
                catch (Exception exception)
                {
                    if (succeeded)
                    {
                        TTSDKLog.Error(TAG, "TTSDK post-init observer failed after success: {0}", exception);
                    }
                    else
                    {
                        FailClaimedInitialization(initGate, exception);
                    }
                }
            }

            /// <summary>
            /// Returns null when the payload, the key or the value is missing, which lets callers
            /// chain ?? fallbacks. Values that are not strings are returned as their ToString text.
            /// </summary>
            private static string TryReadString(JsonData d, string key)
            {
                return d != null && d.ContainsKey(key) && d[key] != null
                    ? d[key].ToString()
                    : null;
            }

            private static JsonData TryReadJsonData(JsonData d, string key)
            {
                return d != null && d.ContainsKey(key) && d[key] != null
                    ? d[key]
                    : null;
            }

            /// <summary>
            /// Missing keys default to 0 or "". Present values are cast directly, so a key holding
            /// an unexpected JSON type throws. Inside OnCall that exception fails the init attempt.
            /// </summary>
            private NavigateMsg UnPackNavigateInfo(string jsonStr)
            {
                JsonData jd = JsonMapper.ToObject(jsonStr);

                var navigateMsg = new NavigateMsg();
                if (jd.ContainsKey("time"))
                {
                    navigateMsg.m_PlayTime = (int)jd["time"];
                }
                else
                {
                    navigateMsg.m_PlayTime = 0;
                }
                if (jd.ContainsKey("cp_customize_msg"))
                {
                    navigateMsg.m_CpCustomizMsg = (string)jd["cp_customize_msg"];
                }
                else
                {
                    navigateMsg.m_CpCustomizMsg = "";
                }

                if (jd.ContainsKey("navigate_to_app_id"))
                {
                    navigateMsg.m_NavigateToAppId = (string)jd["navigate_to_app_id"];
                }
                else
                {
                    navigateMsg.m_NavigateToAppId = "";
                }
                return navigateMsg;
            }
        }


    }
}
