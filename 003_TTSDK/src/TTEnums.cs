/*
 * Collects the SDK's enums: call results, container runtime, permission scope, engine
 * distribution, environment, errors, hosts, launch sources, logging, login, navigation, network,
 * init state, versions and screen changes. Every member has an explicit value, so reordering
 * members keeps the numbers fixed.
 */
namespace TTSDK
{
    internal enum CallResultType
    {
        Success = 0,
        Failure = 1,
        /// <summary>
        /// NoCallback is a third outcome besides success and failure, with value 2.
        /// </summary>
        NoCallback = 2,
    }

    public enum ContainerRuntime
    {
        Unity = 0,
        Launcher = 1,
        Standard = 2,
    }

    public enum ObbevanPermissionScopeStatus
    {
        Required = 0,
        OptionalSelected = 1,
        OptionalUnselected = 2,
    }

    public enum EngineDistribution
    {
        None = 0,
        Unity = 1,
        Tuanjie = 2,
    }

    public enum EnvVersionEnum
    {
        Current = 0,
        Latest = 1,
    }

    public enum ErrorType
    {
        Unknown = 0,
        D = 1,
        U = 2,
        F = 3,
        I = 4,
    }

    public enum HostEnum
    {
        None = 0,
        Toutiao = 1,
        Obbevan = 2,
        ToutiaoLite = 3,
        ObbevanLite = 4,
        HuoShan = 5,
        HuoShanLite = 6,
        XiGua = 7,
        Helo = 8,
        Tiktok = 9,
        PiPiXia = 10,
        MoMoYu = 11,
        DongCheDi = 12,
        Fanqie = 13,
    }

    public enum LaunchFromEnum
    {
        UnKnown = 0,
        Search = 1,
        DeskTop = 2,
        MP_List = 3,
        Scan = 4,
        Share = 5,
        Video_Archor = 6,
        Feed = 7,
        MiniApk = 8,
        IDE = 9,
    }

    public enum LogLevel
    {
        Verbose = 0,
        User = 1,
    }

    /// <summary>
    /// None is 0, so an unset LoginState reads as not logged in.
    /// </summary>
    internal enum LoginState
    {
        None = 0,
        Logined = 1,
    }

    /// <summary>
    /// The values follow the order of TTLogManagerService's Debug, Info, Log, Warn and Error
    /// methods, from 0 to 4.
    /// </summary>
    internal enum Method
    {
        Debug = 0,
        Info = 1,
        Log = 2,
        Warn = 3,
        Error = 4,
    }

    internal enum NavigateGameType
    {
        CPCustomize = 0,
        ServerDownload = 1,
        Default = 2,
        Local = 3,
    }

    /// <summary>
    /// None is 4, not 0, so a zero-initialized NetWorkType reads as NetworkWifi.
    /// </summary>
    public enum NetWorkType
    {
        NetworkWifi = 0,
        Network2G = 1,
        Network3G = 2,
        Network4G = 3,
        None = 4,
        Unknown = 5,
    }

    internal enum OperateLogType
    {
        Config = 0,
        Send = 1,
    }

    /// <summary>
    /// Initializing is 0, so an unset state reads as still initializing; Completing sits between it
    /// and Succeeded.
    /// </summary>
    internal enum TTSDKInitState
    {
        Initializing = 0,
        Completing = 1,
        Succeeded = 2,
        Failed = 3,
    }

    /// <summary>
    /// Values start at 50, so casting an integer maps only 50, 51 and 52 onto named members; any
    /// other value names no member.
    /// </summary>
    public enum TuanjieRuntimePlatform
    {
        ExtendedPlatform1 = 50,
        ExtendedPlatform2 = 51,
        ExtendedPlatform3 = 52,
    }

    public enum VersionType
    {
        None = 0,
        Perview = 1,
        Test = 2,
        Release = 3,
    }

    public enum XScreenStatus
    {
        Begin = 0,
        End = 1,
    }

    /// <summary>
    /// Combines the direction of a change with its phase, while XScreenStatus holds only the Begin
    /// or End phase.
    /// </summary>
    public enum XScreenType
    {
        EnlargeBegin = 0,
        EnlargeEnd = 1,
        ReduceBegin = 2,
        ReduceEnd = 3,
    }
}
