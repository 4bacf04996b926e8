/*
 * Wraps one native UDP socket, identified by an instance id, and forwards bind, connect, send and
 * close to TTUDPSocketHandler. Listeners are kept in four static maps keyed by that id. The first
 * listener of a kind registers the native subscription, and removing the last one unregisters it.
 * Close marks the socket as closing and, when no close listener exists, subscribes to native close
 * itself. EmitClose then runs the close listeners, calls Release to undo native subscriptions,
 * destroy the socket and drop its manager entry, and suppresses the finalizer. A socket that is
 * never closed is released from its finalizer instead.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.Network;
using UnityEngine;

namespace TTSDK
{
	public class TTUDPSocket
	{
		/// <summary>
		/// These maps are static, so every socket shares them and entries are separated only by
		/// instance id. Each value is a multicast delegate chain for one socket.
		/// </summary>
		private static Dictionary<string, Action<GeneralCallbackResult>> OnCloseActionList = new Dictionary<string, Action<GeneralCallbackResult>>();
		private static Dictionary<string, Action<GeneralCallbackResult>> OnErrorActionList = new Dictionary<string, Action<GeneralCallbackResult>>();
		private static Dictionary<string, Action<GeneralCallbackResult>> OnListeningActionList = new Dictionary<string, Action<GeneralCallbackResult>>();
		private static Dictionary<string, Action<UDPSocketOnMessageListenerResult>> OnMessageActionList = new Dictionary<string, Action<UDPSocketOnMessageListenerResult>>();
		private const string TAG = "TTUDPSocket";

		private readonly string _instanceId;
		/// <summary>
		/// Set only by Release. Once it is set, Bind, Connect, Send and the On methods are ignored.
		/// </summary>
		private bool _released;
		/// <summary>
		/// Set by Close before the native calls and reset if they throw, so a failed Close can be
		/// retried. Release also reads it to decide whether to unsubscribe native close.
		/// </summary>
		private bool _closeRequested;
		// The finalizer posts the release here, so the static maps are only touched on the thread
		// that created the socket.
		private readonly System.Threading.SynchronizationContext _context = System.Threading.SynchronizationContext.Current;

		public TTUDPSocket(string instanceId)
		{
			_instanceId = instanceId;
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketBind")]
		public int Bind(int? port = null)
		{
			// Returns -1 without a native call when the socket is closing or released. Otherwise
			// it returns whatever the handler returns.
			if (!IsActive("Bind"))
			{
				return -1;
			}

			return TTUDPSocketHandler.StarkUDPSocketBind(_instanceId, JsonMapper.ToJson(new UDPSocketBindParam
			{
				port = port,
			}));
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketClose")]
		public void Close()
		{
			// Repeated calls return at once, and so does a call after release.
			if (_released || _closeRequested)
			{
				return;
			}

			_closeRequested = true;
			// Recorded before any native call, so the catch knows whether this call added the
			// close subscription itself.
			bool hadCloseListener = OnCloseActionList.ContainsKey(_instanceId);
			try
			{
				// Makes sure a native close subscription exists even with no user listener.
				// Because _closeRequested is now true, Release will later call OffClose for it.
				if (!hadCloseListener)
				{
					TTUDPSocketHandler.StarkUDPSocketOnClose(_instanceId);
				}
				TTUDPSocketHandler.StarkUDPSocketClose(_instanceId);
			}
			catch
			{
				// Undoes only the subscription this call added. A failure while undoing is
				// swallowed so the original exception is rethrown.
				if (!hadCloseListener)
				{
					try { TTUDPSocketHandler.StarkUDPSocketOffClose(_instanceId); } catch { }
				}
				_closeRequested = false;
				throw;
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketConnect")]
		public void Connect(UDPSocketConnectOption option)
		{
			// Logs only for a null option. IsActive already logs the closing or closed case.
			if (!IsActive("Connect") || option == null)
			{
				if (option == null)
				{
					TTSDKLog.Error(TAG, "Connect requires a non-null option.");
				}
				return;
			}
			TTUDPSocketHandler.StarkUDPSocketConnect(_instanceId, JsonMapper.ToJson(option));
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketOnMessage")]
		public void OnMessage(Action<UDPSocketOnMessageListenerResult> listener, bool needInfo = false)
		{
			// Unlike IsActive, this check returns silently with no log.
			if (_released || _closeRequested || listener == null)
			{
				return;
			}

			var actionList = OnMessageActionList;
			// Only the first listener for this id starts the native subscription, so only the
			// first call's needInfo is used. For example, adding one listener with false and a
			// second with true keeps the subscription started with false.
			if (actionList.ContainsKey(_instanceId))
			{
				actionList[_instanceId] += listener;
			}
			else
			{
				actionList.Add(_instanceId, listener);
				TTUDPSocketHandler.StarkUDPSocketOnMessage(_instanceId, needInfo);
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketOffMessage")]
		public void OffMessage(Action<UDPSocketOnMessageListenerResult> listener = null)
		{
			var actionList = OnMessageActionList;
			if (!actionList.ContainsKey(_instanceId))
			{
				return;
			}
			if (listener != null)
			{
				// Subtracting a delegate that is not in the chain leaves the chain unchanged.
				// Subtracting the last one leaves null.
				actionList[_instanceId] -= listener;
			}
			else
			{
				// A null listener clears every listener for this socket at once.
				actionList[_instanceId] = null;
			}
			// For example, with two listeners added and one removed, the chain is still non-null
			// and the native subscription stays. Removing the second empties the chain, so the
			// entry is dropped and native is unsubscribed.
			if (actionList[_instanceId] == null)
			{
				actionList.Remove(_instanceId);
				TTUDPSocketHandler.StarkUDPSocketOffMessage(_instanceId);
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketOnClose")]
		public void OnClose(Action<GeneralCallbackResult> listener)
		{
			if (_released || _closeRequested || listener == null)
			{
				return;
			}

			var actionList = OnCloseActionList;
			if (actionList.ContainsKey(_instanceId))
			{
				actionList[_instanceId] += listener;
			}
			else
			{
				actionList.Add(_instanceId, listener);
				TTUDPSocketHandler.StarkUDPSocketOnClose(_instanceId);
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketOffClose")]
		public void OffClose(Action<GeneralCallbackResult> listener = null)
		{
			var actionList = OnCloseActionList;
			if (!actionList.ContainsKey(_instanceId))
			{
				return;
			}
			if (listener != null)
			{
				actionList[_instanceId] -= listener;
			}
			else
			{
				actionList[_instanceId] = null;
			}
			if (actionList[_instanceId] == null)
			{
				actionList.Remove(_instanceId);
				// While closing, the native close subscription is kept so the close event can
				// still arrive. Release removes it later because _closeRequested is true.
				if (!_closeRequested)
				{
					TTUDPSocketHandler.StarkUDPSocketOffClose(_instanceId);
				}
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketOnError")]
		public void OnError(Action<GeneralCallbackResult> listener)
		{
			if (_released || _closeRequested || listener == null)
			{
				return;
			}

			var actionList = OnErrorActionList;
			if (actionList.ContainsKey(_instanceId))
			{
				actionList[_instanceId] += listener;
			}
			else
			{
				actionList.Add(_instanceId, listener);
				TTUDPSocketHandler.StarkUDPSocketOnError(_instanceId);
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketOffError")]
		public void OffError(Action<GeneralCallbackResult> listener = null)
		{
			var actionList = OnErrorActionList;
			if (!actionList.ContainsKey(_instanceId))
			{
				return;
			}
			if (listener != null)
			{
				actionList[_instanceId] -= listener;
			}
			else
			{
				actionList[_instanceId] = null;
			}
			if (actionList[_instanceId] == null)
			{
				actionList.Remove(_instanceId);
				TTUDPSocketHandler.StarkUDPSocketOffError(_instanceId);
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketOnListening")]
		public void OnListening(Action<GeneralCallbackResult> listener)
		{
			if (_released || _closeRequested || listener == null)
			{
				return;
			}

			var actionList = OnListeningActionList;
			if (actionList.ContainsKey(_instanceId))
			{
				actionList[_instanceId] += listener;
			}
			else
			{
				actionList.Add(_instanceId, listener);
				TTUDPSocketHandler.StarkUDPSocketOnListening(_instanceId);
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketOffListening")]
		public void OffListening(Action<GeneralCallbackResult> listener = null)
		{
			var actionList = OnListeningActionList;
			if (!actionList.ContainsKey(_instanceId))
			{
				return;
			}
			if (listener != null)
			{
				actionList[_instanceId] -= listener;
			}
			else
			{
				actionList[_instanceId] = null;
			}
			if (actionList[_instanceId] == null)
			{
				actionList.Remove(_instanceId);
				TTUDPSocketHandler.StarkUDPSocketOffListening(_instanceId);
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "9999.9999.0", WebGLMethod = "UDPSocketSend")]
		public void Send(UDPSocketSendOption option)
		{
			if (!IsActive("Send") || option == null)
			{
				if (option == null)
				{
					TTSDKLog.Error(TAG, "Send requires a non-null option.");
				}
				return;
			}
			// The message is tried first as a string and then as a byte array. Any other type, or
			// null, only logs an error.
			var messageString = option.message as string;
			if (messageString != null)
			{
				var param = JsonMapper.ToJson(new UDPSocketSendParam
				{
					address = option.address,
					port = option.port,
					length = option.length,
					offset = option.offset,
					setBroadcast = option.setBroadcast,
				});
				TTUDPSocketHandler.StarkUDPSocketSend(_instanceId, messageString, param);
				return;
			}

			var messageBytes = option.message as byte[];
			if (messageBytes != null)
			{
				// The byte path passes the array with its full Length as well as the JSON param,
				// which still carries the option's length and offset.
				TTUDPSocketHandler.StarkUDPSocketSend(_instanceId, messageBytes, messageBytes.Length, JsonMapper.ToJson(new UDPSocketSendParam
				{
					address = option.address,
					port = option.port,
					length = option.length,
					offset = option.offset,
					setBroadcast = option.setBroadcast,
				}));
				return;
			}

			TTSDKLog.Error(TAG, "Send invalid data type!");
		}

		/// <summary>
		/// The finalizer releases a socket that was never closed, through the creating thread's
		/// context when there is one, and logs any listeners still attached; exceptions are
		/// swallowed because they cannot escape a finalizer.
		/// </summary>
		~TTUDPSocket()
		{
			try { if (_context != null) _context.Post(_ => Release(true), null); else Release(true); } catch { }
		}

		/// <summary>
		/// Runs at most once. The flag is set before any cleanup, so a later call from EmitClose or
		/// the finalizer returns at once, even if a native call below throws.
		/// </summary>
		private void Release(bool reportUnboundListeners)
		{
			if (_released)
			{
				return;
			}
			_released = true;
			// Remove both clears this socket's entries from the shared maps and reports which
			// native unsubscriptions are needed.
			bool hadClose = OnCloseActionList.Remove(_instanceId);
			bool hadListening = OnListeningActionList.Remove(_instanceId);
			bool hadError = OnErrorActionList.Remove(_instanceId);
			bool hadMessage = OnMessageActionList.Remove(_instanceId);
			// Only the finalizer path reports leftover listeners. For example, with Close and
			// Message listeners still attached, the log says "has unbound Close,Message
			// listener(s)".
			if (reportUnboundListeners
				&& (hadClose | hadListening | hadError | hadMessage))
			{
				var kinds = new List<string>();
				if (hadClose) kinds.Add("Close");
				if (hadListening) kinds.Add("Listening");
				if (hadError) kinds.Add("Error");
				if (hadMessage) kinds.Add("Message");
				TTSDKLog.Error("UDPSocket " + _instanceId + " has unbound " + string.Join(",", kinds) + " listener(s) upon destruction.");
			}
			// Each cleanup step runs even if an earlier one throws. Only the first exception is
			// kept, and it is never rethrown.
			Exception cleanupFailure = null;
			// _closeRequested also covers the native close subscription that Close added when no
			// user listener existed.
			if (hadClose || _closeRequested)
			{
				CaptureCleanupFailure(() => TTUDPSocketHandler.StarkUDPSocketOffClose(_instanceId), ref cleanupFailure);
			}
			if (hadListening)
			{
				CaptureCleanupFailure(() => TTUDPSocketHandler.StarkUDPSocketOffListening(_instanceId), ref cleanupFailure);
			}
			if (hadError)
			{
				CaptureCleanupFailure(() => TTUDPSocketHandler.StarkUDPSocketOffError(_instanceId), ref cleanupFailure);
			}
			if (hadMessage)
			{
				CaptureCleanupFailure(() => TTUDPSocketHandler.StarkUDPSocketOffMessage(_instanceId), ref cleanupFailure);
			}
			CaptureCleanupFailure(() => TTUDPSocketHandler.StarkUDPSocketDestroy(_instanceId), ref cleanupFailure);
			// The manager entry is removed after the native calls, whether or not they failed.
			UDPSocketManager.Instance.RemoveInstance(_instanceId);
			// Cleanup failures are logged only on the EmitClose path. On the finalizer path they
			// are dropped.
			if (!reportUnboundListeners && cleanupFailure != null)
			{
				TTSDKLog.Error(TAG, "UDPSocket " + _instanceId + " cleanup failed: " + cleanupFailure.Message);
			}
		}

		private static void CaptureCleanupFailure(Action cleanup, ref Exception firstFailure)
		{
			// Later exceptions are ignored once a first one is stored.
			try { cleanup(); } catch (Exception ex) { if (firstFailure == null) firstFailure = ex; }
		}

		private bool IsActive(string operation)
		{
			if (_released || _closeRequested)
			{
				TTSDKLog.Error(TAG, operation + " ignored because UDP socket " + _instanceId + " is closing or already closed.");
				return false;
			}
			return true;
		}

		internal void EmitError(GeneralCallbackResult res)
		{
			// A missing entry means no listener, so the event is dropped.
			if (OnErrorActionList.TryGetValue(_instanceId, out var action))
			{
				action?.Invoke(res);
			}
		}

		internal void EmitClose(GeneralCallbackResult res)
		{
			// The lookup result is ignored. With no entry, action stays null and nothing is
			// invoked.
			OnCloseActionList.TryGetValue(_instanceId, out var action);
			// The finally blocks still release the socket and suppress the finalizer when a
			// listener throws, and that exception then propagates.
			try
			{
				action?.Invoke(res);
			}
			finally
			{
				try
				{
					Release(false);
				}
				finally
				{
					// Suppressing the finalizer even when Release throws stops it from running
					// again later. Release would return early anyway because _released is already
					// set.
					GC.SuppressFinalize(this);
				}
			}
		}

		internal void EmitListening(GeneralCallbackResult res)
		{
			if (OnListeningActionList.TryGetValue(_instanceId, out var action))
			{
				action?.Invoke(res);
			}
		}

		internal void EmitMessage(UDPSocketOnMessageListenerResult res)
		{
			if (OnMessageActionList.TryGetValue(_instanceId, out var action))
			{
				action?.Invoke(res);
			}
		}

		[TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
		public override string ToString()
		{
			return "StarkUDPSocket { _instanceId: " + _instanceId + " } ";
		}
	}
}
