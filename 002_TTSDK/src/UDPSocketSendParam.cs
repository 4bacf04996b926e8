/*
 * Carries UDP send settings without a message: address, port, nullable length, offset, broadcast.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public class UDPSocketSendParam
    {
        public string address;
        public int port;
        public double? length;
        public double? offset;
        public bool? setBroadcast;
    }
}
