// Stands in for Unity's UnityEngine.Application (the editor on Linux): paths derive from
// EngineLoop.ProjectPath, isPlaying follows play mode, Quit ends play mode, OpenURL prints the URL.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, GLESEmulation = 1000
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static bool isEditor => true;
        public static bool isPlaying => EngineLoop.IsPlaying;
        public static RuntimePlatform platform => RuntimePlatform.LinuxEditor;
        public static int targetFrameRate { get; set; } = -1;
        public static string unityVersion => "2022.3.62f1";
        public static string version => "1.0";
        public static string productName => new DirectoryInfo(EngineLoop.ProjectPath).Name;
        public static string dataPath => Path.Combine(EngineLoop.ProjectPath, "Assets").Replace('\\', '/');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        /// <summary>
        /// This path is inside the project's Library folder, unlike Unity, which puts
        /// persistentDataPath in a per-user folder outside the project.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Path.Combine(EngineLoop.ProjectPath, "Library", "PersistentData").Replace('\\', '/');
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit() => Quit(0);

        /// <summary>
        /// The exit code is ignored, and play mode ends here, unlike Unity, where Application.Quit
        /// is ignored in the editor.
        /// </summary>
        public static void Quit(int exitCode)
        {
            EngineLoop.ExitPlayMode();
        }

        internal static void RaiseQuitting() => quitting?.Invoke();

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void ResetState()
        {
            logMessageReceived = null;
            quitting = null;
            targetFrameRate = -1;
        }
    }
}
