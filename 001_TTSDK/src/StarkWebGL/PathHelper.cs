/*
 * File and folder helpers for packaging the WebGL mini game: create, delete, clear and copy
 * folders, and find the package templates and the external tools the build runs. The default
 * template ships beside this tool's assembly (folder "template"); a project may override any of its
 * files with a template folder of its own under Assets (GetCustomizeTemplatePath).
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace StarkWebGL
{
    public static class PathHelper
    {
        private const string TemplateDirName = "template";
        private const string CustomizeTemplateDirName = "MiniGameTemplate";

        /// <summary>
        /// The project's own template folder, Assets/MiniGameTemplate; files in it take the place of
        /// the default template's.
        /// </summary>
        public static string GetCustomizeTemplatePath()
        {
            return Path.Combine(Application.dataPath, CustomizeTemplateDirName);
        }

        /// <summary>
        /// The template that ships with the tool, next to its assembly.
        /// </summary>
        public static string GetDefaultTemplatePath()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(PathHelper).Assembly.Location), TemplateDirName);
        }

        /// <summary>
        /// Text of the named template file from the project's template, else from the default
        /// template; null when neither has it, so the caller uses its built-in text.
        /// </summary>
        public static string GetFileTemplate(string name)
        {
            foreach (var dir in new[] { GetCustomizeTemplatePath(), GetDefaultTemplatePath() })
            {
                var path = Path.Combine(dir, name);
                if (File.Exists(path))
                    return File.ReadAllText(path);
            }

            return null;
        }

        public static string GetProjectStreamingAssetsDir()
        {
            return Application.streamingAssetsPath;
        }

        /// <summary>
        /// The ASTC encoder found on PATH, else the plain name.
        /// </summary>
        public static string GetAstcToolPath()
        {
            return FindOnPath("astcenc") ?? "astcenc";
        }

        public static string GetPngquantToolPath()
        {
            return FindOnPath("pngquant") ?? "pngquant";
        }

        private static string FindOnPath(string name)
        {
            var dirs = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator);
            foreach (var dir in dirs.Where(d => d.Length > 0))
            {
                var candidate = Path.Combine(dir, name);
                if (File.Exists(candidate)) return candidate;
                if (File.Exists(candidate + ".exe")) return candidate + ".exe";
            }

            return null;
        }

        public static bool CreateDirectoryIfNeed(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("create directory failed: " + dir + ", " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Creates the folder that will hold the file at path.
        /// </summary>
        public static bool CreateDirectoryFromPathIfNeed(string path)
        {
            var dir = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dir)) return true;
            return CreateDirectoryIfNeed(dir);
        }

        public static void DeleteFileIfExists(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        public static void DeleteDirectoryIfExists(string dir)
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary>
        /// Deletes everything in dir except the direct children whose names are in keepNames; a
        /// missing dir is created empty.
        /// </summary>
        public static void ClearDirectory(string dir, string[] keepNames = null)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                return;
            }

            foreach (var entry in Directory.GetFileSystemEntries(dir))
            {
                var name = Path.GetFileName(entry);
                if (keepNames != null && keepNames.Contains(name)) continue;
                if (Directory.Exists(entry))
                    Directory.Delete(entry, true);
                else
                    File.Delete(entry);
            }
        }

        /// <summary>
        /// Copies the files of sourceDir into targetDir, and its subfolders too when
        /// copySubDirectory is set. An existing target file is replaced unless ignoreIfAlreadyExist
        /// is set or the source file's full path (lower case) is in allowFileNames: those files are
        /// only copied where the target has none yet.
        /// </summary>
        public static void CopyFilesRecursively(string sourceDir, string targetDir, bool ignoreIfAlreadyExist = false,
            bool copySubDirectory = true, string[] allowFileNames = null)
        {
            if (!Directory.Exists(sourceDir)) return;
            Directory.CreateDirectory(targetDir);
            foreach (var file in Directory.GetFiles(sourceDir))
            {
                var target = Path.Combine(targetDir, Path.GetFileName(file));
                var keepExisting = ignoreIfAlreadyExist ||
                                   (allowFileNames != null && allowFileNames.Contains(Path.GetFullPath(file).ToLower()));
                if (keepExisting && File.Exists(target)) continue;
                File.Copy(file, target, true);
            }

            if (!copySubDirectory) return;
            foreach (var dir in Directory.GetDirectories(sourceDir))
            {
                CopyFilesRecursively(dir, Path.Combine(targetDir, Path.GetFileName(dir)), ignoreIfAlreadyExist,
                    true, allowFileNames);
            }
        }
    }
}
