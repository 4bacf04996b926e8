// Stands in for UnityEditor.BuildPipeline. BuildPlayer does the engine's WebGL build in its plainest
// form: into locationPathName it writes the WebGL player layout the mini-game packaging reads:
//   index.html, Build/<name>.loader.js, Build/<name>.framework.js, Build/<name>.wasm,
//   Build/<name>.data (a UnityWebData1.0 archive of boot.config and the scenes, one "level<i>" each),
//   StreamingAssets/ (a copy of the project's Assets/StreamingAssets),
// where <name> is the output folder's name, as the engine names them. The .wasm is a small valid
// module (one function per scene); its function names go to the symbols file the engine leaves in
// the project's Library (Library/Bee/artifacts/WebGL/build/release_WebGL_wasm/build.js.symbols). A build with no scenes, for a target other than WebGL, or
// cancelled at its progress bar (the host's click on "Cancel") writes nothing and reports so.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEditor.Build.Reporting;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace UnityEditor
{
    public static partial class BuildPipeline
    {
        public static BuildTargetGroup GetBuildTargetGroup(BuildTarget platform)
        {
            switch (platform)
            {
                case BuildTarget.StandaloneLinux64: return BuildTargetGroup.Standalone;
                case BuildTarget.WebGL: return BuildTargetGroup.WebGL;
                // Every target other than these two gives Unknown in this stub, unlike Unity,
                // which maps targets such as Android and iOS to their own groups.
                default: return BuildTargetGroup.Unknown;
            }
        }

        public static BuildReport BuildPlayer(string[] levels, string locationPathName, BuildTarget target, BuildOptions options)
        {
            var summary = new BuildSummary();
            try
            {
                summary.result = Build(levels ?? new string[0], locationPathName, target, options);
            }
            catch (Exception e)
            {
                Debug.LogError("Build failed: " + e.Message);
                summary.result = BuildResult.Failed;
            }
            finally
            {
                EditorUtility.ClearProgressBar();
            }
            Debug.Log("Build " + summary.result + ": " + locationPathName);
            return new BuildReport { summary = summary };
        }

        private static BuildResult Build(string[] levels, string location, BuildTarget target, BuildOptions options)
        {
            if (target != BuildTarget.WebGL)
            {
                // Any target but WebGL fails here, unlike Unity, which builds each target whose
                // platform support is installed.
                Debug.LogError("Build target " + target + " is not supported by this editor, only WebGL.");
                return BuildResult.Failed;
            }
            if (string.IsNullOrEmpty(location))
            {
                Debug.LogError("Build location is empty.");
                return BuildResult.Failed;
            }
            if (levels.Length == 0)
            {
                Debug.LogError("There are no scenes to build.");
                return BuildResult.Failed;
            }
            foreach (var level in levels)
            {
                if (!File.Exists(EditorPaths.ToFullPath(level)))
                {
                    Debug.LogError("Scene '" + level + "' couldn't be loaded because it has not been added to the project or does not exist.");
                    return BuildResult.Failed;
                }
            }
            if (EditorUtility.DisplayCancelableProgressBar("Build Player", "Building WebGL player", 0.1f))
                return BuildResult.Cancelled;

            var outDir = Path.GetFullPath(location);
            var name = Path.GetFileName(outDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            var buildDir = Path.Combine(outDir, "Build");
            Directory.CreateDirectory(buildDir);
            var development = (options & BuildOptions.Development) != 0;

            File.WriteAllBytes(Path.Combine(buildDir, name + ".data"), DataArchive(levels, development));
            File.WriteAllBytes(Path.Combine(buildDir, name + ".wasm"), WasmModule(levels.Length));
            var symbolsDir = EditorPaths.ToFullPath("Library/Bee/artifacts/WebGL/build/" + (development ? "debug" : "release") + "_WebGL_wasm");
            Directory.CreateDirectory(symbolsDir);
            File.WriteAllLines(Path.Combine(symbolsDir, "build.js.symbols"),
                new[] { "0:_JS_Log" }.Concat(levels.Select((level, i) => (i + 1) + ":level" + i)));
            File.WriteAllText(Path.Combine(buildDir, name + ".framework.js"), FrameworkJs(development));
            File.WriteAllText(Path.Combine(buildDir, name + ".loader.js"), LoaderJs);
            File.WriteAllText(Path.Combine(outDir, "index.html"), IndexHtml(name));

            var streamingAssets = EditorPaths.ToFullPath("Assets/StreamingAssets");
            var streamingOut = Path.Combine(outDir, "StreamingAssets");
            if (Directory.Exists(streamingOut)) Directory.Delete(streamingOut, true);
            if (Directory.Exists(streamingAssets))
            {
                foreach (var file in Directory.GetFiles(streamingAssets, "*", SearchOption.AllDirectories))
                {
                    if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    var target2 = Path.Combine(streamingOut, Path.GetRelativePath(streamingAssets, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target2));
                    File.Copy(file, target2, true);
                }
            }
            return BuildResult.Succeeded;
        }

        /// <summary>
        /// UnityWebData1.0: the signature, the header size, then per file its offset, size, name
        /// length and name (little endian), then the file contents.
        /// </summary>
        private static byte[] DataArchive(string[] levels, bool development)
        {
            var files = new List<KeyValuePair<string, byte[]>>();
            var boot = "scenes=" + string.Join(";", levels) + "\nproduct-name=" + Application.productName +
                       "\ndevelopment-player=" + (development ? 1 : 0) + "\n";
            files.Add(new KeyValuePair<string, byte[]>("boot.config", Encoding.UTF8.GetBytes(boot)));
            for (var i = 0; i < levels.Length; i++)
                files.Add(new KeyValuePair<string, byte[]>("level" + i, File.ReadAllBytes(EditorPaths.ToFullPath(levels[i]))));

            var signature = Encoding.ASCII.GetBytes("UnityWebData1.0\0");
            var headerSize = signature.Length + 4 + files.Sum(f => 12 + Encoding.UTF8.GetByteCount(f.Key));
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write(signature);
                w.Write(headerSize);
                var offset = headerSize;
                foreach (var f in files)
                {
                    var nameBytes = Encoding.UTF8.GetBytes(f.Key);
                    w.Write(offset);
                    w.Write(f.Value.Length);
                    w.Write(nameBytes.Length);
                    w.Write(nameBytes);
                    offset += f.Value.Length;
                }
                foreach (var f in files) w.Write(f.Value);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// A valid module: one import (env._JS_Log), and one empty exported-less function per scene.
        /// </summary>
        private static byte[] WasmModule(int functionCount)
        {
            var module = new List<byte> { 0x00, 0x61, 0x73, 0x6d, 0x01, 0x00, 0x00, 0x00 };
            void Section(byte id, List<byte> content)
            {
                module.Add(id);
                module.AddRange(Leb(content.Count));
                module.AddRange(content);
            }
            Section(1, new List<byte> { 0x01, 0x60, 0x00, 0x00 });
            var import = new List<byte> { 0x01 };
            import.AddRange(Name("env"));
            import.AddRange(Name("_JS_Log"));
            import.AddRange(new byte[] { 0x00, 0x00 });
            Section(2, import);
            var functions = new List<byte>(Leb(functionCount));
            for (var i = 0; i < functionCount; i++) functions.Add(0x00);
            Section(3, functions);
            var code = new List<byte>(Leb(functionCount));
            for (var i = 0; i < functionCount; i++) code.AddRange(new byte[] { 0x02, 0x00, 0x0b });
            Section(10, code);
            return module.ToArray();
        }

        private static IEnumerable<byte> Name(string s)
        {
            var bytes = Encoding.UTF8.GetBytes(s);
            return Leb(bytes.Length).Concat(bytes);
        }

        private static IEnumerable<byte> Leb(int value)
        {
            var v = (uint)value;
            do
            {
                var b = (byte)(v & 0x7f);
                v >>= 7;
                if (v != 0) b |= 0x80;
                yield return b;
            } while (v != 0);
        }

        private static string FrameworkJs(bool development)
        {
            // The script only defines placeholder objects and one logging import; it ignores
            // dataUrl and codeUrl and never starts a player, unlike Unity's framework script.
            return @"function unityFramework(Module) {
var Module = typeof Module !== ""undefined"" ? Module : {};
Module[""wasmTableSize""]=" + (development ? 4096 : 2048) + @";
var FS = { root: null, streams: [] };
var MEMFS = { ops_table: null };
var IDBFS = { dbs: {} };
var SYSCALLS = { mappings: {} };
var GL = { counter: 1, buffers: [] };
function ccall(ident, returnType, argTypes, args) { return Module[""_"" + ident].apply(null, args); }
Module[""ccall""] = ccall;
function _JS_Log(ptr) { console.log(ptr); }
var asmLibraryArg = {
 ""_JS_Log"": _JS_Log
};
Module[""asmLibraryArg""] = asmLibraryArg;
return Module;
}
";
        }

        /// <summary>
        /// SendMessage here ignores its arguments and calls nothing, and Quit resolves at once,
        /// unlike Unity's loader, whose SendMessage calls a method on a named GameObject in the
        /// running player.
        /// </summary>
        private const string LoaderJs = @"function createUnityInstance(canvas, config, onProgress) {
  return new Promise(function (resolve, reject) {
    var script = document.createElement(""script"");
    script.src = config.frameworkUrl;
    script.onload = function () {
      var Module = unityFramework({ canvas: canvas, dataUrl: config.dataUrl, codeUrl: config.codeUrl });
      if (onProgress) onProgress(1);
      resolve({ Module: Module, SendMessage: function () {}, Quit: function () { return Promise.resolve(); } });
    };
    script.onerror = function () { reject(""failed to load "" + config.frameworkUrl); };
    document.body.appendChild(script);
  });
}
";

        private static string IndexHtml(string name)
        {
            return @"<!DOCTYPE html>
<html lang=""en-us"">
  <head>
    <meta charset=""utf-8"">
    <title>" + Application.productName + @"</title>
  </head>
  <body>
    <canvas id=""unity-canvas"" width=960 height=600></canvas>
    <script src=""Build/" + name + @".loader.js""></script>
    <script>
      createUnityInstance(document.querySelector(""#unity-canvas""), {
        dataUrl: ""Build/" + name + @".data"",
        frameworkUrl: ""Build/" + name + @".framework.js"",
        codeUrl: ""Build/" + name + @".wasm"",
        productName: """ + Application.productName + @""",
      });
    </script>
  </body>
</html>
";
        }
    }
}
