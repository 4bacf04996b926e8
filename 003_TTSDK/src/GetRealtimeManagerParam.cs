/*
 * Holds one boolean option. WriteJson and ReadJson copy it to and from JSON under the key
 * syncToConsole.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{

    [JObject]
    public class GetRealtimeManagerParam : IJsonObject
    {
        /// <summary>
        /// 是否同步到引擎的日志系统里。默认 false
        /// </summary>
        [JField(Name = "syncToConsole")] public bool SyncToConsole;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("syncToConsole", SyncToConsole);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("syncToConsole", ref SyncToConsole);
        }
    }

}
