/*
 * Declares the public contracts of the SDK's services. These cover events and delegates for
 * rewarded, banner and interstitial ads, the video ad callback interface, toast calls and the
 * container init callback. Each service region (network, engine, device orientation, live, feed,
 * logging, navigation, vibration, union groups) pairs an interface with success delegates named
 * after its methods. Pay, update, accelerometer and the customer region declare delegates only.
 * Listener pairs follow an On/Off naming, and every Off method defaults its callback to null.
 * TTVersion attributes attach version and WebGL metadata to the ad and live members.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
#region service

#region videoAD
/// <summary>
/// Receives the video ad lifecycle as plain values: a timestamp on show, an error code and message
/// on failure, and three integer times on close.
/// </summary>
public interface TTVideoAdCallback
{
    void OnVideoLoaded();
    void OnVideoShow(long timestamp);
    void OnError(int errCode, string errorMessage);
    /// <summary>
    /// Watched, effective and total time arrive as separate ints; this interface does not fix their
    /// unit.
    /// </summary>
    void OnVideoClose(int watchedTime, int effectiveTime, int duration);
}

#endregion

#region Toast

/// <summary>
/// Two toast calls, short and long, that differ only in name; both take just the message text.
/// </summary>
public interface ITTUIManager
{
    void ShowToast(string message);
    void ShowToastLong(string message);
}

#endregion

#region ContainerInit

/// <summary>
/// The handler gets the int result code and the ContainerEnv together in one call.
/// </summary>
public delegate void OnTTContainerInitCallback(int code, ContainerEnv env);

#endregion

#region TTRewardedVideoAd

/// <summary>
/// Close handlers get a single isEnded flag, unlike the argument-free AdCloseDelegate used by the
/// other ad types.
/// </summary>
public delegate void RewardedAdClosedDelegate(bool isEnded);

/// <summary>
/// Load and error events reuse the delegates declared in the banner region below; only close has a
/// rewarded-specific signature.
/// </summary>
public interface TTRewardedVideoAd
{
    event AdLoadDelegate OnLoad;
    event AdErrorDelegate OnError;
    event RewardedAdClosedDelegate OnClose;

    /// <summary>
    /// Show and Destroy set only an Android container minimum of 3.4. Load sets a client minimum
    /// and a WebGL method name instead, and IsLoaded only flags WebGL support.
    /// </summary>
    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    void Show();

    [TTVersion(MinClientVersion = "46.1.0", WebGLMethod = "loadRewardedVideoAd")]
    void Load();

    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    void Destroy();

    /// <summary>
    /// Returns a bool instead of raising an event, so callers poll it.
    /// </summary>
    [TTVersion(IsSupportWebGL = true)]
    bool IsLoaded();
}

#endregion

#region TTBannerAd

/// <summary>
/// These delegates are shared: AdLoadDelegate and AdErrorDelegate also type the rewarded and
/// interstitial ad events, and AdCloseDelegate types the interstitial close.
/// </summary>
public delegate void AdLoadDelegate();
public delegate void AdErrorDelegate(int code, string message);
public delegate void AdCloseDelegate();
/// <summary>
/// Reports the new width and height as ints.
/// </summary>
public delegate void AdResizeDelegate(int width, int height);

/// <summary>
/// Unlike the other two ad types, a banner has Hide, ReSize with a TTBannerStyle, IsInvalid and a
/// resize event, but no Load or IsLoaded. All five methods carry the same 3.4 Android container
/// minimum.
/// </summary>
public interface TTBannerAd
{
    event AdLoadDelegate OnLoad;
    event AdErrorDelegate OnError;
    event AdCloseDelegate OnClose;
    event AdResizeDelegate OnResize;

    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    void Show();

    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    void Hide();

    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    void Destroy();

    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    void ReSize(TTBannerStyle style);

    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    bool IsInvalid();
}

#endregion

#region TTInterstitialAd

/// <summary>
/// Has the same members and attributes as the rewarded ad, except that OnClose uses the
/// argument-free AdCloseDelegate.
/// </summary>
public interface TTInterstitialAd
{
    event AdLoadDelegate OnLoad;
    event AdErrorDelegate OnError;
    event AdCloseDelegate OnClose;

    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    void Show();

    [TTVersion(MinClientVersion = "46.1.0", WebGLMethod = "loadInterstitialAd")]
    void Load();

    [TTVersion(MinTTContainerAndroidVersion = "3.4")]
    void Destroy();

    [TTVersion(IsSupportWebGL = true)]
    bool IsLoaded();
}

#endregion
#region NetworkService

/// <summary>
/// GetNetworkType reports through GetNetworkSuccessResult, and the two change delegates take the
/// same result types as the native network module's two events.
/// </summary>
public delegate void GetNetworkTypeSuccessCallback(GetNetworkSuccessResult result);
public delegate void OnNetworkStatusChangeCallback(OnNetworkStatusChangeResult result);
public delegate void OnNetworkWeakChangeCallback(OnNetworkWeakChangeResult result);

/// <summary>
/// Internal like TTUnionGroupService, unlike the public service interfaces here, so only this
/// assembly can implement or call it.
/// </summary>
internal interface TTNetworkService
{
    void GetNetworkType(GetNetworkTypeParam param);
    void OnNetworkStatusChange(OnNetworkStatusChangeCallback callback);
    /// <summary>
    /// The callback defaults to null, so this can be called with no argument.
    /// </summary>
    void OffNetworkStatusChange(OnNetworkStatusChangeCallback callback = null);
    void OnNetworkWeakChange(OnNetworkWeakChangeCallback callback);
    void OffNetworkWeakChange(OnNetworkWeakChangeCallback callback = null);
}

#endregion

#region EngineService

public interface TTEngineService
{
    /// <summary>
    /// Takes a plain int, while the native setPreferredFramesPerSecond takes a
    /// SetPreferredFramesPerSecondParam.
    /// </summary>
    void SetPreferredFramesPerSecond(int fps);
}

#endregion

#region DeviceManager

public delegate void SetDeviceOrientationSuccessCallback(SuccessResult result);

/// <summary>
/// Each member has a lowercase Description string beside its numeric value, so both the text form
/// and 0 or 1 are available; an unset field reads as Portrait.
/// </summary>
public enum TTDeviceOrientation
{
    [System.ComponentModel.Description("portrait")]
    Portrait = 0,
    [System.ComponentModel.Description("landscape")]
    Landscape = 1,
}

public delegate void OnDeviceOrientationChangeCallback(OnDeviceOrientationChangeResult result);

public interface TTDeviceManager
{
    void SetDeviceOrientation(SetDeviceOrientationParam param);
    void OnDeviceOrientationChange(OnDeviceOrientationChangeCallback callback);
    void OffDeviceOrientationChange(OnDeviceOrientationChangeCallback callback = null);
}

#endregion

#region LiveManager

public delegate void GetLiveStatusSuccessCallback(GetLiveStatusSuccessResult result);
public delegate void OnXScreenSizeChangeCallback(OnXScreenSizeChangeResult result);
public delegate void OperateGameLiveSuccessCallback(OperateGameLiveSuccessResult result);
/// <summary>
/// Start is the only operation type, with value 0.
/// </summary>
public enum OperateGameLiveTypeEnum
{
    Start = 0,
}

public delegate void OnInstantPlayStatusChangeCallback(OnInstantPlayStatusChangeResult result);

/// <summary>
/// Has two shapes of method. CheckRoomIsValid and NavigateToLive take raw JsonData with optional
/// success, failure and complete callbacks, while the rest take typed Param objects.
/// </summary>
public interface TTLiveManager
{
    /// <summary>
    /// The failure callback gets an int code and a string message, the same pair that
    /// AdErrorDelegate carries.
    /// </summary>
    [TTVersion(MinTTContainerAndroidVersion = "5.27", WebGLMethod = "livemanager.checkRoomIsValid")]
    void CheckRoomIsValid(JsonData param, Action<JsonData> successCallback = null,
        Action<int, string> failedCallback = null, Action completeCallback = null);

    [TTVersion(MinTTContainerAndroidVersion = "5.27", WebGLMethod = "livemanager.navigateToLive")]
    void NavigateToLive(JsonData param, Action<JsonData> successCallback = null,
        Action<int, string> failedCallback = null, Action completeCallback = null);

    [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "livemanager.getLiveStatus")]
    void GetLiveStatus(GetLiveStatusParam param);

    [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "livemanager.onXScreenSizeChange")]
    void OnXScreenSizeChange(OnXScreenSizeChangeCallback callback);
    [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "livemanager.offXScreenSizeChange")]
    void OffXScreenSizeChange(OnXScreenSizeChangeCallback callback = null);
    /// <summary>
    /// The WebGLMethod here has no livemanager prefix, unlike every other member of this interface.
    /// </summary>
    [TTVersion(MinTTContainerAndroidVersion = "999.999.0", WebGLMethod = "operateGameLive")]
    void OperateGameLive(OperateGameLiveParam param);
    [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "livemanager.onInstantPlayStatusChange")]
    void OnInstantPlayStatusChange(OnInstantPlayStatusChangeCallback callback);
    [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "livemanager.offInstantPlayStatusChange")]
    void OffInstantPlayStatusChange(OnInstantPlayStatusChangeCallback callback = null);
    [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "livemanager.getLiveSetting")]
    void GetLiveSetting(GetLiveSettingParam param);
    [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "livemanager.uploadGameProgress")]
    void UploadGameProgress(UploadGameProgressParam param);
    [TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "livemanager.syncGameProgress")]
    void SyncGameProgress(SyncGameProgressParam param);
}

#endregion

#region FeedManager

public delegate void OnFeedStatusChangeCallback(OnFeedStatusChangeResult result);
public delegate void StoreFeedDataSuccessCallback(StoreFeedDataSuccessResult result);
public delegate void GetFeedDataSuccessCallback(GetFeedDataSuccessResult result);
/// <summary>
/// FeedEnter is 0 and FeedExit is 1, so an unset value reads as FeedEnter.
/// </summary>
public enum FeedStatusEnum
{
    FeedEnter = 0,
    FeedExit = 1,
}

/// <summary>
/// Mixes the same two styles as TTLiveManager. The subscribe calls take JsonData with optional
/// success, failed and complete callbacks, and the feed-data calls take typed Param objects.
/// </summary>
public interface TTFeedManager
{
    void RequestFeedSubscribe(JsonData param, Action<JsonData> success = null, Action<int, string> failed = null, Action complete = null);
    void CheckFeedSubscribeStatus(JsonData param, Action<JsonData> success = null, Action<int, string> failed = null, Action complete = null);

    void OnFeedStatusChange(OnFeedStatusChangeCallback callback);

    void OffFeedStatusChange(OnFeedStatusChangeCallback callback = null);
    void StoreFeedData(StoreFeedDataParam param);

    void GetFeedData(GetFeedDataParam param);
}

#endregion
#region LogManager

/// <summary>
/// Five level methods, each taking one string, in the same order as the Method enum's values 0 to
/// 4.
/// </summary>
public interface TTLogManagerService
{
    void Debug(string args);
    void Info(string args);
    void Log(string args);
    void Warn(string args);

    void Error(string args);
}

#endregion

#region RealtimeLogManager

/// <summary>
/// Inherits the five level methods and adds the two filter-message calls, which share their names
/// with the native realtime log module's addFilterMsg and setFilterMsg.
/// </summary>
public interface TTRealtimeLogManager : TTLogManagerService
{
    void AddFilterMsg(string msg);

    void SetFilterMsg(string msg);
}

#endregion

#region NavigateManager

public delegate void NavigateToMiniProgramSuccessCallback(NavigateToMiniProgramSuccessResult result);
/// <summary>
/// Takes one Param object; NavigateToMiniProgramSuccessCallback above takes the same success result
/// type as the native navigate call.
/// </summary>
public interface TTNavigateManager
{
    void NavigateToMiniProgram(NavigateToMiniProgramParam param);
}

#endregion

#region VibrateService

public delegate void VibrateShortSuccessCallback(VibrateShortSuccessResult result);
public delegate void VibrateLongSuccessCallback(VibrateLongSuccessResult result);

public interface TTVibrateService
{
    /// <summary>
    /// The pattern is an array of longs, and repeat defaults to -1 when omitted.
    /// </summary>
    void Vibrate(long[] pattern, int repeat = -1);

    /// <summary>
    /// Both the short and the long call take Param objects, unlike the parameterless native
    /// vibrateShort and vibrateLong.
    /// </summary>
    void VibrateShort(VibrateShortParam param);

    void VibrateLong(VibrateLongParam param);
}

#endregion

#region PayService

public delegate void RequestGamePaymentSuccessCallback(RequestGamePaymentSuccessResult result);
/// <summary>
/// Takes the same BuyGiftResult as the native pay module's onBuyGiftCallback event.
/// </summary>
public delegate void BuyGiftCallback(BuyGiftResult result);

#endregion

#region UpdateManager

/// <summary>
/// Check, apply success, apply failure and update failure take result objects, while ready and
/// apply-complete take no arguments.
/// </summary>
public delegate void OnCheckForUpdateCallback(OnCheckForUpdateResult result);
public delegate void OnApplyUpdateSuccessCallback(ApplyUpdateSuccessResult result);
public delegate void OnApplyUpdateFailCallback(ApplyUpdateFailResult result);

public delegate void OnUpdateReadyCallback();

public delegate void OnUpdateFailedCallback(OnUpdateFailedResult result);

public delegate void OnApplyUpdateCompleteCallback();

#endregion

#region Accelerometer

/// <summary>
/// Reports all three axes as doubles in one call.
/// </summary>
public delegate void OnAccelerometerChanged(double x, double y, double z);

#endregion

#region UnionGroupService

public delegate void GetUnionGroupInfoSuccessCallback(GetUnionGroupInfoSuccessResult result);
public delegate void BindUnionGroupSuccessCallback(BindUnionGroupSuccessResult result);
public delegate void UnbindUnionGroupSuccessCallback(UnbindUnionGroupSuccessResult result);
public delegate void JoinUnionGroupSuccessCallback(JoinUnionGroupSuccessResult result);


/// <summary>
/// Each method takes its own Param object, and each has a matching success delegate declared just
/// above.
/// </summary>
internal interface TTUnionGroupService
{
    void GetUnionGroupInfo(GetUnionGroupInfoParam param);

    void BindUnionGroup(BindUnionGroupParam param);

    void UnbindUnionGroup(UnbindUnionGroupParam param);

    void JoinUnionGroup(JoinUnionGroupParam param);
}

#endregion

#region OpenAwemeCustomer

public delegate void OpenAwemeCustomerSuccessCallback(OpenAwemeCustomerSuccessResult result);

#endregion
#endregion
}
