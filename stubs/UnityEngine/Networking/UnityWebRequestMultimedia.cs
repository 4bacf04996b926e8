// Stands in for Unity's UnityEngine.Networking.UnityWebRequestMultimedia: GET requests whose body
// becomes an AudioClip.
using System;

namespace UnityEngine.Networking
{
    public static partial class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
    }
}
