/*
 * Holds a settable OnCallBridgeAPI delegate, which stays null until it is assigned.
 */
namespace TTSDK.UNBridgeLib
{
    public class BridgeAPI
    {
        public OnCallBridgeAPI OnCallBridgeAPI { get; set; }
    }
}
