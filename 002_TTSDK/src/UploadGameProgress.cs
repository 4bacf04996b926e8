namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG

    [JObject()]
    public class UploadGameProgressResult : IJsonObject
    {
        [JField(Name = "errMsg")]
        public string ErrMsg;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("errMsg", ErrMsg);
        }
        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("errMsg", ref ErrMsg);
        }
    }
    [JObject()]
    public class UploadGameProgressParam : IJsonObject
    {
        public System.Action<UploadGameProgressResult> Success;
        public System.Action<ErrorInfo> Fail;
        public System.Action Complete;
        [JField(Name = "data")]
        public string Data;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("data", Data);
        }
        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("data", ref Data);
        }
    }
#endif
}
