/*
 * Declares the abstract clipboard API. Both methods report through a (bool, string) callback. The
 * TTVersion attributes give the minimum Android container version and the WebGL method name for
 * each method.
 */
namespace TTSDK
{
    public abstract class TTClipboard
    {
        /// <summary>
        /// 修改系统剪贴板的内容
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.43",
            WebGLMethod = "setClipboardData")]
        public abstract void SetClipboardData(string data,
            System.Action<bool,string> action = null);

        /// <summary>
        /// 获取系统剪贴板的内容
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.43", 
            WebGLMethod = "getClipboardData")]
        public abstract void GetClipboardData(System.Action<bool,string> action);
    }
}
