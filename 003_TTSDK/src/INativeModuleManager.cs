namespace TTSDK
{
    /// <summary>
    /// Native 模块管理器，用于获取各个 Native 模块的实例。
    /// </summary>
    internal interface INativeModuleManager
    {
        /// <summary>
        /// T is a module interface type such as INativeDeviceManagerModule.
        /// </summary>
        T Get<T>();
    }
}
