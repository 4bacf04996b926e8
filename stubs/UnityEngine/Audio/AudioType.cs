// Stands in for Unity's UnityEngine.AudioType: the file type a downloaded clip is decoded as.
namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0,
        MPEG = 13,
        WAV = 20,
    }
}
