/*
 * Holds the bridge layer's version number as a compile-time constant.
 */
namespace TTSDK.UNBridgeLib
{
    public class BridgeVersion
    {
        public const int VERSION_CODE = 1;
    }
}
