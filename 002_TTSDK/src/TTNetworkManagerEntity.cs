/*
 * Defines the JSON result shapes for a network type query and for network status and weak-network
 * events, plus the callback holder for the query. Each result keeps networkType as the raw JSON
 * string and converts it to NetWorkType through NetworkTypeUtils.parse on every property read, so
 * WriteJson emits exactly what ReadJson received. The keys used in ReadJson and WriteJson match
 * the JField names, so both paths agree.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 获取网络状态基类
    /// </summary>
    [JObject]
    public class GetNetworkSuccessResult: SuccessResult
    {

        /// <summary>
        /// Stored unparsed so serialization round-trips the original text; only the NetworkType
        /// property interprets it.
        /// </summary>
        [JField(Name = "networkType")] private string _networkType;

        /// <summary>
        /// 网络类型
        /// </summary>
        public NetWorkType NetworkType
        {
            get
            {
                // Parsed again on each access; nothing is cached.
                return NetworkTypeUtils.parse(_networkType);
            }
        }

        public override void WriteJson(IJsonWriter writer)
        {
            // Base fields are written before networkType, and ReadJson below reads in the same
            // order.
            base.WriteJson(writer);
            writer.Write("networkType", _networkType);
        }

        public override void ReadJson(IJsonReader reader)
        {
            base.ReadJson(reader);
            reader.Read("networkType", ref _networkType);
        }
    }
    
    /// <summary>
    /// Success receives the parsed query result and Fail receives the error info.
    /// </summary>
    public class GetNetworkTypeParam
    {
        public GetNetworkTypeSuccessCallback Success;
        public Action<ErrorInfo> Fail;
    }

    /// <summary>
    /// 网络状态变化回调结果
    /// </summary>
    [JObject]
    public class OnNetworkStatusChangeResult : IJsonObject
    {
        /// <summary>
        /// 网络类型 
        /// </summary>
        [JField(Name = "networkType")] private string _networkType;

        /// <summary>
        /// 网络类型 
        /// </summary>
        public NetWorkType NetworkType
        {
            get
            {
                return NetworkTypeUtils.parse(_networkType);
            }
        }

        /// <summary>
        /// 网络是否可用 
        /// </summary>
        [JField(Name = "isConnected")]
        public bool IsConnected;

        /// <summary>
        /// Not derived from SuccessResult, so only these two keys are written; an override must
        /// call this to keep them.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("networkType", _networkType);
            writer.Write("isConnected", IsConnected);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("networkType", ref _networkType);
            reader.Read("isConnected", ref IsConnected);
        }
    }
    
    /// <summary>
    /// 弱网状态变化回调结果
    /// </summary>
    [JObject]
    public class OnNetworkWeakChangeResult : IJsonObject
    {
        /// <summary>
        /// 网络类型 
        /// </summary>
        [JField(Name = "networkType")] private string _networkType;

        /// <summary>
        /// 网络类型
        /// </summary>
        public NetWorkType NetworkType
        {
            get
            {
                return NetworkTypeUtils.parse(_networkType);
            }
        }

        /// <summary>
        /// 是否为弱网
        /// </summary>
        [JField(Name = "weakNet")]
        public bool WeakNet;

        /// <summary>
        /// Same networkType handling as the status result, but it carries weakNet instead of
        /// isConnected.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("networkType", _networkType);
            writer.Write("weakNet", WeakNet);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("networkType", ref _networkType);
            reader.Read("weakNet", ref WeakNet);
        }
    }
}
