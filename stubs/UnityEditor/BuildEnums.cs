// Stands in for the build enums of UnityEditor (BuildTarget, BuildTargetGroup, BuildOptions,
// AndroidArchitecture, MessageType), with the engine's values.
using System;

namespace UnityEditor
{
    public enum BuildTarget
    {
        NoTarget = -2,
        StandaloneOSX = 2,
        StandaloneWindows = 5,
        iOS = 9,
        Android = 13,
        StandaloneWindows64 = 19,
        WebGL = 20,
        StandaloneLinux64 = 24,
    }

    public enum BuildTargetGroup
    {
        Unknown = 0,
        Standalone = 1,
        iOS = 4,
        Android = 7,
        WebGL = 13,
    }

    [Flags]
    public enum BuildOptions
    {
        None = 0,
        Development = 1,
        AutoRunPlayer = 4,
        ShowBuiltPlayer = 8,
        BuildAdditionalStreamedScenes = 16,
        AcceptExternalModificationsToPlayer = 32,
        ConnectWithProfiler = 256,
        AllowDebugging = 512,
        SymlinkSources = 1024,
        UncompressedAssetBundle = 2048,
        ConnectToHost = 4096,
        BuildScriptsOnly = 32768,
        CompressWithLz4 = 262144,
        CompressWithLz4HC = 524288,
        StrictMode = 2097152,
        DetailedBuildReport = 536870912,
    }

    [Flags]
    public enum AndroidArchitecture : uint
    {
        None = 0,
        ARMv7 = 1,
        ARM64 = 2,
        X86_64 = 8,
        All = 4294967295,
    }

    public enum MessageType
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
    }
}
