namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG
    [JObject()]
    public class OnInstantPlayStatusChangeResult : IJsonObject
    {
        [JField(Name = "instantPlayStatus")]
        public bool InstantPlayStatus;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("instantPlayStatus", InstantPlayStatus);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("instantPlayStatus", ref InstantPlayStatus);
        }
    }
#endif
}
