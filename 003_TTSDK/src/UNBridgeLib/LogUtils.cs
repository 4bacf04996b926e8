/*
 * Keeps the old logging entry points compiling while only errors are written. V, D and W have
 * empty bodies and are marked Conditional, so their calls are removed when compiling without
 * TTSDK_LOG_DEBUG and do nothing even with it. E forwards to TTSDKLog.Error.
 */
using System.Diagnostics;

namespace TTSDK.UNBridgeLib {
    /// <summary>
    /// 旧的内部日志工具，仅为兼容保留。
    /// 新代码请直接使用 <see cref="TTSDKLog"/>。
    /// </summary>
    [System.Obsolete("Use TTSDK.TTSDKLog.Debug / Warning / Error instead. LogUtils is kept only for backward compatibility.", false)]
    public class LogUtils {
        /// <summary>保留旧常量名，避免外部引用失败。</summary>
        public static readonly int LV = 1;
        public static readonly int LD = 2;
        public static readonly int LW = 3;
        public static readonly int LE = 4;

        // 旧的开关，仅保留以免外部引用编译失败。
        public static bool DEBUG = false;
        public static int LogLevel = LD;

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void V(string msg) { }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void D(string msg) { }

        [Conditional("TTSDK_LOG_DEBUG")]
        public static void W(string msg) { }

        public static void E(string msg) { TTSDKLog.Error(msg); }
    }
}
