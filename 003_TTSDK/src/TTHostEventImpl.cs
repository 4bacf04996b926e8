/*
 * Routes host events arriving over the bridge to C# listeners registered by event name. The
 * constructor registers an OnHostEventCallbackHandler with UNBridge. Each incoming call is
 * unpacked into an event name and result and passed to OnCallback. That method looks up the name's
 * CallbackList and dispatches to it. The _mutex lock guards the shared _callbacks table.
 */
using System;
using System.Collections.Generic;
using TTSDK;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTHostEventImpl : TTHostEvent
    {
        private const string OnHostEventCallback = "OnHostEventCallback";
        private object _mutex = new object();
        /// <summary>
        /// Created lazily on the first AddHostEventListener, so it stays null until a listener is
        /// added; readers null-check it.
        /// </summary>
        private Dictionary<string, CallbackList<Action<JsonData>, JsonData>> _callbacks;

        /// <summary>
        /// Eager static creation means the bridge handler is registered as soon as the type
        /// initializes.
        /// </summary>
        private static TTHostEventImpl _instance = new TTHostEventImpl();
        internal static TTHostEventImpl Instance
        {
            get
            {
                return _instance;
            }
        }

        private TTHostEventImpl()
        {
            UNBridge.RegisterAPI(OnHostEventCallback, new OnHostEventCallbackHandler(this));
        }

        public override void AddHostEventListener(string eventName, Action<JsonData> callback)
        {
            if (string.IsNullOrEmpty(eventName) || callback == null)
            {
                return;
            }
            lock (_mutex)
            {
                if (_callbacks == null)
                {
                    _callbacks = new Dictionary<string, CallbackList<Action<JsonData>, JsonData>>();
                }
                // Only the first listener for a name reaches the native addHostEventListener call
                // below. For example, adding two callbacks for "show" sends one native request,
                // and the second callback just joins the existing list.
                if (_callbacks.ContainsKey(eventName))
                {
                    _callbacks[eventName].Add(callback);
                    return;
                }
                else
                {
                    var callbackList = new CallbackList<Action<JsonData>, JsonData>(
                        "TTHostEventImpl", (Action<JsonData> handler, JsonData result) =>
                    {
                        handler(result);
                    });
                    callbackList.Add(callback);
                    _callbacks[eventName] = callbackList;
                }
            }
            JsonData parameters = new JsonData();
            parameters["event"] = eventName;
            UNBridge.Call("addHostEventListener", parameters);
        }

        /// <summary>
        /// Drops every callback for the name from the local table at once. Later callbacks for that
        /// name find no list and are ignored.
        /// </summary>
        public override void RemoveHostEventListener(string eventName)
        {
            lock (_mutex)
            {
                if (_callbacks != null && _callbacks.ContainsKey(eventName))
                {
                    _callbacks.Remove(eventName);
                }
            }
        }

        public void OnCallback(string eventName, JsonData result)
        {
            CallbackList<Action<JsonData>, JsonData> list = null;
            // The list is fetched under the lock but dispatched after releasing it. Handlers
            // therefore run without holding _mutex, and other threads registering listeners aren't
            // blocked by a slow handler.
            lock (_mutex)
            {
                _callbacks?.TryGetValue(eventName, out list);
            }
            if (list != null)
            {
                list.Dispatch(result);
            }
        }
    }

    internal class OnHostEventCallbackHandler : IBridgeAPI
    {
        private const string TAG = "OnHostEventCallbackHandler";
        private TTHostEventImpl _impl;

        public OnHostEventCallbackHandler(TTHostEventImpl impl)
        {
            _impl = impl;
        }

        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            // Expects an object with "event" and "result" keys. A failed cast or lookup is logged
            // and swallowed, so one bad message doesn't break the bridge call.
            if (jsonData != null)
            {
                try
                {
                    string eventName = (string)jsonData["event"];
                    JsonData result = jsonData["result"];
                    _impl.OnCallback(eventName, result);
                }
                catch (Exception e)
                {
                    TTSDKLog.Exception(TAG, e);
                }
            }
        }
    }
}
