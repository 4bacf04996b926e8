/*
 * Defines the banner-ad pieces shared by the Unity and JS sides. It has a lifecycle state enum,
 * string constants for operations and callback states, and IBannerAd, which adds a style to the
 * public banner interface. It also declares a native module whose create, operate and update calls
 * take bridge options and whose event reports state changes.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// 可用的广告状态
    /// </summary>
    internal enum AdState
    {
        /// <summary>
        /// As the first member, None is zero and so is the value of an unset AdState field.
        /// </summary>
        None,
        Loading,
        Loaded,
        Closed,
        Error,
        Destroyed,
    }

    /// <summary>
    /// 广告配置状态
    /// 用于标志 JS 广告的各种操作
    /// </summary>
    internal static class AdConstants
    {
        /// <summary>
        /// Operation names and callback-state names share the string "show", so a bare value does
        /// not show which set it came from.
        /// </summary>
        public const string OpCreate = "create";
        public const string OpShow = "show";
        public const string OpHide = "hide";
        public const string OpLoad = "load";
        public const string OpDestroy = "destroy";

        public const string CallbackStateLoaded = "loaded";
        public const string CallbackStateShow = "show";
        public const string CallbackStateClose = "close";
        public const string CallbackStateResize = "resize";
        public const string CallbackStateError = "error";
    }

    /// <summary>
    /// Unity侧的广告实现必须继承接口，主要用于兼容unity广告与小游戏广告
    /// </summary>
    /// <seealso cref="TTSDK.TTBannerAd" />
    internal interface IBannerAd : TTBannerAd
    {
        TTBannerStyle Style { get; }
    }

    /// <summary>
    /// Native 底层广告接口，只能用该接口处理相关业务
    /// </summary>
    [NativeModule]
    internal interface IJsNativeBannerAdModule
    {
        event Action<JsBannerAdStateChange> OnBannerAdStateChanged;

        /// <summary>
        /// Each call takes CallBridgeOptions beside its param and resolves to an untyped
        /// CallResult; operate and update take the same OperateBannerAdParam.
        /// </summary>
        Task<CallResult> createBannerAd(CreateBannerAdParam param, CallBridgeOptions options);

        Task<CallResult> operateBannerAd(OperateBannerAdParam param, CallBridgeOptions options);

        Task<CallResult> updateBannerAd(OperateBannerAdParam param, CallBridgeOptions options);
    }
}
