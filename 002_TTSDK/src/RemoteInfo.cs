/*
 * Carries a remote UDP endpoint's address, family, port and unsigned size.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public class RemoteInfo
    {
        public string address;
        public string family;
        public int port;
        public ulong size;
    }
}
