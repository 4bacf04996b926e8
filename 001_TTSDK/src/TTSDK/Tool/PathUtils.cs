/*
 * Builds absolute paths for the plugin's helper scripts and output folders, and locates Android
 * SDK tools. Script getters return a .bat on the Windows editor and a .sh anywhere else.
 * GetAaptPath relies on GetADBPath: it treats the folder above adb's folder as the SDK root and
 * looks for build-tools there.
 */
using UnityEditor;
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace TTSDK.Tool
{
    internal class PathUtils
    {
        /// <summary>
        /// Relative to Assets; GetThisPluginDir joins ToolDir, not PluginDir, to
        /// Application.dataPath.
        /// </summary>
        public const string PluginDir = "Plugins/com.jallatec.minigame";
        public const string ToolDir = "Plugins/com.jallatec.minigame/Editor/Tool";
        private const string DefaultOutputDir = "tt-minigame";
        private const string BuildOutputDir = "tt-minigame/Build";
        public static string GetProjectDir()
        {
            // Application.dataPath is the Assets folder, so its parent, normalized by GetFullPath,
            // is the project root.
            var path = Path.Combine(Application.dataPath, "..");
            return Path.GetFullPath(path);
        }

        public static string GetThisPluginDir()
        {
            return Path.Combine(Application.dataPath, ToolDir);
        }

        /// <summary>
        /// Unity skips folders whose names end in ~ during import, so the scripts in there are not
        /// treated as assets.
        /// </summary>
        public static string GetToolsDir()
        {
            return Path.Combine(GetThisPluginDir(), "Tools~");
        }

        public static string GetLaunchGameScriptPath()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                return Path.Combine(GetToolsDir(), "launch_game.bat");
            }
            else
            {
                return Path.Combine(GetToolsDir(), "launch_game.sh");
            }
        }
        
        public static string GetPushApkScriptPath()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                return Path.Combine(GetToolsDir(), "pushapk.bat");
            }
            else
            {
                return Path.Combine(GetToolsDir(), "pushapk.sh");
            }
        }
        
        public static string GetCleanCacheScriptPath()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                return Path.Combine(GetToolsDir(), "clean_cache.bat");
            }
            else
            {
                return Path.Combine(GetToolsDir(), "clean_cache.sh");
            }
        }

        internal static string GetDefaultLOutputDir()
        {
            // Yields <project>/tt-minigame; on the Windows editor every forward slash becomes a
            // backslash, so the path uses a single separator style.
            var path =  Path.Combine(GetProjectDir(), DefaultOutputDir);
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                //adb的devices地址要改成这种格式
                path  =  path.Replace("/", "\\");
            }
            return path;
        }

        public static string GetDefaultBuildOutputDir()
        {
            // Same rule as GetDefaultLOutputDir, applied to tt-minigame/Build.
            var path =  Path.Combine(GetProjectDir(), BuildOutputDir);
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                //adb的devices地址要改成这种格式
                path  =  path.Replace("/", "\\");
            }
            return path;
        }
        
        /// <summary>
        /// Returns an empty string when build-tools is missing, has no subfolder, or the chosen
        /// subfolder lacks aapt. For example, adb at X/platform-tools/adb gives SDK root X and
        /// candidate X/build-tools/&lt;first&gt;/aapt. Only the first entry GetDirectories returns
        /// is tried, with no version comparison.
        /// </summary>
        public static string GetAaptPath()
        {
            string ANDROID_SDK_ROOT = System.Environment.GetEnvironmentVariable("ANDROID_SDK_ROOT");
            string AndroidSdkRoot = UnityEditor.EditorPrefs.GetString("AndroidSdkRoot");
            string sdkpath = "";
            string envpath = ""; 
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                sdkpath = "\\aapt.exe";
                var ADBpath = PathUtils.GetADBPath();
                // GetADBPath always returns a non-empty candidate, so GetParent has a path to work
                // from even when adb itself is absent.
                System.IO.DirectoryInfo platformToolsDirectory = System.IO.Directory.GetParent(ADBpath);
                System.IO.DirectoryInfo sdkDirectory = System.IO.Directory.GetParent(platformToolsDirectory.FullName);
                if (System.IO.Directory.Exists(sdkDirectory.FullName + "\\build-tools"))
                {
                    List <string> subdir= System.IO.Directory.GetDirectories(sdkDirectory.FullName + "\\build-tools", "*").ToList();
                    if (subdir. Count > 0)
                        envpath = subdir[0] + sdkpath;
                    else 
                        return string.Empty;
                }
                else 
                {
                    return string.Empty;
                }
            }
            else
            {
                sdkpath = "/aapt";
                var ADBpath = PathUtils.GetADBPath();
                System.IO.DirectoryInfo platformToolsDirectory = System.IO.Directory.GetParent(ADBpath);
                System.IO.DirectoryInfo sdkDirectory = System.IO.Directory.GetParent(platformToolsDirectory.FullName);
                if (System.IO.Directory.Exists(sdkDirectory.FullName + "/build-tools"))
                {
                    List <string> subdir= System.IO.Directory.GetDirectories(sdkDirectory.FullName + "/build-tools/", "*").ToList();
                    if (subdir. Count > 0)
                        envpath = subdir[0] + sdkpath;
                    else  
                        return String.Empty;
                }
                else
                {
                    return string.Empty;
                }
            }
            // Checked last because build-tools can exist while the chosen version folder has no
            // aapt.
            if (System.IO.File.Exists(envpath))
            {
                return envpath;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Tries candidates in order and keeps the first existing file. The order is
        /// ANDROID_SDK_ROOT, then the AndroidSdkRoot editor preference, then the SDK bundled with
        /// the editor's Android support, then default per-user SDK folders. If none exist it still
        /// returns the last candidate, so callers must check the file themselves.
        /// </summary>
        public static string GetADBPath()
        {
            string ANDROID_SDK_ROOT = System.Environment.GetEnvironmentVariable("ANDROID_SDK_ROOT");
            string AndroidSdkRoot = UnityEditor.EditorPrefs.GetString("AndroidSdkRoot");
            string path = "";
            string ADBToolName = "adb";
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                //windows下需要先找adb
                ADBToolName = "adb.exe";
                //在set的路径中找
                if (! String.IsNullOrEmpty(ANDROID_SDK_ROOT))
                {
                    // Used only when the variable is set; otherwise path stays empty, fails the
                    // existence check and the search moves on.
                    path = ANDROID_SDK_ROOT + "\\platform-tools\\" + ADBToolName;
                }
                if (! System.IO.File.Exists(path))
                {
                    path = AndroidSdkRoot + "\\platform-tools\\" + ADBToolName;
                }
                if (! System.IO.File.Exists(path))
                {
                    // On Windows the bundled SDK is resolved from applicationContentsPath, while
                    // the other branch starts from the folder that contains applicationPath.
                    path = EditorApplication.applicationContentsPath + "\\PlaybackEngines\\AndroidPlayer\\SDK\\platform-tools\\adb.exe";
                }
                if (! System.IO.File.Exists(path))
                {
                    // A fixed profile path, tried before the current user's own profile folder.
                    path = "C:\\Users\\Admin\\AppData\\Local\\Android\\Sdk\\platform-tools\\adb.exe";
                }
                if (! System.IO.File.Exists(path))
                {
                    path = "C:\\Users\\" + System.Environment.UserName + "\\AppData\\Local\\Android\\Sdk\\platform-tools\\adb.exe";
                }
            }
            else
            {
                //在set的路径中找
                if (! string.IsNullOrEmpty(ANDROID_SDK_ROOT))
                {
                    path = ANDROID_SDK_ROOT  + "/platform-tools/" + ADBToolName;
                }
                if (! System.IO.File.Exists(path))
                {
                    path = AndroidSdkRoot + "/platform-tools/" + ADBToolName;
                }
                if (! System.IO.File.Exists(path))
                {
                    path = Path.GetDirectoryName(EditorApplication.applicationPath) + "/PlaybackEngines/AndroidPlayer/SDK/platform-tools/adb";
                }
                if (! System.IO.File.Exists(path))
                {
                    // Final candidate; returned even when it does not exist.
                    path = "/Users/" + System.Environment.UserName + "/Library/Android/sdk/platform-tools/adb";
                }
            }
            return path;
        }

    }
}
