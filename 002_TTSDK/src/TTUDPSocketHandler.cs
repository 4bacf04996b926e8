/*
 * The container's UDP socket functions, reached through "__Internal" as a Unity WebGL plug-in
 * reaches its JS. Messages come back through the callback set with SetTTUDPSocketMessageCallback;
 * the other socket events come as calls of the APIs UDPSocketManager registers.
 */
using System;
using System.Runtime.InteropServices;

namespace TTSDK.Network
{
    internal static class TTUDPSocketHandler
    {
        /// <summary>
        /// One UDP message: the instance id, the message bytes and the local/remote info (JSON
        /// text, or null pointers when not asked for).
        /// </summary>
        internal delegate void TTUDPSocketMessageCallback(string instanceId, IntPtr messagePtr, int messageSize, IntPtr localInfoPtr, IntPtr remoteInfoPtr);

        /// <summary>
        /// Kept here so the delegate handed to the container is not collected while it holds it.
        /// </summary>
        private static TTUDPSocketMessageCallback s_MessageCallback;

        internal static void SetTTUDPSocketMessageCallback(TTUDPSocketMessageCallback callback)
        {
            s_MessageCallback = callback;
            StarkUDPSocketSetMessageCallback(callback);
        }

        [DllImport("__Internal")]
        private static extern void StarkUDPSocketSetMessageCallback(TTUDPSocketMessageCallback callback);

        [DllImport("__Internal")]
        internal static extern string StarkCreateUDPSocket();

        [DllImport("__Internal")]
        internal static extern int StarkUDPSocketBind(string instanceId, string param);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketConnect(string instanceId, string option);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketClose(string instanceId);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketDestroy(string instanceId);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketSend(string instanceId, string message, string param);

        [DllImport("__Internal", EntryPoint = "StarkUDPSocketSendBuffer")]
        internal static extern void StarkUDPSocketSend(string instanceId, byte[] message, int length, string param);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketOnMessage(string instanceId, bool needInfo);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketOffMessage(string instanceId);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketOnClose(string instanceId);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketOffClose(string instanceId);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketOnError(string instanceId);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketOffError(string instanceId);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketOnListening(string instanceId);

        [DllImport("__Internal")]
        internal static extern void StarkUDPSocketOffListening(string instanceId);
    }
}
