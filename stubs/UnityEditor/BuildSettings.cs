// Stands in for UnityEditor.EditorUserBuildSettings (the active build target, switched on request;
// the editor on this machine starts on Linux standalone) and UnityEditor.EditorBuildSettings (the
// project's scene list, read from ProjectSettings/EditorBuildSettings.asset, or, when the project
// has none, every Assets/**/*.unity file in path order, enabled).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEditor
{
    public static partial class EditorUserBuildSettings
    {
        public static BuildTarget activeBuildTarget { get; private set; } = BuildTarget.StandaloneLinux64;

        public static bool development { get; set; }

        /// <summary>
        /// Switches when the target belongs to the group; false otherwise, as the engine answers a
        /// switch it cannot make.
        /// </summary>
        public static bool SwitchActiveBuildTarget(BuildTargetGroup targetGroup, BuildTarget target)
        {
            if (BuildPipeline.GetBuildTargetGroup(target) != targetGroup || targetGroup == BuildTargetGroup.Unknown)
                return false;
            if (activeBuildTarget != target)
                UnityEngine.Debug.Log("Switching active build target to " + target);
            activeBuildTarget = target;
            return true;
        }
    }

    public partial class EditorBuildSettingsScene
    {
        public bool enabled;
        public string path;

        public EditorBuildSettingsScene() { }

        public EditorBuildSettingsScene(string path, bool enabled)
        {
            this.path = path;
            this.enabled = enabled;
        }
    }

    public static partial class EditorBuildSettings
    {
        private const string SettingsFile = "ProjectSettings/EditorBuildSettings.asset";

        public static EditorBuildSettingsScene[] scenes
        {
            get
            {
                var file = EditorPaths.ToFullPath(SettingsFile);
                if (File.Exists(file))
                    return Read(file);
                var assets = EditorPaths.ToFullPath("Assets");
                if (!Directory.Exists(assets))
                    return new EditorBuildSettingsScene[0];
                return Directory.GetFiles(assets, "*.unity", SearchOption.AllDirectories)
                    .Select(EditorPaths.ToAssetPath)
                    .OrderBy(p => p, StringComparer.Ordinal)
                    .Select(p => new EditorBuildSettingsScene(p, true))
                    .ToArray();
            }
        }

        /// <summary>
        /// Reads the "- enabled: 1 / path: Assets/..." entries of the m_Scenes list.
        /// </summary>
        private static EditorBuildSettingsScene[] Read(string file)
        {
            var result = new List<EditorBuildSettingsScene>();
            EditorBuildSettingsScene current = null;
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.StartsWith("- "))
                {
                    current = new EditorBuildSettingsScene();
                    result.Add(current);
                    line = line.Substring(2).Trim();
                }
                if (current == null) continue;
                if (line.StartsWith("enabled:"))
                    current.enabled = line.Substring("enabled:".Length).Trim() == "1";
                else if (line.StartsWith("path:"))
                    current.path = line.Substring("path:".Length).Trim();
            }
            return result.Where(s => s.path != null).ToArray();
        }
    }
}
