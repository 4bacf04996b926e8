namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG
    using System.Collections.Generic;

    // InnerLive
    [JObject()]
    public class TTLiveStatus : IJsonObject
    {
        // openId
        [JField(Name = "open_id")]
        public string OpenId;
        // is_on_live
        [JField(Name = "is_on_live")]
        public bool IsOnLive;
        // nickname
        [JField(Name = "nickname")]
        public string NickName;
        // app_id
        [JField(Name = "app_id")]
        public string AppId;
        // avatar_url
        [JField(Name = "avatar_url")]
        public string AvatarUrl;
        // room_id
        [JField(Name = "room_id")]
        public string RoomId;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("open_id", OpenId);
            writer.Write("is_on_live", IsOnLive);
            writer.Write("nickname", NickName);
            writer.Write("app_id", AppId);
            writer.Write("avatar_url", AvatarUrl);
            writer.Write("room_id", RoomId);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("open_id", ref OpenId);
            reader.Read("is_on_live", ref IsOnLive);
            reader.Read("nickname", ref NickName);
            reader.Read("app_id", ref AppId);
            reader.Read("avatar_url", ref AvatarUrl);
            reader.Read("room_id", ref RoomId);
        }
    }

    [JObject()]
    public class GetLiveStatusSuccessResult : SuccessResult, IJsonObject
    {
        [JField(Name = "liveStatus")]
        public Dictionary<string, TTLiveStatus> LiveStatus;

        public override void WriteJson(IJsonWriter writer)
        {
            base.WriteJson(writer);
            writer.Write("liveStatus", LiveStatus);
        }

        public override void ReadJson(IJsonReader reader)
        {
            base.ReadJson(reader);
            reader.Read("liveStatus", ref LiveStatus);
        }
    }

    [JObject(BeforeWrite = "BeforeWrite")]
    public class GetLiveStatusParam : IJsonObject
    {
        [JField(Name = "openIdList")]
        public List<string> OpenIdList;

        public GetLiveStatusSuccessCallback Success;
        public System.Action<ErrorInfo> Fail;
        public System.Action Complete;

        private void BeforeWrite()
        {
            if (OpenIdList == null || OpenIdList.Count == 0)
            {
                throw new InvalidJFieldException(this, "OpenIdList",
                    "field 'OpenIdList' cant be null or empty.");
            }
        }

        public virtual void WriteJson(IJsonWriter writer)
        {
            this.BeforeWrite();
            writer.Write("openIdList", OpenIdList);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("openIdList", ref OpenIdList);
        }
    }
#endif
}
