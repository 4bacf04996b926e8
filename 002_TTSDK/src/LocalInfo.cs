/*
 * Carries a local UDP endpoint's address, address family and port.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public class LocalInfo
    {
        public string address;
        public string family;
        public int port;
    }
}
