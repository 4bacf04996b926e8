/*
 * Carries one received UDP message with its local and remote endpoint info.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public class UDPSocketOnMessageListenerResult
    {
        public LocalInfo localInfo;
        public RemoteInfo remoteInfo;
        public byte[] message;
    }
}
