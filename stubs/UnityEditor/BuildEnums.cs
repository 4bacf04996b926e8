// Stands in for the build enums of UnityEditor (BuildTarget, BuildTargetGroup, BuildOptions,
// AndroidArchitecture, MessageType), with the engine's values for the members in use.
using System;

namespace UnityEditor
{
    public enum BuildTarget
    {
        WebGL = 20,
        StandaloneLinux64 = 24,
    }

    public enum BuildTargetGroup
    {
        Unknown = 0,
        Standalone = 1,
        Android = 7,
        WebGL = 13,
    }

    [Flags]
    public enum BuildOptions
    {
        None = 0,
        Development = 1,
    }

    [Flags]
    public enum AndroidArchitecture : uint
    {
        None = 0,
        All = 4294967295,
    }

    public enum MessageType
    {
        None = 0,
        Info = 1,
        Error = 3,
    }
}
