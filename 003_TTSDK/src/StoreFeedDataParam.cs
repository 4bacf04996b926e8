/*
 * JSON-serializable request and result types for storing and reading feed data, plus a feed status
 * change event. Each type's WriteJson and ReadJson use the same keys its JField attributes name,
 * so a field added to one must also be added to the other and to the attribute. The Success, Fail
 * and Complete delegates on the request types are not written to JSON and stay on the C# side.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    public class OnFeedStatusChangeResult: IJsonObject
    {
        [JField(Name = "type")]
        internal string _type = null;

        /// <summary>
        /// Only "feedExit" maps to FeedExit; null, "feedEnter" and any other string all read as
        /// FeedEnter.
        /// </summary>
        public FeedStatusEnum Type
        {
            get
            {
                switch (_type)
                {
                    case "feedEnter": return FeedStatusEnum.FeedEnter;
                    case "feedExit": return FeedStatusEnum.FeedExit;
                    default: return FeedStatusEnum.FeedEnter;
                }
            }
        }
        /// <summary>
        /// Writes the raw string, so an unrecognized type round-trips unchanged even though Type
        /// hides it.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("type", this._type);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("type", out this._type);
        }
    }

    public class StoreFeedDataSuccessResult: SuccessResult
    {
    }

    [JObject]
    public class StoreFeedDataParam : IJsonObject
    {
        [JField(Name = "scene")]
        public int Scene = 0; //必须 数据场景 传入获取视频场标题接口后返回数据中的scene字段

        [JField(Name = "contentID")]
        public string ContentID = null; //必传 视频id 通过获取当前视频接口获取 v3.12+支持

        [JField(Name = "leftValue")]
        public string LeftValue = null; //非必填 作者id 不填默认为视频作者尽可能填写

        [JField(Name = "operator")]
        public string Operator = null; //用于为用户的后续任务展示，需要和活动运营同学沟通后安排填值，非必填

        [JField(Name = "rightValue")]
        public string RightValue = null; //用于为用户的后续任务展示，需要和活动运营同学沟通后安排填值，非必填

        [JField(Name = "status")]
        public int Status = 0; //非必填 用于为用户的后续任务展示，需要和活动运营同学沟通后安排填值 0或1

        [JField(Name = "extra")]
        public string Extra = null; //非必填 用于为用户的后续任务展示，需要和活动运营同学沟通后安排填值

        public StoreFeedDataSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;

        /// <summary>
        /// Keys match the JField names exactly, and null strings are passed to the writer
        /// unchanged.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("scene", this.Scene);
            writer.Write("contentID", this.ContentID);
            writer.Write("leftValue", this.LeftValue);
            writer.Write("operator", this.Operator);
            writer.Write("rightValue", this.RightValue);
            writer.Write("status", this.Status);
            writer.Write("extra", this.Extra);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("scene", out this.Scene);
            reader.Read("contentID", out this.ContentID);
            reader.Read("leftValue", out this.LeftValue);
            reader.Read("operator", out this.Operator);
            reader.Read("rightValue", out this.RightValue);
            reader.Read("status", out this.Status);
            reader.Read("extra", out this.Extra);
        }
    }




    [JObject]
    public class GetFeedDataSuccessResult: SuccessResult, IJsonObject
    {
        [JField(Name = "status")]
        public int Status = 0;

        [JField(Name = "extra")]
        public string Extra = null;

        /// <summary>
        /// Base fields come first, then status and extra; ReadJson reads in the same order.
        /// </summary>
        public override void WriteJson(IJsonWriter writer)
        {
            base.WriteJson(writer);
            writer.Write("status", this.Status);
            writer.Write("extra", this.Extra);
        }

        public override void ReadJson(IJsonReader reader)
        {
            base.ReadJson(reader);
            reader.Read("status", out this.Status);
            reader.Read("extra", out this.Extra);
        }
    }

    [JObject]
    public class GetFeedDataParam : IJsonObject
    {
        [JField(Name = "scene")]
        public int Scene = 0; //必须 数据场景 传入获取视频场标题接口后返回数据中的scene字段

        [JField(Name = "contentID")]
        public string ContentID = null; //必传 视频id 通过获取当前视频接口获取 v3.12+支持

        /// <summary>
        /// As with StoreFeedDataParam, these callbacks are not part of the JSON.
        /// </summary>
        public GetFeedDataSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;

        /// <summary>
        /// Only scene and contentID are sent; the read request carries none of the store request's
        /// value fields.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("scene", this.Scene);
            writer.Write("contentID", this.ContentID);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("scene", out this.Scene);
            reader.Read("contentID", out this.ContentID);
        }
    }
}
