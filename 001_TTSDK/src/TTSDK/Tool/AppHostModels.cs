/*
 * Data classes for a project's publish settings and game options, marked serializable so their
 * public fields can be saved and loaded. ProjectConfig holds the app id, the project name and a
 * PublishInfo. PublishInfo points to build artifact paths for each publish type.
 */
using System;

namespace TTSDK.Tool
{
    [System.Serializable]
    internal class ProjectConfig
    {
        public string appid;
        public string projectname;
        public PublishInfo unity;
    }
    [System.Serializable]
    internal class PublishArtifactPathsInfo
    {
        public string webgl;
        /// <summary>
        /// Native builds record several artifact paths, while the other types keep one path string
        /// each.
        /// </summary>
        public NativeArtifactPathsInfo native;
        public string instantGame;
    }

    [System.Serializable]
    internal class PublishInfo
    {
        public PublishArtifactPathsInfo build;
        public string publishType;//Native or InstantGame
        public string starkSdkVersion;//抖音小游戏Unity开放SDK版本号
        public string unityToolsVersion;//unity工具包版本号
        public string unityEngineVersion;//unity引擎的版本号
        public string arch; // 构建架构，arm64 或 all
    }

    [System.Serializable]
    internal class NativeArtifactPathsInfo
    {
        public string il2cpp;
        public string apk;
        public string fullApk;
    }

    [System.Serializable]
    internal class GameJson
    {
        public string deviceOrientation;//support portrait/landscape/both
        public string menuButtonStyle;//抖音小游戏菜单按钮样式，胶囊和XY布局,capsule/xy
        public bool enableIOSHighPerformanceModePlus;
    }
}
