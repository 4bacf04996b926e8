/*
 * Lets SDK code subscribe to named host events and routes each incoming host callback to that
 * event's subscribers. A bridge handler registered when the singleton is built passes every
 * "OnHostEventCallback" call to OnCallback. The host is asked to forward an event only when its
 * first listener is added. Removing an event only drops the local list. A mutex guards the
 * dictionary, but callbacks are dispatched outside the lock.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
 
 
 
namespace TTSDK
{
    /// <summary>
    /// Listen Host Event
    /// </summary>
    internal class TTHostEventImpl : TTHostEvent
    {
        /// <summary>
        /// Singleton instance for TTHostEvent.
        /// </summary>
        internal static TTHostEventImpl Instance => _instance;
        private const string OnHostEventCallback = "OnHostEventCallback";
        /// <summary>
        /// Created on the first AddHostEventListener call; OnCallback and RemoveHostEventListener
        /// handle it still being null.
        /// </summary>
        private Dictionary<string, CallbackList<Action<JsonData>, JsonData>> _callbacks;
        private TTHostEventImpl()
        {
            // This runs during static initialisation of _instance, so the bridge route exists as
            // soon as the type is first used.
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
 
                // Later listeners for an event that already has a list are only appended; the host
                // is not asked again.
                if (_callbacks.ContainsKey(eventName))
                {
                    _callbacks[eventName].Add(callback);
                    return;
                }
                else
                {         
                    CallbackList<Action<JsonData>, JsonData> callbacks = new CallbackList<Action<JsonData>, JsonData>(
                        "TTHostEventImpl",
                        (handler, result) => handler(result));
                    callbacks.Add(callback);
                    _callbacks[eventName] = callbacks;
                }
            }
 
            // Reached only when a new event list was created, and the host call is made outside
            // the lock.
            var data = new JsonData();
            data["event"] = eventName;
            UNBridge.Call("addHostEventListener", data);
        }
 
        public override void RemoveHostEventListener(string eventName)
        {
            lock (_mutex)
            {
                // Every listener for the event is dropped at once; the host is not told to stop
                // sending it.
                if (_callbacks != null && _callbacks.ContainsKey(eventName))
                {
                    _callbacks.Remove(eventName);
                }
            }
        }
 
        public void OnCallback(string eventName, JsonData result)
        {
            CallbackList<Action<JsonData>, JsonData> callbacks = null;
            lock (_mutex)
            {
                // The list is looked up under the lock, and Dispatch runs after the lock is
                // released, so a handler may add or remove listeners without blocking.
                _callbacks?.TryGetValue(eventName, out callbacks);
            }
 
            if (callbacks != null)
            {
                TTSDKLog.Debug("TTHostEventImpl", "Host event received: {0}", eventName);
 
                callbacks.Dispatch(result);
            }
        }
 
        private static TTHostEventImpl _instance = new TTHostEventImpl();
        private object _mutex = new object();
    }
 
 
    internal class OnHostEventCallbackHandler : IBridgeAPI
    {
        private const string TAG = "OnHostEventCallbackHandler";
        private TTHostEventImpl _impl;
        public OnHostEventCallbackHandler(TTHostEventImpl impl)
        {
            _impl = impl;
        }
 
        /// <summary>
        /// Expects {"event": name, "result": payload}; any exception from parsing or from a handler
        /// is caught and logged, so it never reaches the bridge.
        /// </summary>
        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            if (jsonData != null)
            {
                try
                {
                    TTSDKLog.Debug(TAG, "hostEventCallback received");
                    string eventName = (string)jsonData["event"];
                    JsonData result = jsonData["result"];
 
                    _impl.OnCallback(eventName, result);
                }
                catch (Exception ex)
                {
                    TTSDKLog.Exception(TAG, ex);
                }
            }
            else
            {
                TTSDKLog.Warning(TAG, "hostEventCallback result is null");
            }
        }
    }
     
    /// <summary>
    /// Serialises the log level as a plain integer under "level", and the Level property converts
    /// it to and from the LogLevel enum.
    /// </summary>
    [JObject]
    public class GetLogManagerParam : IJsonObject
    {
        [JField(Name = "level")]
        private int _level;
     
        public LogLevel Level
        {
            get => (LogLevel)_level;
            set => _level = (int)value;
        }
        [JField(Name = "syncToConsole")]
        public bool SyncToConsole;
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("level", _level);
            writer.Write("syncToConsole", SyncToConsole);
        }
 
        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("level", ref _level);
            reader.Read("syncToConsole", ref SyncToConsole);
        }
    }
 
}
