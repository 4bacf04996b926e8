/*
 * JSON-serializable parameter object carrying a log level and a console-sync flag. WriteJson and
 * ReadJson use the same key names as the JField attributes.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    public class GetLogManagerParam : UNBridgeLib.IJsonObject
    {
        [JField(Name = "level")]
        private int _level;

        /// <summary>
        /// The level is stored as a raw int so it serializes as a number, and is cast to and from
        /// LogLevel here.
        /// </summary>
        public LogLevel Level
        {
            get { return (LogLevel)_level; }
            set { _level = (int)value; }
        }

        [JField(Name = "syncToConsole")]
        public bool SyncToConsole;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("level", _level);
            writer.Write("syncToConsole", SyncToConsole);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("level", ref _level);
            reader.Read("syncToConsole", ref SyncToConsole);
        }
    }
}
