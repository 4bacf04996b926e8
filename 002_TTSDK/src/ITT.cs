/*
 * Declares the full surface of the host-features API as one abstract class. Each platform supplies
 * a subclass that overrides the abstract members: accessors for manager objects such as recorder,
 * ads, payments, clipboard and window listener, and callback-based calls for sharing, shortcuts,
 * navigation and customer service. A few members are concrete here and behave the same on every
 * platform: the version properties, the shared log accessor, the launch-option copy and the
 * not-supported notice. Members carry TTVersion attributes that record a minimum Android container
 * version or a WebGL method name. The request and result types for subscribing to live replay
 * messages are declared after the class.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Scripting;

namespace TTSDK
{
    /// <summary>
    /// Every abstract member must be overridden by any concrete subclass, including the members of
    /// the region at the end. Adding an abstract member here therefore requires every platform
    /// implementation to add it too, or those subclasses no longer compile. The concrete members do
    /// not depend on which subclass is in use: they read static data (Version, TTVersions,
    /// TTSDKInner.s_ContainerEnv, TTSDKLog.Instance).
    /// </summary>
    internal abstract class ITTAPI
    {
        /// <summary>
        /// Read by SDKVersion, so changing this value changes what every platform reports as the
        /// SDK version.
        /// </summary>
        internal static readonly string Version = "6.3.9";
        /// <summary>
        /// Within this class, used only as the log tag for ShowNotSupportMessage.
        /// </summary>
        private static string TAG = "ITTAPI";


        /// <summary>
        /// 获取录屏管理器。
        /// </summary>
        /// <returns>TTGameRecorder</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public abstract TTGameRecorder GetTTGameRecorder();
        /// <summary>
        /// 获取录音管理器
        /// 每个字节小游戏只有一个录音管理器，调用TTSDK这个类的GetRecorderManager方法获取
        /// 录音发生了中断被小程序终止时，小程序重新回到前台后录音不能继续，要重新开始
        /// </summary>
        /// <returns>RecorderManager</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public abstract TTRecorderManager GetTTRecorderManager();

        /// <summary>
        /// 接口调用结果回调
        /// </summary>
        /// <param name="success">接口调用成功的回调。</param>
        /// <param name="fail">接口调用失败的回调：第一个string：errorCode，任意接口，如权限控制，广告加载，频率控制，接口调用等错误；第二个string：errorMsg，任意接口，如权限控制，广告加载，频率控制，接口调用等错误</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.31.0",WebGLMethod= "authorize")]
        public abstract void Authorize(
            string scope,
            Action<string> success, Action<string, string> fail);
        /// <summary>
        /// 获取 ttadManager 对象，TTSDK.GetTTAdManager() 允许创建激励视频广告（Reward Video）和插屏广告（Interstitial Ad）
        /// </summary>
        /// <returns>ttAdManager</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public abstract TTAdManager GetTTAdManager();

        /// <summary>
        /// The attribute records a minimum Android container version of 5.27.0 and WebGL support.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.27.0", IsSupportWebGL = true)]
        public abstract TTRequest GetTTRequest();

        /// <summary>
        /// 获取 Account 对象，TTSDK.GetAccountManager() 允许获取 当前的 userInfo
        /// </summary>
        /// <returns>Account</returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public abstract TTAccount GetAccountManager();

        /// <summary>
        /// 关注指定抖音用户
        /// </summary>
        /// <param name="followCallback">成功关注的回调</param>
        /// <param name="errCallback">关注失败的回调</param>
        /// <param name="showToastTipsIfFailed">是否自动弹出ToastTips，默认false。true：关注失败时弹出默认Toast；false:关注失败时不弹出默认Toast。</param>
        ///
        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "FollowAwemeUserProfile")]
        public abstract void FollowObbeVanUserProfile( Action followCallback, Action<int, string> errCallback,bool showToastTipsIfFailed = true);

        /// <summary>
        /// 创建快捷方式
        /// </summary>
        /// <param name="csCallback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "addShortcut")]
        public abstract void CreateShortcut(Action<bool> csCallback, bool showToastTipsIfFailed = true);

        /// <summary>
        /// 快捷方式是否已存在
        /// </summary>
        /// <param name="isExistCallback">异步的数据</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.1", WebGLMethod = "checkShortcut")]
        public abstract void IsShortcutExist(Action<bool> isExistCallback);

        /// <summary>
        /// 获取快捷方式的奖励
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "getShortcutMissionReward")]
        public abstract void GetShortcutMissionReward(GetShortcutMissionRewardParam param);

        /// <summary>
        /// 分享
        /// </summary>
        /// <param name="param">分享参数标准</param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "shareAppMessage")]
        public abstract void ShareAppMessage(ShareAppMessageParam param);
        /// <summary>
        /// 获取振动模块
        /// </summary>
        /// <returns></returns>
        public abstract TTVibrateService GetVibrateService();


        /// <summary>
        /// 获取 TTShare 对象
        /// </summary>
        /// <returns>TTShare</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.1", IsSupportWebGL = true)]
        public abstract TTShare GetTTShare();
        /// <summary>
        /// 检查是否关注指定抖音账号，结果回调在主线程 - zenlarex.user.isFollowObbevan
        /// </summary>
        /// <param name="callback">检查是否关注指定抖音账号的回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.3", WebGLMethod = "isFollowObbevan")]
        public abstract void IsFollowObbevan(Action<bool> callback);
        
         /// <summary>
        /// 检查当前用户是否已绑定抖音账号
        /// </summary>
        /// <param name="callback">检查结果回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.14", WebGLMethod = "hasBoundObbevan")]
        public abstract void HasBoundObbevan(Action<bool> callback);

        /// <summary>
        ///  获取 TTFavorite 对象
        /// </summary>
        /// <returns>TTFavorite</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.3")]
        public abstract TTFavorite GetTTFavorite();

        /// <summary>
        /// 监听运营号后台发布的指令。
        /// </summary>
        /// <param name="onCommand">事件回调函数：第一个string：事件command；第二个list参数：发送事件时传递的参数</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.4")]
        public abstract void RegisterCommandEvent(Action<string, IList<string>> onCommand);

        /// <summary>
        /// 获取 ttPayService 对象
        /// </summary>
        /// <returns>TTPayService</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.13", IsSupportWebGL = true)]
        public abstract TTPayService GetTTPayService();

        /// <summary>
        ///  上报自定义数据
        /// </summary>
        /// <param name="eventName">自定义事件名</param>
        /// <param name="param">附加的事件参数</param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "applogReport")]
        public abstract void ReportAnalytics<T>(string eventName, Dictionary<string, T> param = null);

        /// <summary>
        /// 保存存档
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "3.10", WebGLMethod = "getUserdataDir")]
        public abstract bool Save<T>(T serializableObject, string saveName = "");

        /// <summary>
        /// 加载存档
        /// </summary>
        /// <param name="saveName">save name or null</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.10", WebGLMethod = "getUserdataDir")]
        public abstract T LoadSaving<T>(string saveName = "");

        /// <summary>
        /// 删除指定名称的存档
        /// </summary>
        /// <param name="saveName">save name or null</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.10", WebGLMethod = "getUserdataDir")]
        public abstract void DeleteSaving<T>(string saveName = "");

        /// <summary>
        /// 清空存档
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "3.10", WebGLMethod = "getUserdataDir")]
        public abstract void ClearAllSavings();

        /// <summary>
        /// 获取存档目录已经占用的磁盘空间
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "3.10", WebGLMethod = "getUserdataDir")]
        public abstract long GetSavingDiskSize();

        /// <summary>
        /// 获取 NavigateMiniGame 对象
        /// </summary>
        /// <returns>NavigateMiniGame</returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.14")]
        internal abstract TTNavigateGame GetNavigateGameModule();


        /// <summary>
        /// 跳转运营服务台页面。
        ///
        /// success stauts: Native打开客服页抛出异常  0; 客服配置列表不存在  1
        /// fail status: gson解析异常  101；传入Native的客服页URL异常  102
        /// </summary>
        /// <param name="csCallback">回调参数 success 表示是否打开成功。</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.8.0", WebGLMethod = "openCustomerPage")]
        public abstract void OpenCustomerServicePage(Action<bool> csCallback);

        /// <summary>
        /// 跳转开发者中心客服聊天窗口
        ///
        /// - title : 可选，会话页小标题，默认为 “在线客服”
        /// - skillId : 可选，技能单Id，开发者可到 开发者中心-云客服控制台 获取 skillId。SDK 默认启动抖音小游戏技能单
        /// - context : 可选，会话上下文（第一次打开会话时，自动发送到站服务端），最大 2048 个字符
        /// - sendMiniProgramMsg : 可选，会话页面是否展示小游戏卡片消息，默认为展示。
        ///    - 开发者中心-云客服控制台-接待设置-是否开启在线咨询小程序卡片

        ///
        /// </summary>
        /// <param name="param">
        /// Json example :
        /// {
        ///     "title": "", "skillId": "", "context": "", "sendMiniProgramMsg": "1"
        /// }
        /// </param>\
        [TTVersion(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "openCustomerServiceConversation")]
        public abstract void OpenCustomerServiceConversation(JsonData param, Action<bool> callback);

        /// <summary>
        /// 跳转至抖音的用户反馈页，即「联系客服」
        /// </summary>
        ///
        /// <param name="options">
        /// Json example :
        /// {
        ///     "appVersion":"7.0.0",
        ///     "attachment":"{"scene":"xxxx"}",
        ///     "issueKey":"test_issue_key",
        ///     "leafId":<leaf图ID>,
        ///     "noCategory":0,
        ///     "carryType":1,
        ///     "extraReports":{"custom_key": "custom_value"}
        /// }
        /// </param>
        ///
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "openAwemeCustomerService")]
        public abstract void OpenAwemeCustomerService(JsonData options, Action success, Action<int, string> failed);

        /// <summary>
        /// 跳转至抖音的用户反馈页，即「联系客服」
        /// </summary>
        public abstract void OpenAwemeCustomerService(OpenAwemeCustomerServiceParam param);

        /// <summary>
        /// 游戏视频跳转。
        /// </summary>
        /// <param name="videoId">需要跳转的游戏视频 id</param>
        /// <param name="jumpCallback">回调参数 success 表示是否打开成功。</param>
        [TTVersion(MinTTContainerAndroidVersion = "5.14.0", WebGLMethod = "navigateToVideoView")]
        public abstract void NavigateToVideoView(string videoId, Action<bool> jumpCallback);

        /// <summary>
        /// 跳转另外一个小游戏
        /// </summary>
        public abstract void NavigateToMiniProgram(NavigateToMiniProgramParam param);

        /// <summary>
        /// 退出App
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.16.0", WebGLMethod = "exitApp")]
        public abstract void ExitApp(bool showDialog = false, Action<bool> callback = null);

        /// <summary>
        /// 退出并重启小游戏
        /// Unity 特殊实现
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "restartMiniProgramSync")]
        public abstract bool RestartMiniProgramSync();

        /// <summary>
        /// 获取系统信息
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.28.0", WebGLMethod = "getSystemInfoSync")]
        public abstract TTSystemInfo GetSystemInfo();

        /// <summary>
        /// 监听加速度计数据
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.16.0", WebGLMethod = "startAccelerometer")]
        public abstract void StartAccelerometer(OnAccelerometerChanged onAccelerometerChanged, Action<bool, string> statusCallback = null);

        /// <summary>
        /// 停止监听加速度数据
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.16.0", WebGLMethod = "stopAccelerometer")]
        public abstract void StopAccelerometer(Action<bool, string> statusCallback = null);

        /// <summary>
        /// 获取陀螺仪
        /// </summary>
        /// <returns>陀螺仪对象TTGyroscope</returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.37.0", IsSupportWebGL = true)]
        public abstract TTGyroscope GetTTGyroscope();

        

        /// <summary>
        /// 宿主原生方法
        /// </summary>
        /// <param name="methodName">方法名称：
        /// - "getStatusBarHeight"  获取当前设备状态栏高度(value : Int)
        /// - “getNavigationBarHeight” 获取当前设备底部导航栏高度(value : Int)
        /// - "startMagicWindow"   游戏开启魔法界面(value : Boolean, 返回true,则代表游戏支持魔法界面开启请求,若返回false则不支持) </param>
        /// <param name="extra"></param>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.17.0", WebGLMethod = "callHostMethod")]
        public abstract void CallHostMethod(string methodName, JsonData extra,
            Action<bool, JsonData> statusCallback = null);

        /// <summary>
        /// 通过 Sheme 跳转到其它小游戏，其它小程序或者原生页面
        /// </summary>
        /// <param name="param"></param>
        /// <param name="statusCallback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "5.17.0", WebGLMethod = "openSchema")]
        public abstract void OpenSchema(JsonData param, Action<bool, string> statusCallback = null);

        /// <summary>
        /// 敏感词校验
        /// </summary>
        /// <param name="word">要检测的字符串</param>
        /// <param name="checkSuccess">接口调用成功</param>
        /// <param name="checkFail">接口调用失败</param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public abstract void SensitiveWordCheck(string word, Action<bool> checkSuccess, Action<string> checkFail);

        /// <summary>
        /// 敏感词过滤
        /// </summary>
        /// <param name="word">要检测的字符串</param>
        /// <param name="callback">接口调用回调：第一个int：错误码，成功返回0，失败返回-1；第二个string：返回被过滤后的文本；第三个TTSDKJSONObject：返回命中敏感词的列表</param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public abstract void ReplaceSensitiveWords(string word, Action<int, string, JsonData> callback);

        /// <summary>
        ///  获取 TTKeyboard 对象，仅支持在抖音 APP 或 抖音编辑器上运行
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", IsSupportWebGL = true)]
        public abstract TTKeyboard GetTTKeyboard();

        /// <summary>
        ///  仅支持在抖音 APP 或 抖音编辑器上运行
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", IsSupportWebGL = true)]
        public abstract TTInput GetTTInput();

        /// <summary>
        /// 获取 TTInvite 对象
        /// </summary>
        /// <returns>TTInvite</returns>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", IsSupportWebGL = true)]
        public abstract TTInvite GetTTInvite();

        /// <summary>
        /// 添加 API：
        /// - Android 容器版本支持版本号 >= 5.36.0
        /// - iOS 容器支持版本号 >= 27.0.0
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.36.0", WebGLMethod = "addHostEventListener")]
        public abstract TTHostEvent GetTTHostEvent();

        /// <summary>
		/// 添加 App 生命周期监听 API：
        ///  - Android 容器版本支持版本号 >= 5.44.0
        ///  - iOS 容器支持版本号 >= 29.1.0
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.44.0", IsSupportWebGL = true)]
        public abstract TTAppLifeCycle GetTTAppLifeCycle();

        /// <summary>
        /// 直播间排行榜功能的 API，支持直播模式（即 gameZoneId 为 2）下使用：（Android 容器版本支持版本号 >= 5.39.0）
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.39.0", IsSupportWebGL = true)]
        public abstract TTRank GetTTRank();

        /// <summary>
        /// 获取直播间信息
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.40.0", WebGLMethod = "getRoomInfo")]
        public abstract void GetRoomInfo(Action<bool, JsonData> statusCallback);

        /// <summary>
        /// 添加格子玩法面板功能的 API（Android 容器版本支持版本号 >= 5.42.0）
        /// 为游戏提供一个展示格子玩法面板的能力，使开发者可以自己实现自运营的格子逻辑，而非使用平台的格子。
        /// 不依赖直播运营号能力，在普通直播中也可以使用。
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.42.0", IsSupportWebGL = true)]
        public abstract TTGridGamePanelManager GetTTGridGamePanelManager();
        /// <summary>
        /// 获取文件系统管理器
        /// 
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public abstract TTFileSystemManager GetTTFileSystemManager();

        /// <summary>
        /// 清理所有文件缓存。 通过调用 TTSDK.getFileSystemManager().saveFile({tempFilePath: string, filePath:
        /// string,...}) 保存的文件、调用 gameRecorder.stop().then(res => { console.log(res.videoPath) }) 录屏保存的视频
        /// 是一级缓存。 启动小游戏时将读取二级缓存。当同时存在有多个同名文件（相同文件名不同后缀名的文件不属于同名文件）时，
        /// 先读取一级缓存，当一级缓存读取不到时再读取一级缓存。
        /// </summary>
        /// <param name="callback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public abstract void CleanAllFileCache(Action<bool> callback);

        /// <summary>
        /// 创建 UDPSocket 对象，仅支持在抖音 APP 或 抖音编辑器上运行
        /// </summary>
        /// <returns>一个 TTUDPSocket 对象</returns>
        [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "CreateUDPSocket")]
        public abstract TTUDPSocket CreateUDPSocket();

        /// <summary>
        /// return PlayerPrefs
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public abstract TTPlayerPrefs PlayerPrefs { get; }

        /// <summary>
        /// turn TTClipboard
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.43.0", IsSupportWebGL = true)]
        public abstract TTClipboard GetTTClipboard();

        /// <summary>
        /// 添加群组裂变功能的 API（Android 容器版本支持版本号 >= 5.44.0）
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.44.0", IsSupportWebGL = true)]
        public abstract TTGroup GetTTGroup();

        /// <summary>
        /// 监听设备运动数据
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.46.0", IsSupportWebGL = true)]
        public abstract TTDeviceMotion GetTTDeviceMotion();

        /// <summary>
        /// turn TTScreenManager
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.45.0", IsSupportWebGL = true)]
        public abstract TTScreenManager GetTTScreenManager();

        /// <summary>
        /// 游戏包发生竞争依赖时，TAQ SDK 上报任务到 TAQ 平台
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.45.0", IsSupportWebGL = true)]
        public abstract void TTSendToTAQ(JsonData data);


        /// <summary>
        /// 用于 AndroidTV 平台拉取宿主的系统sidebar
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.48.0", IsSupportWebGL = true)]
        public abstract TTSideBar GetTTSideBarManager();


        /// <summary>
        /// 当前流量副主播请求订阅某次游戏直播回放视频的接口（Zenlarex.Game.requestSubscribeMessage）
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "requestSubscribeMessage")]
        public abstract void RequestSubscribeMessage(TTRequestSubscribeMessageParam param = null);

        /// <summary>
        /// 获取菜单按钮边界坐标
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "6.0.0", WebGLMethod = "getMenuButtonLayout")]
        public abstract JsonData GetMenuButtonLayout();

        /// <summary>
        /// 获取 TTGoldCoinGameManager 对象 金币对象
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0", IsSupportWebGL = true)]
        public abstract TTGoldCoinManager GetTTGoldCoinGameManager();

        /// <returns>小游戏基础信息</returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.32.0", IsSupportWebGL = true)]
        public abstract JsonData GetAppInfoSync();

        /// <summary>
        /// 支持直播和普通按钮投放场景（Android 容器版本支持版本号 >= 6.5.0）
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "6.5.0", WebGLMethod = "reportScene")]
        public abstract void ReportScene(JsonData param, Action<JsonData> success = null, Action<int, string> failed = null, Action complete = null);

        /// <summary>
        /// 提供小游戏埋点的能力
        /// </summary>
        /// <param name="param"></param>
        [TTVersion(WebGLMethod = "reportEvent")]
        public abstract void ReportEvent(ReportEventParam param);

        /// <summary>
        /// 获取系统字体
        /// </summary>
        /// <param name="callback">回调函数</param>
        [TTVersion(MinTTContainerAndroidVersion = "999.999.999", WebGLMethod = "getSystemFont")]
        public abstract void GetSystemFont(Action<Font> callback);

        /// <summary>
        /// 支持创建双列信息流广告。
        /// <para>接口错误码如下：</para>
        /// <para>-1: 参数非法</para>
        /// <para>-2: 游戏中心://play/h5games?channel=media 游戏</para>
        /// <para>-3: 游戏不在白名单里</para>
        /// <para>-4: 视频广告物料不支持</para>
        /// <para>-5: 网络请求数据错误</para>
        /// <para>-6: 触发激励视频广告频控</para>
        /// <para>-7: 激励视频广告临时禁用中</para>
        /// <para>-8: 缓存的广告物料过期了</para>
        /// <para>-9: 当前时刻没有广告物料</para>
        /// <para>-10: 用户抖音设置关闭了个性化广告</para>
        /// <para>-11: 不支持的广告类型</para>
        /// <para>-12: 无法分配广告位id</para>
        /// <para>-13: 机型/版本不支持</para>
        /// <para>-14: 渲染超时</para>
        /// <para>-17: ADN该条广告返回空</para>
        /// <para>-18: ADN全部返回空</para>
        /// <para>-19: ADN未读取有限的广告源，返回空</para>
        /// </summary>
        public abstract TTFeedManager GetFeedManager();

        /// <summary>
        /// 获取 TTLiveManager 对象（Android 容器版本支持版本号 >= 5.27.0）
        /// </summary>
        /// <returns>TTLiveManager 对象</returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.27", IsSupportWebGL = true)]
        public abstract TTLiveManager GetLiveManager();

        /// <summary>
        /// 获取 TTUpdateManager 对象（Android 容器版本支持版本号 >= 6.8.0）
        /// </summary>
        /// <returns>TTUpdateManager 对象</returns>
        [TTVersion(MinTTContainerAndroidVersion = "6.8.0", IsSupportWebGL = true)]
        public abstract TTUpdateManager GetUpdateManager();

        /// <summary>
        /// 获取社群服务模块
        /// </summary>
        /// <returns></returns>
        public abstract TTUnionGroupService GetUnionGroupService();

        /// <summary>
        /// 获取网络服务模块
        /// </summary>
        /// <returns></returns>
        public abstract TTNetworkService GetNetworkService();

        /// <summary>
        /// Takes a parameter object and returns the feedback log manager. This is a different
        /// manager type from the realtime log manager that GetRealtimeLogManager returns.
        /// </summary>
        public abstract TTFeedbackLogManager GetLogManager(GetLogManagerParam param);

        /// <summary>
        /// TTRealtimeLogManagerMock in this library is one implementation of the returned type. It
        /// only writes to the local SDK log.
        /// </summary>
        public abstract TTRealtimeLogManager GetRealtimeLogManager(GetRealtimeManagerParam param);
        /// <summary>
        /// Evaluated on each read and returns the Version constant, currently "6.3.9".
        /// </summary>
        public string SDKVersion => Version;

        /// <summary>
        /// Forwards on each read to TTVersions.GameVersion without caching, so it reflects that
        /// value at the moment of the call.
        /// </summary>
        public string GameVersion => TTVersions.GameVersion;

        /// <summary>
        /// 当前游戏在抖音开放平台的游戏版本（指游戏发布版本，非SDK工程版本）。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.12", WebGLMethod = "getGamePublishVersion")]
        public string GamePublishVersion => TTVersions.GamePublishVersion;

        /// <summary>
        /// 设置锁定刷新率
        /// </summary>
        /// <param name="fps">设置值</param>
        public abstract void SetPreferredFramesPerSecond(int fps);

        /// <summary>
        /// Has no TTVersion attribute, unlike most accessors in this class.
        /// </summary>
        public abstract TTDeviceManager GetDeviceManager();
        /// <summary>
        /// 获取TTSDKLog输出对象
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        public TTSDKLog GetTTSDKLog()
        {
            // Concrete rather than abstract, so every platform returns the same shared
            // TTSDKLog.Instance.
            return TTSDKLog.Instance;
        }

        /// <summary>
        /// TTWindowListenerImpl in this library is one implementation of the returned type. Its
        /// bridge registration for resize events runs once, the first time its Instance is touched.
        /// </summary>
        public abstract TTWindowListener GetTTWindowListener();

        /// <summary>
        /// 获取一个 TTImageFileManager 实例，用于操作用户相册、相机。详见 TTImageFileManager。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "999.999.999", IsSupportWebGL = true)]
        public abstract TTImageFileManager GetTTImageFileManager();
       /// <summary>
        /// 获取启动游戏的小程序信息
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.16.0")]
        public LaunchOption GetLaunchOptionsSync()
        {
            // Copies the launch options stored in the shared container environment, in the same
            // way as ContainerEnv.GetLaunchOptionsSync. Each call returns an independent
            // LaunchOption whose Query can be changed without affecting the stored one. The method
            // assumes TTSDKInner.s_ContainerEnv and its m_LaunchOptions are both non-null.
            return TTSDKInner.s_ContainerEnv.m_LaunchOptions.GetClone();
        }

        #region 未实现的接口
        /// <summary>
        /// OpenFeedback, CheckDownloadGameEnabled and DownloadGame take only the general
        /// TTBaseParam type and return nothing.
        /// </summary>
        public abstract void OpenFeedback(TTBaseParam param);
        /// <summary>
        /// Like most members of this region, takes one parameter object and returns void, so any
        /// result must reach the caller through that object.
        /// </summary>
        public abstract void GetGameClubData(TTGetGameClubDataParam param);
        /// <summary>
        /// SetGroupTag and GetUserGroupTagInfo are plain methods on this class and are separate
        /// from the TTGroup manager returned by GetTTGroup.
        /// </summary>
        public abstract void SetGroupTag(TTSetGroupTagParam param);
        public abstract void GetUserGroupTagInfo(TTGetUserGroupTagInfoParam param);
        public abstract void CheckDownloadGameEnabled(TTBaseParam param);
        public abstract void DownloadGame(TTBaseParam param);
        /// <summary>
        /// ShowToast here takes a parameter object. It is separate from TTUIManager.ShowToast,
        /// which ShowNotSupportMessage calls directly with a string.
        /// </summary>
        public abstract void ShowToast(TTShowToastParam param);
        public abstract void HideToast(TTHideToastParam param);
        public abstract void ShowModal(TTShowModalParam param);
        public abstract void ShowActionSheet(TTShowActionSheetParam param);
        /// <summary>
        /// TTShowLoadingParam, declared with the data models, carries only a title plus the
        /// callbacks from its ICallback base; TTHideLoadingParam adds nothing to that base.
        /// </summary>
        public abstract void ShowLoading(TTShowLoadingParam param);
        public abstract void HideLoading(TTHideLoadingParam param);
        /// <summary>
        /// CheckBalance, Recharge, Pay and NavigateToBalance are declared directly on this class,
        /// apart from the TTPayService object returned by GetTTPayService; nothing shown here links
        /// the two.
        /// </summary>
        public abstract void CheckBalance(TTCheckBalanceParam param);
        public abstract void Recharge(TTRechargeParam param);
        public abstract void Pay(TTPayParam param);
        public abstract void NavigateToBalance(TTNavigateToBalanceParam param);
        /// <summary>
        /// The entrance, revisit and shortcut mission calls each take their own parameter type, so
        /// the calls cannot be mixed up at compile time.
        /// </summary>
        public abstract void StartEntranceMission(TTStartEntranceMissionParam param);
        public abstract void GetEntranceMissionReward(TTGetEntranceMissionRewardParam param);
        public abstract void GetRevisitMissionReward(TTGetRevisitMissionRewardParam param);
        public abstract void ReportMissionRewardGranted(TTReportMissionRewardGrantedParam param);
        /// <summary>
        /// This overload and the earlier GetShortcutMissionReward(GetShortcutMissionRewardParam)
        /// differ only in parameter type. A call with a bare null literal is therefore ambiguous
        /// and does not compile; the argument must be typed.
        /// </summary>
        public abstract void GetShortcutMissionReward(TTGetShortcutMissionRewardParam param);
        /// <summary>
        /// GetTTCompassManager and GetTTApp are the only members in this region that return a
        /// value.
        /// </summary>
        public abstract TTCompassManager GetTTCompassManager();
        public abstract TTAppManager GetTTApp();
        /// <summary>
        /// Unrelated to ContainerEnv.GetLocation, which takes no arguments and returns the stored
        /// m_location string.
        /// </summary>
        public abstract void GetLocation(TTGetLocationParam param);
        public abstract void ScanCode(TTScanCodeParam param);
        #endregion

        /// <summary>
        /// Static and concrete, so platform code can call it without an instance when a feature is
        /// missing from the running container. It does two things: it logs a warning that names the
        /// function, and it shows a fixed toast to the user.
        /// </summary>
        internal static void ShowNotSupportMessage(string funcName)
        {
            // For example, a funcName of "GetRoomInfo" logs "GetRoomInfo not supported in the
            // current container version" under the ITTAPI tag.
            TTSDKLog.Warning(TAG, $"{funcName} not supported in the current container version");
            // The toast text is the same for every funcName, so only the log says which function
            // was unsupported.
            TTUIManager.ShowToast("当前 Container 版本不受支持");
        }
    }
    /// <summary>
    /// 订阅类小游戏类目的游戏使用 “当前流量副主播” 开播需要订阅直播回放消息。
    /// </summary>
    public class TTRequestSubscribeMessageParam : ICallback<TTRequestSubscribeMessageResult,
        ErrorInfo, GeneralCallbackResult>
    {
        /// <summary>
        /// 是否手动订阅消息，默认 false 即自动订阅。为 true 时游戏需要手动订阅消息，不建议使用。
        /// </summary>
        public bool isManualSubscribe = false;
    }

    /// <summary>
    /// isSubscribeConfirmed is a string rather than a bool, so callers must compare its text. Its
    /// other members come from GeneralCallbackResult.
    /// </summary>
    public class TTRequestSubscribeMessageResult : GeneralCallbackResult
    {
        /// <summary>
        /// 开发者订阅直播回放视频的结果，"accept" 订阅成功，"reject" 订阅失败
        /// </summary>
        public string isSubscribeConfirmed;
    }
}
