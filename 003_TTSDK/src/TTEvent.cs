/*
 * These are the data shapes exchanged with the host for live-status queries, X-screen size changes
 * and game-live operations. JField names map each field to its JSON key. GetLiveStatusParam names
 * a BeforeWrite hook in its JObject attribute, and that hook throws InvalidJFieldException when
 * the id list is null or empty. Parameter classes also hold Success, Fail and Complete delegates
 * for the caller's callbacks.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    public class TTLiveStatus : IJsonObject
    {
        [JField(Name = "open_id")]
        public string OpenId;

        [JField(Name = "is_on_live")]
        public bool IsOnLive;

        [JField(Name = "nickname")]
        public string NickName;

        [JField(Name = "app_id")]
        public string AppId;
    
        [JField(Name = "avatar_url")]
        public string AvatarUrl;

        [JField(Name = "room_id")]
        public string RoomId;
    }

    [JObject]
    public class GetLiveStatusSuccessResult : SuccessResult
    {
        /// <summary>
        /// Each status is stored under the key the host sends in the liveStatus object.
        /// </summary>
        [JField(Name = "liveStatus")]
        public Dictionary<string, TTLiveStatus> LiveStatus;
    }

    [JObject(BeforeWrite = nameof(BeforeWrite))]
    public class GetLiveStatusParam
    {
        [JField(Name = "openIdList")]
        public List<string> OpenIdList;

        public GetLiveStatusSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;

        /// <summary>
        /// The JObject attribute points at this method through nameof, so renaming it keeps the
        /// link intact.
        /// </summary>
        private void BeforeWrite()
        {
            // The null test short-circuits before Count is read, so a null list and a list with
            // zero entries both reach the throw.
            if (OpenIdList == null || OpenIdList.Count == 0)
                throw new InvalidJFieldException(this, nameof(OpenIdList), "field 'OpenIdList' cant be null or empty.");
        }
    }

    [JObject]
    public class OnXScreenSizeChangeResult
    {
        [JField(Name = "type")]
        internal string _type;

        public XScreenType Type
        {
            get
            {
                // Only the four exact, case-sensitive strings are matched. Any other value,
                // including null, returns ReduceBegin, so an unexpected string looks the same as a
                // real reduceBegin.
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
    }

    /// <summary>
    /// Adds no members of its own. It exists as a distinct type for the game-live success callback.
    /// </summary>
    public class OperateGameLiveSuccessResult : SuccessResult
    {

    }

    [JObject]
    public class OperateGameLiveParam
    {
        [JField(Name = "type")]
        internal string _type;

        public OperateGameLiveSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;

        public OperateGameLiveTypeEnum Type
        {
            set => _type = "start";
        }
    }
}
