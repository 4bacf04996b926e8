using UnityEngine.Networking;

namespace TTSDK
{
    /// <summary>
    /// 用于平滑处理 UnityWebRequest 在不同 Unity 版本间的差异：字符串表单的 POST 请求
    /// </summary>
    public static class UnityWebRequestCompatibility
    {
        public static UnityWebRequest PostWwwForm(string host, string data)
        {
            return UnityWebRequest.PostWwwForm(host, data);
        }
    }
}
