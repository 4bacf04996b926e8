/*
 * Where the engine's WebGL build tools live inside the Unity install (its contents folder).
 */
using System.IO;
using UnityEditor;
using UnityEngine;

namespace StarkWebGL
{
    public static class EmscriptenPaths
    {
        public static string buildToolsDir
        {
            get
            {
                return Path.Combine(EditorApplication.applicationContentsPath, "PlaybackEngines", "WebGLSupport",
                    "BuildTools");
            }
        }

        /// <summary>
        /// The Python that the Emscripten tool chain of older engines ships with.
        /// </summary>
        public static string pythonExecutable
        {
            get
            {
                if (Application.platform == RuntimePlatform.WindowsEditor)
                    return Path.Combine(buildToolsDir, "Emscripten_Win", "python", "2.7.5.3_64bit", "python.exe");
                if (Application.platform == RuntimePlatform.OSXEditor)
                    return Path.Combine(buildToolsDir, "Emscripten_Mac", "python", "2.7.5_64bit", "python2.7");
                return Path.Combine(buildToolsDir, "Emscripten_Linux", "python", "bin", "python");
            }
        }
    }
}
