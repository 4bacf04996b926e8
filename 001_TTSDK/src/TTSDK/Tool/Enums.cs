/*
 * The option enums that StarkBuilderSettings keeps as public serialized fields and that the tool
 * window, EnumUtil and AppHostUtils switch on. Only the members the callers name are declared.
 */
namespace TTSDK.Tool
{
    /// <summary>
    /// 宿主App
    /// </summary>
    public enum AppHost
    {
        TouTiao,
        TouTiaoLite,
        ObbeVan,
        ObbeVanLite,
        MoMoYu,
        DongCheDi,
    }

    /// <summary>
    /// 发布类型
    /// </summary>
    public enum PublishType
    {
        AndroidNativeOnly,
    }

    /// <summary>
    /// 构建框架；Default 以上为新的小游戏输出格式（见 IDEUtils.OpenIDE）
    /// </summary>
    public enum Framework
    {
        Default,
        Wasm,
        UnityInstantGame,
    }

    /// <summary>
    /// Wasm 子框架：基于 WebGL 转换，或团结引擎的 MiniGame 构建目标
    /// </summary>
    public enum WasmSubFramework
    {
        WebGL,
        MiniGame,
    }

    /// <summary>
    /// 清理缓存的版本范围
    /// </summary>
    public enum CleanCacheType
    {
        Latest,
        All,
    }

    /// <summary>
    /// 运行时环境
    /// </summary>
    public enum RuntimeEnv
    {
        Latest,
    }

    /// <summary>
    /// 资源压缩方式
    /// </summary>
    public enum CompressMethod
    {
        LZ4,
    }

    /// <summary>
    /// 小游戏 Android 最低 API 等级
    /// </summary>
    public enum MiniSdkVersions
    {
        AndroidApiLevel19 = 19,
        AndroidApiLevel21 = 21,
    }

    /// <summary>
    /// 脚本后端
    /// </summary>
    public enum ScriptingBackend
    {
        IL2CPP,
    }
}
