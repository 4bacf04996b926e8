/*
 * Static entry point the game calls for host services. Almost every member forwards to the ITTAPI
 * returned by TTSDKInner.API, or to a manager that object hands out, such as the account, network,
 * feed, keyboard, ad or vibrate service. The class therefore holds no state of its own. Some
 * forwards use the null-conditional operator and silently do nothing when no manager is returned.
 * Optional parameter objects are replaced by fresh default instances before forwarding. The
 * keyboard events store their subscriptions on the keyboard object, not here.
 */
using System;
using JetBrains.Annotations;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TTSDK
{
    using Account = TTAccount;
    using OnLoginFailedCallback = TTAccount.OnLoginFailedCallback;
    using OnLoginSuccessCallback = TTAccount.OnLoginSuccessCallback;

    /// <summary>
    /// Every member is static; the caller creates or disposes nothing here.
    /// </summary>
    public class TT
    {
        /// <summary>
        /// Looked up on every access rather than cached, so each member uses whatever
        /// TTSDKInner.API holds at call time.
        /// </summary>
        internal static ITTAPI TTInner => TTSDKInner.API;
        
        /// <summary>
        /// 是否在抖音开放平台容器环境
        /// </summary>
        public static bool InContainerEnv => TTSDKInner.s_IsInContainer;

        /// <summary>
        /// 当前容器信息
        /// </summary>
        public static ContainerEnv s_ContainerEnv => TTSDKInner.s_ContainerEnv;


        /// <summary>
        /// 初始化头条能力
        /// 初始化成功后才能保证其他API使用是正常的
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public static void InitSDK(OnTTContainerInitCallback callback = null)
        {
            // A null callback, which is the default, is passed to TTSDKInner.Init as is.
            TTSDKInner.Init(callback);
        }

        /// <summary>
        /// TTSDK版本号
        /// </summary>
        public static string TTSDKVersion => ITTAPI.Version;

        /// <summary>
        /// 游戏版本号
        /// </summary>
        public static string GameVersion => TTVersions.GameVersion;

        /// <summary>
        /// 游戏发布时版本号（开发者工具编辑器）
        /// </summary>
        [TTVersion(WebGLMethod = "getGamePublishVersion")]
        public static string GamePublishVersion => TTVersions.GamePublishVersion;
        
        /// <summary>
        /// 获取当前容器的版本
        /// </summary>
        /// <returns>有意义的容器版本号</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public static string GetContainerVersion() => TTVersions.AndroidSDKVersion.String;

        /// <summary>
        /// 获取最近一次启动信息
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.16.0")]
        public static LaunchOption GetLaunchOptionsSync()
        {
            // Reads the launch options stored on the shared container environment instead of
            // querying the host, and returns what GetClone produces.
            return TTSDKInner.s_ContainerEnv.m_LaunchOptions.GetClone();
        }
        
        /// <summary>
        /// 获取用户系统信息
        /// </summary>
        /// <returns></returns>
        [TTVersion(WebGLMethod = "getSystemInfoSync")]
        public static TTSystemInfo GetSystemInfo()
        {
            // Goes to TTSystemInfoManager directly, not through TTInner.
            return TTSystemInfoManager.GetSystemInfo();
        }

        /// <summary>
        /// 上报自定义埋点
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "reportEvent")]
        public static void ReportEvent(ReportEventParam param)
        {
            // Forwarded unchanged; the param is not checked for null here.
            TTInner.ReportEvent(param);
        }
        
        /// <summary>
        /// 场景使用状态上报
        /// </summary>
        /// <param name="param">空间或场景UID</param>
        [TTVersion(WebGLMethod = "reportScene", MinClientVersion = "45.2.0")]
        public static void ReportScene(JsonData param, Action<JsonData> success = null, Action<int, string> failed = null,
            Action complete = null)
        {
            // All three callbacks are optional, and nulls are forwarded as they are.
            TTInner.ReportScene(param, success, failed, complete);
        }
        
        /// <summary>
        /// 查询余额
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "checkBalance")]
        public static void CheckBalance(TTCheckBalanceParam param)
        {
            // CheckBalance, Recharge, Pay and NavigateToBalance each forward one param object
            // unchanged and return nothing.
            TTInner.CheckBalance(param);
        }

        /// <summary>
        /// 充值代币
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "recharge")]
        public static void Recharge(TTRechargeParam param)
        {
            // Hands the whole param object to the inner API; this method itself returns nothing.
            TTInner.Recharge(param);
        }

        /// <summary>
        /// 代币支付下单
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "pay")]
        public static void Pay(TTPayParam param)
        {
            // Pay does no checks of its own; an order with null or invalid fields goes to the
            // inner API as is.
            TTInner.Pay(param);
        }

        /// <summary>
        /// 拉起代币详情页
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "navigateToBalance")]
        public static void NavigateToBalance(TTNavigateToBalanceParam param)
        {
            // Only forwards; opening the balance page is left to the inner API.
            TTInner.NavigateToBalance(param);
        }

        /// <summary>
        /// 开始任务
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "startEntranceMission")]
        public static void StartEntranceMission(TTStartEntranceMissionParam param)
        {
            // Unlike the revisit and report calls below, this one forwards param without a null
            // default, so param is passed on even when it is null.
            TTInner.StartEntranceMission(param);
        }
        
        /// <summary>
        /// 获取任务奖励
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "getEntranceMissionReward")]
        public static void GetEntranceMissionReward(TTGetEntranceMissionRewardParam param)
        {
            // Same plain forwarding as StartEntranceMission.
            TTInner.GetEntranceMissionReward(param);
        }

        /// <summary>
        /// 领取返访任务奖励。需先调用 StartEntranceMission 开启返访任务。
        /// </summary>
        /// <param name="param">可选的任务 key 和附加参数。</param>
        [TTVersion(WebGLMethod = "getRevisitMissionReward", MinClientVersion = "46.0.0")]
        public static void GetRevisitMissionReward(TTGetRevisitMissionRewardParam param = null)
        {
            // A null param becomes a new default instance, so the inner API never receives null
            // here.
            TTInner.GetRevisitMissionReward(param ?? new TTGetRevisitMissionRewardParam());
        }
        
        /// <summary>
        /// 上报任务奖励已下发。
        /// </summary>
        /// <param name="param">需要上报的任务参数。</param>
        [TTVersion(WebGLMethod = "reportMissionRewardGranted", MinClientVersion = "46.0.0")]
        public static void ReportMissionRewardGranted(TTReportMissionRewardGrantedParam param = null)
        {
            // Same null replacement as above: calling with no argument reports with default
            // fields.
            TTInner.ReportMissionRewardGranted(param ?? new TTReportMissionRewardGrantedParam());
        }

        /// <summary>
        /// 账户登录，获取code
        /// </summary>
        /// <param name="successCallback">登录成功回调，返回code</param>
        /// <param name="failedCallback">登录失败回调，返回errMsg和errNo</param>
        [TTVersion(WebGLMethod = "starkLogin")]
        public static void Login(OnLoginSuccessCallback successCallback, OnLoginFailedCallback failedCallback)
        {
            // If no account manager is returned, the call ends silently and neither login callback
            // fires.
            TTInner.GetAccountManager()?.Login(successCallback, failedCallback);
        }
        
        /// <summary>
        /// 发起授权请求
        /// </summary>
        /// <param name="scope">授权类型(如：scope.userInfo, scope.record)</param>
        /// <param name="success">授权成功失败的回调</param>
        /// <param name="fail">授权请求失败回调</param>
        [TTVersion(WebGLMethod = "authorize")]
        public static void Authorize(string scope, Action<string> success, Action<string, string> fail)
        {
            // scope is passed through unvalidated, and both outcome callbacks go straight to the
            // inner API.
            TTInner.Authorize(scope, success, fail);
        }
        
        /// <summary>
        /// 订阅抖音系统消息
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "requestSubscribeMessage")]
        public static void RequestSubscribeMessage(TTRequestSubscribeMessageParam param = null)
        {
            // Defaults a missing param, so the request can be made with no argument.
            TTInner.RequestSubscribeMessage(param ?? new TTRequestSubscribeMessageParam());
        }

        /// <summary>
        /// 获取应用的生命周期管理实例
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.44.0", IsSupportWebGL = true)]
        public static TTAppLifeCycle GetAppLifeCycle()
        {
            // Returns the lifecycle object as is; SetOnBeforeExitAppListener below goes through
            // the same getter.
            return TTInner.GetTTAppLifeCycle();
        }

        /// <summary>
        /// 设置退出小游戏之前的回调
        /// </summary>
        /// <param name="onBeforeExitApp"></param>
        [TTVersion(WebGLMethod = "onBeforeExitMiniProgram")]
        public static void SetOnBeforeExitAppListener(Func<bool> onBeforeExitApp)
        {
            // With the lifecycle implementation in TTAppLifeCycleImpl, this replaces any earlier
            // before-exit callback. The host must then confirm synchronously, or the callback is
            // dropped and exit proceeds without asking.
            TTInner.GetTTAppLifeCycle().SetOnBeforeExitAppListener(onBeforeExitApp);
        }

        /// <summary>
        /// 获取文件管理器
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public static TTFileSystemManager GetFileSystemManager()
        {
            // Passes the file system manager straight out, with no null check or caching here.
            return TTInner.GetTTFileSystemManager();
        }

        /// <summary>
        /// 清除所有游戏进程中的所有文件缓存（请慎用此接口）
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public static void CleanAllFileCache(Action<bool> callback)
        {
            // The callback is forwarded as given, and this method returns nothing itself.
            TTInner.CleanAllFileCache(callback);
        }

        /// <summary>
        /// 发起网络请求
        /// </summary>
        /// <param name="url">网络请求地址，必须是https或http</param>
        /// <param name="options">请求参数</param>
        /// <param name="success">成功的回调接口</param>
        /// <param name="fail">失败的回调接口</param>
        /// <returns>返回一个任务id，可以通过任务id取消请求</returns>
        [TTVersion(WebGLMethod = "request")]
        [Obsolete("请使用Unity提供的网络能力，后面迭代过程中会废弃该接口")]
        public static int Request(string url, TTRequest.InnerOptions options, Action<TTRequest.Response> success,
            Action<TTRequest.Response> fail)
        {
            // With no request manager, ?. yields null and Convert.ToInt32(null) returns 0, so 0
            // comes back as the task id. Otherwise the returned id is converted to int.
            return Convert.ToInt32(TTInner.GetTTRequest()?.Request(url, options, success, fail));
        }
        
        /// <summary>
        /// 存储支持任意类型
        /// </summary>
        /// <param name="serializableObject"></param>
        /// <param name="saveName"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static bool Save<T>(T serializableObject, string saveName = "")
        {
            // Returns the inner API's success flag; saveName is forwarded as given.
            return TTInner.Save(serializableObject, saveName);
        }

        /// <summary>
        /// Loads by type T and saveName, the same pair that Save takes.
        /// </summary>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static T LoadSaving<T>(string saveName = "")
        {
            // Returns whatever the inner API yields for type T; no fallback value is supplied
            // here.
            return TTInner.LoadSaving<T>(saveName);
        }

        /// <summary>
        /// 删除存储的数据
        /// </summary>
        /// <param name="saveName"></param>
        /// <typeparam name="T"></typeparam>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static void DeleteSaving<T>(string saveName = "")
        {
            // Forwards both the type argument and saveName to the inner API.
            TTInner.DeleteSaving<T>(saveName);
        }

        /// <summary>
        /// 清除存储的所有数据
        /// </summary>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static void ClearAllSavings()
        {
            // Takes neither a type nor a name, unlike the single-entry delete above.
            TTInner.ClearAllSavings();
        }
        
        /// <summary>
        /// 获取磁盘占用大小
        /// </summary>
        /// <returns></returns>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static long GetSavingDiskSize()
        {
            // The size is returned as a long straight from the inner API, with no unit conversion
            // here.
            return TTInner.GetSavingDiskSize();
        }

        /// <summary>
        /// 获取网络状况
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "getNetworkType")]
        public static void GetNetWorkType(GetNetworkTypeParam param)
        {
            // Null-conditional: with no network service, the call does nothing.
            TTInner.GetNetworkService()?.GetNetworkType(param);
        }

        /// <summary>
        /// 监听网络状态变化（建议延后监听）
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(WebGLMethod = "onNetworkStatusChange")]
        public static void OnNetworkStatusChange(OnNetworkStatusChangeCallback callback)
        {
            // Subscriptions go to the network service; this class keeps no list of them.
            TTInner.GetNetworkService()?.OnNetworkStatusChange(callback);
        }

        /// <summary>
        /// 移除监听网络状态变化
        /// </summary>
        /// <param name="callback">为空表示移除所有回调</param>
        [TTVersion(WebGLMethod = "offNetworkStatusChange")]
        public static void OffNetworkStatusChange(OnNetworkStatusChangeCallback callback = null)
        {
            // Unlike OnNetworkStatusChange, the service is used without ?., and the callback
            // defaults to null when it is omitted.
            TTInner.GetNetworkService().OffNetworkStatusChange(callback);
        }
        
        /// <summary>
        /// 弱网监听
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(WebGLMethod = "onNetworkWeakChange")]
        public static void OnNetworkWeakChange(OnNetworkWeakChangeCallback callback)
        {
            // Weak-network subscriptions likewise live on the network service, not here.
            TTInner.GetNetworkService().OnNetworkWeakChange(callback);
        }

        /// <summary>
        /// 移除弱网监听
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(WebGLMethod = "offNetworkWeakChange")]
        public static void OffNetworkWeakChange(OnNetworkWeakChangeCallback callback = null)
        {
            // The weak-network pair mirrors the status pair: the off call defaults its callback to
            // null.
            TTInner.GetNetworkService().OffNetworkWeakChange(callback);
        }

        /// <summary>
        /// 获取Feed管理器 - 发现场景
        /// </summary>
        /// <returns></returns>
        [TTVersion(IsSupportWebGL = true)]
        public static TTFeedManager GetFeedManager()
        {
            // Returned as is; the feed calls below use ?., so a null manager makes them no-ops.
            return TTInner.GetFeedManager();
        }
        
        /// <summary>
        /// 监听发现流预约游戏信息
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(WebGLMethod = "onFeedStatusChange", MinClientVersion = "45.2.0")]
        public static void OnFeedStatusChange(OnFeedStatusChangeCallback callback)
        {
            // With no feed manager, the subscription is dropped silently.
            TTInner.GetFeedManager()?.OnFeedStatusChange(callback);
        }
        
        /// <summary>
        /// 关闭发现流预约游戏信息监听
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(WebGLMethod = "offFeedStatusChange", MinClientVersion = "45.2.0")]
        public static void OffFeedStatusChange(OnFeedStatusChangeCallback callback = null)
        {
            // Omitting the callback forwards null to the feed manager.
            TTInner.GetFeedManager()?.OffFeedStatusChange(callback);
        }
        
        /// <summary>
        /// PlayerPrefs占据存储空间需要计入游戏总包大小
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public static TTPlayerPrefs PlayerPrefs => TTInner.PlayerPrefs;

        /// <summary>
        /// 添加桌面快捷方式
        /// </summary>
        /// <param name="csCallback"></param>
        /// <param name="showToastTipsIfFailed"></param>
        [TTVersion(WebGLMethod = "addShortcut")]
        public static void AddShortcut(Action<bool> csCallback, bool showToastTipsIfFailed = true)
        {
            // Forwarded as CreateShortcut; showToastTipsIfFailed is true unless the caller passes
            // false.
            TTInner.CreateShortcut(csCallback, showToastTipsIfFailed);
        }

        /// <summary>
        /// 获取添加快捷方式的任务奖励
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "getShortcutMissionReward")]
        public static void GetShortcutMissionReward(GetShortcutMissionRewardParam param)
        {
            TTInner.GetShortcutMissionReward(param);
        }

        [TTVersion(WebGLMethod = "ShowExcitingVideoAd")]
        public static TTRewardedVideoAd CreateRewardedVideoAd(CreateRewardedVideoAdParam param)
        {
            // No ad instance is kept here; the caller holds the returned object.
            return TTInner.GetTTAdManager().CreateRewardedVideoAd(param);
        }

        [TTVersion(WebGLMethod = "createInterstitialAd")]
        public static TTInterstitialAd CreateInterstitialAd(CreateInterstitialAdParam param)
        {
            // Same path as the rewarded ad: the ad manager builds the ad from param.
            return TTInner.GetTTAdManager().CreateInterstitialAd(param);
        }

        /// <summary>
        /// 分享
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "shareAppMessage")]
        public static void ShareAppMessage(ShareAppMessageParam param)
        {
            // Goes to the inner API directly, not to a share object.
            TTInner.ShareAppMessage(param);
        }

        /// <summary>
        /// 键盘输入事件
        /// </summary>
        [TTVersion(IsSupportWebGL = true)]
        public static event TTKeyboard.OnKeyboardInputEvent OnKeyboardInput
        {
            // Custom accessors: adding and removing both go to the keyboard object's event, so
            // unsubscribing needs the same delegate that was added.
            add => TTInner.GetTTKeyboard().onKeyboardInputEvent += value;
            // Removal looks up the keyboard object again. If a different keyboard object is
            // returned than at add time, the delegate stays on the old one.
            remove => TTInner.GetTTKeyboard().onKeyboardInputEvent -= value;
        }

        /// <summary>
        /// 键盘“完成”事件
        /// </summary>
        [TTVersion(IsSupportWebGL = true)]
        public static event TTKeyboard.OnKeyboardConfirmEvent OnKeyboardConfirm
        {
            // The confirm and collapse events use the same forwarding, and each looks up the
            // keyboard object anew on every add and remove.
            add => TTInner.GetTTKeyboard().onKeyboardConfirmEvent += value;
            remove => TTInner.GetTTKeyboard().onKeyboardConfirmEvent -= value;
        }

        /// <summary>
        /// 键盘收起事件
        /// </summary>
        [TTVersion(IsSupportWebGL = true)]
        public static event TTKeyboard.OnKeyboardCompleteEvent OnKeyboardComplete
        {
            add => TTInner.GetTTKeyboard().onKeyboardCompleteEvent += value;
            remove => TTInner.GetTTKeyboard().onKeyboardCompleteEvent -= value;
        }

        /// <summary>
        /// 显示键盘
        /// </summary>
        /// <param name="options">调用参数</param>
        /// <param name="onSuccess">成功回调</param>
        /// <param name="onError">失败回调</param>
        [TTVersion(WebGLMethod = "showKeyboard")]
        public static void ShowKeyboard([CanBeNull] TTKeyboard.ShowKeyboardOptions options = null, [CanBeNull] Action onSuccess = null, [CanBeNull] Action<string> onError = null)
        {
            // All three arguments may be null, and with no keyboard object the call does nothing.
            TTInner.GetTTKeyboard()?.ShowKeyboard(options, onSuccess, onError);
        }

        /// <summary>
        /// 隐藏键盘
        /// </summary>
        /// <param name="onSuccess">成功回调</param>
        /// <param name="onError">失败回调</param>
        [TTVersion(WebGLMethod = "hideKeyboard")]
        public static void HideKeyboard([CanBeNull] Action onSuccess = null, [CanBeNull] Action<string> onError = null)
        {
            // Same null-conditional guard as ShowKeyboard; both callbacks may be omitted.
            TTInner.GetTTKeyboard()?.HideKeyboard(onSuccess, onError);
        }

        /// <summary>
        /// 设置多端一致的目标帧率。
        /// </summary>
        /// <param name="fps">目标帧率</param>
        [TTVersion(WebGLMethod = "setPreferredFramesPerSecond")]
        public static void SetPreferredFramesPerSecond(int fps)
        {
            // fps is forwarded without range checks.
            TTInner.SetPreferredFramesPerSecond(fps);
        }

        /// <summary>
        /// Short touch sensation vibration
        /// </summary>
        [TTVersion(WebGLMethod = "vibrateShort", MinClientVersion = "43.8.0")]
        public static void VibrateShort(VibrateShortParam param)
        {
            // The vibrate service is used without ?., and the param goes through unchanged.
            TTInner.GetVibrateService().VibrateShort(param);
        }

        /// <summary>
        /// Long touch sensation vibration
        /// </summary>
        [TTVersion(WebGLMethod = "vibrateLong", MinClientVersion = "43.8.0")]
        public static void VibrateLong(VibrateLongParam param)
        {
            // Long vibration uses the same service lookup and forwarding as VibrateShort.
            TTInner.GetVibrateService().VibrateLong(param);
        }
    }
}
