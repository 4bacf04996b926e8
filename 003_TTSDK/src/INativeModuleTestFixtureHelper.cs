/*
 * Test helper contract that fires a named event with optional JSON data and wraps a raw bridge in
 * a hookable one.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// Native 模块测试辅助接口。
    /// </summary>
    internal interface INativeModuleTestFixtureHelper
    {
        void FireEvent(string eventName, JsonData param = null);

        IHookedCallBridge CreateHookedCallBridge(ICallBridge raw);
    }
}
