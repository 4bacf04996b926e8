/*
 * Holds the shared base for play-mode tests and the SDK start-up tests. PlayModeTest gives each
 * test a fresh temp project folder and a playing host with all mock switches off. InFrame posts
 * work to the engine loop and runs frames, and Until polls by running frames. Dispose turns the
 * switches off, quits the host and deletes the folder. The start-up tests check that early InitSDK
 * calls share one attempt, that a throwing callback is contained, and that a new play needs a new
 * init.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Example;
using TTSDK;
using UnityEngine;

namespace TTSDK.Tests
{
    /// <summary>A host in play mode on a fresh project folder, with every mock switch off.</summary>
    public abstract class PlayModeTest : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance, so no test sees files saved by another.
        /// </summary>
        protected readonly string ProjectDir = Path.Combine(Path.GetTempPath(), "ttsdk-test-" + Guid.NewGuid().ToString("N"));
        protected Host Host;

        protected PlayModeTest()
        {
            Directory.CreateDirectory(ProjectDir);
            StartHost();
        }

        protected void StartHost()
        {
            Host = new Host(ProjectDir);
            Host.Play();
            // Runs after Play, so every test starts with the mock switches off, including one
            // whose host was restarted.
            MockSetting.CloseAllMockModule();
        }

        /// <summary>Runs the action inside a frame, as a game script's Update would, then a few more frames.</summary>
        protected void InFrame(Action action, int frames = 3)
        {
            EngineLoop.Post(action);
            Host.Frame(frames);
        }

        protected void Until(Func<bool> done)
        {
            // Gives up after 100 frames. The final assert turns a timeout into a failure.
            for (var i = 0; i < 100 && !done(); i++) Host.Frame();
            Assert.True(done());
        }

        protected void InitSdk()
        {
            // int.MinValue means the callback never ran; 0 means success.
            int code = int.MinValue;
            InFrame(() => TT.InitSDK((c, env) => code = c));
            Assert.Equal(0, code);
        }

        public virtual void Dispose()
        {
            MockSetting.CloseAllMockModule();
            Host.Quit();
            // A failed delete is ignored, so a file still in use does not fail a test whose
            // asserts already passed.
            try { Directory.Delete(ProjectDir, true); } catch (IOException) { }
        }
    }

    internal static class Loopback
    {
        /// <summary>A port free on 127.0.0.1 for a test server.</summary>
        internal static int FreePort()
        {
            // Port 0 lets the OS pick a free port. The listener is stopped before returning so the
            // test server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>A game script that starts the SDK twice in its Start, before the first answer.</summary>
    public class InitTwiceScript : MonoBehaviour
    {
        public readonly List<(int code, ContainerEnv env)> Results = new List<(int, ContainerEnv)>();

        private void Start()
        {
            // Both calls are made in the same Start, before the first one has been answered.
            TT.InitSDK((code, env) => Results.Add((code, env)));
            TT.InitSDK((code, env) => Results.Add((code, env)));
        }
    }

    public class StartTests : PlayModeTest
    {
        [Fact]
        public void InitSdkCallsBackWithContainerEnvAndSharesTheAttempt()
        {
            var script = new GameObject("Game").AddComponent<InitTwiceScript>();
            Host.Frame(3);

            Assert.Equal(2, script.Results.Count);
            Assert.All(script.Results, r => Assert.Equal(0, r.code));
            // Both callbacks receive the same ContainerEnv object, and it is the one stored in
            // TT.s_ContainerEnv.
            Assert.Same(TT.s_ContainerEnv, script.Results[0].env);
            Assert.Same(script.Results[0].env, script.Results[1].env);
            Assert.False(TT.InContainerEnv);
            Assert.Matches(@"^\d+\.\d+\.\d+$", TT.TTSDKVersion);
            Assert.NotNull(TT.GetLaunchOptionsSync());
        }

        [Fact]
        public void ThrowingInitCallbackIsSwallowedAndLaterCallersStillSucceed()
        {
            int code = int.MinValue;
            InFrame(() =>
            {
                // Throws inside the callback. The second caller in the same frame must still get
                // code 0.
                TT.InitSDK((c, e) => throw new InvalidOperationException("game bug"));
                TT.InitSDK((c, e) => code = c);
            });
            Assert.Equal(0, code);
            // The mock API is ready once the callback ran.
            Assert.NotNull(TT.PlayerPrefs);
        }

        [Fact]
        public void NewPlaySessionStartsAFreshAttempt()
        {
            InitSdk();
            Host.Quit();
            StartHost();
            // After a restart the prefs accessor throws until InitSDK is called again.
            Assert.Throws<Exception>(() => TT.PlayerPrefs);
            InitSdk();
        }
    }
}
