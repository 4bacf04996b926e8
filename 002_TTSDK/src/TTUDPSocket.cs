namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG
	using System;
	using System.Collections.Generic;
	using TTSDK.UNBridgeLib.LitJson;

	public class TTUDPSocket
	{
		private const string TAG = "TTUDPSocket";

		// c# class 引用
		private readonly string _instanceId;
		private bool _closeRequested;
		private bool _released;
		// The finalizer posts the release here, so the static maps are only touched on the thread
		// that created the socket.
		private readonly System.Threading.SynchronizationContext _context = System.Threading.SynchronizationContext.Current;

		public TTUDPSocket(string instanceId)
		{
			_instanceId = instanceId;
		}

		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketBind"
		)]
		public int Bind(Nullable<int> port = null)
		{
			if (!IsActive("Bind"))
			{
				return -1;
			}

			var param = new UDPSocketBindParam()
			{
				port = port
			};
			return Network.TTUDPSocketHandler.StarkUDPSocketBind(_instanceId, JsonMapper.ToJson(param));
		}

		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketClose"
		)]
		public void Close()
		{
			if (_released || _closeRequested)
			{
				return;
			}

			_closeRequested = true;
			var hadCloseListener = OnCloseActionList.ContainsKey(_instanceId);
			try
			{
				if (!hadCloseListener)
				{
					Network.TTUDPSocketHandler.StarkUDPSocketOnClose(_instanceId);
				}

				Network.TTUDPSocketHandler.StarkUDPSocketClose(_instanceId);
			}
			catch
			{
				if (!hadCloseListener)
				{
					try
					{
						Network.TTUDPSocketHandler.StarkUDPSocketOffClose(_instanceId);
					}
					catch
					{
						// Preserve the original Close failure.
					}
				}
				_closeRequested = false;
				throw;
			}
		}

		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketConnect"
		)]
		public void Connect(UDPSocketConnectOption option)
		{
			if (!IsActive("Connect") || option == null)
			{
				if (option == null)
				{
					TTSDKLog.Error(TAG, "Connect requires a non-null option.");
				}
				return;
			}
			Network.TTUDPSocketHandler.StarkUDPSocketConnect(_instanceId, JsonMapper.ToJson(option));
		}

		// 监听事件
		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketOnMessage"
		)]
		public void OnMessage(Action<UDPSocketOnMessageListenerResult> listener, bool needInfo = false)
		{
			if (_released || _closeRequested || listener == null)
			{
				return;
			}
			var tmpList = OnMessageActionList;
			if (tmpList.ContainsKey(_instanceId))
			{
				tmpList[_instanceId] += listener;
			}
			else
			{
				tmpList.Add(_instanceId, listener);
				Network.TTUDPSocketHandler.StarkUDPSocketOnMessage(_instanceId, needInfo);
			}
		}

		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketOffMessage"
		)]
		public void OffMessage(Action<UDPSocketOnMessageListenerResult> listener = null)
		{
			var tmpList = OnMessageActionList;
			if (!tmpList.ContainsKey(_instanceId))
			{
				return;
			}
			if (listener != null)
			{
				// If we remove all the delegate by ourself, it would still have one item left in invocation list.
				// So we should check whether the resulted invocation list has only one method left.
				tmpList[_instanceId] -= listener; // ParameterChange Message
			}
			else
			{
				// remove all listeners (assigned directly id event key not exists, or modified warning shows up)
				tmpList[_instanceId] = null;
			}
			// 去掉key
			if (tmpList[_instanceId] == null)
			{
				tmpList.Remove(_instanceId);
				Network.TTUDPSocketHandler.StarkUDPSocketOffMessage(_instanceId);
			}
		}

		/// <summary>
		/// 监听链接关闭时触发事件
		/// </summary>
		/// <param name="listener"></param>
		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketOnClose"
		)]
		public void OnClose(Action<GeneralCallbackResult> listener)
		{
			if (_released || _closeRequested || listener == null)
			{
				return;
			}
			var tmpList = OnCloseActionList;
			if (tmpList.ContainsKey(_instanceId))
			{
				tmpList[_instanceId] += listener;
			}
			else
			{
				tmpList.Add(_instanceId, listener);
				Network.TTUDPSocketHandler.StarkUDPSocketOnClose(_instanceId);
			}
		}

		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketOffClose"
		)]
		public void OffClose(Action<GeneralCallbackResult> listener = null)
		{
			var tmpList = OnCloseActionList;
			if (!tmpList.ContainsKey(_instanceId))
			{
				return;
			}
			if (listener != null)
			{
				// If we remove all the delegate by ourself, it would still have one item left in invocation list.
				// So we should check whether the resulted invocation list has only one method left.
				tmpList[_instanceId] -= listener; // ParameterChange Message
			}
			else
			{
				// remove all listeners (assigned directly id event key not exists, or modified warning shows up)
				tmpList[_instanceId] = null;
			}
			// 去掉key
			if (tmpList[_instanceId] == null)
			{
				tmpList.Remove(_instanceId);
				// Close() registers an internal cleanup observer before releasing native resources.
				if (!_closeRequested)
				{
					Network.TTUDPSocketHandler.StarkUDPSocketOffClose(_instanceId);
				}
			}
		}

		/// <summary>
		/// 监听异常事件
		/// </summary>
		/// <param name="listener"></param>
		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketOnError"
		)]
		public void OnError(Action<GeneralCallbackResult> listener)
		{
			if (_released || _closeRequested || listener == null)
			{
				return;
			}
			var tmpList = OnErrorActionList;
			if (tmpList.ContainsKey(_instanceId))
			{
				tmpList[_instanceId] += listener;
			}
			else
			{
				tmpList.Add(_instanceId, listener);
				Network.TTUDPSocketHandler.StarkUDPSocketOnError(_instanceId);
			}
		}

		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketOffError"
		)]
		public void OffError(Action<GeneralCallbackResult> listener = null)
		{
			var tmpList = OnErrorActionList;
			if (!tmpList.ContainsKey(_instanceId))
			{
				return;
			}
			if (listener != null)
			{
				// If we remove all the delegate by ourself, it would still have one item left in invocation list.
				// So we should check whether the resulted invocation list has only one method left.
				tmpList[_instanceId] -= listener; // ParameterChange Message
			}
			else
			{
				// remove all listeners (assigned directly id event key not exists, or modified warning shows up)
				tmpList[_instanceId] = null;
			}
			// 去掉key
			if (tmpList[_instanceId] == null)
			{
				tmpList.Remove(_instanceId);
				Network.TTUDPSocketHandler.StarkUDPSocketOffError(_instanceId);
			}
		}

		/// <summary>
		/// 监听可重用端口绑定成功事件
		/// </summary>
		/// <param name="listener"></param>
		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketOnListening"
		)]
		public void OnListening(Action<GeneralCallbackResult> listener)
		{
			if (_released || _closeRequested || listener == null)
			{
				return;
			}
			var tmpList = OnListeningActionList;
			if (tmpList.ContainsKey(_instanceId))
			{
				tmpList[_instanceId] += listener;
			}
			else
			{
				tmpList.Add(_instanceId, listener);
				Network.TTUDPSocketHandler.StarkUDPSocketOnListening(_instanceId);
			}
		}

		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketOffListening"
		)]
		public void OffListening(Action<GeneralCallbackResult> listener = null)
		{
			var tmpList = OnListeningActionList;
			if (!tmpList.ContainsKey(_instanceId))
			{
				return;
			}
			if (listener != null)
			{
				// If we remove all the delegate by ourself, it would still have one item left in invocation list.
				// So we should check whether the resulted invocation list has only one method left.
				tmpList[_instanceId] -= listener; // ParameterChange Message
			}
			else
			{
				// remove all listeners (assigned directly id event key not exists, or modified warning shows up)
				tmpList[_instanceId] = null;
			}
			// 去掉key
			if (tmpList[_instanceId] == null)
			{
				tmpList.Remove(_instanceId);
				Network.TTUDPSocketHandler.StarkUDPSocketOffListening(_instanceId);
			}
		}

		[TTVersion(
			MinTTContainerAndroidVersion = "9999.9999.0",
			WebGLMethod = "UDPSocketSend"
		)]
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

			var optionStr = option.message as string;
			if (optionStr != null)
			{
				string param = JsonMapper.ToJson(new UDPSocketSendParam
				{
					address = option.address,
					port = option.port,
					length = option.length,
					offset = option.offset,
					setBroadcast = option.setBroadcast
				});

				Network.TTUDPSocketHandler.StarkUDPSocketSend(_instanceId, optionStr, param);
			}
			else
			{
				var optionBytes = option.message as byte[];
				if (optionBytes != null)
				{
					string param = JsonMapper.ToJson(new UDPSocketSendParam()
					{
						address = option.address,
						port = option.port,
						length = option.length,
						offset = option.offset,
						setBroadcast = option.setBroadcast
					});

					Network.TTUDPSocketHandler.StarkUDPSocketSend(_instanceId, optionBytes, optionBytes.Length, param);
				}
				else
				{
					TTSDKLog.Error(TAG, "Send invalid data type!");
				}
			}
		}

		~TTUDPSocket()
		{
			try
			{
				if (_context != null)
				{
					_context.Post(_ => Release(true), null);
				}
				else
				{
					Release(true);
				}
			}
			catch
			{
				// GC finalizers must never propagate cleanup exceptions.
			}
		}

		private void Release(bool reportUnboundListeners = false)
		{
			if (_released) return;
			_released = true;
			var hasCloseListener = OnCloseActionList.Remove(_instanceId);
			var hasListeningListener = OnListeningActionList.Remove(_instanceId);
			var hasErrorListener = OnErrorActionList.Remove(_instanceId);
			var hasMessageListener = OnMessageActionList.Remove(_instanceId);

			if (reportUnboundListeners && (hasCloseListener || hasListeningListener || hasErrorListener || hasMessageListener))
			{
				var list = new List<string>();
				if (hasCloseListener) list.Add("Close");
				if (hasListeningListener) list.Add("Listening");
				if (hasErrorListener) list.Add("Error");
				if (hasMessageListener) list.Add("Message");
				TTSDKLog.Error("UDPSocket " + _instanceId + " has unbound " + string.Join(",", list) + " listener(s) upon destruction.");
			}

			Exception cleanupFailure = null;

			// Release only the registrations owned by this object. A same-key replacement may already own a different remote registration.
			if (hasCloseListener || _closeRequested)
			{
				CaptureCleanupFailure(() => Network.TTUDPSocketHandler.StarkUDPSocketOffClose(_instanceId), ref cleanupFailure);
			}

			if (hasListeningListener)
			{
				CaptureCleanupFailure(() => Network.TTUDPSocketHandler.StarkUDPSocketOffListening(_instanceId), ref cleanupFailure);
			}

			if (hasErrorListener)
			{
				CaptureCleanupFailure(() => Network.TTUDPSocketHandler.StarkUDPSocketOffError(_instanceId), ref cleanupFailure);
			}

			if (hasMessageListener)
			{
				CaptureCleanupFailure(() => Network.TTUDPSocketHandler.StarkUDPSocketOffMessage(_instanceId), ref cleanupFailure);
			}

			CaptureCleanupFailure(() => Network.TTUDPSocketHandler.StarkUDPSocketDestroy(_instanceId), ref cleanupFailure);
			UDPSocketManager.Instance.RemoveInstance(_instanceId);

			if (!reportUnboundListeners && cleanupFailure != null)
			{
				TTSDKLog.Error(TAG, "UDPSocket " + _instanceId + " cleanup failed: " + cleanupFailure.Message);
			}
		}

		private static void CaptureCleanupFailure(Action cleanup, ref Exception firstFailure)
		{
			try
			{
				cleanup();
			}
			catch (Exception e)
			{
				if (firstFailure == null)
				{
					firstFailure = e;
				}
			}
		}

		private bool IsActive(string operation)
		{
			if (!_released && !_closeRequested)
			{
				return true;
			}
			TTSDKLog.Error(TAG, operation + " ignored because UDP socket " + _instanceId + " is closing or already closed.");
			return false;
		}

		// 所有的监听回调列表，记录监听回调，分发回调时会调用
		private static Dictionary<string, Action<GeneralCallbackResult>> OnCloseActionList = new Dictionary<string, Action<GeneralCallbackResult>>();
		private static Dictionary<string, Action<GeneralCallbackResult>> OnErrorActionList = new Dictionary<string, Action<GeneralCallbackResult>>();
		private static Dictionary<string, Action<GeneralCallbackResult>> OnListeningActionList = new Dictionary<string, Action<GeneralCallbackResult>>();
		private static Dictionary<string, Action<UDPSocketOnMessageListenerResult>> OnMessageActionList =
			new Dictionary<string, Action<UDPSocketOnMessageListenerResult>>();
		/************************** 内部接口 *************************/

		// 监听错误回调
		internal void EmitError(TTSDK.GeneralCallbackResult res)
		{
			var tmpList = OnErrorActionList;
			if (!tmpList.TryGetValue(_instanceId, out var action))
				return;
			if (action == null)
				return;
			action(res);
		}

		// 监听关闭回调
		internal void EmitClose(TTSDK.GeneralCallbackResult res)
		{
			var tmpList = OnCloseActionList;
			tmpList.TryGetValue(_instanceId, out var action);
			try
			{
				if (action == null)
				{
					return;
				}
				action(res);
			}
			finally
			{
				try
				{
					Release();
				}
				finally
				{
					GC.SuppressFinalize(this);
				}
			}
		}

		// 监听事件回调
		internal void EmitListening(TTSDK.GeneralCallbackResult res)
		{
			var tmpList = OnListeningActionList;
			if (!tmpList.TryGetValue(_instanceId, out var action))
				return;
			if (action == null)
				return;
			action(res);
		}

		// 监听应用所在用户收到的消息
		internal void EmitMessage(UDPSocketOnMessageListenerResult res)
		{
			var tmpList = OnMessageActionList;
			if (!tmpList.TryGetValue(_instanceId, out var action))
				return;
			if (action == null)
				return;
			action(res);
		}

		/// <summary>
		/// 返回字符串
		/// </summary>
		/// <returns>字符串</returns>
		[TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
		public override string ToString()
		{
			return "StarkUDPSocket { _instanceId: " + _instanceId + " } ";
		}
	}
#endif
}
