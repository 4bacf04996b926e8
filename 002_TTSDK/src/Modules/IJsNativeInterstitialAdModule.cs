/*
 * Declares the interstitial ad calls of a native module, together with an event that carries state
 * changes. Every call completes asynchronously with a CallResult.
 */
using System;
using System.Threading.Tasks;
using static TTSDK.JsNativeModulesHelper;

namespace TTSDK.Modules
{
    [NativeModule]
    interface IJsNativeInterstitialAdModule
    {
        event Action<JsInterstitialAdStateChange> OnInterstitialAdStateChanged;

        Task<CallResult> loadInterstitialAd(TTSDK.JsCreateInterstitialAdParam param, CallBridgeOptions options);

        Task<CallResult> createInterstitialAd(TTSDK.JsCreateInterstitialAdParam param, CallBridgeOptions options);

        Task<CallResult> showInterstitialAd(TTSDK.JsCreateInterstitialAdParam param, CallBridgeOptions options);

        /// <summary>
        /// All four calls, including destroy, take JsCreateInterstitialAdParam.
        /// </summary>
        Task<CallResult> destroyInterstitialAd(TTSDK.JsCreateInterstitialAdParam param, CallBridgeOptions options);
    }
}
