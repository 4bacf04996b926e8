/*
 * What the running engine supports for the mini-game build: the plain WebGL target, or the
 * MiniGame build target that only some engine builds have (looked up by name in BuildTarget). Gives
 * the build target and group for a sub-framework as ints, and applies the PlayerSettings a
 * mini-game build needs; the build restores them afterwards (Builder.BuildEnvironmentScope).
 */
using System;
using UnityEditor;
using UnityEngine.Rendering;

namespace TTSDK.Tool
{
    internal class TTEditorSupportProvider
    {
        private const string MiniGameTargetName = "MiniGame";

        public static readonly TTEditorSupportProvider MiniGame = new TTEditorSupportProvider();

        public bool SupportMiniGame()
        {
            return Enum.IsDefined(typeof(BuildTarget), MiniGameTargetName) &&
                   Enum.IsDefined(typeof(BuildTargetGroup), MiniGameTargetName);
        }

        public int GetBuildTarget(WasmSubFramework framework)
        {
            if (framework == WasmSubFramework.MiniGame && SupportMiniGame())
                return (int)Enum.Parse(typeof(BuildTarget), MiniGameTargetName);
            return (int)BuildTarget.WebGL;
        }

        public int GetBuildTargetGroup(WasmSubFramework framework)
        {
            if (framework == WasmSubFramework.MiniGame && SupportMiniGame())
                return (int)Enum.Parse(typeof(BuildTargetGroup), MiniGameTargetName);
            return (int)BuildTargetGroup.WebGL;
        }

        /// <summary>
        /// Sets the WebGL heap size in MB; a profiling build also gets Emscripten's memory profiler,
        /// which the injected profiler overlay reads.
        /// </summary>
        public void SetPlayerSettingsMemorySize(WasmSubFramework framework, int memorySize, bool profiling,
            PlayerSettings playerSettings)
        {
            PlayerSettings.WebGL.memorySize = memorySize;
            if (profiling)
            {
                var args = PlayerSettings.WebGL.emscriptenArgs ?? "";
                if (!args.Contains("--memoryprofiler"))
                    PlayerSettings.WebGL.emscriptenArgs = (args + " --memoryprofiler").Trim();
            }
        }

        /// <summary>
        /// WebGL 2 is required when the first graphics API of the build target is OpenGLES3.
        /// </summary>
        public bool DetectWebGL2Required(WasmSubFramework framework, PlayerSettings playerSettings)
        {
            var apis = PlayerSettings.GetGraphicsAPIs((BuildTarget)GetBuildTarget(framework));
            return apis.Length > 0 && apis[0] == GraphicsDeviceType.OpenGLES3;
        }

        /// <summary>
        /// The packaging reads plain &lt;name&gt;.data/.wasm/.framework.js files and compresses and
        /// caches them itself, so the engine's own compression, hashed names and data caching are
        /// turned off.
        /// </summary>
        public void SetPlayerSettingsRequiredModification(WasmSubFramework framework, PlayerSettings playerSettings)
        {
            PlayerSettings.WebGL.compressionFormat = WebGLCompressionFormat.Disabled;
            PlayerSettings.WebGL.nameFilesAsHashes = false;
            PlayerSettings.WebGL.dataCaching = false;
        }

        public void SetPlayerSettingsDebugSymbolMode(WasmSubFramework framework, int symbolMode,
            PlayerSettings playerSettings)
        {
            PlayerSettings.WebGL.debugSymbolMode = (WebGLDebugSymbolMode)symbolMode;
        }
    }
}
