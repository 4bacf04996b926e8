/*
 * Routes UDP socket events from the native side to the managed socket objects that own them. The
 * private constructor runs once, from the lazy Instance getter, and registers one bridge handler
 * each for the close, error and listening events, plus a separate message callback. Every incoming
 * event carries an instance id, which is looked up in a table of weak references filled by
 * AddInstance. A socket that has been garbage collected is dropped from the table the first time
 * an event arrives for it. Message events copy raw bytes and length-prefixed address records out
 * of unmanaged memory and pass the result to the socket.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TTSDK.Network;
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    public class UDPSocketManager
    {
        private UDPSocketManager()
        {
            // All three events share InvokeUDPSocketEvent, and the handler's name field tells it
            // which one fired.
            global::UNBridge.RegisterAPI(ON_UDP_CLOSE, new UDPSocketEventHandler() { name = ON_UDP_CLOSE, callback = this.InvokeUDPSocketEvent });
            global::UNBridge.RegisterAPI(ON_UDP_ERROR, new UDPSocketEventHandler() { name = ON_UDP_ERROR, callback = this.InvokeUDPSocketEvent });
            global::UNBridge.RegisterAPI(ON_UDP_LISTENING, new UDPSocketEventHandler() { name = ON_UDP_LISTENING, callback = this.InvokeUDPSocketEvent });

            TTUDPSocketHandler.SetTTUDPSocketMessageCallback(InvokeUDPSocketMessage);
        }

        private const string TAG = "UDPSocketManager";
        private const string ON_UDP_CLOSE = "_UDPSocketOnCloseCallback";
        private const string ON_UDP_ERROR = "_UDPSocketOnErrorCallback";
        private const string ON_UDP_LISTENING = "_UDPSocketOnListeningUDPCallback";

        /** UDPSocketManager instance**/
        private static UDPSocketManager _instance;
        /// <summary>
        /// The first read creates the manager, and that is when the bridge handlers and the message
        /// callback get registered.
        /// </summary>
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
        /// Weak references let sockets be collected even while they are registered here. Dead
        /// entries are removed lazily by the event handlers.
        /// </summary>
        Dictionary<string, WeakReference<TTUDPSocket>> _instances = new Dictionary<string, WeakReference<TTUDPSocket>>();
        /// <summary>
        /// 添加实例缓存
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="client"></param>
        public void AddInstance(string instanceId, TTUDPSocket client)
        {
            // Dictionary.Add throws ArgumentException if the id is already present, so an id must
            // be removed before it is reused.
            _instances.Add(instanceId, new WeakReference<TTUDPSocket>(client));
        }

        /// <summary>
        /// 移除实例缓存
        /// </summary>
        /// <param name="instanceId"></param>
        public void RemoveInstance(string instanceId)
        {
            if (!_instances.ContainsKey(instanceId))
            {
                return;
            }

            _instances.Remove(instanceId);
        }

        /// <summary>
        /// UDP Close & error & listening callback
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="instanceId"></param>
        /// <param name="res"></param>
        private void InvokeUDPSocketEvent(string eventName, string instanceId, GeneralCallbackResult res)
        {
            // Events for unknown ids are dropped silently.
            if (!_instances.TryGetValue(instanceId, out WeakReference<TTUDPSocket> reference))
            {
                return;
            }

            if (!reference.TryGetTarget(out TTUDPSocket client))
            {
                _instances.Remove(instanceId);
                return;
            }

            // Registered handlers always pass one of the three constants as the name, so the
            // default branch only logs.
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

        private class UDPSocketEventHandler : IBridgeAPI
        {
            public string name;
            public Action<string, string, GeneralCallbackResult> callback;
            public void OnCall(UNBridgeContext context, UNBridgeLib.LitJson.JsonData jsonData)
            {
                // The payload holds the instance id and a res field that is itself a JSON string.
                // That string is parsed a second time to pull out errMsg.
                string instanceId = jsonData.OptGetString("instanceId");
                UNBridgeLib.LitJson.JsonData resJson = UNBridgeLib.LitJson.JsonMapper.ToObject(jsonData.OptGetString("res"));
                callback.Invoke(name, instanceId, new GeneralCallbackResult { errMsg = resJson.OptGetString("errMsg") });
            }
        }

        //消息解析
        private static LocalInfo DeserializeLocalInfo(IntPtr ptr)
        {
            // The record layout is a 4-byte address length, the address as ANSI bytes, a 4-byte
            // family length, the family bytes, then a 4-byte port. For example, address length 9
            // puts the family length at offset 13, and with family length 4 the port sits at
            // offset 21.
            var addressLength = Marshal.ReadInt32(ptr);
            var address = Marshal.PtrToStringAnsi(ptr + 4, addressLength);

            var offset = 4 + addressLength;
            var familyLength = Marshal.ReadInt32(ptr + offset);
            var family = Marshal.PtrToStringAnsi(ptr + offset + 4, familyLength);

            offset += 4 + familyLength;
            var port = Marshal.ReadInt32(ptr + offset);
            return new LocalInfo
            {
                address = address,
                family = family,
                port = port,
            };
        }

        /// <summary>
        /// The remote record uses the same layout as the local one, followed by a length-prefixed
        /// decimal string for the size. ulong.Parse throws if that text is not a valid unsigned
        /// number.
        /// </summary>
        private static RemoteInfo DeserializeRemoteInfo(IntPtr ptr)
        {
            var addressLength = Marshal.ReadInt32(ptr);
            var address = Marshal.PtrToStringAnsi(ptr + 4, addressLength);

            var offset = 4 + addressLength;
            var familyLength = Marshal.ReadInt32(ptr + offset);
            var family = Marshal.PtrToStringAnsi(ptr + offset + 4, familyLength);

            offset += 4 + familyLength;
            var port = Marshal.ReadInt32(ptr + offset);

            offset += 4;
            var sizeLength = Marshal.ReadInt32(ptr + offset);
            var size = Marshal.PtrToStringAnsi(ptr + offset + 4, sizeLength);
            return new RemoteInfo
            {
                address = address,
                family = family,
                port = port,
                size = ulong.Parse(size),
            };
        }

        /// <summary>
        /// Called for each received datagram with the owning instance id, the payload buffer and
        /// its length, and pointers to the local and remote address records. Either record pointer
        /// may be zero.
        /// </summary>
        private void InvokeUDPSocketMessage(string instanceId, IntPtr messagePtr, int messageSize, IntPtr localInfoPtr, IntPtr remoteInfoPtr)
        {
            if (!_instances.TryGetValue(instanceId, out WeakReference<TTUDPSocket> reference))
            {
                return;
            }

            if (!reference.TryGetTarget(out TTUDPSocket client))
            {
                _instances.Remove(instanceId);
                return;
            }

            // A negative size, or a positive size with a null buffer, is rejected. A size of 0 is
            // accepted with any pointer and produces an empty array.
            if (messageSize < 0 || (messageSize > 0 && messagePtr == IntPtr.Zero))
            {
                TTSDKLog.Error(TAG, $"Invalid UDP message buffer for {instanceId}: size={messageSize}, ptr={messagePtr}.");
                return;
            }

            // The bytes are copied into a managed array before the socket sees them, so the socket
            // never holds the unmanaged buffer.
            var messageBytes = messageSize == 0 ? Array.Empty<byte>() : new byte[messageSize];
            if (messageSize > 0)
            {
                Marshal.Copy(messagePtr, messageBytes, 0, messageSize);
            }

            // A zero pointer leaves the matching info null instead of being read.
            LocalInfo localInfo = null;
            if (localInfoPtr != IntPtr.Zero)
            {
                localInfo = DeserializeLocalInfo(localInfoPtr);
            }

            RemoteInfo remoteInfo = null;
            if (remoteInfoPtr != IntPtr.Zero)
            {
                remoteInfo = DeserializeRemoteInfo(remoteInfoPtr);
            }

            var result = new UDPSocketOnMessageListenerResult
            {
                message = messageBytes,
                localInfo = localInfo,
                remoteInfo = remoteInfo,
            };
            client.EmitMessage(result);
        }
    }
}
