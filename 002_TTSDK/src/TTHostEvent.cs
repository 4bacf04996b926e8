#if UNITY_WEBGL && !DISABLE_TTSDK

using System;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public abstract class TTHostEvent
    {
        [TTVersion(MinTTContainerAndroidVersion = "5.36.0", WebGLMethod = "addHostEventListener")]
        public abstract void AddHostEventListener(string eventName, Action<JsonData> callback);

        [TTVersion(MinTTContainerAndroidVersion = "5.36.0", WebGLMethod = "addHostEventListener")]
        public abstract void RemoveHostEventListener(string eventName);
    }


}
#endif
