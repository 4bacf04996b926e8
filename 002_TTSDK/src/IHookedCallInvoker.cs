/*
 * Typed variant of the hooked call invoker. It converts a JSON-object result with ToJData before
 * passing it to the untyped Success, and it passes null on as null.
 */
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    internal interface IHookedCallInvoker<in T> : IHookedCallInvoker
        where T : IJsonObject
    {
        void Success(T data) => ((IHookedCallInvoker)this).Success(data != null ? data.ToJData() : null);
    }
}
