/*
 * Keeps a single MonoBehaviour that owns the active ICallBridge and acts as a static facade over
 * it. InitBridge lazily finds or creates a host GameObject, attaches this component and builds a
 * WebGLCallBridge. Registration calls go to BridgeCore, while calls, events and listeners go
 * through CallBridge, which may be a chain of proxies installed by AddHook. Update polls
 * BridgeCore timeouts about once per real-time second. OnDestroy on the current instance clears
 * pending callbacks and resets the static state, so the next facade call initializes again.
 */
using System;
using UnityEngine;
using TTSDK;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

/// <summary>
/// Groups the success, fail and complete delegates. Any of them may be left null.
/// </summary>
public class ICallback<TSuccess, TFail, TComplete>
{
	public Action<TSuccess> success;
	public Action<TFail> fail;
	public Action<TComplete> complete;
}

public class UNBridge : MonoBehaviour
{
	private const string Tag = "UNBridge";
	private const float TimeoutPollIntervalSeconds = 1f;

	/// <summary>
	/// Together with _current, records whether InitBridge has completed. OnDestroy resets both.
	/// </summary>
	private static bool _initialized;
	private static UNBridge _current;

	/// <summary>
	/// Real-time deadline for the next timeout poll, set first by Init.
	/// </summary>
	private float _nextTimeoutPollTime;

	//WebGL 	
	private ICallBridge _bridge;

	private void Start()
	{
	}

	/// <summary>
	/// Only the registered instance tears down the shared state. Destroying any other UNBridge
	/// component leaves it untouched.
	/// </summary>
	private void OnDestroy()
	{
		if (_current != this)
		{
			return;
		}

		BridgeCore.ClearPendingCallbacks();
		_current = null;
		_initialized = false;
	}

	/// <summary>
	/// Checks in order of preference: the current bridge's object, then the TTSDKComponent
	/// instance's object, and only then a new GameObject that survives scene loads.
	/// </summary>
	internal static GameObject AcquireHostGameObject(string preferredName)
	{
		if (_current != null)
		{
			return _current.gameObject;
		}

		if (TTSDKComponent.s_Instance != null)
		{
			return TTSDKComponent.s_Instance.gameObject;
		}

		var host = new GameObject(preferredName);
		UnityEngine.Object.DontDestroyOnLoad(host);
		return host;
	}

	/// <summary>
	/// Returns early when already set up, and also outside Play Mode. In the second case _current
	/// stays null, so CallBridge and AddHook throw.
	/// </summary>
	public static void InitBridge()
	{
		if (_initialized && _current != null)
		{
			return;
		}

		if (!Application.isPlaying)
		{
			return;
		}

		var host = AcquireHostGameObject(Tag);
		// Renames the host even when it is a reused TTSDKComponent object.
		host.name = Tag;
		// Reuses an existing component on the host so that no second UNBridge is added.
		_current = host.GetComponent<UNBridge>();
		if (_current == null)
		{
			_current = host.AddComponent<UNBridge>();
		}

		_current.Init();
		_initialized = true;
	}

	internal static ICallBridge CallBridge
	{
		get
		{
			InitBridge();
			if (_current == null || _current._bridge == null)
			{
				throw new InvalidOperationException("UNBridge is unavailable before entering Play Mode.");
			}

			return _current._bridge;
		}
	}

	/// <summary>
	/// The new proxy wraps the previous bridge and becomes the outermost one. Repeated calls stack
	/// proxies, with the last added running first.
	/// </summary>
	internal static void AddHook(ProxyCallBridge bridge)
	{
		InitBridge();
		if (_current == null || _current._bridge == null)
		{
			throw new InvalidOperationException("UNBridge is not initialized.");
		}

		bridge.SetRaw(_current._bridge);
		_current._bridge = bridge;
	}

	private void Init()
	{
		// Creates a fresh bridge, so proxies added by AddHook before a re-initialization are not
		// kept.
		_bridge = new WebGLCallBridge();
		_bridge.Init();
		_nextTimeoutPollTime = Time.realtimeSinceStartup + TimeoutPollIntervalSeconds;
	}

	/// <summary>
	/// Example: Init at 0.2s sets the deadline to 1.2. Frames before 1.2 skip. A frame at 1.25
	/// polls and moves the deadline to 2.25. Real time is used, so timeScale does not affect
	/// polling.
	/// </summary>
	private void Update()
	{
		var now = Time.realtimeSinceStartup;
		if (now < _nextTimeoutPollTime)
		{
			return;
		}

		_nextTimeoutPollTime = now + TimeoutPollIntervalSeconds;
		BridgeCore.PollTimeouts();
	}

	public static void setCallBackTimeout(long time)
	{
		InitBridge();
		BridgeCore.setCallBackTimeout(time);
	}

	public static void RegisterAPI(string name, IBridgeAPI api)
	{
		InitBridge();
		BridgeCore.RegisterAPI(name, api);
	}

	public static void RegisterAPI(string name, BridgeAPI api)
	{
		InitBridge();
		BridgeCore.RegisterAPI(name, api);
	}

	/// <summary>
	/// Unlike the register methods, this does not call InitBridge first.
	/// </summary>
	public static void UnRegisterAPI(string name)
	{
		BridgeCore.UnRegisterAPI(name);
	}

	public static void RegisterEvent(string target)
	{
		InitBridge();
		BridgeCore.RegisterEvent(target);
	}

	public static void SendEvent(string target, JsonData data)
	{
		CallBridge.SendEvent(target, data);
	}

	public static void Call(string target)
	{
		Call(target, (JsonData)null);
	}

	public static void Call(string target, JsonData param)
	{
		CallBridge.Call(target, param);
	}

	/// <summary>
	/// Passes a timeout of 0 on to the four-argument overload.
	/// </summary>
	public static void Call(string target, JsonData param, BridgeCallBack callback)
	{
		Call(target, param, callback, 0);
	}

	public static void Call(string target, JsonData param, BridgeCallBack callback, long timeout)
	{
		CallBridge.Call(target, param, callback, timeout);
	}

	public static string MixCall(string target)
	{
		return MixCall(target, (JsonData)null);
	}

	public static string MixCall(string target, JsonData param)
	{
		return MixCall(target, param, (BridgeCallBack)null);
	}

	public static string MixCall(string target, JsonData param, BridgeCallBack callback)
	{
		return MixCall(target, param, callback, 0);
	}

	public static string MixCall(string target, JsonData param, BridgeCallBack callback, long timeout)
	{
		return CallBridge.MixCall(target, param, callback, timeout);
	}

	public static JsonData CallSync(string target, JsonData param)
	{
		return CallBridge.CallSync(target, param);
	}

	/// <summary>
	/// Defaults overOld to true.
	/// </summary>
	public static void Listen(string target, BridgeCallBack callBack)
	{
		Listen(target, true, callBack);
	}

	public static void Listen(string target, bool overOld, BridgeCallBack callBack)
	{
		CallBridge.Listen(target, overOld, callBack);
	}

	public static void UnListen(string target)
	{
		CallBridge.UnListen(target);
	}

	public static bool HasNativeAPI(string apiName)
	{
		return CallBridge.HasNativeAPI(apiName);
	}

	/// <summary>
	/// Hands the raw message string to BridgeCore's shared dispatcher.
	/// </summary>
	private void HandleMsgFromNative(string msg)
	{
		BridgeCore.HandleMsgFromNative(msg);
	}

	[Obsolete("Native iOS Player support was removed. WebGL bridge messages use the shared dispatcher.")]
	public static void HandleMsgFromiOSNative(string json)
	{
		BridgeCore.HandleMsgFromNative(json);
	}
}
