/*
 * Shows a folder to the user in the system's file browser (Explorer, Finder, or xdg-open on
 * Linux); where no file browser is available the folder is only printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TTSDK.Tool
{
    internal static class OpenInFileBrowser
    {
        public static void Open(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            var fullPath = Path.GetFullPath(path);
            Debug.Log("Open in file browser: " + fullPath);
            string opener;
            if (Application.platform == RuntimePlatform.WindowsEditor)
                opener = "explorer.exe";
            else if (Application.platform == RuntimePlatform.OSXEditor)
                opener = "open";
            else
            {
                opener = "/usr/bin/xdg-open";
                // Without a desktop session there is no file browser to show it in.
                if (!File.Exists(opener) || string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                    return;
            }

            try
            {
                Process.Start(new ProcessStartInfo(opener) { ArgumentList = { fullPath }, UseShellExecute = false });
            }
            catch (Exception e)
            {
                Debug.LogWarning("Open in file browser failed: " + e.Message);
            }
        }
    }
}
