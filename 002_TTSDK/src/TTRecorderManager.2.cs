/*
 * Parameter and result types for the audio recorder. The fields of TTStartRecordParam are
 * nullable, so an unset option stays null and is distinct from an explicit 0.
 */
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;
using UnityEngine.Scripting;

namespace TTSDK
{
    /// <summary>
    /// Unity's Preserve attribute keeps these types from being removed by code stripping.
    /// </summary>
    [Preserve]
    public class TTStartRecordParam
    {
        //录音时长，单位ms，最大值 600000（10 分钟）
        public int? duration;

        //采样率
        public int? sampleRate;

        //录音通道数
        public int? numberOfChannels;

        //编码码率
        public int? encodeBitRate;

        //指定帧大小，单位 KB
        public int? frameSize;
    }

    /// <summary>
    /// OnFrameRecorded listeners receive this object for each frame.
    /// </summary>
    [Preserve]
    public class OnFrameRecordedCallbackResult
    {
        //当前帧是否正常录音结束前的最后一帧
        public bool isLastFrame;
    }

    [Preserve]
    public class OnErrorCallbackResult : GeneralCallbackResult {}

    [Preserve]
    public class OnStopCallbackResult
    {
        //录音文件的临时路径
        public string tempFilePath;
    }
}
