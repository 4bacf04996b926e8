/*
 * Holds the serializable parameters for realtime log operations, extending GetRealtimeManagerParam
 * with type, method and args fields.
 */
using JetBrains.Annotations;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    internal class OperateRealtimeLogParam : GetRealtimeManagerParam, IJsonObject
    {
        [JField( Name = "type" )] private string _type;

        /// <summary>
        /// Write-only: the enum is converted to its string form through LogManagerUtils when set.
        /// Only the string is kept, so ReadJson restores strings, not enums.
        /// </summary>
        public OperateLogType OperateLogType
        {
            set => _type = LogManagerUtils.ParseLogType( value );
        }

        [JField( Name = "method" )] private string _method;

        public Method Method
        {
            set => _method = LogManagerUtils.ParseLogMethod( value );
        }

        [JField( Name = "args" )] public string Args;

        /// <summary>
        /// Base fields are written first, then this class's three.
        /// </summary>
        public override void WriteJson(IJsonWriter writer)
        {
            base.WriteJson( writer );
            writer.Write( "type", _type );
            writer.Write( "method", _method );
            writer.Write( "args", Args );
        }

        public override void ReadJson(IJsonReader reader)
        {
            base.ReadJson( reader );
            reader.Read( "type", ref _type );
            reader.Read( "method", ref _method );
            reader.Read( "args", ref Args );
        }
    }
}
