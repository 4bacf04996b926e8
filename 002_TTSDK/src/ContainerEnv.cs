/*
 * Holds the launch and host environment that the SDK records about the running container. Internal
 * fields are written by SDK code, while games read them through the getter methods. The getters
 * return the stored values directly, except the launch-option getters, which hand out copies.
 */
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    public class ContainerEnv
    {
        /// <summary>
        /// 启动的平台。空串表示未指定（可以强制通过Init参数设置）。
        /// </summary>
        public string GameAppId = null;

        /// <summary>
        /// Tiktok until other code overwrites it.
        /// </summary>
        public HostEnum m_HostEnum = HostEnum.Tiktok;

        /// <summary>
        /// Both start as empty strings, so GetLaunchFrom and GetLocation return "" rather than null
        /// before being filled in.
        /// </summary>
        internal string m_launchFrom = "";
        internal string m_location = "";

        /// <summary>
        /// 容器相关
        /// </summary>
        internal ContainerRuntime m_containerRuntime = ContainerRuntime.Unity;
        internal VersionType m_VersionType = VersionType.None;

        // 宿主启动方式，当前只有直接启动和分享启动的两种场景。
        public LaunchFromEnum m_LaunchFromEnum;

        // launchFrom在T1提供的渠道
        internal string m_LaunchFromScene = null;

        internal bool m_EnableMiniAPK = false;

        /// <summary>
        /// Starts false; none of the getters here check it, so they return the defaults if called
        /// before setup.
        /// </summary>
        internal bool m_Inited = false;

        /// <summary>
        /// Zero and an empty string are the unset values.
        /// </summary>
        internal int m_HostId = 0;
        internal string m_DeviceId = "";

        /// <summary>
        /// 最近一次启动小游戏的启动(包含冷/热启动）参数
        /// </summary>
        internal LaunchOption m_LaunchOptions = new LaunchOption();

        /// <summary>
        /// 最近一次获取到的来自宿主App Navigate参数。
        /// 该字段也是判断是不是Navigate启动的根据，如果而该字段为空字符串，则表示并非Navigate启动。
        /// </summary>
        internal NavigateMsg m_LastNavigateMsg = new NavigateMsg();

        /// <summary>
        /// 最近一次获得来自宿主App的跳转参数（Navigate）。
        /// </summary>
        internal string m_NavigateFormAppId = "";

        /// <summary>
        /// 透传参数，格式：{ "ext_data": "你的游戏传输的参数" }
        /// </summary>
        internal string m_ExtraData = "";

        /// <summary>
        /// 最近一次获得来自宿主App的域名匹配地址（Navigate）。
        /// </summary>
        internal string m_NavigateGameHost = "";

        /// <summary>
        /// mini-game自定义Navigate数据
        /// </summary>
        internal string m_DefaultNavigateItemStr = "";

        /// <summary>
        /// 宿主App版本名称
        /// </summary>
        internal string m_HostVersionName = "";

        /// <summary>
        /// 容器Android版本最小限制3.3.0
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.3.0")]
        public ContainerRuntime GetContainerRuntime()
        {
            return m_containerRuntime;
        }


        /// <summary>
        /// 容器Android版本最小限制3.3.0
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.3.0")]
        public VersionType GetVersionType()
        {
            return m_VersionType;
        }


        /// <summary>
        /// 容器Android版本最小限制3.3.0
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.3.0")]
        public string GetLaunchFromStr()
        {
            // Unlike GetLaunchFrom, this returns null until m_LaunchFromScene is assigned.
            return m_LaunchFromScene;
        }

        /// <summary>
        /// 容器Android版本最小限制3.14.0
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.14.0")]
        public IReadOnlyDictionary<string, string> GetQueryFromScheme()
        {
            // The null-conditional makes this return null when m_LaunchOptions is null. Otherwise
            // it returns a fresh copy, so casting the result back to Dictionary and changing it
            // does not affect the stored options.
            return m_LaunchOptions?.GetClone().Query;
        }

        /// <summary>
        /// 容器Android版本最小限制1.0.0，支持WebGL
        /// </summary>
        /// <returns></returns>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public string GetLocation()
        {
            return m_location;
        }
        /// <summary>
        /// 容器Android版本最小限制1.0.0，支持WebGL
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", IsSupportWebGL = true)]
        public string GetLaunchFrom()
        {
            return m_launchFrom;
        }

        /// <summary>
        /// 获取容器启动的参数
        /// </summary>
        /// <returns> 返回LaunchOption对象， 包含以下属性：1、Path（string） 路径 2、Query（Dictionary<string, string>） 键值对 3、Scene（string） 场景值 </returns>
        [TTVersion(MinTTContainerAndroidVersion = "3.16.0")]
        public LaunchOption GetLaunchOptionsSync()
        {
            // Unlike GetQueryFromScheme, this has no null guard, so it requires m_LaunchOptions to
            // be non-null; it starts out as a new LaunchOption.
            return m_LaunchOptions.GetClone();
        }
    }
}
