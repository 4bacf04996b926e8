/*
 * Relays native UDP socket events to managed TTUDPSocket objects. The lazily created singleton
 * registers three bridge APIs for close, error and listening events, all routed to
 * InvokeUDPSocketEvent, plus a native message callback routed to InvokeUDPSocketMessage. Sockets
 * register under an instance id through AddInstance and are held only by weak references, so the
 * manager does not keep them alive. An event for an unknown id is dropped, and the entry for a
 * collected socket is removed the first time an event reaches it. Message payloads arrive as raw
 * pointers; the bytes are copied and the address records decoded before EmitMessage.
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

        private static UDPSocketManager _instance;

        public static UDPSocketManager Instance
        {
            // The first access constructs the manager, and that is when the bridge handlers and
            // the message callback get registered.
            get { return _instance ?? (_instance = new UDPSocketManager()); }
        }

        private Dictionary<string, WeakReference<TTUDPSocket>> _instances =
            new Dictionary<string, WeakReference<TTUDPSocket>>();

        private UDPSocketManager()
        {
            UNBridge.RegisterAPI(ON_UDP_CLOSE, new UDPSocketEventHandler
            {
                name = ON_UDP_CLOSE,
                callback = InvokeUDPSocketEvent
            });

            UNBridge.RegisterAPI(ON_UDP_ERROR, new UDPSocketEventHandler
            {
                name = ON_UDP_ERROR,
                callback = InvokeUDPSocketEvent
            });

            UNBridge.RegisterAPI(ON_UDP_LISTENING, new UDPSocketEventHandler
            {
                name = ON_UDP_LISTENING,
                callback = InvokeUDPSocketEvent
            });

            TTUDPSocketHandler.SetTTUDPSocketMessageCallback(InvokeUDPSocketMessage);
        }

        /// <summary>
        /// One handler type serves all three events. The stored name tells the shared callback
        /// which event fired.
        /// </summary>
        private class UDPSocketEventHandler : IBridgeAPI
        {
            public string name;
            public Action<string, string, GeneralCallbackResult> callback;

            public void OnCall(UNBridgeContext context, JsonData jsonData)
            {
                var instanceId = jsonData.OptGetString("instanceId", "");
                // res arrives as a JSON string nested inside the payload, so it is parsed a second
                // time. Only its errMsg reaches the socket.
                var resJson = jsonData.OptGetString("res", "");
                var res = JsonMapper.ToObject(resJson);
                var errMsg = res.OptGetString("errMsg", "");
                callback.Invoke(name, instanceId, new GeneralCallbackResult
                {
                    errMsg = errMsg,
                });
            }
        }

        public void AddInstance(string instanceId, TTUDPSocket client)
        {
            // Dictionary.Add throws ArgumentException for an id that is already registered, so an
            // id must be removed before it is reused.
            _instances.Add(instanceId, new WeakReference<TTUDPSocket>(client));
        }

        public void RemoveInstance(string instanceId)
        {
            if (!_instances.ContainsKey(instanceId)) return;
            _instances.Remove(instanceId);
        }

        private void InvokeUDPSocketEvent(string eventName, string instanceId, GeneralCallbackResult res)
        {
            if (!_instances.TryGetValue(instanceId, out var weakRef)) return;
            if (!weakRef.TryGetTarget(out var client))
            {
                _instances.Remove(instanceId);
                return;
            }

            switch (eventName)
            {
                case ON_UDP_ERROR:
                    client.EmitError(res);
                    break;
                case ON_UDP_CLOSE:
                    client.EmitClose(res);
                    break;
                case ON_UDP_LISTENING:
                    client.EmitListening(res);
                    break;
                default:
                    TTSDKLog.Error(TAG, $"invalid eventName '{eventName}' on instance {instanceId}");
                    break;
            }
        }
        /// <summary>
        /// Reads a packed record: a 32-bit length, that many ANSI bytes of address, another 32-bit
        /// length with the family string, then a 32-bit port. For example, an address length of 9
        /// puts the family length at offset 4+9=13 and the family text at 17. With a family length
        /// of 4, the port sits at 21.
        /// </summary>
        private static LocalInfo DeserializeLocalInfo(IntPtr ptr)
        {
            int addressLen = Marshal.ReadInt32(ptr);
            string address = Marshal.PtrToStringAnsi(ptr + sizeof(Int32), addressLen);
            int familyLen = Marshal.ReadInt32(ptr + sizeof(Int32) + addressLen);
            string family = Marshal.PtrToStringAnsi(ptr + sizeof(Int32) + addressLen + sizeof(Int32), familyLen);
            int port = Marshal.ReadInt32(ptr + sizeof(Int32) + addressLen + sizeof(Int32) + familyLen);
            return new LocalInfo
            {
                address = address,
                family = family,
                port = port,
            };
        }
        /// <summary>
        /// Same layout as the local record, followed by another length-prefixed string holding the
        /// size as decimal text. Continuing the example, the size length sits at 25 and its text at
        /// 29. UInt64.Parse throws if that text is not a number.
        /// </summary>
        private static RemoteInfo DeserializeRemoteInfo(IntPtr ptr)
        {
            int addressLen = Marshal.ReadInt32(ptr);
            string address = Marshal.PtrToStringAnsi(ptr + sizeof(Int32), addressLen);
            int familyLen = Marshal.ReadInt32(ptr + sizeof(Int32) + addressLen);
            string family = Marshal.PtrToStringAnsi(ptr + sizeof(Int32) + addressLen + sizeof(Int32), familyLen);
            int port = Marshal.ReadInt32(ptr + sizeof(Int32) + addressLen + sizeof(Int32) + familyLen);
            int sizeLen = Marshal.ReadInt32(ptr + sizeof(Int32) + addressLen + sizeof(Int32) + familyLen + sizeof(Int32));
            string size = Marshal.PtrToStringAnsi(ptr + sizeof(Int32) + addressLen + sizeof(Int32) + familyLen + sizeof(Int32) + sizeof(Int32), sizeLen);
            return new RemoteInfo
            {
                address = address,
                family = family,
                port = port,
                size = UInt64.Parse(size),
            };
        }

        private void InvokeUDPSocketMessage(string instanceId, nint messagePtr, int messageSize, nint localInfoPtr, nint remoteInfoPtr)
        {
            if (!_instances.TryGetValue(instanceId, out var weakRef)) return;
            if (!weakRef.TryGetTarget(out var client))
            {
                _instances.Remove(instanceId);
                return;
            }
            // Rejects a negative size, or a positive size with a null pointer, before any copy. A
            // zero size with any pointer is accepted as an empty message.
            if (messageSize < 0 || (messageSize > 0 && messagePtr == IntPtr.Zero))
            {
                TTSDKLog.Error(TAG, $"Invalid UDP message buffer for {instanceId}: " +
                    $"size={messageSize}, ptr={messagePtr}.");
                return;
            }
            // The bytes are copied into a managed array, so the message passed to the socket no
            // longer depends on the native buffer.
            byte[] message = messageSize == 0 ? Array.Empty<byte>() : new byte[messageSize];
            if (messageSize > 0)
                Marshal.Copy(messagePtr, message, 0, messageSize);

            LocalInfo localInfo = null;
            RemoteInfo remoteInfo = null;
            // Either info pointer may be zero; the result then carries null for that info.
            if (localInfoPtr != IntPtr.Zero)
                localInfo = DeserializeLocalInfo(localInfoPtr);
            if (remoteInfoPtr != IntPtr.Zero)
                remoteInfo = DeserializeRemoteInfo(remoteInfoPtr);

            UDPSocketOnMessageListenerResult res = new UDPSocketOnMessageListenerResult
            {
                message = message,
                localInfo = localInfo,
                remoteInfo = remoteInfo,
            };
            client.EmitMessage(res);
        }

    }
}
