/*
 * Declares the banner ad calls of a native module. Each call takes its parameter object plus
 * bridge options and completes asynchronously with a CallResult.
 */
using System;
using System.Threading.Tasks;
using static TTSDK.JsNativeModulesHelper;

namespace TTSDK.Modules
{
    [NativeModule]
    interface IJsNativeBannerAdModule
    {
        event Action<JsBannerAdStateChange> OnBannerAdStateChanged;

        Task<CallResult> createBannerAd(TTSDK.CreateBannerAdParam param, CallBridgeOptions options);

        Task<CallResult> operateBannerAd(TTSDK.OperateBannerAdParam param, CallBridgeOptions options);

        /// <summary>
        /// Takes the same parameter type as operateBannerAd.
        /// </summary>
        Task<CallResult> updateBannerAd(TTSDK.OperateBannerAdParam param, CallBridgeOptions options);

    }
}
