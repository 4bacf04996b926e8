/*
 * Stands in for the native rewarded-video module. Load and show ask the developer which outcome to
 * simulate, then raise the state-change event that JsRewardedVideoAd listens for. Each event
 * carries the caller's ad unit id and ad key, with the key repeated as InstanceId, so it passes
 * that ad's own filter. Showing opens a rewarded MockAdView and raises close only after the user
 * closes it, with the ended flags set by whether full viewing was chosen. A play failure raises
 * error without showing anything, and every path that does not throw returns a success result.
 */
namespace TTSDK.Mock.Ad
{
    using System;
    using TTSDK.Modules.Impl.Ad;
    using System.Threading.Tasks;

    class MockJsRewardedVideoAdModule : IJsNativeRewardedVideoAdModule, INativeModule
    {
        public event Action<JsRewardedVideoAdStateChange> OnRewardedVideoAdStateChanged;

        public Task<CallResult> createRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
        {
            // Create returns the registered view if one exists, so calling this again for a unit
            // is harmless.
            MockAdView.Create(param.AdUnitId, MockAdType.Rewarded);
            return Task.FromResult(CallResult.CreateSuccess(null));
        }

        public async Task<CallResult> loadRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
        {
            var selection = await TTSingletonBehaviour<MockUIUtil>.Instance.Show("激励广告预加载", new[] { "Load Success", "Load Failed" });
            if ("Load Success" == selection)
            {
                // Makes sure a view exists even if the create call was skipped.
                MockAdView.Create(param.AdUnitId, MockAdType.Rewarded);
                OnRewardedVideoAdStateChanged?.Invoke(new JsRewardedVideoAdStateChange
                {
                    State = "loaded",
                    AdUnitId = param.AdUnitId,
                    AdKey = param.AdKey,
                    InstanceId = param.AdKey
                });

                return CallResult.CreateSuccess(null);
            }
            else if ("Load Failed" == selection)
            {
                OnRewardedVideoAdStateChanged?.Invoke(new JsRewardedVideoAdStateChange
                {
                    State = "error",
                    AdUnitId = param.AdUnitId,
                    AdKey = param.AdKey,
                    InstanceId = param.AdKey,
                    Data = new JsRewardedVideoAdStateData
                    {
                        ErrCode = -1,
                        ErrMsg = "Mock load failed."
                    }
                });
                return CallResult.CreateSuccess(null);
            }
            else
            {
                throw new InvalidOperationException($"Unexpected selection: {selection}");
            }
        }

        public async Task<CallResult> ShowExcitingVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
        {
            // The three labels mean watched to the end, closed midway and play failure; each
            // comparison below must match them exactly.
            var selection = await TTSingletonBehaviour<MockUIUtil>.Instance.Show("激励广告", new[] { "观看完成", "中途关闭", "播放失败" });
            if ("观看完成" == selection)
            {
                var ad = MockAdView.Find(param.AdUnitId);
                if (ad == null)
                {
                    ad = MockAdView.Create(param.AdUnitId, MockAdType.Rewarded);
                }
                ad.Show();
                await ad.WaitClose();

                // Both ended flags are set, so a listener reading either key sees a completed
                // video; JsRewardedVideoAd counts either flag as true.
                OnRewardedVideoAdStateChanged?.Invoke(new JsRewardedVideoAdStateChange
                {
                    State = "close",
                    AdUnitId = param.AdUnitId,
                    AdKey = param.AdKey,
                    InstanceId = param.AdKey,
                    Data = new JsRewardedVideoAdStateData
                    {
                        IsEnded = true,
                        IsEndedCamel = true
                    }
                });

                return CallResult.CreateSuccess(null);
            }
            else if ("中途关闭" == selection)
            {
                var ad = MockAdView.Find(param.AdUnitId);
                if (ad == null)
                {
                    ad = MockAdView.Create(param.AdUnitId, MockAdType.Rewarded);
                }
                ad.Show();
                await ad.WaitClose();

                // Same as the watched case except that both flags are false, so the close reports
                // the video as not ended. The countdown plays no part in the outcome.
                OnRewardedVideoAdStateChanged?.Invoke(new JsRewardedVideoAdStateChange
                {
                    State = "close",
                    AdUnitId = param.AdUnitId,
                    AdKey = param.AdKey,
                    InstanceId = param.AdKey,
                    Data = new JsRewardedVideoAdStateData
                    {
                        IsEnded = false,
                        IsEndedCamel = false
                    }
                });

                return CallResult.CreateSuccess(null);
            }
            else if ("播放失败" == selection)
            {
                // No view is shown on play failure; the -1 code reaches listeners unchanged
                // through NormalizeErrorCode.
                OnRewardedVideoAdStateChanged?.Invoke(new JsRewardedVideoAdStateChange
                {
                    State = "error",
                    AdUnitId = param.AdUnitId,
                    AdKey = param.AdKey,
                    InstanceId = param.AdKey,
                    Data = new JsRewardedVideoAdStateData
                    {
                        ErrCode = -1,
                        ErrMsg = "Mock show failed."
                    }
                });
                return CallResult.CreateSuccess(null);
            }
            else
            {
                throw new InvalidOperationException($"Unexpected selection: {selection}");
            }
        }

        public Task<CallResult> destroyRewardedVideoAd(JsRewardedVideoAdParam param, CallBridgeOptions options)
        {
            // Leaves the view registered, so a later show for the unit reuses it.
            return Task.FromResult(CallResult.CreateSuccess(null));
        }
    }
}
