/*
 * Extends the call bridge with hooks. Hook and HookWithParam take a call name and return an object
 * whose Then takes an action and returns a Task. The action receives an invoker, plus a TParam
 * value in the WithParam forms, and ends the call through Fail, Success or Timeout.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal interface IHookedCallBridge : ICallBridge
    {
        IHookedCall Hook(string name);

        IHookedCallWithParam<TParam> HookWithParam<TParam>(string name) where TParam : IJsonObject, new();

        IHookedCall<T> Hook<T>(string name) where T : IJsonObject, new();

        IHookedCallWithParam<TParam, T> HookWithParam<TParam, T>(string name)
            where TParam : IJsonObject, new()
            where T : IJsonObject, new();
    }

    internal interface IHookedCall
    {
        Task Then(Action<IHookedCallInvoker> action);
    }

    internal interface IHookedCall<in T> where T : IJsonObject
    {
        Task Then(Action<IHookedCallInvoker<T>> action);
    }

    internal interface IHookedCallWithParam<out TParam> where TParam : IJsonObject
    {
        Task Then(Action<TParam, IHookedCallInvoker> action);
    }

    internal interface IHookedCallWithParam<out TParam, in T> where T : IJsonObject
    {
        Task Then(Action<TParam, IHookedCallInvoker<T>> action);
    }

    internal interface IHookedCallInvoker
    {
        void Fail(ErrorInfo errorInfo);

        /// <summary>
        /// The data argument defaults to null, so a call can succeed with no payload.
        /// </summary>
        void Success(JsonData data = null);

        void Timeout();
    }
}
