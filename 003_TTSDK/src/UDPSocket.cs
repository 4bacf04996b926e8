using TTSDK.UNBridgeLib;
using UnityEngine.Scripting;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK;

namespace TTSDK
{
[Preserve]
public class GeneralCallbackResult
{
    //     errMsg
    //         调用结果
    /// <summary>
    /// 调用结果
    /// </summary>
    public string errMsg;
}
[Preserve]
public class UDPSocketConnectOption
{
    //         目标地址 address
    /// <summary>
    /// 目标地址
    /// </summary>
    public string address;
    //     port
    //         目标端口
    /// <summary>
    /// 目标端口
    /// </summary>
    public int port;
}

[Preserve]
public class UDPSocketSendOption
{
    //         目标地址 address
    public string address;
    //     port
    //         目标端口
    public int port;
    //     message
    //         消息内容
    public object message;
    //     length(Optional)
    //         消息长度，该信息会作为校验参数是否等于 message 长度，可用于只发送部分缓冲区内容或减少一次计算
    public double? length;
    //     offset(Optional)
    //         消息偏移值，message 为 ArrayBuffer 类型时生效
    public double? offset;
    //     setBroadcast(Optional)
    //         是否允许广播
    public bool? setBroadcast;
}

[Preserve]
public class LocalInfo
{
    //         IP 信息 address
    /// <summary>
    /// IP 信息
    /// </summary>
    public string address;
    //     family
    //         可选值：IPv4，IPv6
    /// <summary>
    /// 可选值：IPv4，IPv6
    /// </summary>
    public string family;
    //     port
    //         端口
    /// <summary>
    /// 端口
    /// </summary>
    public int port;
}

[Preserve]
public class RemoteInfo
{
    //         IP 信息 address
    public string address;
    //     family
    //         可选值：IPv4，IPv6
    public string family;
    //     port
    //         端口
    public int port;
    //     size
    //         消息内容字节长度
    public ulong size;
}


[Preserve]
public class UDPSocketOnMessageListenerResult
{
    //         localInfo
    //         接受消息本地 socket 信息
    public LocalInfo localInfo;
    //     remoteInfo
    //         发送消息信息的主机信息
    public RemoteInfo remoteInfo;
    //     message
    //         接受的消息内容
    public byte[] message;
}
[Preserve]
public class UDPSocketBindParam
{
    //         需要绑定的本地端口，不传入则为随机端口 port(Optional)
    /// <summary>
    /// 需要绑定的本地端口，不传入则为随机端口
    /// </summary>
    public int? port;
}

/// <summary>
/// Unlike UDPSocketSendOption, this type has no message field.
/// </summary>
[Preserve]
public class UDPSocketSendParam
{
    //         目标地址 address
    /// <summary>
    /// 目标地址
    /// </summary>
    public string address;
    //     port
    //         目标端口
    /// <summary>
    /// 目标端口
    /// </summary>
    public int port;
    //     length(Optional)
    //         消息长度，该信息会作为校验参数是否等于 message 长度，可用于只发送部分缓冲区内容或减少一次计算
    /// <summary>
    /// 消息长度，该信息会作为校验参数是否等于 message 长度，可用于只发送部分缓冲区内容或减少一次计算
    /// </summary>
    public double? length;
    //     offset(Optional)
    //         消息偏移值，message 为 ArrayBuffer 类型时生效
    /// <summary>
    /// 消息偏移值，message 为 ArrayBuffer 类型时生效
    /// </summary>
    public double? offset;
    //     setBroadcast(Optional)
    //         是否允许广播
    /// <summary>
    /// 是否允许广播
    /// </summary>
    public bool? setBroadcast;
}
}
