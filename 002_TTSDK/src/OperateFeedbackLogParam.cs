/*
 * Carries one feedback-log request to the native log module: a kind (config or send), a method
 * name and an argument string, serialized after the base log settings.
 */
namespace TTSDK {
    [JObject]
    internal class OperateFeedbackLogParam : GetLogManagerParam, IJsonObject {
        [JField(Name = "type")] private string _type;
        [JField(Name = "method")] private string _method;
        [JField(Name = "args")] public string Args;

        /// <summary>
        /// Write-only; it stores the string from LogManagerUtils, so the JSON holds "config" or
        /// "send" rather than the enum value.
        /// </summary>
        public OperateLogType OperateLogType {
            set => _type = LogManagerUtils.ParseLogType(value);
        }

        public Method Method {
            set => _method = LogManagerUtils.ParseLogMethod(value);
        }

        /// <summary>
        /// Copies only SyncToConsole and Level from the given settings; type, method and args stay
        /// null until set.
        /// </summary>
        public OperateFeedbackLogParam(GetLogManagerParam param) {
            SyncToConsole = param.SyncToConsole;
            Level = param.Level;
        }

        public OperateFeedbackLogParam() { }

        /// <summary>
        /// Writes the base fields first, then type, method and args under the same keys the JField
        /// attributes declare.
        /// </summary>
        public override void WriteJson(IJsonWriter writer) {
            base.WriteJson(writer);
            writer.Write("type", _type);
            writer.Write("method", _method);
            writer.Write("args", Args);
        }

        public override void ReadJson(IJsonReader reader) {
            base.ReadJson(reader);
            reader.Read("type", ref _type);
            reader.Read("method", ref _method);
            reader.Read("args", ref Args);
        }
    }
}
