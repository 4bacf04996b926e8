/*
 * Stands in for the native interstitial ad module. Each load or show first asks the developer,
 * through a MockUIUtil prompt, which outcome to simulate, then raises the matching state-change
 * event. A successful show opens an interstitial MockAdView and completes only after the user
 * closes it. Failures reach listeners through the event with code -1, while the call itself still
 * returns a success result. Views are shared by ad unit id through the MockAdView registry.
 */
namespace TTSDK.Mock.Ad
{
    using System;
    using TTSDK.Modules.Impl.Ad;
    using System.Threading.Tasks;

    class MockJsInterstitialAdModule : IJsNativeInterstitialAdModule, INativeModule
    {
        public event Action<JsInterstitialAdStateChange> OnInterstitialAdStateChanged;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
        }

        public async Task<CallResult> loadInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            // Suspends until the developer picks one of the two labels; the comparisons below must
            // use the same strings.
            var selection = await TTSingletonBehaviour<MockUIUtil>.Instance.Show("Interstitial Ad Load", new[] { "Load Success", "Load Failed" });
            if ("Load Success" == selection)
            {
                var ad = MockAdView.Find(param.AdUnitId);
                if (ad == null)
                {
                    MockAdView.Create(param.AdUnitId, MockAdType.Interstitial);
                }
                // InstanceId is filled with the ad key, so listeners matching on either field see
                // the same value.
                OnInterstitialAdStateChanged?.Invoke(new JsInterstitialAdStateChange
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
                OnInterstitialAdStateChanged?.Invoke(new JsInterstitialAdStateChange
                {
                    State = "error",
                    AdUnitId = param.AdUnitId,
                    AdKey = param.AdKey,
                    InstanceId = param.AdKey,
                    Data = new JsInterstitialAdStateData
                    {
                        ErrCode = -1,
                        ErrMsg = "Mock load failed."
                    }
                });
                // The failure reaches callers only through the error event; the returned result is
                // a success.
                return CallResult.CreateSuccess(null);
            }
            else
            {
                // Any other answer from the prompt ends the call with an exception.
                throw new InvalidOperationException($"Unexpected selection: {selection}");
            }
        }

        public Task<CallResult> createInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            // Makes the view ahead of time without a prompt; an existing view for the unit is
            // kept.
            var ad = MockAdView.Find(param.AdUnitId);
            if (ad == null)
            {
                MockAdView.Create(param.AdUnitId, MockAdType.Interstitial);
            }

            return Task.FromResult(CallResult.CreateSuccess(null));
        }

        public async Task<CallResult> showInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            var selection = await TTSingletonBehaviour<MockUIUtil>.Instance.Show("Interstitial Ad", new[] { "Show Success", "Show Failed" });
            if ("Show Success" == selection)
            {
                var ad = MockAdView.Find(param.AdUnitId);
                if (ad == null)
                {
                    ad = MockAdView.Create(param.AdUnitId, MockAdType.Interstitial);
                }
                ad.Show();
                // The close event is raised only after the user presses the view's close button,
                // so this call stays pending for the whole display.
                await ad.WaitClose();

                OnInterstitialAdStateChanged?.Invoke(new JsInterstitialAdStateChange
                {
                    State = "close",
                    AdUnitId = param.AdUnitId,
                    AdKey = param.AdKey,
                    InstanceId = param.AdKey
                });

                return CallResult.CreateSuccess(null);
            }
            else if ("Show Failed" == selection)
            {
                OnInterstitialAdStateChanged?.Invoke(new JsInterstitialAdStateChange
                {
                    State = "error",
                    AdUnitId = param.AdUnitId,
                    AdKey = param.AdKey,
                    InstanceId = param.AdKey,
                    Data = new JsInterstitialAdStateData
                    {
                        ErrCode = -1,
                        ErrMsg = "Show failed."
                    }
                });
                return CallResult.CreateSuccess(null);
            }
            else
            {
                throw new InvalidOperationException($"Unexpected selection: {selection}");
            }
        }

        public Task<CallResult> destroyInterstitialAd(JsCreateInterstitialAdParam param, CallBridgeOptions options)
        {
            // Leaves the view in the registry, so a later show for the same unit reuses it.
            return Task.FromResult(CallResult.CreateSuccess(null));
        }
    }
}
