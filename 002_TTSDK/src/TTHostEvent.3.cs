/*
 * Abstract contract for subscribing to and unsubscribing from host events by name, each callback
 * receiving the event payload as JsonData.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public abstract class TTHostEvent
    {
        [TTVersion(MinTTContainerAndroidVersion = "5.36.0", WebGLMethod = "addHostEventListener")]
        public abstract void AddHostEventListener(string eventName, System.Action<JsonData> callback);

        [TTVersion(MinTTContainerAndroidVersion = "5.36.0", WebGLMethod = "addHostEventListener")]
        public abstract void RemoveHostEventListener(string eventName);
    }
}
