namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG

    [JObject()]
    public class OperateGameLiveParam : IJsonObject
    {
        [JField(Name = "type")]
        internal string _type;
        public OperateGameLiveSuccessCallback Success;
        public System.Action<ErrorInfo> Fail;
        public System.Action Complete;

        public OperateGameLiveTypeEnum Type
        {
            set
            {
                switch (value)
                {
                    case OperateGameLiveTypeEnum.Start:
                    default:
                        _type = "start";
                        break;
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
