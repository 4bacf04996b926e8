using System;
using System.IO;
using Example;
using TTSDK;

namespace TTSDK.Tests
{
    /// <summary>
    /// Rules of the editor mocks written for the internal ITTAPI features (no public TT route):
    /// reached through TT.TTInner after TT.InitSDK, as the SDK's own code reaches them.
    /// </summary>
    public class RestTests : IDisposable
    {
        private readonly Host _host;

        public RestTests()
        {
            _host = new Host(Path.Combine(Path.GetTempPath(), "rest-" + Guid.NewGuid().ToString("N")));
            _host.Play();
            var inited = false;
            TT.InitSDK((code, env) => inited = true);
            for (var i = 0; i < 100 && !inited; i++) _host.Frame();
            Assert.True(inited);
        }

        public void Dispose()
        {
            _host.Quit();
        }

        [Fact]
        public void NavigationGoesToTheSlotAndIsRemembered()
        {
            var navigate = TT.TTInner.GetNavigateGameModule();
            var failed = 0;
            navigate.NavigateToTargetGame(0, (appId, time) => { }, () => failed++, "");
            Assert.Equal(1, failed);

            navigate.SetNavigateGameInfo("tt-target", null, "", "", "", "ff", NavigateGameType.ServerDownload);
            string returnedFrom = null;
            navigate.NavigateToTargetGame(0, (appId, time) => returnedFrom = appId, () => failed++, "x");
            navigate.NavigateToTargetGame(1, (appId, time) => { }, () => failed++, "x");
            Assert.Equal("tt-target", returnedFrom);
            Assert.Equal(2, failed);

            string last = null;
            navigate.GetLastNavigateMsg((appId, time) => last = appId);
            Assert.Equal("tt-target", last);
        }

        [Fact]
        public void BrightnessOutsideZeroToOneIsRefused()
        {
            var screen = TT.TTInner.GetTTScreenManager();
            string error = null;
            screen.SetScreenBrightness(0.25f);
            screen.SetScreenBrightness(1.5f, null, e => error = e);
            double value = -1;
            screen.GetScreenBrightness(v => value = v);
            Assert.Equal("SetScreenBrightness value is invalid", error);
            Assert.Equal(0.25, value, 3);
        }
    }
}
