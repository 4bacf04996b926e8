/*
 * Exercises the SDK's mock answers in the editor. With every mock switch off, as the base class
 * leaves them, the calls tested here answer without any click. Switching a module on with
 * MockSetting.SwithMockModule makes the call open an on-screen window or menu instead, and the
 * test clicks a button label to choose the answer. Other tests cover player prefs kept across a
 * host restart, unsupported keyboard calls, the switch flags, and environment checks.
 */
using System;
using System.Collections.Generic;
using TTSDK;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Tests
{
    public class MockTests : PlayModeTest
    {
        public MockTests()
        {
            InitSdk();
        }

        /// <summary>
        /// Joins the host's visible lines so a test can find a label or text anywhere on screen.
        /// </summary>
        private string Screen() => string.Join("\n", Host.Screen());

        /// <summary>
        /// Clicks without first checking that the label is shown. The frames after the click let
        /// the chosen answer reach the callback before the test asserts.
        /// </summary>
        private void Click(string label, int frames = 3)
        {
            Host.Click(label);
            Host.Frame(frames);
        }

        [Fact]
        public void ReportEventAndSceneAnswer()
        {
            var got = new List<string>();
            InFrame(() =>
            {
                TT.ReportEvent(new ReportEventParam { eventName = "level", success = () => got.Add("event"), complete = () => got.Add("done") });
                TT.ReportScene(new JsonData { ["sceneId"] = 7001 }, d => got.Add("scene"), (c, m) => got.Add("failed"), () => got.Add("done"));
            });
            // The order shows that each call finishes, complete included, before the next one
            // answers.
            Assert.Equal(new[] { "event", "done", "scene", "done" }, got);
        }

        [Fact]
        public void RequestSubscribeMessageIsAccepted()
        {
            TTRequestSubscribeMessageResult result = null;
            InFrame(() => TT.RequestSubscribeMessage(new TTRequestSubscribeMessageParam { success = r => result = r }));
            // With the switches off, the subscribe request is accepted with no prompt and answers
            // within InFrame's frames.
            Assert.Equal("accept", result.isSubscribeConfirmed);
        }

        [Fact]
        public void SetPreferredFramesPerSecondSetsTargetFrameRate()
        {
            InFrame(() => TT.SetPreferredFramesPerSecond(24));
            // The preferred rate is applied directly to Application.targetFrameRate.
            Assert.Equal(24, Application.targetFrameRate);
        }

        [Fact]
        public void PayWithSwitchOffSucceedsAtOnce()
        {
            var got = new List<string>();
            InFrame(() =>
            {
                TT.CheckBalance(new TTCheckBalanceParam { amount = 6, type = "diamond", success = r => got.Add("sufficient " + r.is_sufficient) });
                TT.Pay(new TTPayParam { trade_order_id = "o1", success = r => got.Add("paid") });
            });
            // With the Pay switch off, the balance check reports sufficient and the payment
            // succeeds, both without a window.
            Assert.Equal(new[] { "sufficient True", "paid" }, got);
        }

        [Theory]
        [InlineData("支付成功", "success")]
        [InlineData("支付失败", "fail -1")]
        [InlineData("用户取消", "fail -2")]
        [InlineData("×", "fail -2")]
        public void PayWindowButtonsGiveTheirResult(string button, string expected)
        {
            MockSetting.SwithMockModule(MockModule.Pay, true);
            string got = null;
            InFrame(() => TT.Pay(new TTPayParam
            {
                trade_order_id = "order-42",
                success = r => got = "success",
                fail = e => got = "fail " + e.ErrorCode,
            }));
            // The window shows the trade order id passed to TT.Pay.
            Assert.Contains("订单号: order-42", Screen());
            Click(button);
            Assert.Equal(expected, got);
            // Every button closes the window, which is checked by the success label no longer
            // being on screen.
            Assert.DoesNotContain("支付成功", Screen());
        }

        [Fact]
        public void CheckBalanceWindowAndCloseCancelsSilently()
        {
            MockSetting.SwithMockModule(MockModule.Pay, true);
            var got = new List<string>();
            InFrame(() => TT.CheckBalance(new TTCheckBalanceParam { amount = 6, type = "diamond", success = r => got.Add("sufficient " + r.is_sufficient), complete = r => got.Add("complete") }));
            Click("余额不足");
            InFrame(() => TT.CheckBalance(new TTCheckBalanceParam { amount = 6, type = "diamond", success = r => got.Add("again"), complete = r => got.Add("complete") }));
            // Closing the second window drops that request: neither its success nor its complete
            // runs, so the list ends with the first request's two entries.
            Click("×");
            Assert.Equal(new[] { "sufficient False", "complete" }, got);
        }

        [Fact]
        public void MissionsAnswerByDefaultAndThroughTheMenu()
        {
            var got = new List<string>();
            InFrame(() =>
            {
                TT.StartEntranceMission(new TTStartEntranceMissionParam { success = r => got.Add("started") });
                TT.GetEntranceMissionReward(new TTGetEntranceMissionRewardParam { success = r => got.Add("reward") });
                TT.ReportMissionRewardGranted(new TTReportMissionRewardGrantedParam { success = r => got.Add(r.errMsg) });
            });
            // The three mission calls above answered by default. Only the revisit reward call,
            // made after Pay is switched on, opens the window checked below.
            MockSetting.SwithMockModule(MockModule.Pay, true);
            InFrame(() => TT.GetRevisitMissionReward(new TTGetRevisitMissionRewardParam { fail = e => got.Add("revisit fail"), complete = r => got.Add("complete") }));
            Assert.Contains("复访奖励可领取", Screen());
            Click("查询复访奖励失败");
            Assert.Equal(new[] { "started", "reward", "reportMissionRewardGranted:ok", "revisit fail", "complete" }, got);
        }

        [Fact]
        public void AddShortcutMenuWhenSwitchedOn()
        {
            var got = new List<bool>();
            // With Shortcut off, the call answers true at once. After Shortcut is switched on, the
            // menu lets the test choose failure.
            InFrame(() => TT.AddShortcut(ok => got.Add(ok)));
            MockSetting.SwithMockModule(MockModule.Shortcut, true);
            InFrame(() => TT.AddShortcut(ok => got.Add(ok)));
            Click("CreateShortcut-失败");
            Assert.Equal(new[] { true, false }, got);
        }

        [Fact]
        public void LoginGivesACodeOrTheChosenFailure()
        {
            var got = new List<string>();
            InFrame(() => TT.Login(code => got.Add(code), err => got.Add("failed: " + err)));
            // The default login answers with a 32-character lowercase hex code.
            Assert.Matches("^[0-9a-f]{32}$", got[0]);
            MockSetting.SwithMockModule(MockModule.Account, true);
            InFrame(() => TT.Login(code => got.Add(code), err => got.Add("failed: " + err)));
            Click("登录失败");
            Assert.Equal("failed: login failed", got[1]);
        }

        [Fact]
        public void PlayerPrefsSurviveANewHostRun()
        {
            InFrame(() =>
            {
                TT.PlayerPrefs.SetString("name", "hero");
                TT.PlayerPrefs.SetInt("level", 3);
                TT.PlayerPrefs.Save();
            });
            // Quitting and starting a new host on the same ProjectDir keeps the saved prefs.
            // InitSdk must run again before TT.PlayerPrefs can be used, as StartTests also checks.
            Host.Quit();
            StartHost();
            InitSdk();
            Assert.Equal("hero", TT.PlayerPrefs.GetString("name"));
            Assert.Equal(3, TT.PlayerPrefs.GetInt("level"));
            // DeleteKey takes effect at once: HasKey is false without another Save.
            TT.PlayerPrefs.DeleteKey("name");
            Assert.False(TT.PlayerPrefs.HasKey("name"));
        }

        [Fact]
        public void ShareAppMessageByDefaultAndThroughTheMenu()
        {
            var got = new List<string>();
            InFrame(() => TT.ShareAppMessage(new ShareAppMessageParam { Success = () => got.Add("shared") }));
            MockSetting.SwithMockModule(MockModule.Share, true);
            InFrame(() => TT.ShareAppMessage(new ShareAppMessageParam { Fail = e => got.Add("fail " + e.ErrMsg), Complete = () => got.Add("complete") }));
            Click("ShareAppMessage-失败");
            Assert.Equal(new[] { "shared", "fail Mock share error", "complete" }, got);
        }

        [Fact]
        public void KeyboardIsNotSupportedInTheMock()
        {
            var got = new List<string>();
            InFrame(() =>
            {
                TT.OnKeyboardInput += v => got.Add("input " + v);
                // Both keyboard calls fail with the same message. Neither success callback runs
                // and the input handler never fires.
                TT.ShowKeyboard(new TTKeyboard.ShowKeyboardOptions(), () => got.Add("shown"), e => got.Add(e));
                TT.HideKeyboard(() => got.Add("hidden"), e => got.Add(e));
            });
            Assert.Equal(new[] { "not support on mock mode", "not support on mock mode" }, got);
        }

        [Fact]
        public void MockSwitches()
        {
            // Turns many switches on at once, but as asserted, not NavigateToVideo.
            MockSetting.OpenAllMockModule();
            // HasFlag with two combined flags is true here, where both switches are on.
            Assert.True(MockSetting.HasFlag(MockModule.Pay | MockModule.Share));
            Assert.False(MockSetting.HasFlag(MockModule.NavigateToVideo));
            MockSetting.SwithMockModule(MockModule.Pay, false);
            Assert.False(MockSetting.HasFlag(MockModule.Pay));
            Assert.True(MockSetting.HasFlag(MockModule.Share));
            MockSetting.SwithMockModule(MockModule.None, true);
            // Clears every switch, including Share, which stayed on after only Pay was turned off.
            MockSetting.CloseAllMockModule();
            Assert.False(MockSetting.HasFlag(MockModule.Share));
        }

        [Fact]
        public void EnvironmentChecksInTheEditor()
        {
            Assert.False(TTPlatform.IsWebGL());
            Assert.False(TTPlatform.IsAndroid());
            Assert.False(TTUtils.IsContainerRuntime());
            // The editor answers from the container version the SDK declares (1.1).
            Assert.False(CanIUse.ExitMiniProgram);
            // These ask the container (canIUseSync), which serves getSystemInfoSync but not reportEvent.
            Assert.True(CanIUse.GetSystemInfo);
            // Two CanIUse checks go to the container, so one is true and one is false depending on
            // what the container serves.
            Assert.False(CanIUse.ReportEvent);
            Assert.True(System.IO.Directory.Exists(TTUtils.GetUserdateDir()));
        }
    }
}
