/*
 * Wraps one settable OnCallBridgeAPI property for other code to assign and read.
 */
namespace TTSDK.UNBridgeLib
{
    public class BridgeAPI
    {
        public OnCallBridgeAPI OnCallBridgeAPI { get; set; }
    }
}
