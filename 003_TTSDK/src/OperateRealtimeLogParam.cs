/*
 * Builds the JSON for a realtime-log operation: first the base fields from
 * GetRealtimeManagerParam, then type, method and args. The enum-typed properties are write-only
 * and store their string form through LogManagerUtils.
 */
namespace TTSDK
{
    [JObject]
    internal class OperateRealtimeLogParam : GetRealtimeManagerParam, IJsonObject
    {
        [JField(Name = @"type")]
        string _type;

        [JField(Name = @"method")]
        string _method;

        [JField(Name = @"args")]
        public string Args;

        public OperateLogType OperateLogType
        {
            // If this property is never set, _type stays null, as do _method and Args when theirs
            // are not set.
            set { _type = LogManagerUtils.ParseLogType(value); }
        }

        public Method Method
        {
            set { _method = LogManagerUtils.ParseLogMethod(value); }
        }

        public override void WriteJson(IJsonWriter writer)
        {
            // Base fields are written and read first, before this class's three keys.
            base.WriteJson(writer);
            writer.Write(@"type", this._type);
            writer.Write(@"method", this._method);
            writer.Write(@"args", this.Args);
        }

        public override void ReadJson(IJsonReader reader)
        {
            base.ReadJson(reader);
            reader.Read(@"type", out this._type);
            reader.Read(@"method", out this._method);
            reader.Read(@"args", out this.Args);
        }
    }
}
