// Part of the Unity editor stand-in: where the open project is (UnityEngine.EngineLoop.ProjectPath,
// the folder holding Assets/) and how its asset paths ("Assets/...") map to files.
using System.IO;
using UnityEngine;

namespace UnityEditor
{
    internal static class EditorPaths
    {
        internal static string ProjectPath
        {
            get { return Path.GetFullPath(EngineLoop.ProjectPath); }
        }

        internal static string ToFullPath(string assetPath)
        {
            return Path.GetFullPath(Path.Combine(ProjectPath, assetPath));
        }

        /// <summary>
        /// "Assets/..." form of a file under the project, with forward slashes.
        /// </summary>
        internal static string ToAssetPath(string fullPath)
        {
            return Path.GetRelativePath(ProjectPath, Path.GetFullPath(fullPath)).Replace('\\', '/');
        }
    }
}
