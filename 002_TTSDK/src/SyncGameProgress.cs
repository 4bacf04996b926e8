namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG

    using TTSDK;

    [JObject()]
    public class SyncGameProgressResult : IJsonObject
    {
        [JField(Name = "errMsg")]
        public string ErrMsg;

        [JField(Name = "data")]
        public string Data;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("errMsg", ErrMsg);
            writer.Write("data", Data);
        }
        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("errMsg", ref ErrMsg);
            reader.Read("data", ref Data);
        }
    }

    public class SyncGameProgressParam
    {
        public System.Action<SyncGameProgressResult> Success;
        public System.Action<ErrorInfo> Fail;
        public System.Action Complete;
    }
#endif
}
