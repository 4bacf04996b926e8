/*
 * Central dispatch of the bridge on the C# side. Call gives each outgoing call a rising numeric id
 * and stores its callback in the registry with the time and timeout. The container's reply comes
 * back through HandleMsgFromNative, which parses it and routes callback, event and call messages
 * to OnCallback, OnEvent and OnApiCall. PollTimeouts must be called again and again to fire
 * OnTimeout for calls with no reply in time. The API, event and listener tables share one lock,
 * and handlers run outside it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.UNBridgeLib
{
    /// <summary>
    /// C# side of the bridge state: the APIs the container may call, the events C# may send, the
    /// listeners of container events and the pending callbacks of calls (kept in
    /// BridgeCallbackRegistry). Every message from the container comes in through
    /// HandleMsgFromNative as one JSON object:
    /// <code>
    /// {"type":"callback","callbackId":"3","code":0,"data":{...}}                     reply to a call, success
    /// {"type":"callback","callbackId":"3","code":-1,"errMsg":"...","errType":"F"}   reply to a call, failure
    /// {"type":"event","target":"onCommand","data":{...}}                           event for Listen
    /// {"type":"call","target":"onFeedStatusChange","data":{...},"callbackId":"n"}  call of a RegisterAPI
    /// </code>
    /// </summary>
    internal static class BridgeCore
    {
        private const string TAG = "BridgeCore";

        /// <summary>
        /// Timeout of a call that names none (0 or less).
        /// </summary>
        private const long DefaultTimeoutMilliseconds = 30000;

        /// <summary>
        /// Guards Apis, DelegateApis, Events and Listeners; Callbacks is never used under this
        /// lock.
        /// </summary>
        private static readonly object Sync = new object();
        /// <summary>
        /// A monotonic millisecond clock for callback add times and expiry checks, so changes to
        /// the system clock do not affect timeouts.
        /// </summary>
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static readonly BridgeCallbackRegistry Callbacks = new BridgeCallbackRegistry(DefaultTimeoutMilliseconds);
        /// <summary>
        /// An API name is in at most one of these two tables, because each RegisterAPI overload
        /// removes the name from the other one.
        /// </summary>
        private static readonly Dictionary<string, IBridgeAPI> Apis = new Dictionary<string, IBridgeAPI>();
        private static readonly Dictionary<string, BridgeAPI> DelegateApis = new Dictionary<string, BridgeAPI>();
        private static readonly HashSet<string> Events = new HashSet<string>();
        private static readonly Dictionary<string, List<BridgeCallBack>> Listeners = new Dictionary<string, List<BridgeCallBack>>();
        /// <summary>
        /// Incremented with Interlocked, so ids are unique within a run and start at "1".
        /// </summary>
        private static long _nextCallbackId;

        private static long Now => Clock.ElapsedMilliseconds;

        public static void RegisterAPI(string name, IBridgeAPI api)
        {
            lock (Sync)
            {
                DelegateApis.Remove(name);
                Apis[name] = api;
            }
        }

        public static void RegisterAPI(string name, BridgeAPI api)
        {
            lock (Sync)
            {
                Apis.Remove(name);
                DelegateApis[name] = api;
            }
        }

        public static void UnRegisterAPI(string name)
        {
            lock (Sync)
            {
                Apis.Remove(name);
                DelegateApis.Remove(name);
            }
        }

        public static void RegisterEvent(string target)
        {
            lock (Sync)
            {
                // Registering a name twice has no further effect, since this is a set.
                Events.Add(target);
            }
        }

        /// <summary>
        /// True when the event was registered with RegisterEvent; only then does the caller send
        /// it on to the container.
        /// </summary>
        public static bool SendEvent(string target, JsonData data)
        {
            lock (Sync)
            {
                if (Events.Contains(target))
                {
                    return true;
                }
            }

            TTSDKLog.Warning(TAG, "SendEvent - event {0} is not registered", target);
            return false;
        }

        /// <summary>
        /// Keeps the callback until its reply or its timeout and returns the id that goes with the
        /// call.
        /// </summary>
        public static string Call(string target, JsonData param, BridgeCallBack callback, long timeout)
        {
            // Example: the first call gets id "1" and the next gets "2"; ids are not reused within
            // the run.
            var id = System.Threading.Interlocked.Increment(ref _nextCallbackId).ToString();
            var now = Now;
            // Only a non-null callback gets its timing fields; the registry is given the id either
            // way.
            if (callback != null)
            {
                callback.AddTime = now;
                callback.TimeoutTime = timeout;
            }

            Callbacks.TryAdd(id, callback, timeout, now);
            return id;
        }

        public static void Listen(string target, bool overOld, BridgeCallBack callBack)
        {
            lock (Sync)
            {
                List<BridgeCallBack> list;
                // With overOld the existing list is replaced, which drops earlier listeners;
                // otherwise the callback is appended. Example: two Listen calls on "onCommand"
                // without overOld leave two listeners, and both run for each event.
                if (!Listeners.TryGetValue(target, out list) || overOld)
                {
                    list = new List<BridgeCallBack>();
                    Listeners[target] = list;
                }

                // Duplicates are not filtered, so the same callback added twice runs twice per
                // event.
                list.Add(callBack);
            }
        }

        public static void UnListen(string target)
        {
            lock (Sync)
            {
                // Removes every listener of the target at once.
                Listeners.Remove(target);
            }
        }

        public static void setCallBackTimeout(long time)
        {
            // Passes the new default to the registry, which began with DefaultTimeoutMilliseconds.
            Callbacks.SetDefaultTimeout(time);
        }

        /// <summary>
        /// Runs the timeout handler of every call whose time is up.
        /// </summary>
        public static void PollTimeouts()
        {
            // Expired callbacks are taken out of the registry, so a reply that arrives later finds
            // nothing in OnCallback.
            var expired = Callbacks.TakeExpired(Now);
            if (expired == null)
            {
                return;
            }

            foreach (var callback in expired)
            {
                // Each handler is guarded separately, so one throwing handler does not stop the
                // others from getting their timeout.
                try
                {
                    callback.OnTimeout?.Invoke();
                }
                catch (Exception e)
                {
                    TTSDKLog.Exception(TAG, e);
                }
            }
        }

        public static void ClearPendingCallbacks()
        {
            // Callbacks dropped here get neither a reply nor a timeout call.
            Callbacks.Clear();
        }

        public static void HandleMsgFromNative(string msg)
        {
            JsonData message;
            try
            {
                // JsonMapper throws on malformed text; the error is logged and the message
                // dropped.
                message = JsonMapper.ToObject(msg);
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "HandleMsgFromNative - bad message: {0} ({1})", msg, e.Message);
                return;
            }

            // Valid JSON that is not an object, such as an array or a number, is dropped as well.
            if (message == null || !message.IsObject)
            {
                TTSDKLog.Error(TAG, "HandleMsgFromNative - bad message: {0}", msg);
                return;
            }

            // A missing type becomes "" and falls through to the default branch.
            var type = message.OptGetString("type", "");
            // data is null when the field is absent, so every handler below must accept null data.
            var data = message.ContainsKey("data") ? message["data"] : null;
            // Exceptions from any handler are caught and logged, so they do not reach the caller
            // of HandleMsgFromNative.
            try
            {
                switch (type)
                {
                    case "callback":
                        OnCallback(message, data);
                        break;
                    case "event":
                        OnEvent(message.OptGetString("target", ""), data);
                        break;
                    case "call":
                        OnApiCall(message.OptGetString("target", ""), data, message.OptGetString("callbackId", ""));
                        break;
                    default:
                        TTSDKLog.Error(TAG, "HandleMsgFromNative - unknown type: {0}", msg);
                        break;
                }
            }
            catch (Exception e)
            {
                TTSDKLog.Exception(TAG, e);
            }
        }

        private static void OnCallback(JsonData message, JsonData data)
        {
            var id = message.OptGetString("callbackId", "");
            // The entry is taken out of the registry, so a second reply with the same id finds
            // nothing.
            var callback = Callbacks.TryTake(id);
            if (callback == null)
            {
                // Late replies (after a timeout or a reset) find nothing.
                TTSDKLog.Warning(TAG, "no pending callback for id {0}", id);
                return;
            }

            // A missing code counts as 0, which means success.
            var code = message.OptGetInt("code", 0);
            if (code == 0)
            {
                callback.OnSuccess?.Invoke(data);
                return;
            }

            var errMsg = message.OptGetString("errMsg", "");
            // On failure both the ErrorInfo handler and the older two-argument OnFailed run, if
            // set. Example: {"code":-1,"errMsg":"x"} gives OnFail(ErrorInfo(-1,"x","")) and
            // OnFailed(-1,"x").
            callback.OnFail?.Invoke(new ErrorInfo(code, errMsg, message.OptGetString("errType", "")));
#pragma warning disable 618
            callback.OnFailed?.Invoke(code, errMsg);
#pragma warning restore 618
        }

        private static void OnEvent(string target, JsonData data)
        {
            List<BridgeCallBack> listeners;
            lock (Sync)
            {
                if (!Listeners.TryGetValue(target, out listeners))
                {
                    // Events with no listener are dropped without a log.
                    return;
                }

                // The list is copied under the lock so listeners run outside it, and they may call
                // Listen or UnListen without changing the list being iterated.
                listeners = new List<BridgeCallBack>(listeners);
            }

            foreach (var listener in listeners)
            {
                // Events are delivered through OnSuccess; a null listener, or one with no
                // OnSuccess, is skipped.
                listener?.OnSuccess?.Invoke(data);
            }
        }

        private static void OnApiCall(string target, JsonData data, string callbackId)
        {
            IBridgeAPI api;
            BridgeAPI delegateApi;
            lock (Sync)
            {
                Apis.TryGetValue(target, out api);
                DelegateApis.TryGetValue(target, out delegateApi);
            }

            var context = new UNBridgeContext(target, callbackId);
            // The interface table is checked first, but RegisterAPI keeps a name in only one
            // table, so at most one of the two is found.
            if (api != null)
            {
                api.OnCall(context, data);
            }
            else if (delegateApi?.OnCallBridgeAPI != null)
            {
                delegateApi.OnCallBridgeAPI(context, data);
            }
            else
            {
                TTSDKLog.Warning(TAG, "API {0} is not registered", target);
                // An unknown target is answered through the context as a failure with code -1.
                context.CallBackFailed(-1, target + " is not registered");
            }
        }
    }
}
