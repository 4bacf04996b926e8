/*
 * Declares a module contract whose Init hook defaults to an empty body.
 */
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;

namespace TTSDK
{
	interface INativeModule
	{
		#region CallBack
		void Init(INativeModuleManager manager, ICallBridge bridge) {}
		#endregion
	}
}
