namespace TTSDK
{
    /// <summary>
    /// 文件状态信息，由 TTFileSystemManager.StatSync 返回
    /// </summary>
    public class TTStatInfo
    {
        /// <summary>
        /// 文件大小，单位：B
        /// </summary>
        public long size;
    }
}
