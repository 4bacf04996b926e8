/*
 * Forwards form POST creation to UnityWebRequestCompatibility.PostWwwForm with the same host and
 * data.
 */
using UnityEngine.Networking;

namespace TTSDK
{
    /// <summary>
    /// 用于平滑处理一些Unity版本兼容问题
    /// </summary>
    public static class UnityCompatibility
    {
        public static UnityWebRequest PostWwwForm(string host, string data) =>
            UnityWebRequestCompatibility.PostWwwForm(host, data);
    }
}
