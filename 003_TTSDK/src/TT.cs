/*
 * Exposes the SDK's public static entry points. Most of them forward straight to the ITTAPI
 * instance taken from TTSDKInner.API on each access, or to a manager or service object that it
 * returns. The version and environment getters read TTSDKInner, TTVersions and ITTAPI directly.
 * Where a call uses ?. on a returned manager, a null manager turns the call into a no-op and no
 * callback runs; where it does not, that manager must be non-null. A few methods replace a null
 * parameter object with a freshly constructed one before forwarding.
 */
using TTSDK.UNBridgeLib.LitJson;
using System;
using JetBrains.Annotations;

namespace TTSDK
{
    /// <summary>
    /// TT服务，SDK核心入口类
    /// </summary>
    public class TT
    {
        /// <summary>
        /// Evaluated on every use, so each call reaches whatever API object TTSDKInner holds at
        /// that moment.
        /// </summary>
        internal static ITTAPI TTInner => TTSDKInner.API;
        /// <summary>
        /// Read straight from a static field of TTSDKInner on each access; nothing is cached here.
        /// </summary>
        public static bool InContainerEnv => TTSDKInner.s_IsInContainer;

        /// <summary>
        /// Returns the container environment object that GetLaunchOptionsSync reads its launch
        /// options from.
        /// </summary>
        public static ContainerEnv s_ContainerEnv => TTSDKInner.s_ContainerEnv;

        /// <summary>
        /// 初始化 TT SDK。
        /// 如果在TT容器内启动小游戏，则拉起端内游戏生命周期，开始和抖音开放平台进行数据通信
        /// 如果直接在真机上启动，则进入独立模式，不和端内生命周期进行交互。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public static void InitSDK(OnTTContainerInitCallback callback = null)
        {
            // The callback defaults to null and is passed through unchanged; any branching on the
            // environment happens inside TTSDKInner.Init.
            TTSDKInner.Init(callback);
        }

        /// <summary>
        /// TTSDK 版本号。
        /// </summary>
        /// <returns>返回TTSDK的版本</returns>
        public static string TTSDKVersion
        {
            get
            {
                // Read from a static member of the ITTAPI type rather than through TTInner.
                return ITTAPI.Version;
            }
        }

        /// <summary>
        /// 返回当前小游戏版本。
        /// </summary>
        /// <returns>返回当前小游戏版本</returns>
        public static string GameVersion => TTVersions.GameVersion;

        /// <summary>
        /// 返回小游戏已发布的编号
        /// </summary>
        [TTVersion(WebGLMethod = "getGamePublishVersion")]
        public static string GamePublishVersion => TTVersions.GamePublishVersion;


        /// <summary>
        /// 返回当前容器版本。
        /// </summary>
        /// <returns>返回当前容器版本</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public static string GetContainerVersion()
        {
            // Returns the String form of TTVersions.AndroidSDKVersion.
            return TTVersions.AndroidSDKVersion.String;
        }

        #region 启动参数

        /// <summary>
        /// 返回启动本次小游戏的场景值及启动参数
        /// </summary>
        /// <returns>返回启动本次小游戏的场景值及启动参数</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.16.0")]
        public static LaunchOption GetLaunchOptionsSync()
        {
            // Reads m_LaunchOptions from the container environment and returns whatever its
            // GetClone produces.
            return TTSDKInner.s_ContainerEnv.m_LaunchOptions.GetClone();
        }
        #endregion

        #region 系统

        /// <summary>
        /// 获取当前系统信息
        /// </summary>
        /// <returns>返回当前系统的SystemInfo信息</returns>
        [TTVersion(WebGLMethod = "getSystemInfoSync")]
        public static TTSystemInfo GetSystemInfo()
        {
            // Delegates to TTSystemInfoManager with the argument false.
            return TTSystemInfoManager.GetSystemInfo(false);
        }

        /// <summary>
        /// 打点
        /// </summary>
        /// <param name="param">传入自定义数据</param>
        [TTVersion(WebGLMethod = "reportEvent")]
        public static void ReportEvent(ReportEventParam param)
        {
            // Forwarded unchanged to TTInner; like most methods here, it does not inspect the
            // param object itself.
            TTInner.ReportEvent(param);
        }

        /// <summary>
        /// 端上的打点方法
        /// </summary>
        /// <param name="param">start from child_channel, with no (biz_) in front, ex:"child_channel":"zt_mg2"</param>
        [TTVersion(WebGLMethod = "reportScene", MinClientVersion = "45.2.0")]
        public static void ReportScene(JsonData param, Action<JsonData> success = null, Action<int, string> failed = null, Action complete = null)
        {
            // All three callbacks are optional and are passed through, null included, for the
            // inner API to handle.
            TTInner.ReportScene(param, success, failed, complete);
        }

        /// <summary>
        /// 余额检查
        /// </summary>
        /// <param name="param">调用需要的参数</param>
        [TTVersion(WebGLMethod = "checkBalance")]
        public static void CheckBalance(TTCheckBalanceParam param)
        {
            TTInner.CheckBalance(param);
        }


        /// <summary>
        /// 进行支付
        /// </summary>
        /// <param name="param">调用支付需要的参数</param>
        [TTVersion(WebGLMethod = "recharge")]
        public static void Recharge(TTRechargeParam param)
        {
            // Recharge and Pay below have the same shape: one param object, no checks, handed to
            // the matching TTInner method.
            TTInner.Recharge(param);
        }


        /// <summary>
        /// 进行支付
        /// </summary>
        /// <param name="param">调用支付需要的参数</param>
        [TTVersion(WebGLMethod = "pay")]
        public static void Pay(TTPayParam param)
        {
            TTInner.Pay(param);
        }


        [TTVersion(WebGLMethod = "navigateToBalance")]
        public static void NavigateToBalance(TTNavigateToBalanceParam param)
        {
            TTInner.NavigateToBalance(param);
        }


        /// <summary>
        /// 启动入口任务，目前仅用于Push任务场景。
        /// </summary>
        /// <param name="param">调用启动入口任务需要的参数。</param>
        [TTVersion(WebGLMethod = "startEntranceMission")]
        public static void StartEntranceMission(TTStartEntranceMissionParam param)
        {
            TTInner.StartEntranceMission(param);
        }

        /// <summary>
        /// 获取入口任务奖励，目前仅用于Push任务场景。
        /// </summary>
        /// <param name="param">调用获取入口任务奖励所需要的参数。</param>
        [TTVersion(WebGLMethod="getEntranceMissionReward")]
        public static void GetEntranceMissionReward(TTGetEntranceMissionRewardParam param)
        {
            // Like StartEntranceMission, this method does not replace a null param, unlike the
            // revisit and report methods below.
            TTInner.GetEntranceMissionReward(param);
        }

        /// <summary>
        /// 获取回访任务奖励
        /// </summary>
        /// <param name="param">可选参数，保留为空即可。</param>
        [TTVersion(WebGLMethod = "getRevisitMissionReward", MinClientVersion = "46.0.0")]
        public static void GetRevisitMissionReward(TTGetRevisitMissionRewardParam param = null)
        {
            // A null param is replaced by a new default TTGetRevisitMissionRewardParam, so TTInner
            // never receives null from here.
            TTInner.GetRevisitMissionReward(param ?? new TTGetRevisitMissionRewardParam());
        }

        /// <summary>
        /// 上报奖励发放结果
        /// </summary>
        /// <param name="param">参见：TTReportMissionRewardGrantedParam</param>
        [TTVersion(WebGLMethod = "reportMissionRewardGranted", MinClientVersion = "46.0.0")]
        public static void ReportMissionRewardGranted(TTReportMissionRewardGrantedParam param = null)
        {
            // Same null-to-default replacement as GetRevisitMissionReward.
            TTInner.ReportMissionRewardGranted(param ?? new TTReportMissionRewardGrantedParam());
        }

        /// <summary>
        /// 登录接口，获取登录code
        /// </summary>
        /// <param name="successCallback"></param>
        /// <param name="failedCallback"></param>
        [TTVersion(WebGLMethod="starkLogin")]
        public static void Login(TTAccount.OnLoginSuccessCallback successCallback, TTAccount.OnLoginFailedCallback failedCallback)
        {
            // Uses ?. on the account manager, so if GetAccountManager returns null, nothing is
            // called and neither login callback fires.
            TTInner.GetAccountManager()?.Login(successCallback, failedCallback);
        }

        /// <summary>
        /// 授权接口
        /// </summary>
        [TTVersion(WebGLMethod="authorize")]
        public static void Authorize(string scope, Action<string> success, Action<string, string> fail)
        {
            // The scope and both callbacks are forwarded without checks.
            TTInner.Authorize(scope, success, fail);
        }

        /// <summary>
        /// 获取用户订阅设置
        /// </summary>
        [TTVersion(WebGLMethod = "requestSubscribeMessage")]
        public static void RequestSubscribeMessage(TTRequestSubscribeMessageParam param = null)
        {
            // Same null-to-default replacement as GetRevisitMissionReward.
            TTInner.RequestSubscribeMessage(param ?? new TTRequestSubscribeMessageParam());
        }

        /// <summary>
        /// 获取游戏生命周期
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.44.0", IsSupportWebGL = true)]
        public static TTAppLifeCycle GetAppLifeCycle()
        {
            // Returns the lifecycle object from TTInner; SetOnBeforeExitAppListener below goes
            // through the same getter.
            return TTInner.GetTTAppLifeCycle();
        }

        /// <summary>
        /// 监听小游戏退出
        /// </summary>
        /// <param name="onBeforeExitApp">游戏实现的回调函数，return true让系统自动关闭游戏，return false时游戏会继续运行</param>
        [TTVersion(WebGLMethod = "onBeforeExitMiniProgram")]
        public static void SetOnBeforeExitAppListener(System.Func<bool> onBeforeExitApp)
        {
            // There is no ?. here, so GetTTAppLifeCycle must return a non-null object for the
            // listener to be set.
            TTInner.GetTTAppLifeCycle().SetOnBeforeExitAppListener(onBeforeExitApp);
        }

        /// <summary>
        /// 获取文件管理器
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public static TTFileSystemManager GetFileSystemManager()
        {
            // Returned exactly as obtained from TTInner, with no null check.
            return TTInner.GetTTFileSystemManager();
        }

        /// <summary>
        ///清空本地所有文件缓存
        /// </summary>
        /// <param name="callback">清空成功或失败的回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public static void CleanAllFileCache(System.Action<bool> callback)
        {
            // The callback receives a bool from the inner implementation; this method reports
            // nothing on its own.
            TTInner.CleanAllFileCache(callback);
        }

        /// <summary>
        ///网络请求
        /// </summary>
        /// <param name="url">网络请求的url</param>
        /// <param name="options">请求的方法：POST或者HTTP，data，数据内容， isCrypt：是否加密，</param>
        /// <param name="success">网络请求结果，此处应该返回string类型，需要外部进行自行转换为json格式，string格式类似于{"errCode":618302,"errMsg":"url is empty}</param>
        /// <param name="fail">网络请求失败，调用对应的api</param>
        /// <returns></returns>
        [TTVersion(WebGLMethod = "request")]
        [Obsolete("请使用Unity提供的网络能力，后面迭代过程中会废弃该接口")]
        public static int Request(string url, TTRequest.InnerOptions options, System.Action<TTRequest.Response> success, System.Action<TTRequest.Response> fail)
        {
            // The int? result is boxed into Convert.ToInt32(object). When GetTTRequest returns
            // null, ?. yields null and Convert turns it into 0; otherwise the request's own return
            // value comes back.
            return Convert.ToInt32(TTInner.GetTTRequest()?.Request(url, options, success, fail));
        }

        /// <summary>
        ///保存指定对象。
        /// </summary>
        /// <param name="serializableObject">可序列化的类型对象</param>
        /// <param name="saveName">对象的标识 类型不同则不需要设置 相同类型的存档</param>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static bool Save<T>(T serializableObject, string saveName = "")
        {
            // The saveName is passed through unchanged; building the key and serializing the
            // object are left to TTInner.Save.
            return TTInner.Save(serializableObject, saveName);
        }

        /// <summary>
        ///加载指定对象。如果没有找到，则返回类型的默认值
        /// </summary>
        /// <param name="saveName">对象的标识,类型不同则不需要设置 相同类型的存档</param>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static T LoadSaving<T>(string saveName = "")
        {
            // Same forwarding as Save, but T must be given explicitly because there is no argument
            // to infer it from.
            return TTInner.LoadSaving<T>(saveName);
        }

        /// <summary>
        ///删除指定对象的存档。如果没有找到存档，啥也不会发生。
        /// </summary>
        /// <param name="saveName">对象的标识，类型不同则不需要设置 相同类型的存档</param>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static void DeleteSaving<T>(string saveName = "")
        {
            // As with LoadSaving, T must be given explicitly.
            TTInner.DeleteSaving<T>(saveName);
        }

        /// <summary>
        ///删除所有save数据
        /// </summary>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static void ClearAllSavings()
        {
            // Takes no type argument and no saveName, unlike DeleteSaving.
            TTInner.ClearAllSavings();
        }

        /// <summary>
        /// 获取导出数据占用的磁盘空间大小。
        /// </summary>
        /// <returns></returns>
        [TTVersion(WebGLMethod = "getUserdataDir")]
        public static long GetSavingDiskSize()
        {
            return TTInner.GetSavingDiskSize();
        }

        // 提供网络能力事件和数据API
        #region 网络数据

        /// <summary>
        /// 获取网络状态
        /// </summary>
        [TTVersion(WebGLMethod = "getNetworkType")]
        public static void GetNetWorkType(GetNetworkTypeParam param)
        {
            // Uses ?., so a null network service makes this a no-op and nothing is reported back.
            TTInner.GetNetworkService()?.GetNetworkType(param);
        }

        /// <summary>
        /// 监听网络状态变化
        /// </summary>
        [TTVersion(WebGLMethod = "onNetworkStatusChange")]
        public static void OnNetworkStatusChange(OnNetworkStatusChangeCallback callback)
        {
            // Registration also uses ?., so without a network service the callback is never
            // registered.
            TTInner.GetNetworkService()?.OnNetworkStatusChange(callback);
        }

        /// <summary>
        /// Unlike the two methods above, this method and the next two call GetNetworkService()
        /// without ?., so they need a non-null service. The default null callback is forwarded as
        /// is.
        /// </summary>
        [TTVersion(WebGLMethod = "offNetworkStatusChange")]
        public static void OffNetworkStatusChange(OnNetworkStatusChangeCallback callback = null)
        {
            TTInner.GetNetworkService().OffNetworkStatusChange(callback);
        }

        [TTVersion(WebGLMethod = "onNetworkWeakChange")]
        public static void OnNetworkWeakChange(OnNetworkWeakChangeCallback callback)
        {
            TTInner.GetNetworkService().OnNetworkWeakChange(callback);
        }

        /// <summary>
        /// 取消监听网络弱状态变化回调
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(WebGLMethod = "offNetworkWeakChange")]
        public static void OffNetworkWeakChange(OnNetworkWeakChangeCallback callback = null)
        {
            TTInner.GetNetworkService().OffNetworkWeakChange(callback);
        }
        #endregion

        #region feed
        /// <summary>
        /// 获取信息流管理器
        /// </summary>
        [TTVersion(IsSupportWebGL = true)]
        public static TTFeedManager GetFeedManager()
        {
            // Returned without a null check; the two feed methods below use ?. on the same getter.
            return TTInner.GetFeedManager();
        }

        [TTVersion(WebGLMethod = "onFeedStatusChange", MinClientVersion = "45.2.0")]
        public static void OnFeedStatusChange(OnFeedStatusChangeCallback callback)
        {
            // With ?., a null feed manager silently drops the registration.
            TTInner.GetFeedManager()?.OnFeedStatusChange(callback);
        }

        [TTVersion(WebGLMethod = "offFeedStatusChange", MinClientVersion = "45.2.0")]
        public static void OffFeedStatusChange(OnFeedStatusChangeCallback callback = null)
        {
            // A null callback, which is the default, is passed on for the feed manager to
            // interpret.
            TTInner.GetFeedManager()?.OffFeedStatusChange(callback);
        }
        #endregion

        /// <summary>
        /// 获取本地数据存储实例
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public static TTPlayerPrefs PlayerPrefs
        {
            // Each read asks TTInner again instead of storing the instance.
            get { return TTInner.PlayerPrefs; }
        }

        /// <summary>
        /// 加入收藏栏
        /// </summary>
        /// <param name="csCallback">回调</param>
        [TTVersion(WebGLMethod = "addShortcut")]
        public static void AddShortcut(Action<bool> csCallback, bool showToastTipsIfFailed = true)
        {
            // Maps to TTInner.CreateShortcut; showToastTipsIfFailed defaults to true and is
            // forwarded along with the callback.
            TTInner.CreateShortcut(csCallback, showToastTipsIfFailed);
        }

        /// <summary>
        /// 获得快捷方式奖励
        /// </summary>
        [TTVersion(WebGLMethod = "getShortcutMissionReward")]
        public static void GetShortcutMissionReward(GetShortcutMissionRewardParam param)
        {
            TTInner.GetShortcutMissionReward(param);
        }

        /// <summary>
        /// 创建激励视频广告
        /// </summary>
        /// <param name="param">创建参数</param>
        [TTVersion(WebGLMethod = "ShowExcitingVideoAd")]
        public static TTRewardedVideoAd CreateRewardedVideoAd(CreateRewardedVideoAdParam param)
        {
            // There is no ?. on GetTTAdManager, so the ad manager must exist; the created ad
            // object is returned to the caller.
            return TTInner.GetTTAdManager().CreateRewardedVideoAd(param);
        }

        /// <summary>
        /// 展示插屏广告
        /// </summary>
        /// <returns></returns>
        [TTVersion(WebGLMethod = "createInterstitialAd")]
        public static TTInterstitialAd CreateInterstitialAd(CreateInterstitialAdParam param)
        {
            // Same path as CreateRewardedVideoAd, returning the interstitial ad object.
            return TTInner.GetTTAdManager().CreateInterstitialAd(param);
        }

        /// <summary>
        /// 分享
        /// </summary>
        /// <param name="param">分享需要的参数</param>
        [TTVersion(WebGLMethod = "shareAppMessage")]
        public static void ShareAppMessage(ShareAppMessageParam param)
        {
            TTInner.ShareAppMessage(param);
        }

        /// <summary>
        /// 触发键盘的onInput事件的回调
        /// 注册获取键盘输入事件的回调
        /// 在 onKeyboardInput 事件回调触发之前，必须先调用 ShowKeyboard 方法呼出键盘。
        /// </summary>
        [TTVersion(IsSupportWebGL = true)]
        public static event TTKeyboard.OnKeyboardInputEvent OnKeyboardInput
        {
            // Each add or remove calls GetTTKeyboard again and changes the event on the object it
            // returns. Removing a handler therefore detaches it only if the same keyboard object
            // is returned both times.
            add => TTInner.GetTTKeyboard().onKeyboardInputEvent += value;
            remove => TTInner.GetTTKeyboard().onKeyboardInputEvent -= value;
        }
        /// <summary>
        /// 触发键盘的onConfirm事件的回调
        /// 注册键盘完成输入事件回调
        ///在 onKeyboardConfirm 事件回调触发之前，必须先调用 ShowKeyboard 方法呼出键盘。
        /// </summary>
        [TTVersion(IsSupportWebGL = true)]
        public static event TTKeyboard.OnKeyboardConfirmEvent OnKeyboardConfirm
        {
            // Same forwarding pattern as OnKeyboardInput, applied to the confirm event.
            add => TTInner.GetTTKeyboard().onKeyboardConfirmEvent += value;
            remove => TTInner.GetTTKeyboard().onKeyboardConfirmEvent -= value;
        }

        /// <summary>
        /// 触发键盘的onComplete事件的回调
        /// 注册键盘收起事件回调
        /// 在 onKeyboardComplete 事件回调触发之前，必须先调用 ShowKeyboard 方法呼出键盘。
        /// </summary>
        [TTVersion(IsSupportWebGL = true)]
        public static event TTKeyboard.OnKeyboardCompleteEvent OnKeyboardComplete
        {
            add => TTInner.GetTTKeyboard().onKeyboardCompleteEvent += value;
            remove => TTInner.GetTTKeyboard().onKeyboardCompleteEvent -= value;
        }


        /// <summary>
        /// 显示键盘。
        /// Platform:iOS，Android，DPW，Playable
        /// </summary>
        /// <param name="options">如果此参数未提供或为空，则将使用默认值。</param>
        /// <param name="onSuccess">接口调用成功的回调。</param>
        /// <param name="onError">接口调用失败的回调。</param>
        [TTVersion(WebGLMethod = "showKeyboard")]
        public static void ShowKeyboard([CanBeNull] TTKeyboard.ShowKeyboardOptions options = null, [CanBeNull] Action onSuccess = null, [CanBeNull] Action<string> onError = null)
        {
            // All three arguments may be null. With ?., a null keyboard means neither onSuccess
            // nor onError is called.
            TTInner.GetTTKeyboard()?.ShowKeyboard(options, onSuccess, onError);
        }

        /// <summary>
        /// 隐藏键盘。
        /// 当键盘输入完成，或者主动关闭后，会触发键盘事件回调。
        /// Platform:iOS，Android，DPW
        /// </summary>
        /// <param name="onSuccess">接口调用成功的回调。</param>
        /// <param name="onError">接口调用失败的回调。</param>
        [TTVersion(WebGLMethod = "hideKeyboard")]
        public static void HideKeyboard([CanBeNull] Action onSuccess = null, [CanBeNull] Action<string> onError = null)
        {
            // Follows the same ?. rule as ShowKeyboard.
            TTInner.GetTTKeyboard()?.HideKeyboard(onSuccess, onError);
        }
        #endregion

        #region game

        /// <summary>
        /// 设置setPreferredFramesPerSecond 帧率
        /// 设置setPreferredFramesPerSecond 帧率
        /// </summary>
        /// <param name="fps">帧率</param>
        [TTVersion(WebGLMethod = "setPreferredFramesPerSecond")]
        public static void SetPreferredFramesPerSecond(int fps)
        {
            // The fps value is forwarded without any range check.
            TTInner.SetPreferredFramesPerSecond(fps);
        }

        /// <summary>
        /// 短振动
        /// 触发短振动
        /// </summary>
        /// <param name="param">调用参数</param>
        [TTVersion(WebGLMethod = "vibrateShort", MinClientVersion = "43.8.0")]
        public static void VibrateShort(VibrateShortParam param)
        {
            // There is no ?. on GetVibrateService, so the service must be non-null.
            TTInner.GetVibrateService().VibrateShort(param);
        }

        /// <summary>
        /// 长振动
        /// 触发长振动
        /// </summary>
        /// <param name="param">调用参数</param>
        [TTVersion(WebGLMethod = "vibrateLong", MinClientVersion = "43.8.0")]
        public static void VibrateLong(VibrateLongParam param)
        {
            // Same path as VibrateShort, for the long variant.
            TTInner.GetVibrateService().VibrateLong(param);
        }

        #endregion
    }
}
