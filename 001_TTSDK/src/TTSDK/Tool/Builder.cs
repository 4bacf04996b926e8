/*
 * Builds a Unity web player and repackages its output as a mini-game folder. BuildWebGL snapshots
 * editor state in disposable scopes, switches the build target, applies build settings and can
 * inject a memory profiler overlay. It then runs BuildPlayer and PackWebGL, which rewrites the
 * framework script, copies hash-named data and code into subpackages, writes game.js, game.json
 * and the other launcher scripts, and can Brotli-compress both payloads. Output folders are held
 * in DirectoryReplacementTransaction objects that are committed together or rolled back together.
 * Finally blocks restore the profiler files, PlayerSettings, defines, the active target and the
 * settings fields the build changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEditor;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEditor.Build.Reporting;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;
using System.Collections;
using System.Linq;
using StarkWebGL;
using TTSDK;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Tool
{
    /// <summary>
    /// Static class whose only cached state is the Unity version. Every path is recomputed from
    /// StarkBuilderSettings or from a passed build root on each call rather than stored.
    /// </summary>
    public static class Builder
    {

        /// <summary>
        /// Public name of the web metadata file, returned unchanged by GetWebGLConfigFilename.
        /// </summary>
        public const string UnityWebMetaFilename = "scwebgl.json";

        /// <summary>
        /// Folder placed beside the project output folder; GetOriginalWasmPath looks there for the
        /// code file whose MD5 GetOriginalWasmMD5 reports.
        /// </summary>
        private const string WebGLPackageDirName = "webgl_package";

        private const string StreamingAssetsDir = "StreamingAssets";
        
        /// <summary>
        /// Suffix for the scratch file the Brotli helpers write next to their input before moving
        /// it to the requested output path; any stale scratch file is deleted first.
        /// </summary>
        private const string CompressedExtension = ".compressed";
        /// <summary>
        /// Passed to the Brotli tool as --comment so the compressed output carries this marker.
        /// BrotliCompress asks MiscUtils.HasBrotliUnityMarker about its input and only copies files
        /// that already carry it.
        /// </summary>
        internal const string CompressionMarkerBrotli = "UnityWeb Compressed Content (brotli)";

        /// <summary>
        /// Audio extensions handed to ByteAudioOutputOwnershipContract both when the audio output
        /// folder is prepared and when files are mirrored into it, so the two steps agree on which
        /// files belong to the mirror.
        /// </summary>
        private static readonly string[] SupportedAudioExtensions = { ".wav", ".mp3", ".m4a", ".aac", ".mp4" };
        
        /// <summary>
        /// Relative prefix used in two roles: as the audio mirror folder under a build root, and as
        /// the required prefix of a command-line entry scene in OrderBuildScenesForEntry.
        /// </summary>
        private const string AudiosDir = "Assets/";

        /// <summary>
        /// StreamingAssets subfolder whose top-level .js names go into cpJsFiles in game.js. It is
        /// the one folder PackWebGL still copies when clearStreamingAssets is on, and it is left
        /// out of the preload search.
        /// </summary>
        private const string CpJsFileDir = "__cp_js_files";
        
        /// <summary>
        /// Build file suffixes switch on the major version: a major above 2019 uses the plain
        /// names, anything else the .unityweb names. For a project named webgl that gives
        /// webgl.data and webgl.wasm versus webgl.data.unityweb and webgl.wasm.code.unityweb. Every
        /// file lookup in this class goes through these three properties.
        /// </summary>
        private static string DataExtension
        {
            get { return GetUnityVersion().Major > 2019 ? ".data" : ".data.unityweb"; }
        }
        private static string WasmCodeExtension
        {
            get { return GetUnityVersion().Major > 2019 ? ".wasm" : ".wasm.code.unityweb"; }
        }
        internal static string FrameworkExtension
        {
            get { return GetUnityVersion().Major > 2019 ? ".framework.js" : ".wasm.framework.unityweb"; }
        }
        
        /// <summary>
        /// Used as the Unity output subfolder, as the fallback project name and as a folder
        /// PackWebGL keeps when it clears the package folder.
        /// </summary>
        private const string DefaultProjectName = "webgl";
        
        public const int DefaultWasmMemorySize = 512;

        /// <summary>
        /// Filled once by GetUnityVersion and never reset, so the version string is parsed only on
        /// the first call in an editor session.
        /// </summary>
        private static UnityVersion _unityVersion;

        /// <summary>
        /// Major and minor parts of the running editor version, compared by the extension
        /// properties and by BrotliCompress.
        /// </summary>
        public class UnityVersion
        {
            public int Major;
            public int Minor;
        }

        /// <summary>
        /// Serializable field bag whose lowercase field names would become JSON keys. Its fields
        /// cover values this class writes into game.js, game.json and unity-namespace.js, such as
        /// the cache lists and the asset bundle options.
        /// </summary>
        [Serializable]
        public class SCWebGLMeta
        {
            public string unityVersion;
            public string data;
            public string code;
            public string framework;
            public string resourceCdnUrl;
            public string originalWasmMd5;
            public string[] urlCacheList;
            public string[] dontCacheFileNames;
            public string[] cpJsFiles;
            public bool optimizeWebGLMemoryInBackground;
            public bool webgl2;
            public bool assetBundleFSEnabled;
            public int assetBundleBufferCapacity;
            public int assetBundleBufferTTL;
            public float iOSDevicePixelRatio;
        }

        /// <summary>
        /// Splits Application.unityVersion on dots and reads the first two parts as integers. A
        /// part that fails to parse keeps its default, and a string with fewer than two parts keeps
        /// both defaults. The third part and any suffix are ignored, and the result is cached for
        /// all later calls.
        /// </summary>
        public static UnityVersion GetUnityVersion()
        {
            if (_unityVersion != null)
                return _unityVersion;

            var parts = Application.unityVersion.Split('.');
            // The defaults select the .unityweb extensions and the Python Brotli path, because
            // those checks need a major above 2019 and above 2020 respectively.
            var version = new UnityVersion { Major = 2019, Minor = 4 };
            if (parts.Length > 1)
            {
                int major;
                int minor;
                if (int.TryParse(parts[0], out major))
                    version.Major = major;
                if (int.TryParse(parts[1], out minor))
                    version.Minor = minor;
            }

            _unityVersion = version;
            return _unityVersion;
        }
        
        /// <summary>
        /// Both profiler sources are written straight under the Assets folder so the next
        /// BuildPlayer compiles them into the player; the .jslib supplies the functions the C# side
        /// imports from __Internal.
        /// </summary>
        private static readonly string ProfilerCSharpFile = Path.Combine(Application.dataPath, "StarkWebGLRuntimeProfiler.cs");
        private static readonly string ProfilerJsLib = Path.Combine(Application.dataPath, "wasm_memory.jslib");

        /// <summary>
        /// Wraps profiler injection so the build leaves the Assets folder as it found it. The
        /// constructor snapshots both files and their .meta files before anything is written, and
        /// Inject writes afterwards. Dispose puts back every snapshot, refreshes and saves the
        /// asset database, and throws one AggregateException listing every failure; its work runs
        /// at most once.
        /// </summary>
        private sealed class ProfilerInjectionScope : IDisposable
        {
            private readonly FileSnapshot[] _snapshots;
            private bool _disposed;

            public ProfilerInjectionScope()
            {
                _snapshots = new[]
                {
                    FileSnapshot.Capture(ProfilerJsLib),
                    FileSnapshot.Capture(ProfilerJsLib + ".meta"),
                    FileSnapshot.Capture(ProfilerCSharpFile),
                    FileSnapshot.Capture(ProfilerCSharpFile + ".meta")
                };
            }

            /// <summary>
            /// Overwrites both profiler sources and imports them; the snapshots taken in the
            /// constructor are what Dispose later restores.
            /// </summary>
            public void Inject()
            {
                InsertProfiler();
            }

            public void Dispose()
            {
                if (_disposed)
                    return;

                // Failures are collected rather than thrown so that one unwritable file does not
                // stop the other snapshots from being put back.
                var failures = new List<Exception>();
                for (var i = 0; i < _snapshots.Length; i++)
                {
                    try
                    {
                        _snapshots[i].Restore();
                    }
                    catch (Exception error)
                    {
                        failures.Add(new IOException(
                            string.Format("Failed to restore profiler injection snapshot #{0}.", i), error));
                    }
                }

                // The refresh makes the asset database notice files that were deleted or rewritten
                // on disk, so the injected script stops being imported.
                try
                {
                    AssetDatabase.Refresh();
                }
                catch (Exception error)
                {
                    failures.Add(error);
                }

                try
                {
                    AssetDatabase.SaveAssets();
                }
                catch (Exception error)
                {
                    failures.Add(error);
                }

                // Marked done before throwing, so a caller that catches the AggregateException and
                // disposes again does not repeat a partial restore.
                _disposed = true;
                if (failures.Count > 0)
                    throw new AggregateException(
                        "[TTSDK] Failed to restore one or more profiler injection artifacts.",
                        failures);
            }
        }

        /// <summary>
        /// Whole-file copy held in memory: the path, whether the file existed and its bytes.
        /// </summary>
        private sealed class FileSnapshot
        {
            private readonly string _path;
            private readonly bool _existed;
            private readonly byte[] _content;

            private FileSnapshot(string path, bool existed, byte[] content)
            {
                _path = path;
                _existed = existed;
                _content = content;
            }

            /// <summary>
            /// A path absent at capture time is recorded with null content, which makes Restore
            /// delete anything created there later.
            /// </summary>
            public static FileSnapshot Capture(string path)
            {
                return File.Exists(path)
                    ? new FileSnapshot(path, true, File.ReadAllBytes(path))
                    : new FileSnapshot(path, false, null);
            }

            /// <summary>
            /// Files that existed are rewritten with the captured bytes, even if they were deleted
            /// in between. Paths that did not exist are deleted only if something now occupies
            /// them.
            /// </summary>
            public void Restore()
            {
                if (_existed)
                    File.WriteAllBytes(_path, _content);
                else if (File.Exists(_path))
                    File.Delete(_path);
            }
        }

        /// <summary>
        /// Records the editor build state that a build changes and puts it back on Dispose. Common
        /// PlayerSettings, the scripting defines of the build group and the active target are
        /// always captured. The WebGL-only settings and graphics APIs are captured only when the
        /// target is WebGL. Capture must happen before any setting or target changes, since the
        /// constructor reads live values.
        /// </summary>
        private sealed class BuildEnvironmentScope : IDisposable
        {
            private readonly BuildTarget _originalBuildTarget;
            private readonly BuildTargetGroup _originalBuildTargetGroup;
            private readonly BuildTarget _buildTarget;
            private readonly BuildTargetGroup _buildTargetGroup;
            private readonly string _defineSymbols;
            private readonly bool _runInBackground;
            private readonly string _additionalIl2CppArgs;
            private readonly bool _stripEngineCode;
            private readonly bool _capturesWebGL;
            private readonly int _webGLMemorySize;
            private readonly string _webGLEmscriptenArgs;
            private readonly WebGLDebugSymbolMode _webGLDebugSymbolMode;
            private readonly bool _webGLDataCaching;
            private readonly bool _webGLNameFilesAsHashes;
            private readonly WebGLCompressionFormat _webGLCompressionFormat;
            private readonly bool _useDefaultGraphicsApis;
            private readonly GraphicsDeviceType[] _graphicsApis;
            private bool _disposed;

            /// <summary>
            /// The current active target is read here as the one to restore, while defines are read
            /// for the requested group, because that is the group the build edits.
            /// </summary>
            private BuildEnvironmentScope(BuildTargetGroup buildTargetGroup, BuildTarget buildTarget)
            {
                _originalBuildTarget = EditorUserBuildSettings.activeBuildTarget;
                _originalBuildTargetGroup = BuildPipeline.GetBuildTargetGroup(_originalBuildTarget);
                _buildTarget = buildTarget;
                _buildTargetGroup = buildTargetGroup;
                // Null getters are stored as empty strings so the ordinal comparison in Dispose
                // treats an unset and an empty define list as equal.
                _defineSymbols = PlayerSettings.GetScriptingDefineSymbolsForGroup(buildTargetGroup) ?? string.Empty;
                _runInBackground = PlayerSettings.runInBackground;
                _additionalIl2CppArgs = PlayerSettings.GetAdditionalIl2CppArgs() ?? string.Empty;
                _stripEngineCode = PlayerSettings.stripEngineCode;
                _capturesWebGL = buildTarget == BuildTarget.WebGL;
                if (_capturesWebGL)
                {
                    _webGLMemorySize = PlayerSettings.WebGL.memorySize;
                    _webGLEmscriptenArgs = PlayerSettings.WebGL.emscriptenArgs;
                    _webGLDebugSymbolMode = PlayerSettings.WebGL.debugSymbolMode;
                    _webGLDataCaching = PlayerSettings.WebGL.dataCaching;
                    _webGLNameFilesAsHashes = PlayerSettings.WebGL.nameFilesAsHashes;
                    _webGLCompressionFormat = PlayerSettings.WebGL.compressionFormat;
                    _useDefaultGraphicsApis = PlayerSettings.GetUseDefaultGraphicsAPIs(buildTarget);
                    _graphicsApis = PlayerSettings.GetGraphicsAPIs(buildTarget);
                }
                else
                {
                    Debug.LogWarning("[TTSDK] MiniGame build scope will restore common PlayerSettings, scripting defines, and active build target. MiniGame BuildProfile-specific fields are not restored because the engine does not expose stable public getters for them.");
                }
            }

            /// <summary>
            /// An Unknown group is rejected before anything is captured, since the defines are read
            /// and restored per group.
            /// </summary>
            public static BuildEnvironmentScope Capture(BuildTargetGroup buildTargetGroup, BuildTarget buildTarget)
            {
                if (buildTargetGroup == BuildTargetGroup.Unknown)
                    throw new InvalidOperationException(
                        "[TTSDK] Cannot capture build state for an unknown BuildTargetGroup.");
                return new BuildEnvironmentScope(buildTargetGroup, buildTarget);
            }

            /// <summary>
            /// Restores in a fixed order: common PlayerSettings, WebGL settings if they were
            /// captured, defines, and the active target last. Each step runs through TryRestore, so
            /// a failing step is logged and collected while the rest still run; all failures are
            /// thrown together at the end.
            /// </summary>
            public void Dispose()
            {
                if (_disposed)
                    return;

                // Set before any restore runs, so a second Dispose after a thrown
                // AggregateException does nothing.
                _disposed = true;
                var failures = new List<Exception>();

                TryRestore(() => PlayerSettings.runInBackground = _runInBackground, "runInBackground", failures);
                TryRestore(() => PlayerSettings.SetAdditionalIl2CppArgs(_additionalIl2CppArgs),
                    "PlayerSettings.additionalIl2CppArgs", failures);
                TryRestore(() => PlayerSettings.stripEngineCode = _stripEngineCode, "stripEngineCode", failures);

                if (_capturesWebGL)
                {
                    TryRestore(() => PlayerSettings.WebGL.memorySize = _webGLMemorySize,
                        "PlayerSettings.WebGL.memorySize", failures);
                    TryRestore(() => PlayerSettings.WebGL.emscriptenArgs = _webGLEmscriptenArgs,
                        "PlayerSettings.WebGL.emscriptenArgs", failures);
                    TryRestore(() => PlayerSettings.WebGL.debugSymbolMode = _webGLDebugSymbolMode,
                        "PlayerSettings.WebGL.debugSymbolMode", failures);
                    TryRestore(() => PlayerSettings.WebGL.dataCaching = _webGLDataCaching,
                        "PlayerSettings.WebGL.dataCaching", failures);
                    TryRestore(() => PlayerSettings.WebGL.nameFilesAsHashes = _webGLNameFilesAsHashes,
                        "PlayerSettings.WebGL.nameFilesAsHashes", failures);
                    TryRestore(() => PlayerSettings.WebGL.compressionFormat = _webGLCompressionFormat,
                        "PlayerSettings.WebGL.compressionFormat", failures);
                    // The explicit API list is written only when a non-empty one was captured. The
                    // use-default flag is restored afterwards in every case, so a project that
                    // used the default APIs goes back to them.
                    TryRestore(() =>
                    {
                        if (_graphicsApis != null && _graphicsApis.Length > 0)
                            PlayerSettings.SetGraphicsAPIs(_buildTarget, _graphicsApis);
                        PlayerSettings.SetUseDefaultGraphicsAPIs(_buildTarget, _useDefaultGraphicsApis);
                    }, "PlayerSettings WebGL graphics APIs", failures);
                }

                // Defines are written only when they differ, because setting them makes Unity
                // recompile scripts.
                TryRestore(() =>
                {
                    var currentSymbols =
                        PlayerSettings.GetScriptingDefineSymbolsForGroup(_buildTargetGroup) ?? string.Empty;
                    if (!string.Equals(currentSymbols, _defineSymbols, StringComparison.Ordinal))
                        PlayerSettings.SetScriptingDefineSymbolsForGroup(_buildTargetGroup, _defineSymbols);
                }, string.Format("scripting defines ({0})", _buildTargetGroup), failures);

                // Switching back only happens when the target differs. A false result from
                // SwitchActiveBuildTarget becomes an exception so it is collected like the other
                // failures.
                TryRestore(() =>
                {
                    if (EditorUserBuildSettings.activeBuildTarget != _originalBuildTarget &&
                        !EditorUserBuildSettings.SwitchActiveBuildTarget(_originalBuildTargetGroup,
                            _originalBuildTarget))
                        throw new InvalidOperationException(string.Format(
                            "Failed to restore active build target to {0}/{1}.", _originalBuildTargetGroup,
                            _originalBuildTarget));
                }, "active build target", failures);

                if (failures.Count > 0)
                    throw new AggregateException(
                        "[TTSDK] Failed to restore one or more build environment settings.",
                        failures);
            }

            /// <summary>
            /// Runs one restore step, logging and recording any exception instead of letting it
            /// escape.
            /// </summary>
            private static void TryRestore(Action action, string settingName, ICollection<Exception> errors)
            {
                try
                {
                    action();
                }
                catch (Exception error)
                {
                    Debug.LogError(string.Format("[TTSDK] Failed to restore {0}: {1}", settingName, error));
                    errors.Add(error);
                }
            }
        }

        /// <summary>
        /// Returns the enabled scenes in build order with the entry scene first. Blank paths are
        /// dropped and backslashes become slashes before matching. With no entry scene the order is
        /// unchanged. Otherwise the entry must start with Assets/ (case-sensitive), end in .unity
        /// (any case) and equal an enabled path exactly, or the method throws. Example: A, B, C
        /// with entry C gives C, A, B; the rest keep their relative order, and BuildPlayer loads
        /// the first scene at start.
        /// </summary>
        internal static string[] OrderBuildScenesForEntry(IEnumerable<string> enabledScenes, string entryScene)
        {
            if (enabledScenes == null)
                throw new ArgumentNullException("enabledScenes");

            var scenes = enabledScenes
                .Where(path => !string.IsNullOrWhiteSpace(path))
                .Select(path => path.Replace('\\', '/'))
                .ToList();
            if (string.IsNullOrWhiteSpace(entryScene))
                return scenes.ToArray();

            var normalizedEntry = entryScene.Replace('\\', '/');
            if (!normalizedEntry.StartsWith(AudiosDir, StringComparison.Ordinal) ||
                !normalizedEntry.EndsWith(".unity", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(
                    "Build entry scene must be an Assets/*.unity path: " + entryScene,
                    "entryScene");
            // FindIndex takes the first exact match, so a duplicated path leaves its later copies
            // where they are.
            var index = scenes.FindIndex(path => string.Equals(path, normalizedEntry, StringComparison.Ordinal));
            if (index < 0)
                throw new InvalidOperationException(
                    "Build entry scene is not enabled in EditorBuildSettings: " + normalizedEntry);
            // An entry already at index 0 needs no move.
            if (index > 0)
            {
                scenes.RemoveAt(index);
                scenes.Insert(0, normalizedEntry);
            }
            return scenes.ToArray();
        }

        internal const string RegressionAutomationCommandLineFlag = "-ttsdkRegressionAutomation";

        /// <summary>
        /// Exact, case-sensitive token match anywhere in the arguments; a null sequence counts as
        /// not present.
        /// </summary>
        internal static bool IsRegressionAutomationBuild(IEnumerable<string> arguments)
        {
            return arguments != null && arguments.Any(argument =>
                string.Equals(argument, RegressionAutomationCommandLineFlag, StringComparison.Ordinal));
        }

        /// <summary>
        /// Returns the token after the first exact match of name, or null. The loop stops one short
        /// of the end, so a flag given as the last argument has no value and yields null.
        /// </summary>
        private static string GetCommandLineValue(string name)
        {
            var arguments = Environment.GetCommandLineArgs();
            for (var index = 0; index < arguments.Length - 1; index++)
            {
                if (string.Equals(arguments[index], name, StringComparison.Ordinal))
                    return arguments[index + 1];
            }
            return null;
        }

        /// <summary>
        /// Logs every scene in EditorBuildSettings with an x when enabled, keeps the enabled paths
        /// and lets -buildEntryScene reorder them. An invalid entry scene throws out of
        /// OrderBuildScenesForEntry and so fails the build.
        /// </summary>
        private static string[] GetScenePaths()
        {
            var enabledScenes = new List<string>();
            for (var index = 0; index < EditorBuildSettings.scenes.Length; index++)
            {
                var scene = EditorBuildSettings.scenes[index];
                Debug.LogFormat("[Builder] Scenes [{0}]: {1}, [{2}]", index, scene.path,
                    scene.enabled ? "x" : " ");
                if (scene.enabled) enabledScenes.Add(scene.path);
            }

            var entryScene = GetCommandLineValue("-buildEntryScene");
            var orderedScenes = OrderBuildScenesForEntry(enabledScenes, entryScene);
            if (!string.IsNullOrWhiteSpace(entryScene))
                Debug.LogFormat("[Builder] Command-line entry scene: {0}", orderedScenes[0]);
            return orderedScenes;
        }

        public static string GetProjectName()
        {
            return GetProjectName(GetBuildDir());
        }

        /// <summary>
        /// Derives the project name from the first framework file in the index folder's Build
        /// folder, falling back to DefaultProjectName when the folder or file is absent. Example:
        /// Build/webgl.framework.js gives webgl. When GetIndexDir returns an empty string, the
        /// Build folder is resolved against the current working directory.
        /// </summary>
        private static string GetProjectName(string buildRoot)
        {
            var projectName = DefaultProjectName;
            var indexDir = GetIndexDir(buildRoot);
            var buildDir = Path.Combine(indexDir, "Build");
            if (Directory.Exists(buildDir))
            {
                var files = Directory.GetFiles(buildDir, "*" + FrameworkExtension);
                if (files.Length > 0)
                {
                    var file = Path.GetFileName(files[0]);
                    // Replace removes every occurrence of the extension, not only a trailing one.
                    projectName = file.Replace(FrameworkExtension, "");
                }
            }

            return projectName;
        }

        /// <summary>
        /// An empty OutputDir falls back to the default folder from PathUtils.
        /// </summary>
        internal static string GetBuildDir()
        {
            var settings = StarkBuilderSettings.Instance;
            var outputDir = settings.OutputDir;
            if (string.IsNullOrEmpty(outputDir)) return PathUtils.GetDefaultLOutputDir();
            return outputDir;
        }

        public static string GetWasmOutputDir()
        {
            return Path.Combine(GetBuildDir(), "Build");
        }

        internal static string GetProjectOutputDir()
        {
            return GetProjectOutputDir(GetBuildDir());
        }

        private static string GetProjectOutputDir(string buildRoot)
        {
            return Path.Combine(buildRoot, GetProjectName(buildRoot));
        }

        private static string GetMiniGameOutputDir()
        {
            return GetMiniGameOutputDir(GetBuildDir());
        }

        /// <summary>
        /// Resolves the parent of the project output folder to a full path. For build root /out and
        /// project webgl the result is /out/, so PackWebGL puts tt-minigame next to the webgl
        /// folder.
        /// </summary>
        private static string GetMiniGameOutputDir(string buildRoot)
        {
            return Path.GetFullPath(Path.Combine(GetProjectOutputDir(buildRoot), "../"));
        }

        /// <summary>
        /// Local-time stamp in a fixed-width year-to-second form, so text order matches time order.
        /// </summary>
        public static string GetNowTimeString()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmmss");
        }

        public static string GetWebGLConfigFilename()
        {
            return UnityWebMetaFilename;
        }


        /// <summary>
        /// Writes a generated MonoBehaviour and a matching .jslib into Assets, then refreshes and
        /// saves the asset database so BuildPlayer compiles both. Any existing file at either path
        /// is deleted first. It is private and reached only through ProfilerInjectionScope.Inject,
        /// whose snapshots undo these writes.
        /// </summary>
        private static void InsertProfiler()
        {
            // The generated script creates a persistent object after the first scene loads and
            // draws an overlay each frame. The overlay shows the frame rate, five WebAssembly heap
            // figures read from the imported functions and four Unity memory recorders. Frame time
            // is smoothed by moving a tenth of the way toward each new delta, and the unallocated
            // figure is total minus stack, static and dynamic. Doubled braces are literal braces
            // in this interpolated string.
            string csFileContent = $@"
using System.Runtime.InteropServices;
using Unity.Profiling;
using UnityEngine;
public class StarkWebGLRuntimeProfiler : MonoBehaviour
{{   
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]    
    private static void Initialize()
    {{
        var go = new GameObject(""StarkProfiler"");
        go.AddComponent<StarkWebGLRuntimeProfiler>();
        DontDestroyOnLoad(go);   
    }}
    
    [DllImport(""__Internal"")]
    private static extern uint GetWasmTotalMemory();
    
    [DllImport(""__Internal"")]   
    private static extern uint GetStaticMemory();
    [DllImport(""__Internal"")]   
    private static extern uint GetStackMemory();  
    [DllImport(""__Internal"")]    
    private static extern uint GetDynamicMemory();
    [DllImport(""__Internal"")]
    private static extern uint GetDynamicMemoryUsed();
    private ProfilerRecorder gcReserved;
    private ProfilerRecorder gcUsed;
    private ProfilerRecorder totalReserved;
    private ProfilerRecorder totalUsed;
    private void Start()    {{
        gcReserved = ProfilerRecorder.StartNew(ProfilerCategory.Memory, ""GC Reserved Memory"");
        gcUsed = ProfilerRecorder.StartNew(ProfilerCategory.Memory, ""GC Used Memory"");
        totalReserved = ProfilerRecorder.StartNew(ProfilerCategory.Memory, ""Total Reserved Memory"");        
        totalUsed = ProfilerRecorder.StartNew(ProfilerCategory.Memory, ""Total Used Memory"");
        
    }}
    private float deltaTime = 0.0f;

    private void Update()
    {{
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }}
    private void OnGUI()  {{
        var orgi = 0f;       
        var offset = 20f;
        GUIStyle style = new GUIStyle();
        Rect rect = new Rect(30, 0, 280, 320);
        GUI.backgroundColor = new Color(0.75f, 0.75f, 0.75f, 0.4f); // 半透明灰色
        GUI.Box(rect, GUIContent.none);
        rect.x = 30f;
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = 20;
        style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1f);
        rect.y = (orgi+=offset);
        
        float fps = 1.0f / (Mathf.Approximately(deltaTime,0) ? 1.0f : deltaTime);
        string text = $""FPS:{{fps:F2}}"";
        GUI.Label(rect, text, style);
        string webAssembly = ""--------WebAssembly--------"";
        style.fontSize = 24;      
        rect.y = (orgi+=offset);
        GUI.Label(rect,webAssembly,style);
        style.fontSize = 20;
        rect.x = 30;
        var total = GetWasmTotalMemory();
        rect.y = (orgi+=offset);
        text = $""TotalMemory:{{total/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
        
        
        rect.y = (orgi+=offset);        
        text = $""Static:{{(GetStaticMemory())/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
        rect.y = (orgi+=offset);
        text = $""Stack:{{(GetStackMemory())/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
        rect.y = (orgi+=offset);
        text = $""DynamicMemory:{{(GetDynamicMemory())/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
        
        rect.y = (orgi+=offset);
        var dynamicUsed = GetDynamicMemoryUsed();
        if (dynamicUsed == 0)
        {{
            text = $""DynamicMemoryUsed:0M"";
        }}
        else
        {{
            text = $""DynamicMemoryUsed:{{dynamicUsed/(1024*1024.0):F2}}M"";
        }}
        GUI.Label(rect, text, style); 
        
        
        rect.y = (orgi+=offset);
        text = $""UnAllocated:{{(total - GetStackMemory() - GetStaticMemory() - GetDynamicMemory())/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
        string unityProfile = ""-------------Unity---------------"";
        style.fontSize = 24;
        rect.y = (orgi+=offset);
        GUI.Label(rect,unityProfile,style);
        
        style.fontSize = 20;
        rect.y = (orgi+=offset+10);
        text = $""GC Reserved:{{(gcReserved.LastValue)/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
        rect.y = (orgi+=offset);
        text = $""GC Used:{{(gcUsed.LastValue)/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
            
        style.fontSize = 20;
        rect.y = (orgi+=offset);
        text = $""TotalReserved:{{(totalReserved.LastValue)/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
        
        style.fontSize = 20;
        rect.y = (orgi+=offset);
        text = $""TotalUsed:{{(totalUsed.LastValue)/(1024*1024.0):F2}}M"";
        GUI.Label(rect, text, style);
        
    }}
    }}";

            // Each function returns 0 when the Emscripten symbol it reads is undefined, so the
            // overlay still draws in builds without those symbols. The total is the byte length of
            // the heap buffer.
            string jslib = @"mergeInto(LibraryManager.library, {
    GetWasmTotalMemory: function() {
        return HEAPU8 ? HEAPU8.buffer.byteLength : 0;
    },

    GetStaticMemory:function(){
        if(_emscripten_stack_get_end == undefined){
            return 0;
        }
        return _emscripten_stack_get_end() - 1024;
    },

    GetStackMemory:function(){
        if(_emscripten_stack_get_base == undefined ||  _emscripten_stack_get_end == undefined)
        {
            return 0;
        }
        return _emscripten_stack_get_base() - _emscripten_stack_get_end();
    },

    GetDynamicMemory:function(){
        if(_sbrk == undefined ||  Module[""___heap_base""] == undefined){
            return 0;
        }
        return _sbrk() - Module[""___heap_base""];
    },

   GetDynamicMemoryUsed:function(){
    
       if(emscriptenMemoryProfiler == undefined)
       {
            return 0;
       }else
       {
            return emscriptenMemoryProfiler.totalMemoryAllocated;
       }
       
   }
});";
            if (File.Exists(ProfilerJsLib))
                File.Delete(ProfilerJsLib);

            File.WriteAllText(ProfilerJsLib, jslib);
            if (File.Exists(ProfilerCSharpFile))
                File.Delete(ProfilerCSharpFile);

            File.WriteAllText(ProfilerCSharpFile, csFileContent);

            // The refresh imports both new assets and the save writes their metadata before the
            // build starts compiling.
            AssetDatabase.Refresh();

            AssetDatabase.SaveAssets();
        }

        /// <summary>
        /// Deletes both profiler files and their .meta files whether or not they existed before,
        /// unlike the snapshot restore, which puts back prior content.
        /// </summary>
        private static void DeleteProfiler()
        {
            DeleteFileWithMeta(ProfilerJsLib);
            DeleteFileWithMeta(ProfilerCSharpFile);
            AssetDatabase.Refresh();
            AssetDatabase.SaveAssets();
        }
        
        private static void DeleteFileWithMeta(string path)
        {
            if(File.Exists(path))
            {
                File.Delete(path);
            }
            string meta = path+".meta";
            if(File.Exists(meta))
            {
                File.Delete(meta);
            }
        }
        
        /// <summary>
        /// Regex rules that turn the two location.search checks in the framework script into the
        /// literal false, so those branches no longer depend on the page URL. Trailing whitespace
        /// after each check is matched and dropped as well.
        /// </summary>
        internal static StarkWebGL.Rule[] ProfilerCommonReplaceRules()
        {
            StarkWebGL.Rule[] rules = new StarkWebGL.Rule[]
            {
            new StarkWebGL.Rule
            {
                oldStrRegex = @"location\.search\.toLowerCase\(\)\.includes\(""trackbytes=""\)(\s*)",
                newStr = "false"
            },
            new StarkWebGL.Rule{
                oldStrRegex = @"location\.search\.toLowerCase\(\)\.includes\(""trackcount=""\)(\s*)",
                newStr = "false"
            },
            };
            return rules;
        }
        
        /// <summary>
        /// Rules with an empty replacement, aimed at the statement in the framework script that
        /// calls populateHtmlBody.
        /// </summary>
        internal static StarkWebGL.Rule[] GetProfilerCpChannelReplaceRules()
        {
            StarkWebGL.Rule[] rules = new StarkWebGL.Rule[]
            {
            new StarkWebGL.Rule
            {
                oldStrRegex = @"if\(document\.body\)populateHtmlBody\(\);else setTimeout\(populateHtmlBody,1e3\)",
                newStr = ""
            },
            new StarkWebGL.Rule{
                oldStrRegex = @"if\(document\.body\)populateHtmlBody\(\);",
                newStr = ""
            }, 
            new StarkWebGL.Rule{
                oldStrRegex = @"else setTimeout\(populateHtmlBody, 1e3\)",
                newStr = ""
            },
            };
            return rules;
        }

        /// <summary>
        /// 生成 WebGL 格式的小游戏
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="outputPath"></param>
        /// <param name="isCancelBuild"></param>
        /// <returns></returns>
        public static bool BuildWebGL(StarkBuilderSettings settings,string outputPath, out bool isCancelBuild,PlayerSettings playerSettings=null)
        {
            // Runs a full build: validate the output path, capture editor state, switch target,
            // apply settings, optionally inject the profiler, build into the output's webgl
            // folder, then package into its tt-minigame folder. Every exception is caught and
            // logged. The result is true only when the build and all cleanup and commit steps
            // succeeded, and isCancelBuild tells a cancel apart from a failure.
            isCancelBuild = false;
            if (settings == null)
            {
                Debug.LogError("[TTSDK] Build settings cannot be null.");
                return false;
            }

            if (string.IsNullOrWhiteSpace(outputPath))
            {
                Debug.LogError("[TTSDK] Build output path cannot be empty.");
                return false;
            }

            // These settings fields change during the build: wasmSubFramework through the
            // fallback, isWebGL2 in SetupWebGLBuildSettings, and isConvert and webglPackagePath
            // during packaging. The first two are always restored. The last two are restored only
            // when the build or commit fails, so a success keeps the new package path.
            var oldSubFramework = settings.wasmSubFramework;
            var oldWebGL2 = settings.isWebGL2;
            var oldIsConvert = settings.isConvert;
            var oldWebglPackagePath = settings.webglPackagePath;
            BuildEnvironmentScope buildEnvironment = null;
            ProfilerInjectionScope profilerInjection = null;
            DirectoryReplacementTransaction unityOutputTransaction = null;
            DirectoryReplacementTransaction packageOutputTransaction = null;
            DirectoryReplacementTransaction audioOutputTransaction = null;
            // commitSucceeded starts true because nothing has been committed yet; only cleanup or
            // commit failures clear it.
            var buildSucceeded = false;
            var commitSucceeded = true;
            try
            {
                // The path is validated before any state is captured, with commit: false. It is
                // validated again with the default argument after the target switch and after the
                // build, so each later step works from a freshly checked path.
                var sourceOutputDir = BuildOutputPathContract.Validate(outputPath, settings.OutputDir,
                    GetBuildDir(), Application.dataPath, commit: false);
                // When MiniGame builds are unsupported, the framework is downgraded for this run
                // only; the finally block puts the chosen value back.
                if (settings.wasmSubFramework == WasmSubFramework.MiniGame &&
                    !TTEditorSupportProvider.MiniGame.SupportMiniGame())
                {
                    Debug.LogWarning("当前环境不支持 MiniGame 构建，本次构建临时回退到 WebGL。");
                    settings.wasmSubFramework = WasmSubFramework.WebGL;
                }

                var targetGroup = (BuildTargetGroup)TTEditorSupportProvider.MiniGame.GetBuildTargetGroup(settings.wasmSubFramework);
                var targetPlatform = (BuildTarget)TTEditorSupportProvider.MiniGame.GetBuildTarget(settings.wasmSubFramework);
                // Captured before the defines are set and before the target switch, so Dispose
                // gets the pre-build values; a throw anywhere later still reaches the restore in
                // finally.
                buildEnvironment = BuildEnvironmentScope.Capture(targetGroup, targetPlatform);
                UnityPublishUtils.SetScriptingDefineSymbols(targetGroup);
                // Without a caller-supplied object, the project settings asset is loaded and
                // passed to the provider calls in SetupWebGLBuildSettings.
                if (playerSettings == null)
                    playerSettings = AssetDatabase.LoadAssetAtPath<PlayerSettings>("ProjectSettings/ProjectSettings.asset");
                Debug.Log("outputDir: " + GetProjectOutputDir());
                if (EditorUserBuildSettings.activeBuildTarget != targetPlatform)
                {
                    Debug.LogFormat("[Builder] Current target is: {0}, switching to: {1}",
                        EditorUserBuildSettings.activeBuildTarget, targetPlatform);
                    if (!EditorUserBuildSettings.SwitchActiveBuildTarget(targetGroup, targetPlatform))
                        throw new InvalidOperationException(string.Format(
                            "[Builder] Switching to {0}/{1} failed.", targetGroup, targetPlatform));
                }

                sourceOutputDir = BuildOutputPathContract.Validate(sourceOutputDir, settings.OutputDir,
                    GetBuildDir(), Application.dataPath);
                // The Unity output folder is always named webgl, independent of the product name.
                // Its transaction is prepared before the folder is created, so existing content
                // can be rolled back if anything fails.
                var unityOutputDir = Path.Combine(sourceOutputDir, DefaultProjectName);
                unityOutputTransaction = DirectoryReplacementTransaction.Prepare(unityOutputDir);
                Directory.CreateDirectory(unityOutputDir);
                SetupWebGLBuildSettings(settings, playerSettings);
                // The scope is constructed right before Inject so its snapshots predate the
                // writes; the finally block disposes it.
                if (settings.profiling)
                {
                    profilerInjection = new ProfilerInjectionScope();
                    profilerInjection.Inject();
                }
                // Scenes come from GetScenePaths, which can throw for a bad entry scene; that
                // exception is caught below like any build failure.
                var report = BuildPipeline.BuildPlayer(GetScenePaths(), unityOutputDir, targetPlatform, settings.buildOptions);
                if (report == null)
                    throw new InvalidOperationException(
                        "[Builder] BuildPipeline.BuildPlayer returned no BuildReport.");
                // IsSuccessful reports success and fills isCancelBuild, so the log can name a
                // cancel or a failure.
                buildSucceeded = BuildResultContract.IsSuccessful(report.summary.result, out isCancelBuild);
                if (!buildSucceeded)
                    Debug.LogError(isCancelBuild ? "[Builder] Build cancelled." : "[Builder] Build failed.");
                else
                {
                    sourceOutputDir = BuildOutputPathContract.Validate(sourceOutputDir, settings.OutputDir,
                        GetBuildDir(), Application.dataPath);
                    // isConvert false makes PackWebGL clear the package folder, apart from its
                    // webgl and native subfolders, before writing.
                    settings.isConvert = false;
                    var packageOutputDir = Path.Combine(sourceOutputDir, "tt-minigame");
                    packageOutputTransaction = DirectoryReplacementTransaction.Prepare(packageOutputDir);
                    // Package and audio folders get transactions before any packaging writes, so a
                    // failed package leaves their previous contents recoverable.
                    audioOutputTransaction = ByteAudioOutputOwnershipContract.Prepare(
                        Path.Combine(sourceOutputDir, AudiosDir),
                        settings.useByteAudioAPI,
                        Application.dataPath,
                        SupportedAudioExtensions);
                    PackageWebGLPackageChecked(settings, sourceOutputDir);
                    Debug.LogFormat("[Builder] build successfully! output path: " + sourceOutputDir);
                }
            }
            catch (OperationCanceledException error)
            {
                // A cancellation thrown from any step is reported as a cancel rather than a
                // failure.
                isCancelBuild = true;
                buildSucceeded = false;
                Debug.LogWarning("[Builder] Build cancelled: " + error.Message);
            }
            catch (Exception error)
            {
                buildSucceeded = false;
                Debug.LogException(error);
            }
            finally
            {
                // The profiler files are restored before the build environment, and each restore
                // is wrapped so a failure in one still lets the next run. Either failure makes the
                // whole call report false.
                if (profilerInjection != null)
                {
                    try
                    {
                        profilerInjection.Dispose();
                    }
                    catch (Exception error)
                    {
                        commitSucceeded = false;
                        Debug.LogError(string.Format("[TTSDK] Failed to clean up profiler injection: {0}", error));
                    }
                }
                if (buildEnvironment != null)
                {
                    try
                    {
                        buildEnvironment.Dispose();
                    }
                    catch (Exception error)
                    {
                        commitSucceeded = false;
                        Debug.LogError(string.Format("[TTSDK] Failed to restore build environment: {0}", error));
                    }
                }
                settings.wasmSubFramework = oldSubFramework;
                settings.isWebGL2 = oldWebGL2;
                // Outputs are committed only when the build and both restores succeeded, as one
                // set through TryCommitBuildOutputs. Otherwise every prepared transaction is
                // rolled back, and a null transaction counts as done.
                var buildAndCleanupSucceeded = buildSucceeded && commitSucceeded;
                if (buildAndCleanupSucceeded)
                    commitSucceeded = TryCommitBuildOutputs(
                        packageOutputTransaction, audioOutputTransaction, unityOutputTransaction) &&
                        commitSucceeded;
                else
                {
                    // Each rollback runs even if an earlier one failed, because the three results
                    // are combined only afterwards.
                    var audioRestored = TryFinalizeBuildOutput(audioOutputTransaction, false, "audio");
                    var packageRestored = TryFinalizeBuildOutput(packageOutputTransaction, false, "package");
                    var unityRestored = TryFinalizeBuildOutput(unityOutputTransaction, false, "Unity");
                    commitSucceeded = commitSucceeded && audioRestored && packageRestored && unityRestored;
                }

                // 保证构建时临时修改的设置恢复
                if (!buildSucceeded || !commitSucceeded)
                {
                    // On any failure isConvert and webglPackagePath go back to their values from
                    // before the call, undoing what packaging wrote into settings.
                    settings.isConvert = oldIsConvert;
                    settings.webglPackagePath = oldWebglPackagePath;
                }
            }

            return buildSucceeded && commitSucceeded;
        }

        /// <summary>
        /// Commits several output folders so that either all are published or all are rolled back.
        /// Null entries are skipped. Each phase runs across every transaction before the next
        /// begins: validate, apply, validate applied, validate completion. Any exception rolls back
        /// all of them in reverse order and returns false.
        /// </summary>
        internal static bool TryCommitBuildOutputs(params DirectoryReplacementTransaction[] transactions)
        {
            var outputTransactions = (transactions ?? Array.Empty<DirectoryReplacementTransaction>())
                .Where(transaction => transaction != null)
                .ToArray();
            try
            {
                foreach (var transaction in outputTransactions)
                    transaction.ValidateCommitReady();
                foreach (var transaction in outputTransactions)
                    transaction.ApplyCommit();
                foreach (var transaction in outputTransactions)
                    transaction.ValidateAppliedCommit();
                foreach (var transaction in outputTransactions)
                    transaction.ValidateCompletionReady();
            }
            catch (Exception error)
            {
                Debug.LogError("[TTSDK] Refusing to publish a partial build-output set: " +
                               string.Format("{0}", error));
                // Every rollback is attempted; removed becomes false if any of them failed, and
                // then the message about preserved backups is logged.
                var removed = true;
                for (var index = outputTransactions.Length - 1; index >= 0; index--)
                    removed = TryFinalizeBuildOutput(outputTransactions[index], false, "coordinated") &&
                              removed;
                if (!removed)
                    Debug.LogError("[TTSDK] One or more coordinated outputs could not be rolled back. " +
                                   "Recoverable .ttsdk-backup-* directories were preserved.");
                return false;
            }

            // Promotion and sibling validation are complete. Only now discard
            // rollback state and sibling staging candidates.
            foreach (var transaction in outputTransactions)
                transaction.SealCommit();
            // Sealing and cleanup run only after every phase passed for every transaction; an
            // exception from these two steps is not caught here and reaches the caller.
            foreach (var transaction in outputTransactions)
                transaction.CleanupCommittedState();
            return true;
        }

        /// <summary>
        /// Commits or rolls back one transaction and reports success. A null transaction counts as
        /// success, and any exception is logged with the label and turned into false.
        /// </summary>
        private static bool TryFinalizeBuildOutput(
            DirectoryReplacementTransaction transaction,
            bool commit,
            string label)
        {
            if (transaction == null)
                return true;
            try
            {
                if (commit)
                    transaction.Commit();
                else
                    transaction.Rollback();
                return true;
            }
            catch (Exception error)
            {
                Debug.LogError(string.Format(
                    "[TTSDK] Failed to {0} {1} build output: {2}",
                    commit ? "commit" : "roll back",
                    label,
                    error));
                return false;
            }
        }

        /// <summary>
        /// Copies the loading-page images into the package. The image folder comes from the custom
        /// template when it exists, otherwise from the default template, and is copied without
        /// overwriting existing files. The background always comes from the default template root,
        /// chosen by orientation, and is then copied over images/background.png, so it replaces any
        /// background from the image folder.
        /// </summary>
        private static void CopyImageTemplate(string outputdir)
        {
            var imageTemplateDir = Path.Combine(StarkWebGL.PathHelper.GetCustomizeTemplatePath(), "images");
            var backgroundPnggDir = Path.Combine(outputdir, "images");
            var settings = StarkBuilderSettings.Instance;
            var orientation = "backgroundlandscape.png";
            // An orientation whose name is portrait, in any case, uses the portrait image; every
            // other value uses the landscape one.
            if (settings.orientation.ToString().ToLower() == "portrait")
            {
                orientation = "backgroundportrait.png";
            }

            if (!Directory.Exists(imageTemplateDir))
            {
                imageTemplateDir = Path.Combine(StarkWebGL.PathHelper.GetDefaultTemplatePath(), "images");
            }

            var backgroundImageFilename =
                Path.Combine(StarkWebGL.PathHelper.GetDefaultTemplatePath(), orientation);
            var target = Path.Combine(backgroundPnggDir, "background.png");
            // Creates the images folder from the target file path so the later File.Copy has a
            // parent folder.
            StarkWebGL.PathHelper.CreateDirectoryFromPathIfNeed(target);

            StarkWebGL.PathHelper.CopyFilesRecursively(
                imageTemplateDir, Path.Combine(outputdir, "images"), ignoreIfAlreadyExist: true);
            File.Copy(backgroundImageFilename, target, true);
        }
        
        /// <summary>
        /// 生成小游戏 WebGL 资源
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="outputPath"></param>
        public static void PackageWebGLPackage(StarkBuilderSettings settings, string outputPath, bool isManually = false)
        {
            // Packages an existing build from the editor without running BuildPlayer. The package
            // folder always gets a transaction, and the audio folder only when isManually is
            // false, which is also the only case in which PackageWebGLPackageChecked copies audio.
            // On success both are committed together; on an exception both are rolled back. An
            // IOException thrown from the finally block takes the place of any exception already
            // leaving the method.
            if (settings == null)
                throw new ArgumentNullException("settings");
            var validatedOutput = BuildOutputPathContract.Validate(outputPath, settings.OutputDir,
                GetBuildDir(), Application.dataPath);
            DirectoryReplacementTransaction packageOutputTransaction = null;
            DirectoryReplacementTransaction audioOutputTransaction = null;
            var completed = false;
            try
            {
                packageOutputTransaction = DirectoryReplacementTransaction.Prepare(
                    Path.Combine(validatedOutput, "tt-minigame"));
                if (!isManually)
                    audioOutputTransaction = ByteAudioOutputOwnershipContract.Prepare(
                        Path.Combine(validatedOutput, AudiosDir),
                        settings.useByteAudioAPI,
                        Application.dataPath,
                        SupportedAudioExtensions);
                PackageWebGLPackageChecked(settings, validatedOutput, isManually);
                completed = true;
            }
            finally
            {
                // When packaging completed, both finalize flags equal the combined commit result;
                // otherwise each comes from its own rollback.
                var ownedOutputSetCommitted = completed && TryCommitBuildOutputs(
                    packageOutputTransaction, audioOutputTransaction);
                var packageFinalized = completed ? ownedOutputSetCommitted :
                    TryFinalizeBuildOutput(packageOutputTransaction, false, "manual package");
                var audioFinalized = completed ? ownedOutputSetCommitted :
                    TryFinalizeBuildOutput(audioOutputTransaction, false, "manual audio");
                if (!packageFinalized || !audioFinalized)
                    throw new IOException("[TTSDK] Failed to finalize one or more manual packaging outputs.");
            }
        }

        /// <summary>
        /// Turns the Unity output under outputPath into the mini-game folder and returns that
        /// folder. The steps are PackWebGL, the local-test HTML and audio mirror unless isManually,
        /// the Wasm symbol file, the template images and files, the plugin bundle and finally
        /// ValidatePackagedWebGLOutput. It also sets settings.webglPackagePath, which BuildWebGL
        /// undoes on failure.
        /// </summary>
        internal static string PackageWebGLPackageChecked(StarkBuilderSettings settings, string outputPath,
            bool isManually = false)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");
            var sourceOutputPath = BuildOutputPathContract.Validate(outputPath, settings.OutputDir,
                GetBuildDir(), Application.dataPath, commit: false);
            if (!Directory.Exists(sourceOutputPath))
                throw new DirectoryNotFoundException("[TTSDK] WebGL build output does not exist: " +
                                                     sourceOutputPath);

            // PackWebGL does the conversion and copying; an empty result is treated as invalid
            // output.
            var miniGameOutputDir = PackWebGL(settings, sourceOutputPath);
            if (string.IsNullOrEmpty(miniGameOutputDir))
                throw new InvalidDataException("[TTSDK] PackWebGL returned an empty package path.");
            if (!isManually)
            {
                SetHtmlForLocalTest(sourceOutputPath);
                if (settings != null && settings.useByteAudioAPI)
                    CopyAudios(sourceOutputPath);
            }
            // 生成 wasm 符号表文件 
            var projectName = GetProjectName(sourceOutputPath);
            // The symbol file is named after the detected project, for example webgl.symbols.json,
            // and WasmSymbolsHelper writes it inside the package folder.
            var symbolsName = projectName + ".symbols.json";
            var symbolsFilePath = Path.Combine(miniGameOutputDir, symbolsName);
            int funCount = WasmSymbolsHelper.ConvertWasmSymbols(symbolsFilePath);

            // 主要是移动符号文件
            var speedTempDir = Path.Combine(miniGameOutputDir, "__TTMG_TEMP__");
            // The symbol file is moved into the package's __TTMG_TEMP__ folder, which is created
            // on demand; when no file was produced the move is skipped.
            if (!Directory.Exists(speedTempDir))
                Directory.CreateDirectory(speedTempDir);

            if (File.Exists(symbolsFilePath))
            {
                File.Move(symbolsFilePath, Path.Combine(speedTempDir, symbolsName));
            }

            settings.webglPackagePath = miniGameOutputDir;
            // 文件拷贝
            CopyImageTemplate(miniGameOutputDir);
            // Template-relative names that CopyFilesRecursively receives as allowFileNames. Each
            // is turned into a lower-cased full path under the chosen template folder before the
            // copy.
            var filesWithoutReplaceArr = new[] { "images/unity_logo.png", "backgroundlandscape.png", "backgroundportrait.png", "game.js", "game.json",
                                                 "plugin-config.js", "project.config.json", "unity-namespace.js", "webgl-wasm-split.js",
                                                 "plugin.js", "plugin.provenance.json"
                                                    
        };
            // The custom template folder is used when it exists, otherwise the default one.
            var templateDir = Directory.Exists(StarkWebGL.PathHelper.GetCustomizeTemplatePath()) ? StarkWebGL.PathHelper.GetCustomizeTemplatePath() : StarkWebGL.PathHelper.GetDefaultTemplatePath();
            for (int i = 0; i < filesWithoutReplaceArr.Length; i++)
            {
                filesWithoutReplaceArr[i] = Path.Combine(templateDir, filesWithoutReplaceArr[i]).ToLower();
            }
            StarkWebGL.PathHelper.CopyFilesRecursively(templateDir, miniGameOutputDir, ignoreIfAlreadyExist: false, copySubDirectory: true, allowFileNames: filesWithoutReplaceArr);
            // Runs after the general template copy, so the plugin files always come from the
            // default template and overwrite whatever the custom template copied.
            CopyTrustedPluginBundle(miniGameOutputDir);
            // Expects .br payloads exactly when needCompress is set, matching what PackWebGL
            // produced.
            ValidatePackagedWebGLOutput(miniGameOutputDir, projectName, settings != null && settings.needCompress);
            return miniGameOutputDir;
        }

        /// <summary>
        /// Validates the default template's plugin bundle, copies plugin.js and its provenance file
        /// over the package copies, then validates the copied pair. A bad source fails before
        /// anything is written.
        /// </summary>
        private static void CopyTrustedPluginBundle(string miniGameDir)
        {
            var templateDir = StarkWebGL.PathHelper.GetDefaultTemplatePath();
            PluginBundleProvenanceContract.ValidateTemplate(templateDir);
            var outputPluginPath = Path.Combine(miniGameDir, "plugin.js");
            var outputProvenancePath = Path.Combine(miniGameDir, "plugin.provenance.json");
            File.Copy(Path.Combine(templateDir, "plugin.js"), outputPluginPath, true);
            File.Copy(Path.Combine(templateDir, "plugin.provenance.json"), outputProvenancePath, true);
            PluginBundleProvenanceContract.ValidateFiles(outputPluginPath, outputProvenancePath);
        }
        
        /// <summary>
        /// Runs only the framework conversion, against paths derived from the configured build
        /// folder, and writes into the mini-game output folder.
        /// </summary>
        public static void TestConvertCode()
        {
            var miniGameOutputDir = GetMiniGameOutputDir();
            var wasmOutputDir = GetWasmOutputDir();
            var projectName = GetProjectName();
            ConvertCode(wasmOutputDir, miniGameOutputDir, projectName);
        }

        /// <summary>
        /// Runs PackWebGL alone on the configured build folder after validating it.
        /// </summary>
        private static void TestPackWebGL()
        {
            var settings = StarkBuilderSettings.LoadSettings(true);
            var buildRoot = BuildOutputPathContract.Validate(GetBuildDir(), settings.OutputDir,
                GetBuildDir(), Application.dataPath);
            PackWebGL(settings, buildRoot);
        }

        private static void SetHtmlForLocalTest()
        {
            SetHtmlForLocalTest(GetBuildDir());
        }

        /// <summary>
        /// Prepares the Unity output's index.html for local testing. It finds UNBridge.min.js
        /// anywhere under this assembly's folder, copies the first match into Build and rewrites
        /// every UnityLoader.instantiate call to also store the instance in window.unityInstance.
        /// It also inserts a script tag for the copy before the closing head tag, and returns
        /// without changes when the library or index.html is absent.
        /// </summary>
        private static void SetHtmlForLocalTest(string buildRoot)
        {
            var libName = "UNBridge.min.js";
            string[] libs = Directory.GetFiles(AssemblyDirectory, libName, SearchOption.AllDirectories);
            if (libs.Length < 1)
            {
                return;
            }

            var indexDir = GetProjectOutputDir(buildRoot);
            var buildDir = Path.Combine(indexDir, "Build");
            var toolPath = Path.Combine(buildDir, libName);
            var outputPath = Path.Combine(indexDir, "index.html");
            if (!File.Exists(outputPath))
            {
                return;
            }

            File.Copy(libs[0], Path.Combine(indexDir, toolPath), true);

            string str = File.ReadAllText(Path.Combine(buildDir, outputPath), Encoding.UTF8);
            str = Regex.Replace(str, "UnityLoader.instantiate", "window.unityInstance = UnityLoader.instantiate");
            str = Regex.Replace(str, "</head>", "  <script src=\"Build/UNBridge.min.js\"></script>\n  </head>");
            File.WriteAllText(outputPath, str);
        }

        ///<summary>
        ///拷贝wasm sdk贴图配置文件
        ///</summary>
        private static void CopyTextureConfigToStreamingAssetsIfNeed()
        {
            // Mirrors the texture config file into the project's StreamingAssets. It is copied
            // when the source exists, and any earlier copy is deleted when it does not, so
            // StreamingAssets never keeps a config whose source is gone.
            var textureConfigPath = TextureManager.GetTextureConfigFilePath();
            var destConfigPath = Path.Combine(StarkWebGL.PathHelper.GetProjectStreamingAssetsDir(), Path.GetFileName(textureConfigPath));
            if (File.Exists(textureConfigPath))
            {
                StarkWebGL.PathHelper.CreateDirectoryFromPathIfNeed(destConfigPath);
                File.Copy(textureConfigPath, destConfigPath, true);
            }
            else
            {
                StarkWebGL.PathHelper.DeleteFileIfExists(destConfigPath);
            }
        }
        
        public static string GetAudiosOutputDir()
        {
            return GetAudiosOutputDir(GetBuildDir());
        }

        /// <summary>
        /// The audio mirror is an Assets/ folder directly under the build root.
        /// </summary>
        private static string GetAudiosOutputDir(string buildRoot)
        {
            return Path.Combine(buildRoot, AudiosDir);
        }
        
        private static void CopyAudios()
        {
            CopyAudios(GetBuildDir());
        }

        /// <summary>
        /// Copies audio files with the supported extensions from the project's Assets folder into
        /// the build root's mirror folder through ByteAudioOutputOwnershipContract, and logs the
        /// count it returns.
        /// </summary>
        private static void CopyAudios(string buildRoot)
        {
            var audiosTargetDir = GetAudiosOutputDir(buildRoot);
            Debug.Log("copy audio files to " + audiosTargetDir);
            var copiedFileCount = ByteAudioOutputOwnershipContract.CopyAudioMirror(
                Application.dataPath,
                audiosTargetDir,
                SupportedAudioExtensions);
            Debug.Log($"total copied {copiedFileCount} audio files");
        }

        /// <summary>
        /// Applies the per-build settings that BuildEnvironmentScope later restores. For the plain
        /// WebGL framework it pins one graphics API: OpenGLES3 for WebGL 2, otherwise OpenGLES2.
        /// For MiniGame it asks the provider whether WebGL 2 is required. It then sets memory size,
        /// required modifications, debug symbol mode, bulk memory flags, engine code stripping and
        /// the log define.
        /// </summary>
        private static void SetupWebGLBuildSettings(StarkBuilderSettings settings, PlayerSettings playerSettings = null)
        {
            Debug.Log("Setting up WebGL build settings");
            var buildTarget = (BuildTarget)TTEditorSupportProvider.MiniGame.GetBuildTarget(settings.wasmSubFramework);
            // The player is built not to run in the background; the scope restores the editor
            // value afterwards.
            PlayerSettings.runInBackground = false;
            TTEditorSupportProvider.MiniGame.SetPlayerSettingsMemorySize(settings.wasmSubFramework,
                settings.wasmMemorySize, settings.profiling, playerSettings);

            if (settings.wasmSubFramework == WasmSubFramework.WebGL)
            {
                PlayerSettings.SetUseDefaultGraphicsAPIs(buildTarget, false);
                if (settings.isWebGL2)
                {
                    var GraphicsDevices = new[] { GraphicsDeviceType.OpenGLES3, };
                    PlayerSettings.SetGraphicsAPIs(buildTarget, GraphicsDevices);
                }
                else
                {
                    var GraphicsDevices = new[] { GraphicsDeviceType.OpenGLES2, };
                    PlayerSettings.SetGraphicsAPIs(buildTarget, GraphicsDevices);

                }
            }
            else
            {
                // This write into settings is why BuildWebGL restores settings.isWebGL2 in its
                // finally block.
                settings.isWebGL2 = TTEditorSupportProvider.MiniGame.DetectWebGL2Required(settings.wasmSubFramework, playerSettings);
            }
            
            TTEditorSupportProvider.MiniGame.SetPlayerSettingsRequiredModification(settings.wasmSubFramework,
                playerSettings);
            TTEditorSupportProvider.MiniGame.SetPlayerSettingsDebugSymbolMode(settings.wasmSubFramework,
                (int)settings.symbolMode, playerSettings);
            
            var originalArgs = PlayerSettings.GetAdditionalIl2CppArgs();
            // Enabling adds -mbulk-memory to the Emscripten arguments and a compiler-flags
            // argument to the IL2CPP arguments, each only if that text is not there yet. Example:
            // empty IL2CPP arguments become --compiler-flags="-mbulk-memory", and arguments X
            // become X, a space and that flag. Disabling removes only that exact compiler-flags
            // token from the IL2CPP arguments and trims the ends. The Emscripten arguments are
            // left as they are.
            if (settings.enableBulkMemory)
            {
                var emscriptenArgs = PlayerSettings.WebGL.emscriptenArgs;
                if (!emscriptenArgs.Contains("-mbulk-memory")) emscriptenArgs += " -mbulk-memory";
                PlayerSettings.WebGL.emscriptenArgs = emscriptenArgs;

                var il2cppArgs = originalArgs;
                if (!il2cppArgs.Contains("-mbulk-memory"))
                {
                    var bulkMemoryArg = "--compiler-flags=\"-mbulk-memory\"";
                    il2cppArgs = string.IsNullOrEmpty(il2cppArgs) ? bulkMemoryArg : il2cppArgs + " " + bulkMemoryArg;
                    PlayerSettings.SetAdditionalIl2CppArgs(il2cppArgs);
                }

                Debug.Log("[TTSDK] Bulk Memory enabled, emscriptenArgs: " + emscriptenArgs + ", il2cppArgs: " +
                          il2cppArgs);
            }
            else
            {
                if (originalArgs.Contains("--compiler-flags=\"-mbulk-memory\""))
                {
                    var cleanedArgs = originalArgs.Replace("--compiler-flags=\"-mbulk-memory\"", "").Trim();
                    PlayerSettings.SetAdditionalIl2CppArgs(cleanedArgs);
                }
            }

            // Stripping follows the build settings; the previous value is held by
            // BuildEnvironmentScope.
            PlayerSettings.stripEngineCode = settings.enableStripEngineCode;
            Debug.Log($"[TTSDK] Strip Engine Code: {settings.enableStripEngineCode}");

            // 根据构建设置切换 TTSDK_LOG_DEBUG 宏:
            //   打包Settings 启用=true  → TTSDK_LOG_DEBUG defined
            //   打包Settings 启用=false → TTSDK_LOG_DEBUG 从当前 SDK 层组 Scripting Define Symbols 中移除
            var buildTargetGroup = BuildPipeline.GetBuildTargetGroup(buildTarget);
            ApplyTTSDKLogDefine(buildTargetGroup, settings.enableSDKLog);
        }

        /// <summary>
        /// Adds or removes TTSDK_LOG_DEBUG in the group's define list and writes the list back only
        /// if it changed. The list is split on semicolons, empty entries are dropped and the rest
        /// go into a HashSet, so a write also drops duplicates and follows the set's enumeration
        /// order. Entries are not trimmed, so one with surrounding spaces counts as a different
        /// entry. Example: A;B with enable set gives A, B and TTSDK_LOG_DEBUG joined by semicolons.
        /// </summary>
        private static void ApplyTTSDKLogDefine(BuildTargetGroup group, bool enable)
        {
            const string key = "TTSDK_LOG_DEBUG";
            var current = PlayerSettings.GetScriptingDefineSymbolsForGroup(group) ?? string.Empty;
            var set = new HashSet<string>(current.Split(
                new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

            bool changed;
            if (enable) changed = set.Add(key);
            else changed = set.Remove(key);

            if (changed)
            {
                PlayerSettings.SetScriptingDefineSymbolsForGroup(group, string.Join(";", set));
                Debug.Log($"[TTSDK] Scripting Define {key} = {enable} (group={group})");
            }
            else
            {
                Debug.Log($"[TTSDK] Scripting Define {key} unchanged: {enable} (group={group})");
            }
        }

        /// <summary>
        /// Folder of the loaded editor assembly, taken from its CodeBase URI with escapes such as
        /// %20 decoded. SetHtmlForLocalTest searches it for the bridge library.
        /// </summary>
        private static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Python entry script of the Brotli tool under the Emscripten build tools folder, used
        /// when the major version is 2020 or lower.
        /// </summary>
        private static string GetBrotliPythonFile()
        {
            return Path.Combine(StarkWebGL.EmscriptenPaths.buildToolsDir, "Brotli", "python", "bro.py");
        }

        /// <summary>
        /// Native Brotli executable for the editor's OS. Any other platform gets an empty string,
        /// which fails the File.Exists check in BrotliCompress and skips compression with an error.
        /// </summary>
        private static string GetBrotliBinaryFileForUnity2021()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                return Path.Combine(StarkWebGL.EmscriptenPaths.buildToolsDir, "Brotli", "win_x86_64", "brotli.exe");
            }

            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                return Path.Combine(StarkWebGL.EmscriptenPaths.buildToolsDir, "Brotli", "macos", "brotli");
            }

            if (Application.platform == RuntimePlatform.LinuxEditor)
            {
                return Path.Combine(StarkWebGL.EmscriptenPaths.buildToolsDir, "Brotli", "linux_x86_64", "brotli");
            }

            return "";
        }

        /// <summary>
        /// Returns the first .egg under Brotli/dist whose file name contains the OS token, or an
        /// empty string when none matches; the search throws if the dist folder does not exist.
        /// </summary>
        private static string GetBrotliBinaryFile()
        {
            var eggDirPath = Path.Combine(StarkWebGL.EmscriptenPaths.buildToolsDir, "Brotli", "dist");
            var files = Directory.GetFiles(eggDirPath, "*.egg", SearchOption.AllDirectories);
            foreach (var file in files)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor && Path.GetFileName(file).Contains("win"))
                {
                    return file;
                }

                if (Application.platform == RuntimePlatform.OSXEditor && Path.GetFileName(file).Contains("macosx"))
                {
                    return file;
                }

                if (Application.platform == RuntimePlatform.LinuxEditor && Path.GetFileName(file).Contains("linux"))
                {
                    return file;
                }

            }

            return "";
        }

        /// <summary>
        /// Builds the project output folder, then ../webgl_package, then the project name plus the
        /// code extension: the file GetOriginalWasmMD5 hashes.
        /// </summary>
        private static string GetOriginalWasmPath()
        {
            return Path.Combine(Path.GetFullPath(Path.Combine(GetProjectOutputDir(), "../", WebGLPackageDirName)),
                GetProjectName() + WasmCodeExtension);
        }

        /// <summary>
        /// Writes a Brotli-compressed copy of path to outPath and reports success. A file that
        /// already carries the marker is copied as is, or left alone when the full input path
        /// equals outPath. Otherwise majors above 2020 use the native executable and older ones the
        /// Python script with the egg. A missing tool logs an error and returns false without
        /// writing. In PackWebGL, outPath is the input path plus .br.
        /// </summary>
        public static bool BrotliCompress(string path, string outPath)
        {
            if (MiscUtils.HasBrotliUnityMarker(path))
            {
                if (Path.GetFullPath(path).Equals(outPath))
                {
                    return true;
                }

                if (File.Exists(outPath))
                {
                    File.Delete(outPath);
                }
                var brOutputDir = Path.GetDirectoryName(outPath);
                if (!Directory.Exists(brOutputDir))
                {
                    Directory.CreateDirectory(brOutputDir);
                }
                File.Copy(path, outPath);
                return true;
            }
            // Example: a major of 2021 or later takes this branch; 2020 and 2019 fall through to
            // the Python tool.
            if (GetUnityVersion().Major > 2020)
            {
                var binaryFile = GetBrotliBinaryFileForUnity2021();
                if (!File.Exists(binaryFile))
                {
                    Debug.LogError($"{binaryFile} not exists, files will not be compressed");
                    return false;
                }

                return BrotliCompressWithUnityMarkerForNewerUnity(path, outPath, binaryFile);
            }


            {
                var pyFile = GetBrotliPythonFile();
                var tmpBinary = GetBrotliBinaryFile();
                if (!File.Exists(pyFile))
                {
                    Debug.LogError($"{pyFile} not exists, files will not be compressed");
                    return false;
                }

                if (!File.Exists(tmpBinary))
                {
                    Debug.LogError($"{tmpBinary} not exists, files will not be compressed");
                    return false;
                }

                return BrotliCompressWithUnityMarker(path, outPath, pyFile, tmpBinary);
            }
        }

        /// <summary>
        /// Compresses with the native executable. Output goes first to path plus .compressed. Only
        /// when StartProgramChecked reports success is any existing outPath deleted, its folder
        /// created and the scratch file moved there. The scratch file is deleted in both cases, so
        /// a failed run leaves outPath untouched.
        /// </summary>
        private static bool BrotliCompressWithUnityMarkerForNewerUnity(string path, string outPath,
            string brotliBinaryFile)
        {
            if (!File.Exists(path))
            {
                Debug.LogError($"[Compressor] {path} not exists");
                return false;
            }

            var tmpOutPath = path + CompressedExtension;
            if (File.Exists(tmpOutPath))
            {
                File.Delete(tmpOutPath);
            }

            // Both paths and the marker are quoted, so a path with spaces stays a single argument.
            var args = $"-o \"{tmpOutPath}\" -i \"{path}\" --comment \"{CompressionMarkerBrotli}\"";
            var startInfo = new ProcessStartInfo(brotliBinaryFile)
            {
                Arguments = args,
                WorkingDirectory = Directory.GetCurrentDirectory(),
                UseShellExecute = false,
                CreateNoWindow = true,
            };

            var ret = StarkWebGL.ProgramUtils.StartProgramChecked(startInfo);
            if (ret)
            {
                StarkWebGL.PathHelper.DeleteFileIfExists(outPath);
                StarkWebGL.PathHelper.CreateDirectoryFromPathIfNeed(outPath);
                File.Move(tmpOutPath, outPath);
            }

            StarkWebGL.PathHelper.DeleteFileIfExists(tmpOutPath);
            return ret;
        }

        /// <summary>
        /// Same flow as the native variant, but runs the Python script with the Emscripten Python
        /// executable.
        /// </summary>
        private static bool BrotliCompressWithUnityMarker(string path, string outPath,
            string brotliPythonFile, string brotliBinaryFile)
        {
            if (!File.Exists(path))
            {
                Debug.LogError($"[Compressor] {path} not exists");
                return false;
            }

            var tmpOutPath = path + CompressedExtension;
            if (File.Exists(tmpOutPath))
            {
                File.Delete(tmpOutPath);
            }

            var args = $"\"{brotliPythonFile}\" -o \"{tmpOutPath}\" -i \"{path}\" --comment \"{CompressionMarkerBrotli}\"";

            var startInfo = new ProcessStartInfo(StarkWebGL.EmscriptenPaths.pythonExecutable)
            {
                Arguments = args,
                WorkingDirectory = Directory.GetCurrentDirectory(),
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            // The egg file is put on PYTHONPATH so the script can import the compiled Brotli
            // module from it.
            startInfo.EnvironmentVariables["PYTHONPATH"] = brotliBinaryFile;
            var ret = StarkWebGL.ProgramUtils.StartProgramChecked(startInfo);
            if (ret)
            {
                StarkWebGL.PathHelper.DeleteFileIfExists(outPath);
                StarkWebGL.PathHelper.CreateDirectoryFromPathIfNeed(outPath);
                File.Move(tmpOutPath, outPath);
            }

            StarkWebGL.PathHelper.DeleteFileIfExists(tmpOutPath);
            return ret;
        }

        private static string GetIndexDir()
        {
            return GetIndexDir(GetBuildDir());
        }

        /// <summary>
        /// Finds the folder that holds index.html: the build root itself, else its webgl subfolder,
        /// else an empty string. Example: with index.html only in /out/webgl, both /out and
        /// /out/webgl resolve to /out/webgl. Callers combine the result with Build, so an empty
        /// string makes them look in a relative Build folder.
        /// </summary>
        private static string GetIndexDir(string buildRoot)
        {
            var indexDir = buildRoot;

            if (!File.Exists(Path.Combine(indexDir, "index.html")))
            {
                var childDir2 = Path.Combine(indexDir, DefaultProjectName);
                if (!File.Exists(Path.Combine(childDir2, "index.html")))
                {
                    return "";
                }

                indexDir = childDir2;
            }


            return indexDir;
        }


        /// <summary>
        /// Converts the Unity output under buildRoot into buildRoot's tt-minigame folder and
        /// returns that path. The order matters: the framework is converted first, and
        /// StreamingAssets are copied before WriteGameJS, which checks the copied folder when
        /// building game.json. The MD5 names in game.js and those from CopyWasmDataAndCode both
        /// come from the Build files, and compression runs last on the copies.
        /// </summary>
        private static string PackWebGL(StarkBuilderSettings settings, string buildRoot)
        {
            var miniGameDir = GetMiniGameOutputDir(buildRoot);
            miniGameDir = Path.Combine(miniGameDir, "tt-minigame");
            // A non-convert run empties the package folder apart from the webgl and native
            // subfolders.
            if (!settings.isConvert)
                StarkWebGL.PathHelper.ClearDirectory(miniGameDir, new[] { DefaultProjectName, "native" });
            var indexDir = GetIndexDir(buildRoot);
            var projectName = GetProjectName(buildRoot);
            var buildDir = Path.Combine(indexDir, "Build");


            var streamingAssetsDir = Path.Combine(indexDir, StreamingAssetsDir);
            var streamingAssetsDestDir = Path.Combine(miniGameDir, StreamingAssetsDir);

            // 转换 html5 游戏代码
            ConvertCode(buildDir, miniGameDir, projectName);

            // Only a non-empty StreamingAssets folder is handled. With clearStreamingAssets off
            // the whole folder is copied. With it on, only __cp_js_files is copied, and only when
            // the CDN is not used as the StreamingAssets URL; with the CDN nothing is copied.
            if (Directory.Exists(streamingAssetsDir) && !FileUtils.IsFolderEmpty(streamingAssetsDir))
            {
                var hasCpJsFilesDir = false;
                if (settings.clearStreamingAssets)
                {
                    if (!settings.useDataCDNAsStreamingAssetsUrl)
                    {
                        if (FileUtils.ContainsSubfolder(streamingAssetsDir, CpJsFileDir))
                        {
                            var srcCpJsDir = Path.Combine(streamingAssetsDir, CpJsFileDir);
                            var destCpJsDir = Path.Combine(streamingAssetsDestDir, CpJsFileDir);
                            StarkWebGL.PathHelper.CopyFilesRecursively(srcCpJsDir, destCpJsDir);
                            hasCpJsFilesDir = true;
                        }

                    }
                }
                else
                {
                    StarkWebGL.PathHelper.CopyFilesRecursively(streamingAssetsDir, streamingAssetsDestDir);
                    hasCpJsFilesDir = true;
                }

                // The empty game.js is written only when something was copied and the target
                // folder exists.
                if (hasCpJsFilesDir)
                {
                    // 在StreamingAssets 中创建 文件，确保目录存在。方便微信WXAssetBundle 业务扫描 StreamingAASets 目录
                    if (Directory.Exists(streamingAssetsDestDir))
                    {
                        using (File.Create(Path.Combine(streamingAssetsDestDir, "game.js")))
                        {
                        }
                    }
                }
            }

            WriteGameJS(settings, buildDir, miniGameDir, projectName);
            var wasmfilePath = Path.Combine(buildDir, projectName + WasmCodeExtension);
            LogWasmMetrics(wasmfilePath);
            // Copies data and code under their MD5 names and adds an empty game.js to each
            // subpackage folder.
            CopyWasmDataAndCode(buildDir, miniGameDir, projectName, settings.needCompress);
            WriteUnityNamespace(settings, miniGameDir);
            WritePluginConfig(miniGameDir);
            
            // Compression works on the copies in data-package and wasmcode, whose names are
            // recomputed from the same source files so they match what CopyWasmDataAndCode wrote.
            if (settings.needCompress)
            {
                Debug.Log("==================> 压缩中");
                var dataFilePath = projectName + DataExtension; // Data
                var wasmFilePath = projectName + WasmCodeExtension;

                var fileDataPath = Path.Combine(buildDir, dataFilePath);
                var fileWasmPath = Path.Combine(buildDir, wasmFilePath);

                var destDataDir = Path.Combine(miniGameDir, "data-package");// Data
                var destWasmDir = Path.Combine(miniGameDir, "wasmcode");

                var speedTempDir = Path.Combine(miniGameDir, "__TTMG_TEMP__");

                // 为了文件压的快速 和 外网不使用名为 wasmcode data-package 目录发送， 改名 把 *.data.unityweb *.wasm.code.unityweb文件分别放到名为 wasmcode data-package 目录中
                var destDataFilePath = Path.Combine(destDataDir,
                    StarkWebGL.FileUtils.CalculateMD5(fileDataPath, true) + ".webgl.data.unityweb.bin"); // Data
                var destCodeFilePath = Path.Combine(destWasmDir,
                    StarkWebGL.FileUtils.CalculateMD5(fileWasmPath, true) + ".webgl.wasm.code.unityweb.wasm");

                // The progress bar is always cleared in finally, even when compression throws.
                EditorUtility.DisplayProgressBar("Notice", "Compressing, Please wait...", 1);
                try
                {
                    var compressedDataArtifact = destDataFilePath + ".br";
                    var compressedCodeArtifact = destCodeFilePath + ".br";
                    // Each payload must produce a non-empty .br file or packaging stops. The
                    // uncompressed copies are deleted only after both succeed, leaving just the
                    // .br files that validation expects.
                    if (!BrotliCompress(destDataFilePath, compressedDataArtifact)
                        || !IsNonEmptyFile(compressedDataArtifact))
                        throw new InvalidDataException(
                            "[TTSDK] Brotli compression failed for Data artifact: " + destDataFilePath);
                    if (!BrotliCompress(destCodeFilePath, compressedCodeArtifact)
                        || !IsNonEmptyFile(compressedCodeArtifact))
                        throw new InvalidDataException(
                            "[TTSDK] Brotli compression failed for WASM artifact: " + destCodeFilePath);
                    File.Delete(destDataFilePath);
                    File.Delete(destCodeFilePath);
                }
                finally
                {
                    EditorUtility.ClearProgressBar();
                }
            }

            Debug.Log("pack webgl finished,miniGameDir=" + miniGameDir + ", outputDir=" + indexDir);
            Debug.Log($"[TTSDK] emscriptenArgs: {PlayerSettings.WebGL.emscriptenArgs}");
            return miniGameDir;
        }

        /// <summary>
        /// Checks the finished package and throws on the first problem. The folder must exist, the
        /// launcher scripts and framework file must be non-empty, the plugin pair must pass its
        /// provenance check, and data-package and wasmcode must each hold a non-empty payload.
        /// Example: with compression the data suffix is .webgl.data.unityweb.bin.br, otherwise
        /// .webgl.data.unityweb.bin.
        /// </summary>
        internal static void ValidatePackagedWebGLOutput(
            string minigameDir,
            string projectName,
            bool compressed)
        {
            if (string.IsNullOrWhiteSpace(minigameDir) || !Directory.Exists(minigameDir))
                throw new DirectoryNotFoundException(
                    "[TTSDK] Packaged WebGL directory does not exist: " + minigameDir);
            RequireNonEmptyFile(Path.Combine(minigameDir, "game.js"));
            RequireNonEmptyFile(Path.Combine(minigameDir, "game.json"));
            PluginBundleProvenanceContract.ValidateFiles(
                Path.Combine(minigameDir, "plugin.js"),
                Path.Combine(minigameDir, "plugin.provenance.json"));
            RequireNonEmptyFile(Path.Combine(minigameDir, "plugin-config.js"));
            RequireNonEmptyFile(Path.Combine(minigameDir, "unity-namespace.js"));
            RequireNonEmptyFile(Path.Combine(minigameDir, "webgl-wasm-split.js"));
            // The framework file is the one ConvertCode wrote, named after the detected project.
            RequireNonEmptyFile(Path.Combine(minigameDir, projectName + FrameworkExtension));

            var dataArtifactSuffix = ".webgl.data.unityweb.bin" + (compressed ? ".br" : string.Empty);
            var wasmArtifactSuffix = ".webgl.wasm.code.unityweb.wasm" + (compressed ? ".br" : string.Empty);
            RequireNonEmptyArtifact(Path.Combine(minigameDir, "data-package"),
                dataArtifactSuffix, "Data");
            RequireNonEmptyArtifact(Path.Combine(minigameDir, "wasmcode"),
                wasmArtifactSuffix, "WASM");
        }

        /// <summary>
        /// Looks only at the top level of the folder; at least one matching file must be non-empty,
        /// and other empty matches are tolerated.
        /// </summary>
        private static void RequireNonEmptyArtifact(string directory, string suffix, string label)
        {
            if (!Directory.Exists(directory))
                throw new DirectoryNotFoundException(
                    "[TTSDK] Packaged " + label + " directory does not exist: " + directory);
            var files = Directory.GetFiles(directory, "*" + suffix, SearchOption.TopDirectoryOnly);
            if (files.Length < 1 || !files.Any(IsNonEmptyFile))
                throw new InvalidDataException(string.Format(
                    "[TTSDK] Packaged {0} artifact must contain at least one non-empty '*{1}' file; found {2} in {3}.",
                    label, suffix, files.Length, directory));
        }

        /// <summary>
        /// Throws FileNotFoundException for a blank or absent path and InvalidDataException for a
        /// zero-length file.
        /// </summary>
        private static void RequireNonEmptyFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                throw new FileNotFoundException(
                    "[TTSDK] Required packaged artifact is missing: " + path, path);
            if (new FileInfo(path).Length <= 0)
                throw new InvalidDataException(
                    "[TTSDK] Required packaged artifact is empty: " + path);
        }

        /// <summary>
        /// Non-throwing form of the same test, used for the compressed payloads and by
        /// RequireNonEmptyArtifact.
        /// </summary>
        internal static bool IsNonEmptyFile(string path)
        {
            return !string.IsNullOrWhiteSpace(path) && File.Exists(path) &&
                   new FileInfo(path).Length > 0;
        }


        /// <summary>
        /// Returns an empty string when the file under webgl_package is absent, else its MD5
        /// computed with the flag set to false.
        /// </summary>
        private static string GetOriginalWasmMD5()
        {
            var orgWasmPath = GetOriginalWasmPath();
            if (!File.Exists(orgWasmPath))
            {
                return "";
            }
            return StarkWebGL.FileUtils.CalculateMD5(GetOriginalWasmPath(), false);
        }

        /// <summary>
        /// Counts read from a Wasm binary. TotalFuncs adds imported and local functions, since the
        /// function section lists only local ones.
        /// </summary>
        private struct WasmMetrics
        {
            public int importFuncCount;
            public int localFuncCount;
            public long codeSize;
            public long fileSize;
            public int TotalFuncs => importFuncCount + localFuncCount;
        }

        /// <summary>
        /// Walks the top-level sections of a Wasm binary. After the 8-byte header each section is
        /// an id byte and a LEB128 size, and the stream jumps to the section end afterwards, so
        /// unread or partly read sections never shift the next read. Imports are decoded to count
        /// function imports, the function section gives the local count and the code section size
        /// is recorded. A file that does not exist gives all zeros; a truncated file throws, which
        /// both callers catch.
        /// </summary>
        private static WasmMetrics ParseWasmMetrics(string wasmPath)
        {
            var m = new WasmMetrics();
            if (!File.Exists(wasmPath)) return m;
            var fileInfo = new FileInfo(wasmPath);
            m.fileSize = fileInfo.Length;
            using (var fs = new FileStream(wasmPath, FileMode.Open, FileAccess.Read))
            using (var br = new BinaryReader(fs))
            {
                br.ReadBytes(8); // magic + version
                while (fs.Position < fs.Length)
                {
                    byte id = br.ReadByte();
                    uint size = ReadWasmLEB128(br);
                    long sectionEnd = fs.Position + size;
                    switch (id)
                    {
                        case 2: // Import section
                            // Each import is a module name and a field name, both length-prefixed,
                            // then a kind byte and its descriptor, which is read to reach the next
                            // import.
                            uint count = ReadWasmLEB128(br);
                            for (uint i = 0; i < count; i++)
                            {
                                uint len = ReadWasmLEB128(br);
                                fs.Position += len; // module name
                                len = ReadWasmLEB128(br);
                                fs.Position += len; // field name
                                byte kind = br.ReadByte();
                                switch (kind)
                                {
                                    case 0: m.importFuncCount++; ReadWasmLEB128(br); break; // func: typeidx
                                    case 1: br.ReadByte(); ReadWasmLimits(br); break; // table: reftype + limits
                                    case 2: ReadWasmLimits(br); break; // memory: limits
                                    // Kinds other than these four are not decoded; the jump to
                                    // sectionEnd still lands on the next section.
                                    case 3: br.ReadByte(); br.ReadByte(); break; // global: type + mutability
                                }
                            }
                            break;
                        case 3: // Function section (local functions only)
                            // The function section starts with a count of local function bodies,
                            // which is all that is read from it.
                            m.localFuncCount = (int)ReadWasmLEB128(br);
                            break;
                        case 10: // Code section
                            // The recorded size is the whole section payload, including the body
                            // count before the bodies.
                            m.codeSize = size;
                            break;
                    }
                    fs.Position = sectionEnd;
                }
            }
            return m;
        }

        /// <summary>
        /// Logs file size, function counts, code size and average body size for the Wasm file.
        /// Parse errors become a warning, so metrics never stop packaging. Example: a
        /// 2,000,000-byte code section with 1,000 local functions logs an average of 2000 bytes;
        /// with no local functions the average is 0.
        /// </summary>
        private static void LogWasmMetrics(string wasmPath)
        {
            if (!File.Exists(wasmPath))
            {
                Debug.LogWarning("[TTSDK] WASM file not found: " + wasmPath);
                return;
            }
            try
            {
                var m = ParseWasmMetrics(wasmPath);
                Debug.Log("[TTSDK] ===== WASM Metrics: " + Path.GetFileName(wasmPath) + " =====");
                Debug.Log($"[TTSDK]   File size:       {m.fileSize / 1024.0 / 1024.0:F2} MB ({m.fileSize:N0} bytes)");
                Debug.Log($"[TTSDK]   Functions total:  {m.TotalFuncs:N0} (local: {m.localFuncCount:N0}, imported: {m.importFuncCount:N0})");
                Debug.Log($"[TTSDK]   Code section:     {m.codeSize / 1024.0 / 1024.0:F2} MB ({m.codeSize:N0} bytes)");
                Debug.Log($"[TTSDK]   Avg func size:    {(m.localFuncCount > 0 ? (double)m.codeSize / m.localFuncCount : 0):F0} bytes");
            }
            catch (Exception e)
            {
                Debug.LogWarning("[TTSDK] Failed to parse WASM metrics: " + e.Message);
            }
        }

        /// <summary>
        /// Unsigned LEB128: each byte adds its low seven bits at the next seven-bit position, and a
        /// set high bit means another byte follows. Example: bytes 0x80 0x01 give 0 plus 1 shifted
        /// left by 7, which is 128.
        /// </summary>
        private static uint ReadWasmLEB128(BinaryReader reader)
        {
            uint result = 0; int shift = 0; byte b;
            do { b = reader.ReadByte(); result |= (uint)((b & 0x7f) << shift); shift += 7; }
            while ((b & 0x80) != 0);
            return result;
        }

        /// <summary>
        /// 跳过 WASM limits（min / max 各一个 LEB128）
        /// </summary>
        private static void ReadWasmLimits(BinaryReader reader)
        {
            byte flags = reader.ReadByte();              // hasMax (bit 0)
            ReadWasmLEB128(reader);                      // min
            if ((flags & 0x01) != 0) ReadWasmLEB128(reader); // max (if hasMax)
        }

        /// <summary>
        /// 读取 SDK 版本号（从 package.json）
        /// </summary>
        private static string GetSdkVersion()
        {
            // Reads the version from the first candidate package.json that exists and has a valid
            // one. The value must be a strict semantic version with no leading zeros and an
            // optional hyphen suffix, so 1.2.3 and 1.2.3-beta.1 pass while 1.02.3 and 1.2.3+build
            // fail. An invalid or unreadable candidate is logged and the next one tried. When none
            // succeeds the method throws, which stops WriteGameJS.
            var candidates = new[]
            {
                "Assets/Plugins/com.jallatec.minigame/package.json",
                "Assets/Plugins/com.jallatec.ttsdk/package.json"
            };
            foreach (var path in candidates)
            {
                if (!File.Exists(path)) continue;
                try
                {
                    // The candidate paths are relative, so they resolve against the editor's
                    // working directory, the project folder.
                    var match = Regex.Match(File.ReadAllText(path),
                        @"""version""\s*:\s*""([^""]+)""");
                    if (match.Success)
                    {
                        var version = match.Groups[1].Value;
                        if (!Regex.IsMatch(version,
                            @"^(0|[1-9]\d*)\.(0|[1-9]\d*)\.(0|[1-9]\d*)(?:-[0-9A-Za-z.-]+)?$"))
                            throw new InvalidDataException(
                                "SDK package version '" + version + "' in " + path +
                                " is not a supported semantic version.");
                        return version;
                    }
                    Debug.LogWarning("[TTSDK] SDK package file has no version field: " + path);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[TTSDK] Failed to read SDK version from " + path + ": " + e.Message);
                }
            }
            throw new InvalidDataException("[TTSDK] Could not read a valid SDK version from " +
                                           "com.jallatec.minigame/package.json or com.jallatec.ttsdk/package.json.");
        }

        /// <summary>
        /// Produces a JSON string literal, quotes included, by serializing a one-element array with
        /// LitJson and stripping the brackets; null becomes an empty string. Example: a"b becomes
        /// "a\"b" with the outer quotes. Output of any other shape throws.
        /// </summary>
        internal static string QuoteJsonString(string value)
        {
            var json = JsonMapper.ToJson(new[] { value ?? string.Empty });
            if (json.Length < 2 || json[0] != '[' || json[json.Length - 1] != ']')
                throw new InvalidDataException("[TTSDK] LitJson returned an invalid wrapped JSON string.");
            return json.Substring(1, json.Length - 2);
        }

        /// <summary>
        /// Same escaping without the outer quotes, for placeholders that already sit inside quotes
        /// in a template. Example: a"b becomes a\"b.
        /// </summary>
        private static string EscapeJsonStringContent(string value)
        {
            var quoted = QuoteJsonString(value);
            return quoted.Length >= 2 ? quoted.Substring(1, quoted.Length - 2) : string.Empty;
        }

        private static void WriteGameJS(StarkBuilderSettings settings, string buildDir, string miniGameDir,
            string projectName)
        {
            // Fills game.js, game.json and project.config.json from templates, writes them to the
            // package folder and then writes webgl-wasm-split.js. Each template comes from
            // GetFileTemplate, or from the inline text when that returns null. Values go in by
            // plain string replacement: quoted positions get EscapeJsonStringContent, list entries
            // get QuoteJsonString, and each result is checked by BuildArtifactValidator before it
            // is written.
            var deployUrl = settings.CDN ?? string.Empty;
            var preloadFilesStr = settings.preloadFiles ?? string.Empty;
            // Each semicolon-separated entry is matched as a case-insensitive substring of file
            // names under StreamingAssets, outside __cp_js_files. Example: bundle;.json picks
            // every non-meta file whose name contains bundle or .json. Entries for which
            // IsNullOrEmpty holds, such as the one a trailing semicolon leaves, contribute
            // nothing.
            var preloadFiles = preloadFilesStr.Split(";");
            var fileList = new List<string>();
            foreach (var fileSuffix in preloadFiles)
            {
                var files = FindMatchingFiles(Application.streamingAssetsPath, fileSuffix,
                    "StreamingAssets/__cp_js_files");
                fileList.AddRange(files);
            }

            // A file matched by several entries appears once; the quoted names are joined with a
            // comma and newline into the preloadDataList array.
            var distFileList = fileList.Distinct();
            var distFileListArr = distFileList.ToArray();
            var preloadList =
                string.Join(",\n", distFileListArr.Select(QuoteJsonString));
            Debug.Log("fileList:" + preloadList);
            // 文件下载 MD5
            var dataFilePath = projectName + DataExtension; // Data
            var wasmFilePath = projectName + WasmCodeExtension;

            var fileDataPath = Path.Combine(buildDir, dataFilePath);
            var fileWasmPath = Path.Combine(buildDir, wasmFilePath);

            // The data file size fills both $DATA_FILE_SIZE and $OPT_DATA_FILE_SIZE.
            var dataFileInfo = new FileInfo(fileDataPath);

            // An absent __cp_js_files folder gives null and therefore an empty cpJsFiles array.
            var cpJsFilesArr = GetCpJsFiles();
            var cpJsFiles = cpJsFilesArr != null
                ? string.Join(",\n", cpJsFilesArr.Select(QuoteJsonString))
                : "";
            var jsTemplateFilename = StarkWebGL.PathHelper.GetFileTemplate("game.js");
            // Loading-page layout numbers for landscape; the portrait branch replaces them. They
            // feed the text, bar and icon placeholders below.
            var bottom = 66;
            var textHeight = 17;
            var textWidth = 362;
            var barWidth = 362; // 本示例和 Wasm-Analyzer version=1.2.4 及以上的示例加载页类似。如果设置较低，加载页显示的大小比例都会跟随变大。
            var barHeight = 12;
            var barBottom = 50;
            var iconWidth = 106;
            var iconHight = 40;
            var iconBottom = 115;
            if (settings.orientation.ToString().ToLower() == "portrait")
            {
                bottom = 85;
                textHeight = 17;
                textWidth = 280;
                barWidth = 280; // 本示例和 Wasm-Analyzer version=1.2.4 及以上的示例加载页类似。如果设置较低，加载页显示的大小比例都会跟随变大。
                barHeight = 12;
                barBottom = 69;
                iconWidth = 106;
                iconHight = 40;
                iconBottom = 141;
            }
            
          
            // The inline game.js loads unity-namespace.js before the framework script, because the
            // converted framework ends by writing into GameGlobal.unityNamespace.
            if (jsTemplateFilename == null)
            {
                jsTemplateFilename = @"const unityNamespace = require(""./unity-namespace.js"");
const wasmSplitValues = require('./webgl-wasm-split');
const {
  launchEventType,
  scaleMode
} = require('./plugin-config.js');
require('./$GAME_NAME.framework.js');
require('./plugin-config.js');

const managerConfig = {
     DATA_CDN: ""$DEPLOY_URL"",
     DATA_FILE_MD5: ""$DATA_MD5"", 
     CODE_FILE_MD5: ""$CODE_MD5"",
     GAME_NAME: ""$GAME_NAME"",
     APPID: ""$APP_ID"",
     DATA_FILE_SIZE: ""$DATA_FILE_SIZE"",
     OPT_DATA_FILE_SIZE: ""$OPT_DATA_FILE_SIZE"",
     useDataCDNAsStreamingAssetsUrl: $USE_DATA_CDN,
    
     loadDataPackageFromSubpackage: $LOAD_DATA_FROM_SUBPACKAGE,
     compressDataPackage: $COMPRESS_DATA_PACKAGE,
	   ...wasmSplitValues,

	 
     preloadDataList: [
        // 'DATA_CDN/StreamingAssets/WebGL/textures_005b9e6b32e22099edc38cba5b3d11de',
        // '/WebGL/bundles_e1af572c458eda6944e73db25cae88d5'
        $PRELOAD_LIST,
    ],
    
    cpJsFiles: [
      $CPJSFILES
    ],
 
     urlCacheList: [
		$URL_CACHE_LIST
     ],
     dontCacheFileNames: [
		$DONT_CACHE_FILE_NAMES
     ]
};
GameGlobal.managerConfig = managerConfig;

function main() {
  const UnityManager = requirePlugin('UnityPlugin/index.js');
  console.log(""UnityManager.version = "", UnityManager.version);
  const info = tt.getSystemInfoSync();
  const canvas = tt.createCanvas();
  canvas.width = info.screenWidth;
  canvas.height = info.screenHeight;

  Object.assign(managerConfig, {
    // callmain结束后立即隐藏封面视频
    hideAfterCallmain: $HIDE_AFTER_CALLMAIN,
  disableLoadingPage:$DISABLE_LOADING_PAGE,
    loadingPageConfig: {
      /**
       * !!注意：修改设计宽高和缩放模式后，需要修改文字和进度条样式。
       */
	      designWidth: 0,
      designHeight: 0,
      scaleMode: scaleMode.default,
      // 以下配置的样式，尺寸相对设计宽高
      textConfig: {
        firstStartText: '首次加载请耐心等待',
        downloadingText: ['正在加载资源'],
        compilingText: '编译中',
        initText: '初始化中',
        completeText: '开始游戏',
        textDuration: 1500,
        // 文字样式
        style: {
          bottom: $TEXTCONFIG_BOTTOM,
          height: $TEXTCONFIG_HEIGHT,
          width: $TEXTCONFIG_WIDTH,
          color: '#ffffff',
          fontSize: 13,
        },
      },
      // 进度条样式
      barConfig: {
        style: {
          width: $BARCONFIG_WIDTH,
          height: $BARCONFIG_HEIGHT,
          padding: 2,
          bottom: $BARCONFIG_BOTTOM,
          backgroundColor: '#ffffff',
        },
      },
      // 一般不修改，控制icon样式
      iconConfig: {
        visible: true,
        style: {
          width: $ICONCONFIG_WIDTH,
          height: $ICONCONFIG_HEIGHT,
          bottom: $ICONCONFIG_BOTTOM,
        },
      },
      // 加载页的素材配置
      materialConfig: {
        backgroundImage: 'images/background.png',// 背景图片
        iconImage: 'images/unity_logo.png', // icon图片，一般不更换
      },
    },
  });

  const gameManager = new UnityManager(canvas, managerConfig, unityNamespace);
  gameManager.onLaunchProgress((e) => {
    // 插件加载各个阶段完成时的时机回调
    
    // interface LaunchEvent {
    //   type: LaunchEventType;
    //   data: {
    //     costTimeMs: number; // 阶段耗时
    //     runTimeMs: number; // 总耗时
    //     loadDataPackageFromSubpackage: boolean; // 首包资源是否通过小游戏分包加载
    //     isVisible: boolean; // 当前是否处于前台，onShow/onHide
    //     useCodeSplit: boolean; // 是否使用代码分包
    //     isHighPerformance: boolean; // 是否iOS高性能模式
    //     needDownloadDataPackage: boolean; // 本次启动是否需要下载资源包
    //   };
    // }
    if (e.type === launchEventType.launchPlugin) { }
    if (e.type === launchEventType.loadWasm) { }
    if (e.type === launchEventType.compileWasm) { }
    if (e.type === launchEventType.loadAssets) { }
    if (e.type === launchEventType.readAssets) { }
    if (e.type === launchEventType.prepareGame) { }
  });

  gameManager.onModulePrepared(() => {
    // unityModule has been called
  });

  gameManager.onLogError = function (err) {
    // 插件捕获到引擎错误后，通过此事件抛给游戏
    console.error(err);
  };

  globalThis.gameManager = gameManager;
  gameManager.startGame();
}

main();";
            }


            // Both hashes use the same flag as the subpackage file names in CopyWasmDataAndCode,
            // so game.js names exactly the copied files.
            jsTemplateFilename = jsTemplateFilename.Replace("$DATA_MD5", StarkWebGL.FileUtils.CalculateMD5(fileDataPath, true));
            jsTemplateFilename = jsTemplateFilename.Replace("$CODE_MD5", StarkWebGL.FileUtils.CalculateMD5(fileWasmPath, true));
            jsTemplateFilename = jsTemplateFilename.Replace("$GAME_NAME", projectName);
            jsTemplateFilename = jsTemplateFilename.Replace("$APP_ID", EscapeJsonStringContent(settings.appId));
            jsTemplateFilename = jsTemplateFilename.Replace("$DATA_FILE_SIZE", dataFileInfo.Length.ToString());
            jsTemplateFilename = jsTemplateFilename.Replace("$OPT_DATA_FILE_SIZE", dataFileInfo.Length.ToString());
            // An empty CDN setting leaves DATA_CDN as an empty string.
            jsTemplateFilename = jsTemplateFilename.Replace("$DEPLOY_URL", EscapeJsonStringContent(deployUrl));
            jsTemplateFilename = jsTemplateFilename.Replace("$LOAD_DATA_FROM_SUBPACKAGE", "true");
            jsTemplateFilename = jsTemplateFilename.Replace("$COMPRESS_DATA_PACKAGE",
                settings.needCompress ? "true" : "false");
            jsTemplateFilename = jsTemplateFilename.Replace("$PRELOAD_LIST", preloadList);
            jsTemplateFilename = jsTemplateFilename.Replace("$CPJSFILES", cpJsFiles);

            // Each entry is indented, quoted and followed by a comma and newline; the trailing
            // comma this leaves is allowed in a JavaScript array. A null list leaves the array
            // empty.
            var urlCacheList = "";
            if (settings.urlCacheList != null)
            {
                foreach (var val in settings.urlCacheList)
                {
                    urlCacheList += "        " + QuoteJsonString(val) + ",\n";
                }
            }

            jsTemplateFilename = jsTemplateFilename.Replace("$URL_CACHE_LIST", urlCacheList);

            var dontCacheFileNames = "";
            if (settings.dontCacheFileNames != null)
            {
                foreach (var val in settings.dontCacheFileNames)
                {
                    dontCacheFileNames += "        " + QuoteJsonString(val) + ",\n";
                }
            }

            jsTemplateFilename = jsTemplateFilename.Replace("$DONT_CACHE_FILE_NAMES", dontCacheFileNames);

            // Layout values are inserted as bare numbers into the style objects.
            jsTemplateFilename = jsTemplateFilename.Replace("$TEXTCONFIG_BOTTOM", bottom.ToString());
            jsTemplateFilename = jsTemplateFilename.Replace("$TEXTCONFIG_HEIGHT", textHeight.ToString());
            jsTemplateFilename = jsTemplateFilename.Replace("$TEXTCONFIG_WIDTH", textWidth.ToString());


            jsTemplateFilename = jsTemplateFilename.Replace("$BARCONFIG_WIDTH", barWidth.ToString());
            jsTemplateFilename = jsTemplateFilename.Replace("$BARCONFIG_HEIGHT", barHeight.ToString());
            jsTemplateFilename = jsTemplateFilename.Replace("$BARCONFIG_BOTTOM", barBottom.ToString());

            jsTemplateFilename = jsTemplateFilename.Replace("$ICONCONFIG_WIDTH", iconWidth.ToString());
            jsTemplateFilename = jsTemplateFilename.Replace("$ICONCONFIG_HEIGHT", iconHight.ToString());
            jsTemplateFilename = jsTemplateFilename.Replace("$ICONCONFIG_BOTTOM", iconBottom.ToString());
            jsTemplateFilename = jsTemplateFilename.Replace("$HIDE_AFTER_CALLMAIN",
                settings.hideAfterCallmain ? "true" : "false");
            jsTemplateFilename = jsTemplateFilename.Replace("$DISABLE_LOADING_PAGE",
                settings.disableLoadingPage ? "true" : "false");
            jsTemplateFilename = jsTemplateFilename.Replace("$USE_DATA_CDN",
                settings.useDataCDNAsStreamingAssetsUrl ? "true" : "false");
            // The generated game.js is checked before writing, and the folder is created if it
            // does not exist yet.
            BuildArtifactValidator.ValidateGeneratedTemplate("game.js", jsTemplateFilename);

            var destFileName = Path.Combine(miniGameDir, "game.js");
            if (!Directory.Exists(miniGameDir))
            {
                Directory.CreateDirectory(miniGameDir);
            }

            File.WriteAllText(destFileName, jsTemplateFilename);


            // The same variable is reused for the game.json template.
            jsTemplateFilename = StarkWebGL.PathHelper.GetFileTemplate("game.json");
            if (jsTemplateFilename == null)
            {
                jsTemplateFilename = @"{
    ""deviceOrientation"":""$DEVICE_ORIENTATION"",
    ""menuButtonStyle"":""$MENU_BUTTON_STYLE"",
    ""enableWebGL2"":$ENABLEWEBGL2,
    ""gameEngine"":""unity"",
    ""originalWasmMd5"":""$ORIGINAL_WASM_MD5"",
    ""wasmFuncCount"":$WASM_FUNC_COUNT,
    ""wasmCodeSize"":$WASM_CODE_SIZE,
    ""enableIOSHighPerformanceMode"": true,
    ""enableIOSHighPerformanceModePlus"": $ENABLEIOSHIGHERPERFORMANCEPLUS,
    ""subpackages"": [
    {
      ""name"" : ""wasmcode"",
      ""root"" : ""wasmcode/""
    },
    {
      ""name"" : ""data-package"",
      ""root"" : ""data-package/""
    }
    $STREAM_ASSET_DIR
    ],
     ""plugins"": {
     ""UnityPlugin"": {
     ""version"": ""0.1.0"",
     ""provider"": ""YOUR_PLUGIN_PROVIDER_APPID""
    }
  }
}";
            }

            var streamingAssetsDestDir = Path.Combine(miniGameDir, StreamingAssetsDir);

            jsTemplateFilename = jsTemplateFilename.Replace("$DEVICE_ORIENTATION",
                EscapeJsonStringContent(settings.orientation.ToString().ToLower()));
            jsTemplateFilename = jsTemplateFilename.Replace("$MENU_BUTTON_STYLE",
                EscapeJsonStringContent(settings.menuButtonStyle.ToString().ToLower()));
            // enableWebGL2 is written as true whatever settings.isWebGL2 holds.
            jsTemplateFilename = jsTemplateFilename.Replace("$ENABLEWEBGL2",
                "true");
            jsTemplateFilename = jsTemplateFilename.Replace("$ENABLEIOSHIGHERPERFORMANCEPLUS",
                settings.iOSPerformancePlus.ToString().ToLower());
            // This hash uses the false flag, the same form GetOriginalWasmMD5 uses, and is also
            // passed on to webgl-wasm-split.js.
            var wasm_md5 = StarkWebGL.FileUtils.CalculateMD5(fileWasmPath, false);
            jsTemplateFilename = jsTemplateFilename.Replace("$ORIGINAL_WASM_MD5", EscapeJsonStringContent(wasm_md5));
            
            // webgl.wasm 函数总数和文件大小
            try
            {
                // Metrics are parsed a second time here; a parse or file error writes 0, so the
                // placeholder always gets a number.
                var metrics = ParseWasmMetrics(fileWasmPath);
                jsTemplateFilename = jsTemplateFilename.Replace("$WASM_FUNC_COUNT", metrics.TotalFuncs.ToString());
            }
            catch (Exception e)
            {
                Debug.LogWarning("[TTSDK] Failed to parse WASM func count: " + e.Message);
                jsTemplateFilename = jsTemplateFilename.Replace("$WASM_FUNC_COUNT", "0");
            }

            try
            {
                var wasmFileInfo = new FileInfo(fileWasmPath);
                jsTemplateFilename = jsTemplateFilename.Replace("$WASM_CODE_SIZE", wasmFileInfo.Length.ToString());
            }
            catch (Exception e)
            {
                Debug.LogWarning("[TTSDK] Failed to get WASM code size: " + e.Message);
                jsTemplateFilename = jsTemplateFilename.Replace("$WASM_CODE_SIZE", "0");
            }

            // The StreamingAssets subpackage entry is added only when the copied folder exists and
            // is non-empty and the CDN is not the StreamingAssets URL; with clearStreamingAssets
            // on, __cp_js_files must also have been copied. Example: clear on, CDN off and
            // __cp_js_files present adds it; CDN on never does.
            if (!(Directory.Exists(streamingAssetsDestDir) &&
                  !FileUtils.IsFolderEmpty(streamingAssetsDestDir) && !settings.useDataCDNAsStreamingAssetsUrl)
                || settings.clearStreamingAssets && !FileUtils.ContainsSubfolder(streamingAssetsDestDir, CpJsFileDir)
               )
            {
                jsTemplateFilename = jsTemplateFilename.Replace("$STREAM_ASSET_DIR", "");
            }
            else
            {
                jsTemplateFilename = jsTemplateFilename.Replace("$STREAM_ASSET_DIR",
                    ",{\r\n      \"name\" : \"StreamingAssets\",\r\n      \"root\" : \"StreamingAssets/\"\r\n    }\r");
            }

            // 添加支持的图形API
            var runtimeProvider = TTEditorSupportProvider.MiniGame;
            // Graphics API names are listed only for a supported MiniGame build; otherwise the
            // placeholder becomes an empty JSON array. The inline template has no such
            // placeholder, so this affects custom templates only.
            var graphicsDeviceTypeList = new List<String>();
            if (runtimeProvider.SupportMiniGame() && settings.wasmSubFramework == WasmSubFramework.MiniGame)
            {
                var buildTarget = runtimeProvider.GetBuildTarget(WasmSubFramework.MiniGame);
                var graphicsDeviceTypeArr = PlayerSettings.GetGraphicsAPIs((BuildTarget)buildTarget);
                for (int i = 0; i < graphicsDeviceTypeArr.Length; i++)
                {
                    graphicsDeviceTypeList.Add(graphicsDeviceTypeArr[i].ToString());
                }
            }

            jsTemplateFilename = jsTemplateFilename.Replace("$GRAPHICS_DEVICE_TYPE",
                JsonMapper.ToJson(graphicsDeviceTypeList));
            
            // 添加 SDK 版本号
            var sdkVersion = GetSdkVersion();
            // The version is also set as sdkVersion on the parsed object, so game.json carries it
            // even when the template has no placeholder; re-serializing with ToJson replaces the
            // template's formatting.
            jsTemplateFilename = jsTemplateFilename.Replace("$SDK_VERSION", EscapeJsonStringContent(sdkVersion));
            BuildArtifactValidator.ValidateGeneratedTemplate("game.json", jsTemplateFilename);

            var gameJson = BuildArtifactValidator.ParseGeneratedJson("game.json", jsTemplateFilename);
            gameJson["sdkVersion"] = sdkVersion;
            jsTemplateFilename = gameJson.ToJson();

            File.WriteAllText(Path.Combine(miniGameDir, "game.json"), jsTemplateFilename);


            // project.config.json gets the app id and the editor's product name, both escaped, and
            // must parse as JSON before it is written.
            jsTemplateFilename = StarkWebGL.PathHelper.GetFileTemplate("project.config.json");
            if (jsTemplateFilename == null)
            {
                jsTemplateFilename = @"{""appid"":""$APP_ID"",""projectname"":""$PROJECT_NAME""}";
            }

            jsTemplateFilename = jsTemplateFilename.Replace("$APP_ID", EscapeJsonStringContent(settings.appId));
            jsTemplateFilename = jsTemplateFilename.Replace("$PROJECT_NAME",
                EscapeJsonStringContent(Application.productName));
            BuildArtifactValidator.ValidateGeneratedTemplate("project.config.json", jsTemplateFilename);
            BuildArtifactValidator.ParseGeneratedJson("project.config.json", jsTemplateFilename);

            File.WriteAllText(Path.Combine(miniGameDir, "project.config.json"), jsTemplateFilename);

            // Called last so webgl-wasm-split.js gets the same code hash as game.json.
            WriteWebglWasmSplit(miniGameDir, wasm_md5);
        }

        /// <summary>
        /// Writes webgl-wasm-split.js with only the code hash substituted. A key spelled
        /// wasmSplitVersio: in the template is first renamed to wasmSplitVersion:. The array names
        /// the placeholders this method leaves unreplaced and is passed to
        /// ValidateGeneratedTemplate along with the text.
        /// </summary>
        private static void WriteWebglWasmSplit(string miniGameDir, string wasm_md5)
        {
            var jsTemplateFilename = StarkWebGL.PathHelper.GetFileTemplate("webgl-wasm-split.js");
            if (jsTemplateFilename == null)
            {
                jsTemplateFilename = @"module.exports = {
    originalWasmMd5: ""$ORIGINALWASMMD5"",
    wasmTableSize: ""$WASMTABLESIZE"",
    wasmSplitVersion: ""$WASMSPLITVERSION"",
    subJsUrl: ""$SUBJSURL"",
    usingWasmH5: ""$USINGWASMH5"",
    enableWasmCollect: ""$ENABLEWASMCOLLECT"",
    enableWasmSplit: ""$ENABLEWASMSPLIT"",
    globalVarList: [""$GLOBALVARLIST""],
    wasmCollectAPIVer: ""v4"",

    ANDROID_CODE_FILE_MD5: ""$ANDROID_CODE_FILE_MD5"",
    ANDROID_SUB_CODE_FILE_MD5: ""$SUB_CODE_FILE_MD5"",
    ARCHIVE_CODE_FILE_MD5: ""$ARCHIVE_CODE_FILE_MD5"",
    IOS_CODE_FILE_MD5: ""$IOS_CODE_FILE_MD5"",
    enableArchiveMode: ""$ENABLEARCHIVEMODE"",
    archiveBootClosureReady: false
}";
            }

            jsTemplateFilename = jsTemplateFilename.Replace("wasmSplitVersio:", "wasmSplitVersion:");
            jsTemplateFilename = jsTemplateFilename.Replace("$ORIGINALWASMMD5", EscapeJsonStringContent(wasm_md5));
            BuildArtifactValidator.ValidateGeneratedTemplate("webgl-wasm-split.js", jsTemplateFilename,
                new[]
                {
                    "$WASMTABLESIZE", "$WASMSPLITVERSION", "$SUBJSURL", "$USINGWASMH5", "$ENABLEWASMCOLLECT",
                    "$ENABLEWASMSPLIT", "$GLOBALVARLIST", "$WASMCOLLECTAPIVER", "$ANDROID_CODE_FILE_MD5",
                    "$SUB_CODE_FILE_MD5", "$ARCHIVE_CODE_FILE_MD5", "$IOS_CODE_FILE_MD5", "$ENABLEARCHIVEMODE"
                });

            File.WriteAllText(Path.Combine(miniGameDir, "webgl-wasm-split.js"), jsTemplateFilename);
        }

        
        /// <summary>
        /// Writes plugin-config.js unchanged from its template after validation; game.js requires
        /// its launchEventType and scaleMode exports.
        /// </summary>
        private static void WritePluginConfig(string miniGameDir)
        {
            var jsTemplateFilename = StarkWebGL.PathHelper.GetFileTemplate("plugin-config.js");
            if (jsTemplateFilename == null)
            {
                jsTemplateFilename = @"const launchEventType = {
    launchPlugin: 0,
 loadWasm: 1,
 compileWasm: 2,
 loadAssets: 3,
 readAssets: 5,
 prepareGame: 6, // 初始化引擎
};
// https://docs.egret.com/engine/docs/screenAdaptation/zoomMode
const scaleMode = {
    default: '',
    noBorder: 'NO_BORDER',
    exactFit: 'EXACT_FIT',
    fixedHeight: 'FIXED_HEIGHT',
    fixedWidth: 'FIXED_WIDTH',
    showAll: 'SHOW_ALL',
    fixedNarrow: 'FIXED_NARROW',
    fixedWide: 'FIXED_WIDE',
};
module.exports = {
    launchEventType,
    scaleMode,
}";
            }

            BuildArtifactValidator.ValidateGeneratedTemplate("plugin-config.js", jsTemplateFilename);
            File.WriteAllText(Path.Combine(miniGameDir, "plugin-config.js"), jsTemplateFilename);
        }
        
        /// <summary>
        /// Fills unity-namespace.js and writes it. Booleans become true or false through
        /// lower-cased ToString, numbers go in as plain text and the version goes raw into a
        /// single-quoted string. The regression flag mirrors the command-line switch, and
        /// $BOOT_CONFIG_INFO, absent from the inline template, gets the boot info string.
        /// </summary>
        private static void WriteUnityNamespace(StarkBuilderSettings settings, string miniGameDir)
        {
            var jsTemplateFilename = StarkWebGL.PathHelper.GetFileTemplate("unity-namespace.js");
            if (jsTemplateFilename == null)
            {
                jsTemplateFilename = @"const unityNamespace = {
      unityVersion: '$UNITY_VERSION', 
      assetBundleFSEnabled: $ASSET_BUNDLEFS_ENABLED,
      assetBundleBufferCapacity: $ASSET_BUNDLE_BUFFER_CAPACITY,
      assetBundleBufferTTL: $ASSET_BUNDLE_BUFFERTTL,
      optimizeWebGLMemoryInBackground: $OPTIMIZE_WEBGL_MEMORY_INBACKGROUND,
      regressionAutomationEnabled: $REGRESSION_AUTOMATION_ENABLED,
	  UnityModule: null,
}
GameGlobal.unityNamespace = GameGlobal.unityNamespace || unityNamespace;
module.exports = unityNamespace;";
            }

            jsTemplateFilename = jsTemplateFilename.Replace("$UNITY_VERSION", Application.unityVersion);
            jsTemplateFilename = jsTemplateFilename.Replace("$ASSET_BUNDLEFS_ENABLED", settings.assetBundleFSEnabled.ToString().ToLower());
            jsTemplateFilename = jsTemplateFilename.Replace("$ASSET_BUNDLE_BUFFER_CAPACITY", settings.assetBundleBufferCapacity.ToString().ToLower());
            jsTemplateFilename = jsTemplateFilename.Replace("$ASSET_BUNDLE_BUFFERTTL", settings.assetBundleBufferTTL.ToString().ToLower());
            jsTemplateFilename = jsTemplateFilename.Replace("$OPTIMIZE_WEBGL_MEMORY_INBACKGROUND", settings.optimizeWebGLMemoryInBackground.ToString().ToLower());
            jsTemplateFilename = jsTemplateFilename.Replace("$REGRESSION_AUTOMATION_ENABLED",
                IsRegressionAutomationBuild(Environment.GetCommandLineArgs())
                    .ToString()
                    .ToLowerInvariant());
            jsTemplateFilename = jsTemplateFilename.Replace("$BOOT_CONFIG_INFO", GenerateBootInfo());
            BuildArtifactValidator.ValidateGeneratedTemplate("unity-namespace.js", jsTemplateFilename);
            
            var destFileName = Path.Combine(miniGameDir, "unity-namespace.js");
            Debug.LogFormat("WriteUnityNamespace: " + destFileName);
            if (!Directory.Exists(miniGameDir))
            {
                Directory.CreateDirectory(miniGameDir);
            }

            File.WriteAllText(destFileName, jsTemplateFilename);
        }


        /// <summary>
        /// Builds player-connection-ip= followed by an address for the boot info. It resolves the
        /// local host's own entry, keeps IPv4 addresses and prefers one in the private ranges, then
        /// any IPv4 address, then the loopback literal. Any exception, such as a name resolution
        /// failure, is logged as optional and yields an empty string.
        /// </summary>
        private static string GenerateBootInfo()
        {
            StringBuilder bootInfoSb = new StringBuilder();

            try
            {
                var allIPAddresses = System.Net.Dns.GetHostEntry("").AddressList
                    .Where(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    .Select(ip => ip.ToString()).ToList();
                // The 172 branch parses the second octet and accepts 16 through 31; the other two
                // ranges are matched by prefix.
                var localNetworkIPAddresses = allIPAddresses.Where(ip =>
                    ip.StartsWith("192.168.") || ip.StartsWith("10.") ||
                    (ip.StartsWith("172.") && (int.Parse(ip.Split('.')[1]) >= 16) &&
                     (int.Parse(ip.Split('.')[1]) <= 31))).ToList();

                string findIp = localNetworkIPAddresses.Any()
                    ? localNetworkIPAddresses.First()
                    : (allIPAddresses.Any() ? allIPAddresses.First() : "127.0.0.1");

                bootInfoSb.Append("player-connection-ip=" + findIp);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[可选]生成Boot info 失败！错误：" + e.Message);
            }

            return bootInfoSb.ToString();
        }


        /// <summary>
        /// Recursively collects files under path whose names contain searchString, ignoring case
        /// and skipping .meta files. Results are paths relative to Application.streamingAssetsPath
        /// with forward slashes. Subfolders whose normalized path ends with excludeDir are skipped
        /// along with their whole subtree. Errors are logged and the results found so far are
        /// returned.
        /// </summary>
        private static List<string> FindMatchingFiles(string path, string searchString, string excludeDir)
        {
            var matchingFiles = new List<string>();

            if (searchString.IsNullOrEmpty())
            {
                return matchingFiles;
            }

            try
            {
                // 递归搜索当前目录下的所有子目录和文件
                foreach (var directory in Directory.GetDirectories(path))
                {
                    var dir = directory.Replace("\\", "/");
                    if (dir.EndsWith(excludeDir, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    matchingFiles.AddRange(FindMatchingFiles(directory, searchString, excludeDir));
                }

                foreach (var file in Directory.GetFiles(path))
                {
                    if (Path.GetFileName(file).IndexOf(searchString, StringComparison.OrdinalIgnoreCase) >= 0 &&
                        Path.GetExtension(file) != ".meta")
                    {
                        // The relative path cuts off the StreamingAssets path and one separator
                        // character, so path must lie under Application.streamingAssetsPath.
                        // Example: a/b.bundle inside StreamingAssets comes back as a/b.bundle.
                        var relativeToStreamingAssetsPath =
                            file.Substring(Application.streamingAssetsPath.Length + 1,
                                file.Length - Application.streamingAssetsPath.Length - 1);
                        relativeToStreamingAssetsPath = relativeToStreamingAssetsPath.Replace("\\", "/");
                        matchingFiles.Add(relativeToStreamingAssetsPath);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error accessing the directory: " + e.Message);
            }

            return matchingFiles;
        }

        /// <summary>
        /// Returns the names of the top-level .js files in __cp_js_files, or null when the folder
        /// does not exist.
        /// </summary>
        private static string[] GetCpJsFiles()
        {
            var dirPath = Path.Combine(Application.streamingAssetsPath, CpJsFileDir);
            if (!Directory.Exists(dirPath))
            {
                return null;
            }

            var files = Directory.GetFiles(dirPath, "*.js");
            List<String> fileNames = new List<String>();
            foreach (var file in files)
            {
                fileNames.Add(Path.GetFileName(file));
            }

            return fileNames.ToArray();
        }

        /// <summary>
        /// Copies the data and code files from Build into data-package and wasmcode, named by MD5
        /// with the true flag plus fixed suffixes, overwriting earlier copies. Example: data whose
        /// hash is h becomes data-package/h.webgl.data.unityweb.bin. The same names appear in
        /// game.js and are rebuilt by the compression step, so the three must stay in step.
        /// </summary>
        private static void CopyWasmDataAndCode(string buildDir, string outputDir,
            string projectName, bool needCompress)
        {
            var dataFilePath = projectName + DataExtension; // Data
            var wasmFilePath = projectName + WasmCodeExtension;

            if (!Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }
            var fileDataPath = Path.Combine(buildDir, dataFilePath);
            var fileWasmPath = Path.Combine(buildDir, wasmFilePath);

            var destDataDir = Path.Combine(outputDir, "data-package");// Data
            var destWasmDir = Path.Combine(outputDir, "wasmcode");
            if (!Directory.Exists(destDataDir))
                Directory.CreateDirectory(destDataDir);
            if (!Directory.Exists(destWasmDir))
                Directory.CreateDirectory(destWasmDir);

            // 为了文件压的快速 和 外网不使用名为 wasmcode data-package 目录发送， 改名 把 *.data.unityweb *.wasm.code.unityweb文件分别放到名为 wasmcode data-package 目录中
            var destDataFilePath = Path.Combine(destDataDir,
                StarkWebGL.FileUtils.CalculateMD5(fileDataPath, true) + ".webgl.data.unityweb.bin"); // Data
            var destCodeFilePath = Path.Combine(destWasmDir,
                StarkWebGL.FileUtils.CalculateMD5(fileWasmPath, true) + ".webgl.wasm.code.unityweb.wasm");

            File.Copy(fileDataPath, destDataFilePath, true);
            File.Copy(fileWasmPath, destCodeFilePath, true);
            // Each subpackage folder also gets an empty game.js, the same kind of file PackWebGL
            // creates in the copied StreamingAssets.
            using (File.Create(Path.Combine(destWasmDir, "game.js")))
            {
            }

            using (File.Create(Path.Combine(destDataDir, "game.js")))
            {
            }
        }


        /// <summary>
        /// Reads the project's framework file from Build, applies every rule in
        /// StarkWebGL.ReplaceRules.rules in order as a regex, appends two assignments and writes
        /// the result under the same name into the package folder. Later rules see the output of
        /// earlier ones.
        /// </summary>
        private static void ConvertCode(string buildDir, string outputDir, string projectName)
        {
            Debug.LogFormat("[Converter] Starting to adapt framework. buildDir: " + buildDir + ", outputDir: " +
                            outputDir + ", projectName: " + projectName);
            var frameworkFilePath = projectName + FrameworkExtension;
            var content =
                File.ReadAllText(Path.Combine(buildDir, frameworkFilePath), Encoding.UTF8);

            for (int i = 0; i < StarkWebGL.ReplaceRules.rules.Length; i++)
            {
                var rule = StarkWebGL.ReplaceRules.rules[i];
                content = Regex.Replace(content, rule.oldStrRegex, rule.newStr);
            }

            if (!Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }

            // The appended code stores the framework object and a distribution name on
            // GameGlobal.unityNamespace, choosing the alternative pair when the editor version
            // string contains a t anywhere.
            content = content + @"
            GameGlobal.unityNamespace.UnityModule = " + (Application.unityVersion.Contains("t") ? "tuanjieFramework" : "unityFramework") +
                      @" ;
            GameGlobal.unityNamespace.unityDistribution = '" + (Application.unityVersion.Contains("t")
                          ? "tuanjie"
                          : "unity") + @"';";
            // Written as UTF-8 without a byte order mark.
            File.WriteAllText(Path.Combine(outputDir, frameworkFilePath), content, new UTF8Encoding(false));
            Debug.LogFormat("[Converter]  adapt framework done! ");
        }

        

        /// <summary>
        /// Reports whether the configured output folder holds a complete web build. OutputDir must
        /// be set, its webgl subfolder must hold index.html and a Build folder, and Build must hold
        /// the code, framework and data files for the detected project name. Unlike GetIndexDir, it
        /// does not accept index.html directly in OutputDir.
        /// </summary>
        public static bool CheckWebGLBuildDirValid()
        {
            var indexDir = StarkBuilderSettings.Instance.OutputDir;
            if (string.IsNullOrEmpty(indexDir))
            {
                return false;
            }

            var indexDir2 = Path.Combine(indexDir, DefaultProjectName);
            if (!File.Exists(Path.Combine(indexDir2, "index.html")))
            {
                return false;
            }

            indexDir = indexDir2;
            var buildDir = Path.Combine(indexDir, "Build");
            if (!Directory.Exists(buildDir))
            {
                return false;
            }

            // The name comes from GetBuildDir, which equals OutputDir here because an empty
            // OutputDir has already returned false.
            var projectName = GetProjectName();

            var filenameList = new[]
            {
                Path.Combine(buildDir, projectName + WasmCodeExtension),
                Path.Combine(buildDir, projectName + FrameworkExtension),
                Path.Combine(buildDir, projectName + DataExtension)
            };
            foreach (var filename in filenameList)
            {
                if (!File.Exists(filename))
                {
                    return false;
                }
            }

            return true;
        }
    }

}
