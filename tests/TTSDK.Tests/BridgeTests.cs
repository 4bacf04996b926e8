/*
 * Checks SDK calls that go out through the bridge to the container and come back as answers:
 * system info, vibration, toasts, feed storage and subscription, a failing call, and feed-status
 * events pushed from the container. Asynchronous calls are started inside a frame with InFrame and
 * awaited with Until, which runs frames until the callback has set its variable. Console output is
 * captured for the toast test and restored in Dispose before the base class quits the host.
 */
using System;
using System.IO;
using ContainerStub;
using TTSDK;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK.Tests
{
    /// <summary>
    /// System info, feed, vibrate and toast: TT / TTUIManager → UNBridge →
    /// WebGLCallBridge → WebGlUtils → the container stand-in, answers back through
    /// UNBridge.HandleMsgFromNative.
    /// </summary>
    public class BridgeTests : PlayModeTest
    {
        /// <summary>
        /// Toasts are printed to the console, so the toast test reads them from here.
        /// </summary>
        private readonly StringWriter _out = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        public BridgeTests()
        {
            // One process plays many times here (no domain reload): services made in an earlier
            // play keep their bridge, so this play's UNBridge object, which answers arrive at, is
            // made here as the first bridge call of a fresh domain makes it.
            UNBridge.InitBridge();
            InitSdk();
            // Redirected after InitSdk, so only output from the test body lands in _out.
            Console.SetOut(_out);
        }

        public override void Dispose()
        {
            // Restored before base.Dispose, so output while the host quits goes back to the real
            // console.
            Console.SetOut(_console);
            base.Dispose();
        }

        [Fact]
        public void SystemInfoComesFromTheContainer()
        {
            var info = TT.GetSystemInfo();
            // A positive width shows that a real screen size was reported, so the equality checks
            // below are not comparing zeros.
            Assert.True(Screen.width > 0);
            Assert.Equal(Screen.width, info.screenWidth);
            Assert.Equal(Screen.height, info.screenHeight);
            Assert.Equal(SystemInfo.operatingSystemFamily.ToString().ToLowerInvariant(), info.platform);
            Assert.Equal(Screen.safeArea.width, info.safeArea.width);
        }

        [Fact]
        public void VibrateShortAndLongSucceed()
        {
            string shortMsg = null, longMsg = null;
            InFrame(() =>
            {
                TT.VibrateShort(new VibrateShortParam { Success = r => shortMsg = r.ErrMsg });
                TT.VibrateLong(new VibrateLongParam { Success = r => longMsg = r.ErrMsg });
            });
            // The two callbacks arrive asynchronously and in either order; Until waits for both.
            Until(() => shortMsg != null && longMsg != null);
            Assert.Equal("vibrateShort:ok", shortMsg);
            Assert.Equal("vibrateLong:ok", longMsg);
        }

        [Fact]
        public void ToastIsShown()
        {
            TTUIManager.ShowToast("saved");
            TTUIManager.ShowToastLong("level up");
            Host.Frame();
            Assert.Contains("[Toast] saved", _out.ToString());
            Assert.Contains("[Toast] level up", _out.ToString());
        }

        [Fact]
        public void FeedDataIsStoredAndReadBack()
        {
            var feed = TT.GetFeedManager();
            var stored = false;
            InFrame(() => feed.StoreFeedData(new StoreFeedDataParam { Scene = 1, ContentID = "c1", Status = 2, Extra = "gold", Success = r => stored = true }));
            Until(() => stored);
            GetFeedDataSuccessResult got = null;
            InFrame(() => feed.GetFeedData(new GetFeedDataParam { Scene = 1, ContentID = "c1", Success = r => got = r }));
            Until(() => got != null);
            Assert.Equal(2, got.Status);
            Assert.Equal("gold", got.Extra);

            JsonData status = null;
            // The status check starts from inside the subscribe callback, so it reads the state
            // after the subscription has been made.
            InFrame(() => feed.RequestFeedSubscribe(
                new JsonData { ["type"] = "play", ["scene"] = 1, ["contentIDs"] = new JsonData { ["0"] = "c1" } },
                ok => feed.CheckFeedSubscribeStatus(new JsonData { ["type"] = "play", ["scene"] = 1 }, r => status = r)));
            Until(() => status != null);
            Assert.True((bool)status["subscribed"]);
            Assert.Equal("c1", (string)status["contentIDs"]["0"]);
        }

        [Fact]
        public void CallTheContainerFailsReachesFail()
        {
            ErrorInfo error = null;
            // No feed data was stored under this content ID, so the container fails the call and
            // only Fail runs.
            InFrame(() => TT.GetFeedManager().GetFeedData(new GetFeedDataParam { Scene = 1, ContentID = "none", Fail = e => error = e }));
            Until(() => error != null);
            Assert.Equal(-1, error.ErrorCode);
            // The failure message starts with the API name followed by ":fail".
            Assert.StartsWith("getFeedData:fail", error.ErrMsg);
        }

        [Fact]
        public void FeedStatusReachesListenerUntilRemoved()
        {
            var seen = 0;
            FeedStatusEnum last = FeedStatusEnum.FeedEnter;
            OnFeedStatusChangeCallback listener = r => { seen++; last = r.Type; };
            TT.OnFeedStatusChange(listener);
            // Sent from the container side outside any frame; Until runs frames until the listener
            // has seen it.
            AppContainer.SendFeedStatus("feedExit");
            Until(() => seen == 1);
            Assert.Equal(FeedStatusEnum.FeedExit, last);
            TT.OffFeedStatusChange(listener);
            AppContainer.SendFeedStatus("feedEnter");
            // Three frames give the second event time to arrive. The count staying at 1 shows that
            // the removed listener no longer receives events.
            Host.Frame(3);
            Assert.Equal(1, seen);
        }
    }
}
