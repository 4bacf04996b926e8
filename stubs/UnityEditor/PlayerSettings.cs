// Stands in for UnityEditor.PlayerSettings (and PlayerSettings.WebGL): the project's player
// settings the tool reads and changes around a build, held for the editor session.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEditor
{
    public partial class PlayerSettings : UnityEngine.Object
    {
        /// <summary>
        /// Player settings are held only in these static fields for the running process, unlike
        /// Unity, which stores them in the project's ProjectSettings asset so they outlast the
        /// editor session.
        /// </summary>
        private static readonly Dictionary<BuildTargetGroup, string> Defines = new Dictionary<BuildTargetGroup, string>();
        private static readonly Dictionary<BuildTargetGroup, string> Identifiers = new Dictionary<BuildTargetGroup, string>();
        private static readonly Dictionary<BuildTarget, GraphicsDeviceType[]> GraphicsApis = new Dictionary<BuildTarget, GraphicsDeviceType[]>();
        private static readonly Dictionary<BuildTarget, bool> DefaultGraphicsApis = new Dictionary<BuildTarget, bool>();
        private static string _additionalIl2CppArgs = "";

        public static bool runInBackground { get; set; } = true;
        public static bool stripEngineCode { get; set; } = true;

        public static string GetScriptingDefineSymbolsForGroup(BuildTargetGroup group)
        {
            return Defines.TryGetValue(group, out var value) ? value : "";
        }

        public static void SetScriptingDefineSymbolsForGroup(BuildTargetGroup group, string defines)
        {
            Defines[group] = defines ?? "";
        }

        public static string GetAdditionalIl2CppArgs() { return _additionalIl2CppArgs; }

        public static void SetAdditionalIl2CppArgs(string additionalArgs) { _additionalIl2CppArgs = additionalArgs ?? ""; }

        public static string GetApplicationIdentifier(BuildTargetGroup group)
        {
            return Identifiers.TryGetValue(group, out var value) ? value : "";
        }

        public static void SetApplicationIdentifier(BuildTargetGroup group, string identifier)
        {
            Identifiers[group] = identifier;
        }

        public static bool GetUseDefaultGraphicsAPIs(BuildTarget target)
        {
            return !DefaultGraphicsApis.TryGetValue(target, out var value) || value;
        }

        public static void SetUseDefaultGraphicsAPIs(BuildTarget target, bool automatic)
        {
            DefaultGraphicsApis[target] = automatic;
        }

        /// <summary>
        /// The APIs set for the target; with the default list in use, the engine's default for
        /// WebGL (WebGL 2, then WebGL 1).
        /// </summary>
        public static GraphicsDeviceType[] GetGraphicsAPIs(BuildTarget target)
        {
            if (!GetUseDefaultGraphicsAPIs(target) && GraphicsApis.TryGetValue(target, out var apis))
                return (GraphicsDeviceType[])apis.Clone();
            return target == BuildTarget.WebGL
                ? new[] { GraphicsDeviceType.OpenGLES3, GraphicsDeviceType.OpenGLES2 }
                : new[] { GraphicsDeviceType.OpenGLCore };
        }

        public static void SetGraphicsAPIs(BuildTarget target, GraphicsDeviceType[] apis)
        {
            GraphicsApis[target] = apis == null ? new GraphicsDeviceType[0] : (GraphicsDeviceType[])apis.Clone();
        }

        public static partial class WebGL
        {
            public static int memorySize { get; set; } = 32;
            public static string emscriptenArgs { get; set; } = "";
            public static WebGLDebugSymbolMode debugSymbolMode { get; set; } = WebGLDebugSymbolMode.Off;
            public static bool dataCaching { get; set; } = true;
            public static bool nameFilesAsHashes { get; set; }
            public static WebGLCompressionFormat compressionFormat { get; set; } = WebGLCompressionFormat.Gzip;
        }
    }

    public enum WebGLDebugSymbolMode
    {
        Off = 0,
        External = 1,
        Embedded = 2,
    }

    public enum WebGLCompressionFormat
    {
        Brotli = 0,
        Gzip = 1,
        Disabled = 2,
    }
}
