/*
 * Rewarded-video bridge contract: create, load, show (ShowExcitingVideoAd) and destroy each take a
 * JsRewardedVideoAdParam with CallBridgeOptions and complete as a CallResult task, while ad state
 * changes arrive separately through the event.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Modules.Impl.Ad
{
    [NativeModule]
    interface IJsNativeRewardedVideoAdModule
    {
        event Action<JsRewardedVideoAdStateChange> OnRewardedVideoAdStateChanged;

        Task<CallResult> createRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options);

        Task<CallResult> loadRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options);

        Task<CallResult> ShowExcitingVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options);

        Task<CallResult> destroyRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options);
    }
}
