/*
 * Integration tests that drive the editor tool through a Host opened on a temporary project: menu
 * and window output, typed settings, builds and repackaging, Brotli and ASTC conversion, zip
 * handling and HTTP posting. Each test builds its files under a root folder unique to the class
 * instance. Start registers every Host so that Dispose can quit it before the editor exits and the
 * folder is deleted. Helpers hash files and run the external brotli tool so that tests can check
 * outputs byte for byte.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Example;
using StarkWebGL;
using TTSDK.Tool;
using UnityEngine;

namespace TTSDK.Tests
{
    /// <summary>
    /// The editor tool: its menu and build window through the host, and its public calls.
    /// </summary>
    public class ToolTests : IDisposable
    {
        private const string AppId = "tt0123456789abcdef";
        /// <summary>
        /// The Guid in "N" format gives 32 hex digits with no dashes, so test instances never share
        /// a folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "tool-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every Host made through Start is kept here so Dispose can quit it even when a test fails
        /// early.
        /// </summary>
        private readonly List<Host> _hosts = new List<Host>();

        private string Project => Path.Combine(_root, "Game");
        private string Output => Path.Combine(_root, "out");

        /// <summary>
        /// Hosts are quit before the folder is deleted, because they run on the project inside it.
        /// Only IOException is swallowed, so a leftover locked file does not fail the test, while
        /// other errors still surface.
        /// </summary>
        public void Dispose()
        {
            foreach (var host in _hosts) host.Quit();
            UnityEditor.EditorApplication.Exit(0);
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        /// <summary>
        /// Creates a Host on the project folder and records it for Dispose; tests that need no
        /// window call this directly.
        /// </summary>
        private Host Start()
        {
            var host = new Host(Project);
            _hosts.Add(host);
            return host;
        }

        /// <summary>
        /// The menu opens the build window; one frame draws it.
        /// </summary>
        private Host OpenWindow()
        {
            var host = Start();
            host.Menu("JallaTecGame/Build Minigame");
            host.Frame();
            return host;
        }

        /// <summary>
        /// A project with a scene, StreamingAssets and the SDK package installed under Assets/Plugins.
        /// </summary>
        private void MakeGameProject()
        {
            Directory.CreateDirectory(Path.Combine(Project, "Assets/Scenes"));
            // A minimal YAML scene file; a later test deletes it to make the player build fail.
            File.WriteAllText(Path.Combine(Project, "Assets/Scenes/Main.unity"), "%YAML 1.1\n--- !u!1 &1\nGameObject:\n  m_Name: Main\n");
            Directory.CreateDirectory(Path.Combine(Project, "Assets/StreamingAssets/levels"));
            File.WriteAllText(Path.Combine(Project, "Assets/StreamingAssets/levels/1.json"), "{\"level\":1}");
            var package = Path.Combine(Project, "Assets/Plugins/com.jallatec.minigame");
            Directory.CreateDirectory(package);
            // The package.json comes from the folder holding the assembly that defines Builder, so
            // that file must be deployed beside the test binaries.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Builder).Assembly.Location), "package.json"),
                Path.Combine(package, "package.json"));
        }

        /// <summary>
        /// Lowercase hex, the form the assertions expect inside game.js and in the wasmcode file
        /// name.
        /// </summary>
        private static string Md5(string path) => Convert.ToHexString(MD5.HashData(File.ReadAllBytes(path))).ToLowerInvariant();

        /// <summary>
        /// Decompresses with the external brotli command, which must be on PATH; -d decompresses
        /// and -c writes the result to standard output.
        /// </summary>
        private static byte[] Unbrotli(string path)
        {
            // The path is quoted so that a temp folder containing spaces stays a single argument.
            var psi = new ProcessStartInfo("brotli", "-d -c \"" + path + "\"") { RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
            using (var ms = new MemoryStream())
            {
                // Standard output is drained before WaitForExit; waiting first could block forever
                // once the pipe buffer fills.
                p.StandardOutput.BaseStream.CopyTo(ms);
                p.WaitForExit();
                // A nonzero exit code means the file was not a valid Brotli stream.
                Assert.Equal(0, p.ExitCode);
                return ms.ToArray();
            }
        }

        [Fact]
        public void MenuOpensBuildWindowAndWritesIdeFiles()
        {
            // With no settings saved, the first drawn frame is expected to show all three sections
            // and the empty-AppId warning.
            var screen = string.Join("\n", OpenWindow().Screen());

            Assert.Contains("Basic Settings", screen);
            Assert.Contains("Build Settings", screen);
            Assert.Contains("WebGL Configuration", screen);
            Assert.Contains("AppId can't be empty!", screen);
            // Opening the window alone must write the IDE files, with the project name taken from
            // the folder name "Game".
            var config = File.ReadAllText(Path.Combine(Project, "project.config.json"));
            Assert.Contains("\"projectname\":\"Game\"", config);
            Assert.Contains("\"deviceOrientation\":\"portrait\"", File.ReadAllText(Path.Combine(Project, "game.json")));
        }

        [Fact]
        public void TypedSettingsAreSavedAndShownAfterRestart()
        {
            var host = OpenWindow();
            // Validation runs on a frame: the warning appears only after Frame, not after Type.
            host.Type("Game AppId:", "not-an-id");
            host.Frame();
            Assert.Contains("AppId is invalid!", string.Join("\n", host.Screen()));
            host.Type("Game AppId:", AppId);
            host.Type("WebGL Output:", Output);
            host.Frame();
            // Quitting the first host before opening a second shows that the values come from the
            // saved asset and not from memory.
            host.Quit();

            var screen = string.Join("\n", OpenWindow().Screen());

            Assert.Contains("Game AppId: = " + AppId, screen);
            Assert.Contains("WebGL Output: = " + Output, screen);
            Assert.DoesNotContain("AppId is invalid!", screen);
            Assert.Contains(AppId, File.ReadAllText(Path.Combine(Project, "Assets/Editor/StarkBuilderSetting.asset")));
        }

        [Fact]
        public void ResourceUrlTypedKeyByKeyKeepsItsScheme()
        {
            var host = OpenWindow();
            // Types the URL one character per frame, each time appending to the value the settings
            // currently hold. After six keys the field holds "https:", so no partial value may be
            // rewritten or given a scheme along the way.
            foreach (var key in "https://cdn.test")
            {
                host.Type("Audio resources url:", StarkBuilderSettings.Instance.wasmResourceUrl + key);
                host.Frame();
            }

            Assert.Equal("https://cdn.test", StarkBuilderSettings.Instance.wasmResourceUrl);
        }

        [Fact]
        public void CancelledFolderPanelKeepsOutputDir()
        {
            var host = OpenWindow();
            host.Type("WebGL Output:", Output);
            host.Frame();
            // The folder click is expected to finish without a chosen folder, and the typed output
            // must survive it.
            host.Click("Folder Icon");
            host.Frame();

            Assert.Equal(Output, StarkBuilderSettings.Instance.OutputDir);
        }

        [Fact]
        public void HelpButtonOpensTheDocument()
        {
            var host = OpenWindow();
            // Console output is captured to see the URL the button opens; the finally block
            // restores it even if the click throws, so later tests print normally.
            var console = Console.Out;
            var written = new StringWriter();
            Console.SetOut(written);
            try
            {
                host.Click("Instruction Manual");
                host.Frame();
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("OpenURL: https://docs.example/wiki/minigame-build-tool", written.ToString());
        }

        [Fact]
        public void ReleaseBuildPackagesMiniGameAndFailedBuildKeepsOutput()
        {
            MakeGameProject();
            var host = OpenWindow();
            // Memory size and define symbols are read before the build so the test can check
            // afterwards that the build put them back as they were.
            var memorySize = UnityEditor.PlayerSettings.WebGL.memorySize;
            var defines = UnityEditor.PlayerSettings.GetScriptingDefineSymbolsForGroup(UnityEditor.BuildTargetGroup.WebGL);
            host.Type("Game AppId:", AppId);
            host.Type("WebGL Output:", Output);
            host.Frame();
            host.Click("Build (Release)");
            host.Frame();

            var mini = Path.Combine(Output, "tt-minigame");
            var wasm = Path.Combine(Output, "webgl/Build/webgl.wasm");
            Assert.True(File.Exists(Path.Combine(Output, "webgl/index.html")));
            var gameJs = File.ReadAllText(Path.Combine(mini, "game.js"));
            // The loader must embed the MD5 of the exact wasm the player build produced.
            Assert.Contains("CODE_FILE_MD5: \"" + Md5(wasm) + "\"", gameJs);
            Assert.Contains("\"sdkVersion\":\"6.3.9\"", File.ReadAllText(Path.Combine(mini, "game.json")));
            Assert.Contains("var FS=Module.StarkFS=", File.ReadAllText(Path.Combine(mini, "webgl.framework.js")));
            Assert.True(File.Exists(Path.Combine(mini, "StreamingAssets/levels/1.json")));
            // The compressed code file is named after the same MD5, and decompressing it must give
            // back the wasm unchanged.
            var code = Path.Combine(mini, "wasmcode", Md5(wasm) + ".webgl.wasm.code.unityweb.wasm.br");
            Assert.Equal(File.ReadAllBytes(wasm), Unbrotli(code));
            // Exactly one compressed data file is expected.
            Assert.Single(Directory.GetFiles(Path.Combine(mini, "data-package"), "*.br"));
            Assert.Equal(memorySize, UnityEditor.PlayerSettings.WebGL.memorySize);
            Assert.Equal(defines, UnityEditor.PlayerSettings.GetScriptingDefineSymbolsForGroup(UnityEditor.BuildTargetGroup.WebGL));

            // Without a scene the player build fails; the earlier package stays as it was.
            File.Delete(Path.Combine(Project, "Assets/Scenes/Main.unity"));
            host.Click("Build (Debug)");
            host.Frame();

            // The package from the release build must be left byte for byte as it was.
            Assert.Equal(gameJs, File.ReadAllText(Path.Combine(mini, "game.js")));
            Assert.True(File.Exists(code));
            // No staging folder matching .ttsdk-* may remain in the output after the failed build.
            Assert.Empty(Directory.GetDirectories(Output, ".ttsdk-*"));
        }

        [Fact]
        public void OutputPathWithTrailingSlashIsReplaced()
        {
            Directory.CreateDirectory(Path.Combine(Output, "old"));

            // The trailing slash must not change which folder is replaced: after Commit, Output
            // still exists and its earlier content is gone.
            DirectoryReplacementTransaction.Prepare(Output + "/").Commit();

            Assert.True(Directory.Exists(Output));
            Assert.False(Directory.Exists(Path.Combine(Output, "old")));
        }

        [Fact]
        public void RepackagesAWebGLBuildTheUserMade()
        {
            MakeGameProject();
            // Start opens the project with the SDK package but no window, since Builder is called
            // directly.
            Start();
            var build = Path.Combine(Output, "webgl/Build");
            Directory.CreateDirectory(build);
            File.WriteAllText(Path.Combine(Output, "webgl/index.html"), "<html></html>");
            // A framework file with plain GL and FS declarations, which the packaging step is
            // expected to rewrite.
            File.WriteAllText(Path.Combine(build, "webgl.framework.js"), "var GL = {};\nvar FS = {};\n");
            // An eight-byte wasm file, just enough for hashing and compression.
            File.WriteAllBytes(Path.Combine(build, "webgl.wasm"), new byte[] { 0, 0x61, 0x73, 0x6d, 1, 0, 0, 0 });
            File.WriteAllText(Path.Combine(build, "webgl.data"), "UnityWebData1.0");
            // The AppId is set on the settings instance directly, without the window.
            var settings = StarkBuilderSettings.Instance;
            settings.appId = AppId;

            Builder.PackageWebGLPackage(settings, Output);

            var mini = Path.Combine(Output, "tt-minigame");
            // The declaration "var GL = {};" must come out as "var GL=Module.StarkGL=".
            Assert.Contains("var GL=Module.StarkGL=", File.ReadAllText(Path.Combine(mini, "webgl.framework.js")));
            Assert.Contains("CODE_FILE_MD5: \"" + Md5(Path.Combine(build, "webgl.wasm")) + "\"", File.ReadAllText(Path.Combine(mini, "game.js")));
            Assert.Equal("UnityWebData1.0", System.Text.Encoding.ASCII.GetString(
                Unbrotli(Directory.GetFiles(Path.Combine(mini, "data-package"), "*.br").Single())));
        }

        [Fact]
        public void BrotliCompressWritesMarkedStreamThatBrotliRestores()
        {
            Start();
            Directory.CreateDirectory(_root);
            var input = Path.Combine(_root, "code.wasm");
            // Repeating the 21-character phrase 500 times gives 10,500 characters of text that
            // compresses well.
            File.WriteAllText(input, string.Concat(Enumerable.Repeat("brotli stand-in test ", 500)));
            // The br folder does not exist yet, so BrotliCompress has to create the output's
            // directory.
            var output = Path.Combine(_root, "br/code.wasm.br");

            // The result must be a standard Brotli stream that the external tool can restore
            // exactly.
            Assert.True(Builder.BrotliCompress(input, output));

            Assert.Equal(File.ReadAllBytes(input), Unbrotli(output));
            // A file that already carries the marker is copied as it is.
            var copy = Path.Combine(_root, "copy.br");
            // Feeding in the compressed output must not compress it a second time; the copy must
            // match byte for byte.
            Assert.True(Builder.BrotliCompress(output, copy));
            Assert.Equal(File.ReadAllBytes(output), File.ReadAllBytes(copy));
        }

        [Fact]
        public void TexturesAreCompressedToAstcAndRestored()
        {
            Start();
            var dir = Path.Combine(Project, "Assets/Textures");
            Directory.CreateDirectory(dir);
            var originals = new Dictionary<string, byte[]>();
            foreach (var name in new[] { "a.png", "b.png" })
            {
                var texture = new Texture2D(8, 8);
                // A new Texture2D(8, 8) holds 8×8 RGBA pixels, 256 bytes. Every fourth byte (i % 4
                // == 3) is alpha, fixed at 255. The other bytes count upward for a.png and
                // downward for b.png, so at i = 0 they are 0 and 255 and the two images differ.
                texture.LoadRawTextureData(Enumerable.Range(0, 256).Select(i => (byte)(i % 4 == 3 ? 255 : name == "a.png" ? i : 255 - i)).ToArray());
                texture.Apply();
                originals[name] = texture.EncodeToPNG();
                File.WriteAllBytes(Path.Combine(dir, name), originals[name]);
            }
            // Imported at 4x4, while the ASTC is encoded from the 8x8 source.
            ((UnityEditor.TextureImporter)UnityEditor.AssetImporter.GetAtPath("Assets/Textures/a.png")).maxTextureSize = 4;

            // Conversion writes .astc files under Build/textures, backs up the PNGs under
            // Library/textures_backup and changes the PNGs in Assets.
            TextureConverter.ConvertTexture();

            foreach (var name in new[] { "a", "b" })
            {
                var astc = File.ReadAllBytes(Path.Combine(Project, "Build/textures/Textures", name + ".astc"));
                // Every .astc file must begin with this four-byte header.
                Assert.Equal(new byte[] { 0x13, 0xAB, 0xA1, 0x5C }, astc.Take(4).ToArray());
                Assert.True(File.Exists(Path.Combine(Project, "Library/textures_backup/Textures", name + ".png")));
                Assert.NotEqual(originals[name + ".png"], File.ReadAllBytes(Path.Combine(dir, name + ".png")));
            }
            var metas = File.ReadAllText(Path.Combine(Project, "Build/textures.json"));
            // The metadata records the 8×8 source size even though a.png was imported at 4×4.
            Assert.Contains("{\"width\":8,\"height\":8,\"url\":\"http://203.0.113.10:3292/Textures/a.astc\"}", metas);

            // Restoring must bring back the original PNG bytes and remove textures.json.
            TextureConverter.RestoreTexture();

            foreach (var kv in originals)
                Assert.Equal(kv.Value, File.ReadAllBytes(Path.Combine(dir, kv.Key)));
            Assert.False(File.Exists(Path.Combine(Project, "Build/textures.json")));
        }

        [Fact]
        public void TextureInNestedAssetsFolderIsRestoredInPlace()
        {
            Start();
            var dir = Path.Combine(Project, "Assets/Art/Assets");
            Directory.CreateDirectory(dir);
            var texture = new Texture2D(8, 8);
            texture.LoadRawTextureData(Enumerable.Range(0, 256).Select(i => (byte)(i % 4 == 3 ? 255 : i)).ToArray());
            texture.Apply();
            var original = texture.EncodeToPNG();
            // a.png sits in an inner folder also named Assets; b.png sits in a top-level
            // Assets/Assets folder.
            File.WriteAllBytes(Path.Combine(dir, "a.png"), original);
            Directory.CreateDirectory(Path.Combine(Project, "Assets/Assets"));
            File.WriteAllBytes(Path.Combine(Project, "Assets/Assets/b.png"), original);

            TextureConverter.ConvertTexture();
            // A top-level folder named Assets stays in the url, as in the compressed file's path.
            Assert.True(File.Exists(Path.Combine(Project, "Build/textures/Assets/b.astc")));
            Assert.Contains(":3292/Assets/b.astc\"", File.ReadAllText(Path.Combine(Project, "Build/textures.json")));
            TextureConverter.RestoreTexture();

            Assert.Equal(original, File.ReadAllBytes(Path.Combine(dir, "a.png")));
            // The restored a.png must return to Art/Assets and not land one level up in Art, so
            // the inner Assets segment of the path must be kept.
            Assert.False(File.Exists(Path.Combine(Project, "Assets/Art/a.png")));
        }

        [Fact]
        public void ZipRoundTripRefusesEscapingEntry()
        {
            var src = Path.Combine(_root, "src");
            Directory.CreateDirectory(Path.Combine(src, "js"));
            File.WriteAllText(Path.Combine(src, "game.js"), "main();");
            File.WriteAllText(Path.Combine(src, "js/a.js"), "a();");
            var zip = Path.Combine(_root, "pkg.zip");

            // The third argument is the base for entry names, so files are stored relative to src
            // and js/a.js keeps its subfolder.
            Assert.True(ZipHelper.ZipDirectory(src, zip, src));
            Assert.True(ZipHelper.UnzipFile(zip, Path.Combine(_root, "dst")));
            Assert.Equal("a();", File.ReadAllText(Path.Combine(_root, "dst/js/a.js")));
            Assert.Equal("main();", File.ReadAllText(Path.Combine(_root, "dst/game.js")));

            var evil = Path.Combine(_root, "evil.zip");
            using (var archive = ZipFile.Open(evil, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("../escaped.txt").Open()))
                writer.Write("x");
            // Extraction must report failure, and nothing may be written outside the destination.
            Assert.False(ZipHelper.UnzipFile(evil, Path.Combine(_root, "dst2")));
            Assert.False(File.Exists(Path.Combine(_root, "escaped.txt")));
        }

        /// <summary>Answers one request with <paramref name="answer"/>; the task gives the request body.</summary>
        private static async Task<string> ServeOnce(HttpListener http, Action<HttpListenerResponse> answer)
        {
            // Awaiting the context blocks until the client sends a request, so the caller has to
            // start this before posting.
            var ctx = await http.GetContextAsync();
            // The body is read in full before the answer is written.
            var body = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
            answer(ctx.Response);
            // Closing the response sends it and ends the request.
            ctx.Response.Close();
            return body;
        }

        [Fact]
        public async Task PostFilesUploadsAndReturnsLogId()
        {
            Directory.CreateDirectory(_root);
            var file = Path.Combine(_root, "webgl.zip");
            File.WriteAllText(file, "zip-bytes");
            var port = Loopback.FreePort();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Start();
                // The server task starts before the post, so the listener is already waiting when
                // the request arrives.
                var served = ServeOnce(http, response =>
                {
                    // The header is added before the body is written, since headers cannot change
                    // once output has started.
                    response.AddHeader("X-Tt-Logid", "log-42");
                    var reply = System.Text.Encoding.UTF8.GetBytes("{\"ok\":true}");
                    response.OutputStream.Write(reply, 0, reply.Length);
                });

                var result = await HttpUtils.PostFiles("http://127.0.0.1:" + port + "/upload",
                    new Dictionary<string, string> { { "file", file } }, new Dictionary<string, object> { { "appid", AppId } });

                var received = await served;
                Assert.Equal(0, result.ErrCode);
                // The log id has to be read from the X-Tt-Logid response header.
                Assert.Equal("log-42", result.LogTraceId);
                Assert.Equal("{\"ok\":true}", result.Text);
                // The uploaded file's contents must appear in the request body.
                Assert.Contains("zip-bytes", received);
                }
        }

        [Fact]
        public async Task PostJsonSendsValidJson()
        {
            var port = Loopback.FreePort();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Start();
                var served = ServeOnce(http, response => { });

                await HttpUtils.PostJson("http://127.0.0.1:" + port + "/",
                    new Dictionary<string, object> { { "name", "say \"hi\"" }, { "debug", true } });

                // Parsing with System.Text.Json fails the test if the body is not valid JSON.
                var json = System.Text.Json.JsonDocument.Parse(await served).RootElement;
                Assert.Equal("say \"hi\"", json.GetProperty("name").GetString());
                Assert.True(json.GetProperty("debug").GetBoolean());
            }
        }
    }
}
