/*
 * Runs command-line programs for the tool (developer tool, texture encoders, adb and the helper
 * scripts) and hands back their exit code or output lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TTSDK.Tool
{
    internal static class ShellUtils
    {
        /// <summary>
        /// The shell that runs the helper scripts on the macOS and Linux editors.
        /// </summary>
        internal static string GetShellPath()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
                return "cmd.exe";
            return File.Exists("/bin/bash") ? "/bin/bash" : "/bin/sh";
        }

        /// <summary>
        /// Runs cmd with args and returns its exit code (-1 when it cannot be started or is killed
        /// after timeoutSeconds). Output and error lines go to the handlers when given; otherwise
        /// they are logged, the error lines at errorLogLevel ("E" error, "W" warning, else info).
        /// A positive timeoutSeconds bounds the run; afterwards the process is killed and up to
        /// exitWaitSeconds are given for it to end. createWindow asks for a console window.
        /// </summary>
        internal static int RunCmd(string cmd, string args, DataReceivedEventHandler onOutput = null,
            DataReceivedEventHandler onError = null, string errorLogLevel = "E", float timeoutSeconds = 0f,
            float exitWaitSeconds = 0f, bool createWindow = false)
        {
            var startInfo = new ProcessStartInfo(cmd, args ?? "")
            {
                UseShellExecute = false,
                CreateNoWindow = !createWindow,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            try
            {
                using (var process = new Process { StartInfo = startInfo })
                {
                    process.OutputDataReceived += onOutput ?? ((sender, e) =>
                    {
                        if (!string.IsNullOrEmpty(e.Data)) Debug.Log(e.Data);
                    });
                    process.ErrorDataReceived += onError ?? ((sender, e) =>
                    {
                        if (string.IsNullOrEmpty(e.Data)) return;
                        if (errorLogLevel == "E") Debug.LogError(e.Data);
                        else if (errorLogLevel == "W") Debug.LogWarning(e.Data);
                        else Debug.Log(e.Data);
                    });
                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    if (timeoutSeconds > 0 && !process.WaitForExit((int)(timeoutSeconds * 1000)))
                    {
                        Debug.LogError(string.Format("{0} {1} timed out after {2}s", cmd, args, timeoutSeconds));
                        process.Kill(true);
                        process.WaitForExit((int)(exitWaitSeconds * 1000));
                        return -1;
                    }

                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("{0} {1} could not be run: {2}", cmd, args, e.Message));
                return -1;
            }
        }

        /// <summary>
        /// Runs adb with args and returns its output lines; after timeoutMilliseconds adb is
        /// killed and the lines read so far are returned.
        /// </summary>
        internal static async Task<List<string>> ExecAdbCommand(string adbPath, string args, int timeoutMilliseconds)
        {
            var lines = new List<string>();
            await Task.Run(() =>
            {
                RunCmd(adbPath, args, (sender, e) =>
                {
                    if (e.Data == null) return;
                    lock (lines) lines.Add(e.Data);
                }, null, "W", timeoutMilliseconds / 1000f, 1f);
            });
            lock (lines) return new List<string>(lines);
        }

        /// <summary>
        /// Runs adb through the given shell and returns its output lines.
        /// </summary>
        internal static List<string> ExecAdbCommand(string shellPath, string adbPath, string args)
        {
            var lines = new List<string>();
            var shellArgs = Application.platform == RuntimePlatform.WindowsEditor
                ? string.Format("/c \"\"{0}\" {1}\"", adbPath, args)
                : string.Format("-c \"'{0}' {1}\"", adbPath, args);
            RunCmd(shellPath, shellArgs, (sender, e) =>
            {
                if (e.Data == null) return;
                lock (lines) lines.Add(e.Data);
            }, null, "W");
            return lines;
        }
    }
}
