/*
 * Maps the OperateLogType and Method enums to the lowercase strings written into feedback-log
 * JSON; any value not listed falls back to "send" or "log".
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK {
    internal static class LogManagerUtils {
        public static string ParseLogType(OperateLogType operateLogType) => operateLogType switch {
                OperateLogType.Config => "config",
                _ => "send"
                };

        public static string ParseLogMethod(Method method) => method switch {
                Method.Debug => "debug",
                Method.Info => "info",
                Method.Warn => "warn",
                Method.Error => "error",
                _ => "log"
                };
    }
}
