/*
 * Supplies version values. The compatibility version is fixed at 1.1.0, with matching major and
 * minor numbers. Game versions come from Unity's Application, or from a synchronous native call
 * inside the container runtime.
 */
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// 相关版本。
    /// </summary>
    internal class TTVersions
    {
        /// <summary>
        /// 用于兼容已发布接口的版本号。
        /// </summary>
        internal static class AndroidSDKVersion
        {
            private const string WebGLCompatibilityVersion = "1.1.0";
            private const int WebGLCompatibilityMajor = 1;
            private const int WebGLCompatibilityMinor = 1;

            public static string String => WebGLCompatibilityVersion;

            public static int Major => WebGLCompatibilityMajor;

            public static int Minor => WebGLCompatibilityMinor;

            /// <summary>
            /// True when the fixed version is at least major.minor: Ge(1,1) and Ge(0,9) are true,
            /// Ge(1,2) and Ge(2,0) are false.
            /// </summary>
            public static bool Ge(int major, int minor)
            {
                if (Major > major) return true;
                return Major == major && Minor >= minor;
            }

        }

        private static readonly TTNativeMethod GetGamePublishVersionMethod = new TTNativeMethod("getGamePublishVersion");
        internal static string GameVersion => Application.version;

        /// <summary>
        /// Outside the container runtime this equals GameVersion.
        /// </summary>
        internal static string GamePublishVersion => TTUtils.IsContainerRuntime() ?
            TTBridge.CallSync<string>(GetGamePublishVersionMethod) : Application.version;

        internal static string UnitySDKVersion => TTSDKInner.API.SDKVersion;
        internal static string UnityVersion => Application.unityVersion;
    }
}
