// Stands in for UnityEditor.EditorApplication: whether the editor is in play mode, opening a project
// and quitting the editor (open windows are closed, the project's loaded assets unloaded), and where
// the editor's install is. applicationContentsPath is the folder UnityEditor/Data beside this assembly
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

        /// <summary>
        /// Opens the project at projectPath in this editor: the current project is left as on
        /// Exit, then the new one becomes the project (its Assets and Library folders are made).
        /// </summary>
        public static void OpenProject(string projectPath, params string[] args)
        {
            Exit(0);
            UnityEngine.EngineLoop.ProjectPath = projectPath;
            Directory.CreateDirectory(Path.Combine(projectPath, "Assets"));
            Directory.CreateDirectory(Path.Combine(projectPath, "Library"));
        }

        /// <summary>
        /// Leaves the editor: every open window is closed (disabled, so it can save), then the
        /// project's assets are unloaded.
        /// </summary>
        public static void Exit(int returnValue)
        {
            EditorWindow.CloseAll();
            AssetDatabase.SaveAssets();
            AssetDatabase.Unload();
        }

        public static string applicationContentsPath
        {
            get
            {
                var path = Path.Combine(Path.GetDirectoryName(typeof(EditorApplication).Assembly.Location), "UnityEditor", "Data");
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
