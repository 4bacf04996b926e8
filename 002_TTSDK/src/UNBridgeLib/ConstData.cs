/*
 * Declares the delegate types for bridge calls and a BridgeCallBack holder that bundles success,
 * failure and timeout handlers. OnCallBridgeAPI takes an API name, JSON parameters, and a success
 * handler and a failure handler.
 */
using System;
namespace TTSDK.UNBridgeLib
{
	using TTSDK;
	using LitJson;

	public delegate void OnSuccessDelegate (JsonData res);
	
	[Obsolete("错误码优化使用OnFail，替代")]
    public delegate void OnFailedDelegate(int errCode, string errMsg);
	
	public delegate void FailedDelegate(TTError error);
	
	public delegate void OnTimeoutDelegate ();
	
	public delegate void OnCallBridgeAPI (string apiName, JsonData param, OnSuccessDelegate successCall, OnFailedDelegate failedDelegate);

	
	public class BridgeCallBack
	{
		public OnSuccessDelegate OnSuccess{ get; set;}
		
		[Obsolete("错误码优化使用OnFail，替代")]
		public OnFailedDelegate OnFailed{ get; set;}
		
		public FailedDelegate OnFail { get; set; }
		
		public OnTimeoutDelegate OnTimeout{ get; set;}
		
		public long AddTime{ get; set;}
		
		public long TimeoutTime{ get; set;}
	}

}
