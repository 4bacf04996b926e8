/*
 * Launches the external developer tool on the mini-game project and creates the
 * project.config.json and game.json files it reads. OpenIDE first makes sure project.config.json
 * exists and picks the project folder. It then checks the configured tool path against the editor
 * platform and runs the tool through ShellUtils.RunCmd, collecting its output lines. The generator
 * methods read StarkBuilderSettings.Instance, write into the folder above Assets, and never
 * overwrite a file that already exists.
 */
using System;
using System.Diagnostics;
using UnityEditor;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TTSDK.Tool
{
    /// <summary>
    /// 打开集成开发者工具的工具类
    /// </summary>
    internal static class IDEUtils
    {
        /// <summary>
        /// 打开集成开发者工具
        /// </summary>
        public static void OpenIDE(string args = "")
        {
            // Runs before any path check, so the config file is created even when the launch later
            // fails.
            GenerateProjectConfigJson();
            var projectPath = GetProjectPath();
            var starkBuilderSettings = StarkBuilderSettings.Instance;
            // For the newer build format with a framework beyond Default, the tool is pointed at
            // the tt-minigame folder inside the build output instead of the Unity project root.
            if (!starkBuilderSettings.isOldBuildFormat && starkBuilderSettings.framework > Framework.Default) {
                projectPath = Path.Combine(starkBuilderSettings.OutputDir, "tt-minigame");
            }
            Debug.Log("OpenIDE project path:" + projectPath);
            var idePath = StarkBuilderSettings.Instance.idePath;
            // An empty tool path stops here with a warning and a dialog, before any process is
            // started.
            if (string.IsNullOrEmpty(idePath)) {
                var tipLog = "开发者工具路径配置为空，请配置开发者工具路径，再进行开发者工具发布，如未安装请到https://developer.open-obbevan.com/docs/resource/zh-CN/mini-app/develop/developer-instrument/download/developer-instrument-update-and-download下载安装";
                Debug.LogWarning(tipLog);
                EditorUtility.DisplayDialog("开发者工具确认", tipLog, "确认");
                return;
            }
            var stdoutLogs = new List<string>();
            var stderrLogs = new List<string>();
            // Stays -1 on editors other than Windows and macOS, so those reach the error log with
            // no output lines.
            int ret = -1;
            var argsstr = "--args --path=" + DoubleQuote(projectPath) + " --project-type=microgame " + args;
            // On Windows the configured executable is run directly with the argument string, after
            // checking that its path ends in .exe.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (!idePath.EndsWith(".exe"))
                {
                    EditorUtility.DisplayDialog("开发者工具确认", "开发者工具路径不是以exe为结尾的，请检测配置", "确认");
                    return;
                }
                // The output handlers keep only non-empty lines; the stderr lines are logged
                // together if the exit code is non-zero.
                ret = ShellUtils.RunCmd(idePath, argsstr, (object sender, DataReceivedEventArgs eventArgs) =>
                    {
                        if (!string.IsNullOrEmpty(eventArgs.Data))
                        {
                            stdoutLogs.Add(eventArgs.Data);
                        }
                    }, (object sender, DataReceivedEventArgs eventArgs) =>
                    {
                        if (!string.IsNullOrEmpty(eventArgs.Data))
                        {
                            stderrLogs.Add(eventArgs.Data);
                        }
                    });
            }
            else if (Application.platform == RuntimePlatform.OSXEditor)
            {
                if (!idePath.EndsWith(".app"))
                {
                    EditorUtility.DisplayDialog("开发者工具确认", "开发者工具路径不是以.app为结尾的，请检测配置", "确认");
                    return;
                }

                // On macOS the app bundle and project paths are wrapped in double quotes because
                // both go into one command string passed to open. The project type is unity for
                // the old build format and microgame otherwise.
                idePath = DoubleQuote(idePath);
                projectPath = DoubleQuote(projectPath);

                var scripts = idePath + " --args --path=" + projectPath + " --project-type=unity " + args + " && open \"fenvadexide:?path=" + projectPath + "&project-type=unity\"";
                if (!StarkBuilderSettings.Instance.isOldBuildFormat) {
                    scripts = idePath + " --args --path=" + projectPath + " --project-type=microgame " + args + " && open \"fenvadexide:?path=" + projectPath + "&project-type=microgame\"";
                }
                ret = ShellUtils.RunCmd("open", scripts, (object sender, DataReceivedEventArgs eventArgs) =>
                    {
                        if (!string.IsNullOrEmpty(eventArgs.Data))
                        {
                            stdoutLogs.Add(eventArgs.Data);
                        }
                    }, (object sender, DataReceivedEventArgs eventArgs) =>
                    {
                        if (!string.IsNullOrEmpty(eventArgs.Data))
                        {
                            stderrLogs.Add(eventArgs.Data);
                        }
                    });
            }
            if (ret != 0)
            {
                Debug.LogError(string.Join("\n", stderrLogs));
            }
            else
            {
                Debug.Log("打开了开发者工具");
                // Clears keyboard focus from any IMGUI control after a successful launch.
                GUI.FocusControl(null);
            }
        }

        /// <summary>
        /// 通过Publiser初始化所需的json文件
        /// </summary>
        public static void GenerateIdeJsons()
        {
            // Both generators skip files that already exist, so this only fills in what is
            // missing.
            GenerateProjectConfigJson();
            GenerateGameJson();
        }

        /// <summary>
        /// 生成项目目录下的project.config.json文件
        /// </summary>
        public static void GenerateProjectConfigJson()
        {
            var starkBuilderSettings = StarkBuilderSettings.Instance;
            var projectPath = GetProjectPath();
            projectPath = Path.Combine(projectPath, "project.config.json");
            // An existing file is left untouched, so any edits made to it are kept.
            if (File.Exists(projectPath)) return;

            var projectConfig = new ProjectConfig();
            projectConfig.appid = starkBuilderSettings.appId;
            projectConfig.projectname = Application.productName;
            projectConfig.unity = new PublishInfo();
            projectConfig.unity.unityToolsVersion = StarkTools.Version;
            projectConfig.unity.starkSdkVersion = StarkUtils.GetStarkSDKVersion();
            projectConfig.unity.unityEngineVersion = Application.unityVersion;
            projectConfig.unity.publishType = starkBuilderSettings.publishType.ToString();
            projectConfig.unity.build = new PublishArtifactPathsInfo();
            // The build entry starts as a new PublishArtifactPathsInfo with its default values.
            string content = JsonUtility.ToJson(projectConfig);
            
            File.WriteAllText(projectPath, content);
        }

        /// <summary>
        /// 生成项目目录下的game.json文件
        /// </summary>
        public static void GenerateGameJson()
        {
            // 不存在的话要生成game.json
            var starkBuilderSettings = StarkBuilderSettings.Instance;
            var projectPath = GetProjectPath();
            projectPath = Path.Combine(projectPath, "game.json");
            if(File.Exists(projectPath))
            {
                return; 
            }
            var gameJson = new GameJson();
            // Enum settings are written as lower-case names; for example, a value named Portrait
            // is written as portrait.
            gameJson.deviceOrientation = starkBuilderSettings.orientation.ToString().ToLower();
            gameJson.menuButtonStyle = starkBuilderSettings.menuButtonStyle.ToString().ToLower();
            gameJson.enableIOSHighPerformanceModePlus = starkBuilderSettings.iOSPerformancePlus;
            string content = JsonUtility.ToJson(gameJson);
            File.WriteAllText(projectPath, content);
        }

        /// <summary>
        /// 获取Stark项目路径
        /// </summary>
        /// <returns></returns>
        private static string GetProjectPath()
        {
            // The project root is the parent of the Assets folder given by Application.dataPath.
            var assetsDirInfo = new DirectoryInfo(Application.dataPath);
            return assetsDirInfo.Parent.FullName;
        }

        internal static string DoubleQuote(string str)
        {
            // Wraps the string in quotes as is; quotes already inside it are not escaped.
            return "\"" + str + "\"";
        }
    }
}
