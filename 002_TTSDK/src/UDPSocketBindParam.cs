/*
 * Carries a UDP bind port; nullable, so it can stay unset.
 */
using UnityEngine.Scripting;

namespace TTSDK
{
    [Preserve]
    public class UDPSocketBindParam
    {
        public int? port;
    }
}
