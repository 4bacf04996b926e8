/*
 * Routes native UDP socket events to the managed TTUDPSocket they belong to, keyed by instance ID.
 * The lazily created singleton registers three bridge APIs, for close, error and listening, that
 * share one dispatcher. It also registers a raw-pointer message callback with TTUDPSocketHandler.
 * Sockets are held by weak reference, and an entry whose socket has been collected is dropped when
 * the next event for it arrives. For messages, the payload is copied out of native memory and the
 * length-prefixed address buffers are unpacked before EmitMessage runs. Events for IDs that were
 * never added are ignored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TTSDK.Network;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class UDPSocketManager
    {
        private const string TAG = "UDPSocketManager";

        private const string ON_UDP_CLOSE = "_UDPSocketOnCloseCallback";
        private const string ON_UDP_ERROR = "_UDPSocketOnErrorCallback";
        private const string ON_UDP_LISTENING = "_UDPSocketOnListeningUDPCallback";

        /// <summary>
        /// Created on first access of Instance. The bridge registrations in the constructor happen
        /// only at that point, so events arriving earlier have no handler here.
        /// </summary>
        private static UDPSocketManager _instance;
        public static UDPSocketManager Instance 
        {
            get 
            {
                if (_instance == null) 
                {
                    _instance = new UDPSocketManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Weak references let sockets be garbage-collected even while still registered here.
        /// </summary>
        private Dictionary<string, WeakReference<TTUDPSocket>> _instances = new Dictionary<string, WeakReference<TTUDPSocket>>();

        private UDPSocketManager()
        {
            UNBridge.RegisterAPI(ON_UDP_CLOSE, new UDPSocketEventHandler()
            {
                name = ON_UDP_CLOSE,
                callback = InvokeUDPSocketEvent,
            });
            UNBridge.RegisterAPI(ON_UDP_ERROR, new UDPSocketEventHandler()
            {
                name = ON_UDP_ERROR,
                callback = InvokeUDPSocketEvent,
            });
            UNBridge.RegisterAPI(ON_UDP_LISTENING, new UDPSocketEventHandler()
            {
                name = ON_UDP_LISTENING,
                callback = InvokeUDPSocketEvent,
            });
            
            TTUDPSocketHandler.SetTTUDPSocketMessageCallback(InvokeUDPSocketMessage);
        }

        public void AddInstance(string instanceId, TTUDPSocket client) {
            // Dictionary.Add throws ArgumentException if the ID is already registered.
            _instances.Add(instanceId, new WeakReference<TTUDPSocket>(client));
        }

        public void RemoveInstance(string instanceId) 
        {
            // Removing an ID that was never added, or was already pruned, does nothing.
            if (!_instances.ContainsKey(instanceId))
            {
                return;
            }
            _instances.Remove(instanceId);
        }

        private void InvokeUDPSocketEvent(string eventName, string instanceId, GeneralCallbackResult res) 
        {
            if (!_instances.TryGetValue(instanceId, out var weakReference))
            {
                return;
            }
            
            // The socket has been collected, so its stale entry is pruned and the event is
            // dropped.
            if (!weakReference.TryGetTarget(out var instance))
            {
                _instances.Remove(instanceId);
                return;
            }

            switch (eventName) 
            {
                case ON_UDP_ERROR: 
                    instance.EmitError(res);
                    break;
                case ON_UDP_CLOSE:
                    instance.EmitClose(res);
                    break;
                case ON_UDP_LISTENING:
                    instance.EmitListening(res);
                    break;
                default:
                    TTSDKLog.Error(TAG, "invalid eventName '" + eventName + "' on instance " + instanceId);
                    break;
            }
        }

        private static LocalInfo DeserializeLocalInfo(IntPtr ptr)
        {
            var strLen = Marshal.ReadInt32(ptr);
            var strPtr = ptr + 4;
            var address = Marshal.PtrToStringAnsi(strPtr, strLen);
            strPtr = strPtr + strLen;
            strLen = Marshal.ReadInt32(strPtr);
            strPtr = strPtr + 4;
            var family = Marshal.PtrToStringAnsi(strPtr, strLen);
            // The port follows the family string directly, with no further length prefix.
            var port = Marshal.ReadInt32(strPtr + strLen);

            return new LocalInfo
            {
                address = address,
                family = family,
                port = port,
            };
        }

        /// <summary>
        /// Same layout as DeserializeLocalInfo, followed by one more length-prefixed string holding
        /// the received size as decimal text.
        /// </summary>
        private static RemoteInfo DeserializeRemoteInfo(IntPtr ptr)
        {
            var strLen = Marshal.ReadInt32(ptr);
            var strPtr = ptr + 4;
            var address = Marshal.PtrToStringAnsi(strPtr, strLen);
            strPtr = strPtr + strLen;
            strLen = Marshal.ReadInt32(strPtr);
            strPtr = strPtr + 4;
            var family = Marshal.PtrToStringAnsi(strPtr, strLen);
            var port = Marshal.ReadInt32(strPtr + strLen);
            // Skips the 4-byte port to reach the size string's length prefix.
            strPtr = strPtr + strLen + 4;
            strLen = Marshal.ReadInt32(strPtr);
            strPtr = strPtr + 4;
            // ulong.Parse throws if this text is not a plain non-negative integer.
            var sizeStr = Marshal.PtrToStringAnsi(strPtr, strLen);

            return new RemoteInfo
            {
                address = address,
                family = family,
                port = port,
                size = ulong.Parse(sizeStr),
            };
        }
        
        private void InvokeUDPSocketMessage(string instanceId, IntPtr messagePtr, int messageSize, IntPtr localInfoPtr, IntPtr remoteInfoPtr)
        {
            if (!_instances.TryGetValue(instanceId, out var weakReference))
            {
                return;
            }
            
            if (!weakReference.TryGetTarget(out var instance))
            {
                _instances.Remove(instanceId);
                return;
            }
            
            // A negative size, or a positive size with a null pointer, is rejected. A size of zero
            // is accepted even with a null pointer.
            if (messageSize < 0 || (messageSize > 0 && messagePtr == IntPtr.Zero))
            {
                TTSDKLog.Error(TAG, "Invalid UDP message buffer for " + instanceId + ": " +
                    $"size={messageSize}, ptr={messagePtr}.");
                return;
            }

            // A zero-length message reuses the shared empty array instead of allocating one.
            byte[] data = messageSize == 0 ? Array.Empty<byte>() : new byte[messageSize];
            if (messageSize > 0)
            {
                // Copying into a managed array means the emitted message no longer refers to
                // native memory.
                Marshal.Copy(messagePtr, data, 0, messageSize);
            }

            LocalInfo localInfo = null;
            RemoteInfo remoteInfo = null;
            // A null info pointer leaves that field null in the result, so listeners must handle a
            // missing localInfo or remoteInfo.
            if (localInfoPtr != IntPtr.Zero)
            {
                localInfo = DeserializeLocalInfo(localInfoPtr);
            }
            if (remoteInfoPtr != IntPtr.Zero)
            {
                remoteInfo = DeserializeRemoteInfo(remoteInfoPtr);
            }
            
            var messageResult = new UDPSocketOnMessageListenerResult
            {
                message = data,
                localInfo = localInfo,
                remoteInfo = remoteInfo
            };
            instance.EmitMessage(messageResult);
        }

        /// <summary>
        /// Each handler is bound to one event name and passes that name on, which lets one shared
        /// dispatcher tell the three events apart.
        /// </summary>
        private class UDPSocketEventHandler : IBridgeAPI
        {
            public string name;
            public Action<string, string, GeneralCallbackResult> callback;

            public void OnCall(UNBridgeContext context, JsonData jsonData)
            {
                var instanceId = jsonData.OptGetString("instanceId");
                var str = jsonData.OptGetString("res");

                // "res" is itself a JSON string inside the payload and needs a second parse. Only
                // its errMsg field is kept.
                var json = JsonMapper.ToObject(str);
                var res = new GeneralCallbackResult
                {
                    errMsg = json.OptGetString("errMsg")
                };

                callback(name, instanceId, res);
            }
        }
    }
}
