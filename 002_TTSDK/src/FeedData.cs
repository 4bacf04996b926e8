/*
 * Defines the JSON shapes for storing and fetching feed data. Each parameter class writes and
 * reads its data fields under fixed JSON keys. Its Success, Fail and Complete delegates are never
 * written, so they stay with the C# caller that dispatches the request. GetFeedDataSuccessResult
 * builds on the shared success result and adds status and extra after whatever the base class
 * handles. The key strings in each WriteJson and ReadJson pair must match each other for an object
 * to round-trip.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    /// <summary>
    /// 暂存动态数据成功的返回结果
    /// </summary>
    public class StoreFeedDataSuccessResult : SuccessResult
    {
    }
    [JObject]
    public class StoreFeedDataParam : IJsonObject
    {
        /// <summary>
        /// 流程起始场景值
        /// </summary>
        [JField(Name = "scene")]
        public int Scene;
        /// <summary>
        /// 主体内容的唯一ID
        /// </summary>
        [JField(Name = "contentID")] 
        public string ContentID;
        /// <summary>
        /// 左值
        /// </summary>
        [JField(Name = "leftValue")] 
        public string LeftValue;
        /// <summary>
        /// 运算符操作。"add":自增加，"max":取最大值，"min":最小值，"set":一般存储
        /// </summary>
        [JField(Name = "operator")] 
        public string Operator;
        /// <summary>
        /// 右值
        /// </summary>
        [JField(Name = "rightValue")] 
        public string RightValue;
        /// <summary>
        /// 内容状态
        /// </summary>
        [JField(Name = "status")]
        public int Status;
        /// <summary>
        /// 额外数据。用于传入图片、视频、音频或游戏自定义数据（建议不超过140字符）
        /// </summary>
        [JField(Name = "extra")]
        public string Extra;
        /// <summary>
        /// 接口调用成功的回调函数
        /// </summary>
        public StoreFeedDataSuccessCallback Success;
        /// <summary>
        /// 接口调用失败的回调函数
        /// </summary>
        public Action<ErrorInfo> Fail;
        /// <summary>
        ///  接口调用结束的回调函数（调用成功、失败都会执行）
        /// </summary>
        public Action Complete;

        /// <summary>
        /// Writes only the seven data fields, in the same key order that ReadJson reads them. The
        /// callback delegates are not serialized. Renaming a key here without changing ReadJson
        /// breaks reading back what was written.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("scene",this.Scene);
            writer.Write("contentID",this.ContentID);
            writer.Write("leftValue",this.LeftValue);
            writer.Write("operator",this.Operator);
            writer.Write("rightValue",this.RightValue);
            writer.Write("status",this.Status);
            writer.Write("extra",this.Extra);
        }

        /// <summary>
        /// Mirrors WriteJson key for key and assigns each field through a ref argument. How a key
        /// that is absent from the input is treated is left to the reader's Read overloads.
        /// </summary>
        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("scene",ref this.Scene);
            reader.Read("contentID",ref this.ContentID);
            reader.Read("leftValue",ref this.LeftValue);
            reader.Read("operator",ref this.Operator);
            reader.Read("rightValue",ref this.RightValue);
            reader.Read("status",ref this.Status);
            reader.Read("extra", ref this.Extra);
        }
    }
    
    [JObject]
    public class GetFeedDataSuccessResult : SuccessResult
    {
        /// <summary>
        /// 内容状态
        /// </summary>
        [JField(Name = "status")]
        public int Status;
        /// <summary>
        /// 存储的数据
        /// </summary>
        [JField(Name = "extra")]
        public string Extra;

        /// <summary>
        /// The base fields are written first, so the shared success fields come before status and
        /// extra in the output.
        /// </summary>
        public override void WriteJson(IJsonWriter writer)
        {
            base.WriteJson(writer);
            writer.Write("status", this.Status);
            writer.Write("extra", this.Extra);
        }

        /// <summary>
        /// Reads the base fields first, then status and extra, in the same order WriteJson uses.
        /// </summary>
        public override void ReadJson(IJsonReader reader)
        {
            base.ReadJson(reader);
            reader.Read("status", ref this.Status);
            reader.Read("extra", ref this.Extra);
        }
    }
    
    [JObject]
    public class GetFeedDataParam : IJsonObject
    {
        /// <summary>
        /// 流程起始场景值
        /// </summary>
        [JField(Name = "scene")]
        public int Scene;
        /// <summary>
        /// 主体内容的唯一ID
        /// </summary>
        [JField(Name = "contentID")] 
        public string ContentID;
        
        /// <summary>
        /// 接口调用成功的回调函数
        /// </summary>
        public GetFeedDataSuccessCallback Success;
        
        /// <summary>
        /// 接口调用失败的回调函数
        /// </summary>
        public Action<ErrorInfo> Fail;

        /// <summary>
        ///  接口调用结束的回调函数（调用成功、失败都会执行）
        /// </summary>
        public Action Complete;
        
        
        /// <summary>
        /// Only scene and contentID are sent. Success, Fail and Complete remain on the C# side for
        /// whoever dispatches the call.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("scene",this.Scene);
            writer.Write("contentID",this.ContentID);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("scene",ref this.Scene);
            reader.Read("contentID",ref this.ContentID);
        }
    }
}
