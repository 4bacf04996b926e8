/*
 * Runs helper scripts and adb from the editor against a host app on a connected Android phone: it
 * pushes a package, clears a game's cache, launches a game and reads the host's installed version.
 * Each command method turns the host into a short tag and builds an argument string. On the
 * Windows editor it runs the script directly. Elsewhere it hands the script to a shell, after
 * converting the script's line endings to LF. Push and cache cleaning pick the same phone-side
 * directory from the host and its version. The version reader parses the versionName line of the
 * package dump.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Threading.Tasks;

namespace TTSDK.Tool
{
    /// <summary>
    /// Marked obsolete, so every use of these helpers raises a compiler warning.
    /// </summary>
    [Obsolete]
    static class AppHostUtils
    {
        /// <summary>
        /// Compared with System.Version, so 16.7.0 or 17.0 selects the newer directory and 16.6.9
        /// does not.
        /// </summary>
        private const string ObbeVanNewPushPathVersion = "16.7.0";


        /// <summary>
        /// 推送.apk文件此文件名需要为stark_app.apk 抖音需要配置newPushPath 且和版本有关
        /// </summary>
        /// <param name="appHost"></param>
        /// <param name="hostVersion"></param>
        /// <param name="adbPath"></param>
        /// <param name="deviceId"></param>
        /// <param name="apkPath">apk的存放路径</param>
        internal static int PushApk(AppHost appHost, Version hostVersion, string adbPath, string deviceId, string apkPath)
        {
            string hostType = GetHostType(appHost);
            string scriptPath = PathUtils.GetPushApkScriptPath();
            string cmdType, arguments, pushPath;
            // Only this one host switches directory, and only from the threshold version upward.
            // Every other host keeps the older directory whatever its version. CleanCache repeats
            // this test so that both target the same place.
            if (appHost == AppHost.ObbeVan && hostVersion >= new Version(ObbeVanNewPushPathVersion))
            {
                pushPath = "StarkContainer";
            }
            else
            {
                pushPath = "_ucfiles";
            }

            // On Windows the script is the command, so the adb path is its first argument.
            // Elsewhere the shell is the command and the script path comes first, shifting every
            // other argument by one.
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
            {
                cmdType = scriptPath;
                // Paths are quoted so they may contain spaces. The device id, host tag and
                // directory go in bare and must not contain spaces.
                arguments = string.Format("\"{0}\" {1} \"{2}\" {3} {4}", adbPath, deviceId, apkPath, hostType, pushPath);
            }
            else
            {
                cmdType = ShellUtils.GetShellPath();
                arguments = string.Format("\"{0}\" \"{1}\" {2} \"{3}\" {4} {5}", scriptPath, adbPath, deviceId, apkPath, hostType, pushPath);
                // A script with CRLF endings would not run cleanly under a Unix shell, so the file
                // is rewritten in place before RunCmd is called.
                ReplaceCRLFWithLF(scriptPath);
            }
            // All three command methods call RunCmd with the same fixed options and return its
            // result unchanged.
            return ShellUtils.RunCmd(cmdType, arguments, null, null, "E", 30f, 30f, false);
        }

        internal static int CleanCache(AppHost appHost, Version hostVersion, string appId, string adbPath, string deviceId, CleanCacheType cleanType)
        {
            string hostType = GetHostType(appHost);
            string scriptPath = PathUtils.GetCleanCacheScriptPath();
            // The cache type reaches the script as its enum name in lower case, so renaming an
            // enum member changes what the script receives.
            string cacheTypeStr = cleanType.ToString().ToLower();
            string cmdType, arguments;
            string hostId = GetAppHostPackageName(appHost);
            string runPath;
            // This must stay identical to the test in PushApk, or a clean would look in a
            // different directory from the one the package was pushed to.
            if (appHost == AppHost.ObbeVan && hostVersion >= new Version(ObbeVanNewPushPathVersion))
            {
                runPath = "StarkContainer";
            }
            else
            {
                runPath = "_ucfiles";
            }

            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
            {
                cmdType = scriptPath;
                // Argument order for the script is adb path, device, app id, cache type, host tag
                // and directory.
                arguments = string.Format("\"{0}\" {1} {2} {3} {4} {5}", adbPath, deviceId, appId, cacheTypeStr, hostType, runPath); ;
            }
            else
            {
                cmdType = ShellUtils.GetShellPath();
                arguments = string.Format("\"{0}\" \"{1}\" {2} {3} {4} {5} {6}", scriptPath, adbPath, deviceId, appId, cacheTypeStr, hostType, runPath);
                ReplaceCRLFWithLF(scriptPath);
            }
            return ShellUtils.RunCmd(cmdType, arguments, null, null, "E", 30f, 30f, false);
        }


        /// <summary>
        /// 将游戏启动到指定的运行环境
        /// </summary>
        /// <param name="appHost"></param>
        /// <param name="appId"></param>
        /// <param name="adbPath"></param>
        /// <param name="deviceId"></param>
        /// <param name="runtimeEnv"></param>
        /// <returns></returns>
        internal static int LaunchGame(AppHost appHost, string appId, string adbPath, string deviceId, RuntimeEnv runtimeEnv)
        {
            string hostType = GetHostType(appHost);
            string scriptPath = PathUtils.GetLaunchGameScriptPath();
            // As with cache cleaning, renaming an environment member changes the argument.
            // Launching passes no directory, so the host version plays no part here.
            string startUpPathType = runtimeEnv.ToString().ToLower();
            string cmdType, arguments;

            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
            {
                cmdType = scriptPath;
                arguments = string.Format("\"{0}\" {1} {2} {3} {4}", adbPath, deviceId, appId, startUpPathType, hostType);
            }
            else
            {
                cmdType = ShellUtils.GetShellPath();
                arguments = string.Format("\"{0}\" \"{1}\" {2} {3} {4} {5}", scriptPath, adbPath, deviceId, appId, startUpPathType, hostType);
                ReplaceCRLFWithLF(scriptPath);
            }
            return ShellUtils.RunCmd(cmdType, arguments, null, null, "E", 30f, 30f, false);
        }

        internal static async Task<string> GetHostVersion(AppHost appHost, string deviceId)
        {
            // With no device id, adb is never called.
            if (string.IsNullOrEmpty(deviceId)) return "";
            string adbPath = PathUtils.GetADBPath();
            string packageName = GetAppHostPackageName(appHost);
            // The project's own adb path is used, and 5000 is passed straight through to
            // ExecAdbCommand.
            List<string> lines = await ShellUtils.ExecAdbCommand(adbPath, string.Format("-s {0} shell dumpsys package {1}", deviceId, packageName), 5000);
            foreach (var line in lines)
            {
                var s = line.Trim();
                // The dump contains lines such as versionName=16.7.0. The text after the last '='
                // is returned, here 16.7.0. If there are several such lines, the first wins.
                if (s.StartsWith("versionName"))
                {
                    var vals = s.Split('=');
                    if (vals.Length > 1)
                    {
                        return vals[vals.Length - 1];
                    }
                }
            }

            // An empty string also covers a missing package or a dump with no versionName line.
            return "";
        }

        /// <summary>
        /// 获取宿主Host的包名
        /// </summary>
        private static string GetAppHostPackageName(AppHost appHost)
        {
            // An unknown host throws ArgumentOutOfRangeException, so a new host needs a case here
            // and in GetHostType.
            switch (appHost)
            {
                case AppHost.TouTiao:
                    return "com.ss.android.article.news";
                case AppHost.TouTiaoLite:
                    return "com.ss.android.article.lite";
                case AppHost.ObbeVan:
                    return "com.ss.android.ugc.aweme";
                case AppHost.ObbeVanLite:
                    return "com.ss.android.ugc.aweme.lite";
                case AppHost.DongCheDi:
                    return "com.ss.android.auto";
                case AppHost.MoMoYu:
                    return "com.playgame.havefun";
                default:
                    throw new ArgumentOutOfRangeException("appHost", appHost, null);
            }
        }
        /// <summary>
        /// Synchronous counterpart with the same parsing and empty-string results. The caller
        /// supplies the shell and adb paths instead of the project's adb path.
        /// </summary>
        internal static string GetHostVersion(string shellPath, string adbPath, AppHost appHost, string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId)) return "";
            string packageName = GetAppHostPackageName(appHost);
            List<string> lines = ShellUtils.ExecAdbCommand(shellPath, adbPath, string.Format("-s {0} shell dumpsys package {1}", deviceId, packageName));
            foreach (var line in lines)
            {
                var s = line.Trim();
                if (s.StartsWith("versionName"))
                {
                    var vals = s.Split('=');
                    if (vals.Length > 1)
                    {
                        return vals[vals.Length - 1];
                    }
                }
            }

            return "";
        }

        private static string GetHostType(AppHost appHost)
        {
            // These tags are the host argument every script receives. They must match what the
            // scripts expect.
            switch (appHost)
            {
                case AppHost.TouTiao:
                    return "tt";
                case AppHost.TouTiaoLite:
                    return "tt_lite";
                case AppHost.ObbeVan:
                    return "obbevan";
                case AppHost.ObbeVanLite:
                    return "obbevan_lite";
                case AppHost.DongCheDi:
                    return "dongchedi";
                case AppHost.MoMoYu:
                    return "momoyu";
                default:
                    throw new ArgumentOutOfRangeException("appHost", appHost, null);
            }
        }

        /// <summary>
        /// 将文件中的\r\n替换为\n
        /// </summary>
        /// <param name="path"></param>
        private static void ReplaceCRLFWithLF(string path)
        {
            string txt = System.IO.File.ReadAllText(path);
            // The file is only written when it contains a CRLF, so scripts that already use LF are
            // left untouched.
            if (txt.Contains("\r\n"))
            {
                txt = txt.Replace("\r\n", "\n");
                System.IO.File.WriteAllText(path, txt);
            }
        }
    }
}
