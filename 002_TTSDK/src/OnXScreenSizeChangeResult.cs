namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG

    [JObject()]
    public class OnXScreenSizeChangeResult : IJsonObject
    {
        [JField(Name = "type")]
        internal string _type;

        public XScreenType Type
        {
            get
            {
                switch (_type)
                {
                    case "enlargeBegin":
                        return XScreenType.EnlargeBegin;
                    case "enlargeEnd":
                        return XScreenType.EnlargeEnd;
                    case "reduceBegin":
                        return XScreenType.ReduceBegin;
                    case "reduceEnd":
                        return XScreenType.ReduceEnd;
                    default:
                        return XScreenType.ReduceBegin;
                }
            }
        }


        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("type", _type);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("type", ref _type);
        }
    }
#endif
}
