/*
 * Interstitial-ad bridge contract: create, load, show and destroy are asynchronous calls that each
 * return a CallResult, while ad state changes arrive separately through an event.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Modules.Impl.Ad
{
    [NativeModule]
    interface IJsNativeInterstitialAdModule
    {
        event Action<JsInterstitialAdStateChange> OnInterstitialAdStateChanged;

        /// <summary>
        /// Every call, not only create, takes JsCreateInterstitialAdParam.
        /// </summary>
        Task<CallResult> loadInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options);

        Task<CallResult> createInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options);

        Task<CallResult> showInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options);

        Task<CallResult> destroyInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options);
    }
}
