/*
 * Carries the address and port a UDP socket connects to.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public class UDPSocketConnectOption
    {
        public string address;
        public int port;
    }
}
