/*
 * Carries UDP send settings: target, message object, plus nullable length, offset and broadcast
 * flag.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public class UDPSocketSendOption
    {
        public string address;
        public int port;
        public object message;
        public double? length;
        public double? offset;
        public bool? setBroadcast;
    }
}
