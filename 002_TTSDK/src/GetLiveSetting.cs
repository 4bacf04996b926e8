namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG

    using TTSDK;

    [JObject()]
    public class GetLiveSettingResult : IJsonObject
    {
        [JField(Name = "instantPlay")]
        public bool InstantPlay;
        [JField(Name = "isAnchor")]
        public bool IsAnchor;
        [JField(Name = "isVideoLive")]
        public bool IsVideoLive;
        [JField(Name = "errMsg")]
        public string ErrMsg;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("instantPlay", InstantPlay);
            writer.Write("isAnchor", IsAnchor);
            writer.Write("isVideoLive", IsVideoLive);
            writer.Write("errMsg", ErrMsg);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("instantPlay", ref InstantPlay);
            reader.Read("isAnchor", ref IsAnchor);
            reader.Read("isVideoLive", ref IsVideoLive);
            reader.Read("errMsg", ref ErrMsg);
        }
    }

    public class GetLiveSettingParam
    {
        public System.Action<GetLiveSettingResult> Success;
        public System.Action<ErrorInfo> Fail;
        public System.Action Complete;
    }
#endif
}
