/*
 * Tests the SDK's file, save, HTTP, network and life-cycle APIs. Each test builds its own host and
 * temp project instead of using PlayModeTest. Start plays the host and waits for InitSDK to report
 * 0. RunUntil advances frames with a 10 ms sleep between them, so replies from other threads, such
 * as the HTTP server's, can arrive. Most calls are made straight from the test thread without
 * posting into a frame. Tests that need data to outlive a run quit the host and restart it on the
 * same folder.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Example;
using TTSDK;

namespace TTSDK.Tests
{
    /// <summary>File system, HTTP request, save files, network status, app life cycle.</summary>
    public class StorageTests
    {
        /// <summary>
        /// Round-trips through TT.Save and TT.LoadSaving by its two public fields.
        /// </summary>
        public class SaveData
        {
            public string name;
            public int level;
        }

        private static string NewProject() =>
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ttsdk-storage-" + Guid.NewGuid().ToString("N"))).FullName;

        private static Host Start(string project)
        {
            var host = new Host(project);
            host.Play();
            // Stays -1 until the callback runs. RunUntil waits for any non-negative code, and then
            // 0 is required.
            var code = -1;
            TT.InitSDK((c, env) => code = c);
            RunUntil(host, () => code >= 0);
            Assert.Equal(0, code);
            return host;
        }

        private static void RunUntil(Host host, Func<bool> done)
        {
            // At most 500 frames with a 10 ms sleep after each, so roughly five seconds plus the
            // frame time.
            for (var i = 0; i < 500 && !done(); i++)
            {
                host.Frame(1);
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        [Fact]
        public void FileSystem_WriteReadStatRenameUnlink()
        {
            var host = Start(NewProject());
            var fs = TT.GetFileSystemManager();
            var data = Encoding.UTF8.GetBytes("hello file");
            // The sync calls report success as a null or empty string and failure as a message.
            Assert.True(string.IsNullOrEmpty(fs.WriteFileSync("a.txt", data)));
            Assert.Equal(data, fs.ReadFileSync("a.txt"));
            Assert.Equal(data.Length, fs.StatSync("a.txt").size);
            Assert.True(string.IsNullOrEmpty(fs.RenameFileSync("a.txt", "b.txt")));
            Assert.False(fs.AccessSync("a.txt"));
            Assert.True(string.IsNullOrEmpty(fs.UnlinkSync("b.txt")));
            // Missing files take the error paths: null read and stat, an error message on unlink.
            Assert.Null(fs.ReadFileSync("b.txt"));
            Assert.Null(fs.StatSync("b.txt"));
            Assert.False(string.IsNullOrEmpty(fs.UnlinkSync("b.txt")));
            bool? cleaned = null;
            TT.CleanAllFileCache(ok => cleaned = ok);
            // The callback runs before CleanAllFileCache returns and reports false here.
            Assert.False(cleaned);
            host.Quit();
        }

        [Fact]
        public void Save_LoadsBackInNewRun_DeleteAndDiskSize()
        {
            var project = NewProject();
            var host = Start(project);
            var before = TT.GetSavingDiskSize();
            Assert.True(TT.Save(new SaveData { name = "hero", level = 7 }, "slot1"));
            // The save is a file named after the slot directly under persistentDataPath.
            var length = new FileInfo(Path.Combine(UnityEngine.Application.persistentDataPath, "slot1")).Length;
            // The disk size grows by exactly the file's length. For example, a size of 0 before
            // and a 60-byte save file give 60.
            Assert.Equal(before + length, TT.GetSavingDiskSize());
            host.Quit();

            host = Start(project);
            var loaded = TT.LoadSaving<SaveData>("slot1");
            Assert.Equal("hero", loaded.name);
            Assert.Equal(7, loaded.level);
            var size = TT.GetSavingDiskSize();
            TT.DeleteSaving<SaveData>("slot1");
            Assert.Null(TT.LoadSaving<SaveData>("slot1"));
            // Deleting subtracts the same length that was measured in the first run.
            Assert.Equal(size - length, TT.GetSavingDiskSize());
            // A write through the file manager counts at once, not at the next Save.
            TT.GetFileSystemManager().WriteFileSync("extra.bin", new byte[1000]);
            // The 1000 bytes written above appear in the total at once.
            Assert.Equal(size - length + 1000, TT.GetSavingDiskSize());
            host.Quit();
        }

        [Fact]
        public void BadSaveName_Refused_LegacySave_Rewritten()
        {
            var host = Start(NewProject());
            // Save returns false for a name containing a parent-directory step, or ending in
            // ".ttsdk.bak".
            Assert.False(TT.Save(new SaveData(), "../x"));
            Assert.False(TT.Save(new SaveData(), "x" + ".ttsdk.bak"));
            // A save without the version header is the older format: it loads and is rewritten.
            var path = Path.Combine(Directory.CreateDirectory(UnityEngine.Application.persistentDataPath).FullName, "old");
            File.WriteAllText(path, "{\"name\":\"legacy\",\"level\":2}");
            Assert.Equal("legacy", TT.LoadSaving<SaveData>("old").name);
            // After loading, the file begins with the version header, so later loads read the
            // newer format.
            Assert.StartsWith("ttsdk-save/v", File.ReadAllText(path));
            host.Quit();
        }

        [Fact]
        public void Request_GetAndPost_ToLocalServer()
        {
            var port = Loopback.FreePort();
            // The using declaration disposes the listener when the test ends, after the thread has
            // served both requests.
            using var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            var serverThread = new Thread(() =>
            {
                // Serves exactly two requests, GET then POST, and echoes the method and body. POST
                // gets 201 so the test can see the status code come through.
                for (var i = 0; i < 2; i++)
                {
                    var ctx = server.GetContext();
                    var body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    ctx.Response.StatusCode = ctx.Request.HttpMethod == "POST" ? 201 : 200;
                    // Echoes the request's X-Token as X-Echo, or an empty value if it is absent,
                    // so one exchange shows both headers sent and headers read.
                    ctx.Response.AddHeader("X-Echo", ctx.Request.Headers["X-Token"] ?? "");
                    var reply = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + ":" + body);
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                }
            });
            serverThread.Start();

            var host = Start(NewProject());
            TTRequest.Response get = null, post = null;
            var options = new TTRequest.InnerOptions { Method = "GET" };
            options.Header["X-Token"] = "t1";
            TT.Request($"http://127.0.0.1:{port}/a", options, r => get = r, r => throw new Exception(r.ErrMsg));
            RunUntil(host, () => get != null);
            Assert.Equal(200, get.StatusCode);
            Assert.Equal("t1", get.Header["X-Echo"]);
            Assert.Equal("GET:", get.Data);

            TT.Request($"http://127.0.0.1:{port}/b", new TTRequest.InnerOptions { Method = "POST", Data = "{\"a\":1}" },
                r => post = r, r => throw new Exception(r.ErrMsg));
            RunUntil(host, () => post != null);
            Assert.Equal(201, post.StatusCode);
            Assert.Equal("POST:{\"a\":1}", post.Data);
            // Joining ensures both replies have finished before the listener is disposed.
            serverThread.Join();
            host.Quit();
        }

        [Fact]
        public void Request_UnreachableUrl_CallsFail()
        {
            var host = Start(NewProject());
            TTRequest.Response failed = null;
            // Nothing listens on the freed port, so the connection fails and only the fail
            // callback runs, with a message.
            TT.Request($"http://127.0.0.1:{Loopback.FreePort()}/", new TTRequest.InnerOptions(), r => throw new Exception("success called"), r => failed = r);
            RunUntil(host, () => failed != null);
            Assert.False(string.IsNullOrEmpty(failed.ErrMsg));
            host.Quit();
        }

        [Fact]
        public void NetworkType_Reported_ListenerAddedAndRemoved()
        {
            var host = Start(NewProject());
            GetNetworkSuccessResult type = null;
            TT.GetNetWorkType(new GetNetworkTypeParam { Success = r => type = r });
            // Either value is accepted, because the result depends on the machine's network.
            Assert.Contains(type.NetworkType, new[] { NetWorkType.NetworkWifi, NetWorkType.None });

            var calls = 0;
            OnNetworkStatusChangeCallback listener = r => calls++;
            TT.OnNetworkStatusChange(listener);
            // The first dispatch reaches the listener. After Off, the second dispatch reaches
            // nothing, so calls stays at 1.
            TTNetworkMock.Instance.DispatchNetworkStatus();
            TT.OffNetworkStatusChange(listener);
            TTNetworkMock.Instance.DispatchNetworkStatus();
            Assert.Equal(1, calls);
            host.Quit();
        }

        [Fact]
        public void BeforeExitListener_RunsOnQuit()
        {
            var host = Start(NewProject());
            var called = false;
            TT.SetOnBeforeExitAppListener(() => called = true);
            Assert.False(called);
            // Quitting the host runs the listener before Quit returns.
            host.Quit();
            Assert.True(called);
            // Cleared because the listener is kept in static state that later tests share.
            TT.SetOnBeforeExitAppListener(null);
        }

        [Fact]
        public void BeforeExitFromTheContainer_ExitsOnlyWhenTheListenerSaysTrue()
        {
            Start(NewProject());
            // A bridge call message naming OnBeforeExitMiniProgram, in the form the container
            // sends.
            const string exit = "{\"type\":\"call\",\"target\":\"OnBeforeExitMiniProgram\",\"data\":{}}";
            var lifeCycle = TTAppLifeCycleImpl.Instance;
            // The listener's return value decides the outcome: false keeps play mode running and
            // true ends it, as Application.isPlaying shows.
            lifeCycle._onBeforeExitApp = () => false;
            TTSDK.UNBridgeLib.BridgeCore.HandleMsgFromNative(exit);
            Assert.True(UnityEngine.Application.isPlaying);
            lifeCycle._onBeforeExitApp = () => true;
            TTSDK.UNBridgeLib.BridgeCore.HandleMsgFromNative(exit);
            Assert.False(UnityEngine.Application.isPlaying);
            // Reset because the life-cycle instance keeps the listener. No Quit follows, since the
            // true answer already ended play.
            lifeCycle._onBeforeExitApp = null;
        }
    }
}
