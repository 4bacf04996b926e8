/*
 * Clipboard access through the native bridge. Each method sends one bridge call and turns the
 * success, failure or timeout callback into a single (bool, string) result for the caller. On
 * failure that string is the host's error message; on timeout it is a fixed text.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
	/// <summary>
	/// 复制到剪贴板
	/// </summary>
	public class TTClipboardImpl : TTClipboard
	{
		private const string TAG = "TTClipboardImpl";

		public static readonly TTClipboardImpl Instance = new TTClipboardImpl();

		/// <summary>
		/// 复制内容到剪贴板。
		/// </summary>
		/// <param name="data">设置剪贴板数据</param>
		/// <param name="action">操作结果：第一个参数，是否成功。第二个参数，响应内容</param>
		public override void SetClipboardData(string data, Action<bool, string> action = null)
		{
			// A null or empty value is logged and reported to the caller's action as a failure.
			// The method returns before any bridge call.
			if (string.IsNullOrEmpty(data))
			{
				TTSDKLog.Error(TAG, "SetClipboard data is null or empty");
				action?.Invoke(false, "data is null or empty");
				return;
			}

			// Sends the payload {"data": <text>}; for example, "abc" is sent as {"data":"abc"}.
			var param = new JsonData { ["data"] = data };

			UNBridge.Call("setClipboardData", param, new BridgeCallBack()
			{
				OnSuccess = (jsonData) =>
				{
					TTSDKLog.Info(TAG, "setClipboardData success");
					// Success always reports the fixed text "success"; the host's response JSON is
					// not passed on.
					action?.Invoke(true, "success");
				},
				OnFail = (errorInfo) =>
				{
					TTSDKLog.Error(TAG, $"setClipboardData OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
					action?.Invoke(false, errorInfo.ErrMsg);
				},
				OnTimeout = () =>
				{
					TTSDKLog.Error(TAG, "setClipboardData timeout");
					// A timeout is reported as a failure with the fixed message "call timeout", so
					// the caller cannot tell it apart from a host error that has the same text.
					action?.Invoke(false, "call timeout");
				},
			});
		}

		/// <summary>
		/// 读取剪贴板的内容
		/// </summary>
		/// <param name="action">操作结果：第一个参数，是否成功；第二个参数，响应内容，具体如下：
		///	{
		///	"data": "Hello world!"    //剪贴板数据
		/// }</param>
		///	
		public override void GetClipboardData(Action<bool, string> action)
		{
			// The call is made with null parameters, since reading needs no input.
			UNBridge.Call("getClipboardData", null, new BridgeCallBack()
			{
				OnSuccess = (jsonData) =>
				{
					TTSDKLog.Info(TAG, "getClipboardData success");
					// The host's "data" field is passed on as a string: a response {"data":"Hello
					// world!"} produces action(true, "Hello world!").
					action?.Invoke(true, jsonData["data"].ToString());
				},
				OnFail = ((errorInfo) =>
				{
					TTSDKLog.Error(TAG, $"getClipboardData OnFailed,code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
					action?.Invoke(false, errorInfo.ErrMsg);
				}),
				OnTimeout = (() =>
				{
					TTSDKLog.Error(TAG, "getClipboardData timeout");
					action?.Invoke(false, "call timeout");
				})
			});
		}
	}
}
