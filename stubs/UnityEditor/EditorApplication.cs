// Stands in for UnityEditor.EditorApplication: whether the editor is in play mode, and where the
// editor's install is. applicationContentsPath is the folder UnityEditorData beside this assembly
// (stubs/UnityEditor/Data in the source tree), holding what the tool looks up in an install, e.g.
// PlaybackEngines/WebGLSupport/BuildTools/Brotli/linux_x86_64/brotli.
using System.IO;

namespace UnityEditor
{
    public static partial class EditorApplication
    {
        public static bool isPlaying
        {
            get { return UnityEngine.Application.isPlaying; }
        }

        public static string applicationContentsPath
        {
            get
            {
                var path = Path.Combine(Path.GetDirectoryName(typeof(EditorApplication).Assembly.Location), "UnityEditorData");
                MakeToolsRunnable(path);
                return path;
            }
        }

        public static string applicationPath
        {
            get { return Path.Combine(Path.GetDirectoryName(applicationContentsPath), "Unity"); }
        }

        /// <summary>
        /// The tools are scripts; a copy may have lost its execute bit.
        /// </summary>
        private static void MakeToolsRunnable(string root)
        {
            if (System.OperatingSystem.IsWindows() || !Directory.Exists(root)) return;
            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                if (Path.GetExtension(file).Length > 0) continue;
                var mode = File.GetUnixFileMode(file);
                const UnixFileMode exec = UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute;
                if ((mode & UnixFileMode.UserExecute) == 0)
                    File.SetUnixFileMode(file, mode | exec);
            }
        }
    }
}
