/*
 * Drives rewarded video and interstitial ads through the mock ad module by clicking its on-screen
 * buttons. Each test creates an ad whose load, error and close handlers append short strings to
 * one shared list. It then calls Load or Show, clicks the expected label, and compares that list
 * and the screen text. The constructor initializes the SDK before any test body runs.
 */
using System;
using System.Collections.Generic;
using TTSDK;

namespace TTSDK.Tests
{
    /// <summary>
    /// Rewarded video and interstitial ads: TT.Create*Ad → AdManagerNew → the mock ad
    /// modules' menus and MockAdView, clicked through the host.
    /// </summary>
    public class AdTests : PlayModeTest
    {
        /// <summary>
        /// Filled in firing order by the handlers attached in Rewarded and Interstitial. Tests
        /// compare it whole, so an extra or reordered event fails them.
        /// </summary>
        private readonly List<string> _events = new List<string>();

        public AdTests()
        {
            InitSdk();
        }

        private string Screen() => string.Join("\n", Host.Screen());

        private void Click(string label)
        {
            // Two frames let the menu draw before the label is checked, so a missing button fails
            // with the screen text in the message.
            Host.Frame(2);
            Assert.Contains(label, Screen());
            Host.Click(label);
            // The three frames after the click let the answer reach the ad's handlers before the
            // test asserts.
            Host.Frame(3);
        }

        private TTRewardedVideoAd Rewarded(string unit)
        {
            var ad = TT.CreateRewardedVideoAd(new CreateRewardedVideoAdParam { AdUnitId = unit });
            ad.OnLoad += () => _events.Add("load");
            ad.OnError += (code, msg) => _events.Add($"error {code} {msg}");
            // The close handler records whether the video ran to the end, so a watched close
            // appears as "close True".
            ad.OnClose += ended => _events.Add($"close {ended}");
            return ad;
        }

        private TTInterstitialAd Interstitial(string unit)
        {
            var ad = TT.CreateInterstitialAd(new CreateInterstitialAdParam { InterstitialAdId = unit });
            ad.OnLoad += () => _events.Add("load");
            ad.OnError += (code, msg) => _events.Add($"error {code} {msg}");
            ad.OnClose += () => _events.Add("close");
            return ad;
        }

        [Fact]
        public void RewardedAd_LoadsShowsAndClosesWatched()
        {
            MockSetting.SwithMockModule(MockModule.Ad, true);
            var ad = Rewarded("r17-watched");
            ad.Load();
            Click("Load Success");
            Assert.Equal(new[] { "load" }, _events);
            Assert.True(ad.IsLoaded());

            ad.Show();
            Click("观看完成");
            Assert.Contains("这是激励广告", Screen());
            Click("x");
            Assert.Equal(new[] { "load", "close True" }, _events);
            // Closing uses up the loaded ad, so IsLoaded is false again until the next Load.
            Assert.False(ad.IsLoaded());
            Assert.DoesNotContain("这是激励广告", Screen());
        }

        [Fact]
        public void RewardedAd_PlayFailure()
        {
            MockSetting.SwithMockModule(MockModule.Ad, true);
            var ad = Rewarded("r17-fail");
            // Show is called without Load, and the play-failure button is expected to give code -1
            // and no load event.
            ad.Show();
            Click("播放失败");
            Assert.Equal(new[] { "error -1 Mock show failed." }, _events);
        }

        [Fact]
        public void InterstitialAd_LoadsShowsAndCloses()
        {
            MockSetting.SwithMockModule(MockModule.Ad, true);
            var ad = Interstitial("r18-shown");
            ad.Load();
            Click("Load Success");
            Assert.True(ad.IsLoaded());
            ad.Show();
            Click("Show Success");
            Assert.Contains("这是插屏广告", Screen());
            Click("x");
            Assert.Equal(new[] { "load", "close" }, _events);
        }

        [Fact]
        public void InterstitialAd_LoadAndShowFailures()
        {
            var ad = Interstitial("r18-fail");
            ad.Load();
            Click("Load Failed");
            ad.Show();
            Click("Show Failed");
            Assert.Equal(new[] { "error -1 Mock load failed.", "error -1 Show failed." }, _events);
        }
    }
}
