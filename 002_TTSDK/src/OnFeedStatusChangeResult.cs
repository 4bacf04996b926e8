/*
 * Holds a feed status message whose raw "type" string is exposed as a FeedStatusEnum. Only
 * "feedExit" maps to FeedExit. Any other value, including null or an unknown string, maps to
 * FeedEnter.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{

    [JObject]
    public class OnFeedStatusChangeResult : IJsonObject
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        [JField(Name = "type")]
        internal string _type;

        public FeedStatusEnum Type
        {
            get
            {
                switch (_type)
                {
                    case "feedEnter":
                        return FeedStatusEnum.FeedEnter;
                    case "feedExit":
                        return FeedStatusEnum.FeedExit;
                    default:
                        return FeedStatusEnum.FeedEnter;
                }
            }
        }

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("type", this._type);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
			// Only the raw string is stored. Type is recomputed from it on every read.
			reader.Read("type", ref this._type);
        }
    }
}
