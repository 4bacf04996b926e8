/*
 * Declares the rewarded video ad calls of a native module, together with an event that carries
 * state changes. Every call returns a Task of CallResult.
 */
using System;
using System.Threading.Tasks;
using static TTSDK.JsNativeModulesHelper;

namespace TTSDK.Modules
{
    [NativeModule]
    interface IJsNativeRewardedVideoAdModule
    {
        event Action<JsRewardedVideoAdStateChange> OnRewardedVideoAdStateChanged;

        /// <summary>
        /// Create, load, ShowExcitingVideoAd and destroy all take JsRewardedVideoAdParam.
        /// </summary>
        Task<CallResult> createRewardedVideoAd(TTSDK.JsRewardedVideoAdParam param, CallBridgeOptions options);
        Task<CallResult> loadRewardedVideoAd(TTSDK.JsRewardedVideoAdParam param, CallBridgeOptions options);
        Task<CallResult> ShowExcitingVideoAd(TTSDK.JsRewardedVideoAdParam param, CallBridgeOptions options);
        Task<CallResult> destroyRewardedVideoAd(TTSDK.JsRewardedVideoAdParam param, CallBridgeOptions options);
    }
}
