/*
 * Writes build output into ZIP archives with System.IO.Compression and extracts archives while
 * keeping every entry inside the target folder. All zip entry points end in ZipFilesV2. It filters
 * and sorts the inputs, checks that they all exist, then writes a fresh archive entry by entry
 * with one shared copy buffer, reporting progress and deleting a half-written archive on failure.
 * Directory zipping first lists files recursively, leaving out the archive's own path. The base
 * path decides whether entry names keep relative folders or collapse to bare file names.
 * Extraction resolves each entry against a separator-terminated root and refuses any that land
 * outside it; errors are logged and returned as false.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEditor;
using UnityEngine;

namespace StarkWebGL
{
    public class ZipHelper
    {
        /// <summary>
        /// Buffer size shared by every FileStream here and by the single copy buffer each operation
        /// allocates.
        /// </summary>
        private const int CopyBufferSize = 64 * 1024;

        /// <summary>
        /// Zips one file under its bare name: the base path is the file's own folder, so
        /// C:\build\game.wasm becomes entry game.wasm. A missing file gives false before any output
        /// is touched.
        /// </summary>
        public static bool ZipFile(string fileToZip, string zippedFile, string password = null)
        {
            if (!File.Exists(fileToZip))
            {
                return false;
            }
            return ZipFilesV2(new string[] { fileToZip }, zippedFile, Path.GetDirectoryName(Path.GetFullPath(fileToZip)), password);
        }

        /// <summary>
        /// Same as ZipFilesV2, but drives the editor progress bar; a progress of 0.5 shows as 50%.
        /// </summary>
        private static bool ZipFiles(string[] filePaths, string zippedFile, string basePath = null, string password = null)
        {
            return ZipFilesV2(filePaths, zippedFile, basePath, password, progress =>
                EditorUtility.DisplayProgressBar("Wasm构建", string.Format("打包构建产物中({0}%)", (int)(progress * 100)), progress));
        }

        /// <summary>
        /// Validation failures return before the output path is touched; any later failure removes
        /// the partial archive. True only once every input is copied and the archive is closed.
        /// </summary>
        public static bool ZipFilesV2(string[] filePaths, string zippedFile, string basePath = null, string password = null, Action<float> onProgress = null)
        {
            if (filePaths == null || filePaths.Length == 0 || string.IsNullOrWhiteSpace(zippedFile))
            {
                return false;
            }
            // A non-empty password is refused rather than ignored, so no caller gets an
            // unprotected archive it asked to protect.
            if (!string.IsNullOrEmpty(password))
            {
                Debug.LogError("Password-protected ZIP output is not supported.");
                return false;
            }

            // Made absolute so the filter below can drop the archive itself if it is listed among
            // the inputs.
            string outputPath = Path.GetFullPath(zippedFile);
            string normalizedBasePath = NormalizeBasePath(basePath);
            string[] sourcePaths;
            try
            {
                // Blank, .DS_Store and __MACOSX paths are dropped before GetFullPath, and the
                // ordinal sort gives the same entry order on every run. GetFullPath throws on
                // malformed paths, which the catch turns into false.
                sourcePaths = filePaths
                    .Where(path => !ShouldSkip(path))
                    .Select(Path.GetFullPath)
                    .Where(path => !PathsEqual(path, outputPath))
                    .OrderBy(path => path, StringComparer.Ordinal)
                    .ToArray();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }

            // Everything may have been filtered out; then no archive is created.
            if (sourcePaths.Length == 0)
            {
                return false;
            }
            // Every input is checked before the old archive is deleted, so a missing file leaves
            // an existing archive in place.
            foreach (string path in sourcePaths)
            {
                if (!File.Exists(path))
                {
                    Debug.LogError($"{path} not exists");
                    return false;
                }
            }

            // Set only after the archive is disposed; the finally block uses it to decide whether
            // to delete a partial file.
            bool complete = false;
            try
            {
                string outputDirectory = Path.GetDirectoryName(outputPath);
                if (!string.IsNullOrEmpty(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }
                if (File.Exists(outputPath))
                {
                    // Removing the stale archive lets the CreateNew open below start from an empty
                    // file; CreateNew throws if the file reappears in between.
                    File.Delete(outputPath);
                }

                using (FileStream output = new FileStream(outputPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, CopyBufferSize, FileOptions.SequentialScan))
                using (ZipArchive archive = new ZipArchive(output, ZipArchiveMode.Create, false))
                {
                    byte[] buffer = new byte[CopyBufferSize];
                    for (int i = 0; i < sourcePaths.Length; i++)
                    {
                        string sourcePath = sourcePaths[i];
                        // Reported before each file: with four inputs the values are 0, 0.25, 0.5
                        // and 0.75, then 1 once the archive is closed.
                        onProgress?.Invoke((float)i / sourcePaths.Length);
                        // Throws InvalidDataException for an input outside the base path, which
                        // aborts the whole archive.
                        string entryName = GetEntryName(sourcePath, normalizedBasePath);
                        ZipArchiveEntry entry = archive.CreateEntry(entryName, CompressionLevel.Optimal);
                        SetEntryTimestamp(entry, sourcePath);
                        using (FileStream input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read, CopyBufferSize, FileOptions.SequentialScan))
                        using (Stream entryStream = entry.Open())
                        {
                            CopyStream(input, entryStream, buffer);
                        }
                    }
                }

                // Runs after the using blocks, so the archive is fully written before 1 is
                // reported.
                onProgress?.Invoke(1);
                complete = true;
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
            finally
            {
                // Cleared whenever any callback was given, including one passed to ZipDirectoryV2
                // that never showed the bar.
                if (onProgress != null)
                {
                    EditorUtility.ClearProgressBar();
                }
                if (!complete && File.Exists(outputPath))
                {
                    try { File.Delete(outputPath); } catch (Exception ex) { Debug.LogException(ex); }
                }
            }
        }

        /// <summary>
        /// Zips every file under dirPath, at any depth, with the editor progress bar; a missing
        /// folder yields an empty list and so false. Without basePath, entries keep only their file
        /// names.
        /// </summary>
        public static bool ZipDirectory(string dirPath, string outPath, string basePath = null)
        {
            return ZipFiles(GetDirectoryFiles(dirPath, outPath), outPath, basePath);
        }

        public static bool ZipDirectoryV2(string dirPath, string outPath, string basePath = null, Action<float> onProgress = null)
        {
            return ZipFilesV2(GetDirectoryFiles(dirPath, outPath), outPath, basePath, null, onProgress);
        }

        /// <summary>
        /// Extracts every entry under outDir, overwriting existing files. Returns false for a
        /// missing zip, when PathHelper.CreateDirectoryIfNeed returns false, or on any error;
        /// entries written before an error stay on disk.
        /// </summary>
        public static bool UnzipFile(string zipPath, string outDir)
        {
            if (!File.Exists(zipPath) || !PathHelper.CreateDirectoryIfNeed(outDir))
            {
                return false;
            }
            try
            {
                // The trailing separator makes the prefix test exact: root C:\out\ accepts
                // C:\out\a.txt but not C:\outside\a.txt, which a bare C:\out prefix would accept.
                string outputRoot = EnsureTrailingSeparator(Path.GetFullPath(outDir));
                using (FileStream input = new FileStream(zipPath, FileMode.Open, FileAccess.Read, FileShare.Read, CopyBufferSize, FileOptions.SequentialScan))
                using (ZipArchive archive = new ZipArchive(input, ZipArchiveMode.Read, false))
                {
                    byte[] buffer = new byte[CopyBufferSize];
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Throws for names that would land outside the root; the catch then ends
                        // extraction with false.
                        string targetPath = ResolveExtractionPath(outputRoot, entry.FullName);
                        // Folder entries only create the directory, which also keeps empty folders
                        // from the archive.
                        if (IsDirectoryEntry(entry))
                        {
                            Directory.CreateDirectory(targetPath);
                            continue;
                        }
                        // Parent folders are created because an archive need not list directory
                        // entries before their files.
                        string parent = Path.GetDirectoryName(targetPath);
                        if (!string.IsNullOrEmpty(parent))
                        {
                            Directory.CreateDirectory(parent);
                        }
                        using (Stream entryStream = entry.Open())
                        using (FileStream output = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.None, CopyBufferSize, FileOptions.SequentialScan))
                        {
                            CopyStream(entryStream, output, buffer);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Lists files below dirPath at any depth, leaving out outPath so zipping into the same
        /// folder never adds the archive to itself.
        /// </summary>
        private static string[] GetDirectoryFiles(string dirPath, string outPath)
        {
            if (string.IsNullOrWhiteSpace(dirPath) || !Directory.Exists(dirPath))
            {
                return Array.Empty<string>();
            }
            string outputPath = Path.GetFullPath(outPath);
            return Directory.GetFiles(dirPath, "*", SearchOption.AllDirectories)
                .Where(path => !PathsEqual(Path.GetFullPath(path), outputPath))
                .ToArray();
        }

        /// <summary>
        /// True for blank paths, .DS_Store files and anything inside a __MACOSX folder. The folder
        /// test needs a separator on both sides, so a relative path starting with __MACOSX/ is
        /// kept.
        /// </summary>
        private static bool ShouldSkip(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return true;
            }
            string normalized = path.Replace('\\', '/');
            return string.Equals(Path.GetFileName(path), ".DS_Store", StringComparison.Ordinal)
                || normalized.IndexOf("/__MACOSX/", StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Null means no base path, which makes GetEntryName use bare file names; otherwise the
        /// result is an absolute path ending in a separator.
        /// </summary>
        private static string NormalizeBasePath(string basePath)
        {
            return string.IsNullOrWhiteSpace(basePath) ? null : EnsureTrailingSeparator(Path.GetFullPath(basePath));
        }

        /// <summary>
        /// Strips the base path and switches to forward slashes for the entry name: base C:\build\
        /// and input C:\build\js\a.js give js/a.js.
        /// </summary>
        private static string GetEntryName(string inputPath, string normalizedBasePath)
        {
            if (normalizedBasePath == null)
            {
                return Path.GetFileName(inputPath);
            }
            if (!inputPath.StartsWith(normalizedBasePath, PathComparison()))
            {
                throw new InvalidDataException("ZIP input is outside the requested base path: " + inputPath);
            }
            string entryName = inputPath.Substring(normalizedBasePath.Length);
            if (string.IsNullOrWhiteSpace(entryName))
            {
                throw new InvalidDataException("ZIP entry name is empty: " + inputPath);
            }
            return entryName.Replace('\\', '/');
        }

        /// <summary>
        /// Rejects blank and rooted names, then resolves .. segments with GetFullPath and requires
        /// the result to stay under outputRoot. With root C:\out\, entry ../x.txt resolves to
        /// C:\x.txt and throws. outputRoot must already end in a separator.
        /// </summary>
        internal static string ResolveExtractionPath(string outputRoot, string entryName)
        {
            if (string.IsNullOrWhiteSpace(entryName) || Path.IsPathRooted(entryName))
            {
                throw new InvalidDataException("ZIP entry has an invalid path: " + entryName);
            }
            string targetPath = Path.GetFullPath(Path.Combine(outputRoot, entryName.Replace('/', Path.DirectorySeparatorChar)));
            if (!targetPath.StartsWith(outputRoot, PathComparison()))
            {
                throw new InvalidDataException("ZIP entry escapes the output directory: " + entryName);
            }
            return targetPath;
        }

        /// <summary>
        /// A trailing slash marks a directory entry; an entry whose Name is empty counts as one
        /// too.
        /// </summary>
        private static bool IsDirectoryEntry(ZipArchiveEntry entry)
        {
            return entry.FullName.EndsWith("/", StringComparison.Ordinal)
                || string.IsNullOrEmpty(entry.Name);
        }

        /// <summary>
        /// Clamps the file time into 1980 through 2107, the span the ZIP date field can hold, so
        /// very old or far-future files still get a storable time.
        /// </summary>
        private static void SetEntryTimestamp(ZipArchiveEntry entry, string inputPath)
        {
            DateTime timestamp = File.GetLastWriteTime(inputPath);
            if (timestamp.Year < 1980)
            {
                timestamp = new DateTime(1980, 1, 1, 0, 0, 0, DateTimeKind.Local);
            }
            else if (timestamp.Year > 2107)
            {
                timestamp = new DateTime(2107, 12, 31, 23, 59, 58, DateTimeKind.Local);
            }
            entry.LastWriteTime = timestamp;
        }

        /// <summary>
        /// Copies until Read returns 0, writing only the bytes actually read, since Read may return
        /// fewer than the buffer length.
        /// </summary>
        private static void CopyStream(Stream input, Stream output, byte[] buffer)
        {
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        private static bool PathsEqual(string left, string right)
        {
            return string.Equals(left, right, PathComparison());
        }

        /// <summary>
        /// Either separator counts as a terminator, so a path already ending in / is left as is.
        /// </summary>
        private static string EnsureTrailingSeparator(string path)
        {
            return path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                || path.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                ? path
                : path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Case-insensitive where the separator is a backslash, as on Windows, and case-sensitive
        /// elsewhere; every path prefix and equality test here uses it.
        /// </summary>
        private static StringComparison PathComparison()
        {
            return Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        }
    }
}
