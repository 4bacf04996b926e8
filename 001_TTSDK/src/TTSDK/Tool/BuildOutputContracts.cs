/*
 * The checks the build runs on the folders it writes, beside DirectoryReplacementTransaction:
 * BuildOutputPathContract accepts an output folder only when replacing it cannot touch the project
 * (not a filesystem root, not the project folder or one above it, not inside Assets) and tells
 * directories apart by their physical identity (device and inode), so a folder swapped in under the
 * same path is noticed. ByteAudioOutputOwnershipContract owns the audio mirror folder of a build
 * (prepared for replacement when audio is copied, for removal otherwise) and copies the project's
 * audio files into it. PluginBundleProvenanceContract checks that plugin.js matches the size and
 * SHA-256 recorded in plugin.provenance.json.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK.Tool
{
    internal static class BuildOutputPathContract
    {
        /// <summary>
        /// Which physical directory a path named when it was read.
        /// </summary>
        internal readonly record struct PhysicalDirectoryIdentity(ulong Device, ulong Inode, string FallbackKey);

        [DllImport("libc", EntryPoint = "stat", SetLastError = true)]
        private static extern int Stat(string path, byte[] buffer);

        /// <summary>
        /// Reads the directory's device and inode (on Windows, which has no inodes here, its
        /// creation time stands in). Throws DirectoryNotFoundException when path is no directory.
        /// </summary>
        internal static PhysicalDirectoryIdentity GetPhysicalDirectoryIdentity(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                throw new DirectoryNotFoundException("[TTSDK] Not a directory: " + path);
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return new PhysicalDirectoryIdentity(0, 0,
                    Directory.GetCreationTimeUtc(path).Ticks.ToString());
            // struct stat starts with st_dev and st_ino (8 bytes each) on 64-bit Linux and macOS
            // has st_dev (4 bytes) then st_mode, st_nlink and st_ino at 8.
            var buffer = new byte[512];
            if (Stat(path, buffer) != 0)
                throw new IOException("[TTSDK] Cannot stat directory '" + path + "' (errno " +
                                      Marshal.GetLastPInvokeError() + ").");
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return new PhysicalDirectoryIdentity(BitConverter.ToUInt32(buffer, 0),
                    BitConverter.ToUInt64(buffer, 8), null);
            return new PhysicalDirectoryIdentity(BitConverter.ToUInt64(buffer, 0),
                BitConverter.ToUInt64(buffer, 8), null);
        }

        /// <summary>
        /// Returns the full path of a build output folder after checking it: not empty, not a
        /// filesystem root, not the project folder or a folder above it, not Assets or inside it.
        /// A path that differs from the configured build folder is allowed and logged. With commit
        /// set the check is repeated on the physical folder an existing link points to, since that
        /// is where the build will write.
        /// </summary>
        internal static string Validate(string outputPath, string configuredOutputDir, string buildDir,
            string dataPath, bool commit = true)
        {
            if (string.IsNullOrWhiteSpace(outputPath))
                throw new ArgumentException("[TTSDK] Build output path cannot be empty.", "outputPath");
            var projectDir = Path.GetFullPath(Path.Combine(dataPath, ".."));
            var fullPath = Path.GetFullPath(outputPath, projectDir);
            CheckOutsideProjectSources(fullPath, projectDir, dataPath);
            if (commit && Directory.Exists(fullPath))
            {
                var target = new DirectoryInfo(fullPath).ResolveLinkTarget(true);
                if (target != null)
                    CheckOutsideProjectSources(Path.GetFullPath(target.FullName), projectDir, dataPath);
            }

            var expected = string.IsNullOrWhiteSpace(buildDir) ? configuredOutputDir : buildDir;
            if (!string.IsNullOrWhiteSpace(expected) &&
                !SamePath(Path.GetFullPath(expected, projectDir), fullPath))
                Debug.Log("[TTSDK] Build output path " + fullPath + " differs from the configured " + expected);
            return fullPath;
        }

        private static void CheckOutsideProjectSources(string fullPath, string projectDir, string dataPath)
        {
            var trimmed = Trim(fullPath);
            var root = Path.GetPathRoot(fullPath);
            if (root != null && SamePath(trimmed, Trim(root)))
                throw new InvalidOperationException("[TTSDK] Build output cannot be a filesystem root: " + fullPath);
            if (IsSameOrInside(projectDir, trimmed))
                throw new InvalidOperationException(
                    "[TTSDK] Build output cannot be the project folder or a folder above it: " + fullPath);
            if (IsSameOrInside(trimmed, Trim(Path.GetFullPath(dataPath))))
                throw new InvalidOperationException("[TTSDK] Build output cannot be inside Assets: " + fullPath);
        }

        private static string Trim(string path)
        {
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private static bool SamePath(string a, string b)
        {
            return string.Equals(Trim(a), Trim(b), PathComparison);
        }

        /// <summary>
        /// True when path is dir or lies under it.
        /// </summary>
        private static bool IsSameOrInside(string path, string dir)
        {
            path = Trim(path);
            dir = Trim(dir);
            return SamePath(path, dir) ||
                   path.StartsWith(dir + Path.DirectorySeparatorChar, PathComparison);
        }

        private static StringComparison PathComparison
        {
            get
            {
                return RuntimeInformation.IsOSPlatform(OSPlatform.Linux)
                    ? StringComparison.Ordinal
                    : StringComparison.OrdinalIgnoreCase;
            }
        }
    }

    internal static class ByteAudioOutputOwnershipContract
    {
        /// <summary>
        /// With copying on, the mirror folder gets a replacement transaction for the new copies;
        /// with it off, an earlier mirror is prepared for removal. Either way a folder holding
        /// anything but audio files with the given extensions is not the build's to replace and is
        /// refused. Returns null when copying is off and there is no mirror.
        /// </summary>
        internal static DirectoryReplacementTransaction Prepare(string audioOutputDir, bool useByteAudioAPI,
            string dataPath, string[] extensions)
        {
            // The transaction's backup and claim are siblings of the folder itself, not of a
            // trailing separator.
            audioOutputDir = Path.TrimEndingDirectorySeparator(audioOutputDir);
            if (Directory.Exists(audioOutputDir))
            {
                var foreign = Directory.GetFiles(audioOutputDir, "*", SearchOption.AllDirectories)
                    .FirstOrDefault(file => !IsAudio(file, extensions));
                if (foreign != null)
                    throw new InvalidOperationException(
                        "[TTSDK] Audio output folder holds a file the build does not own: " + foreign);
            }
            else if (File.Exists(audioOutputDir))
            {
                throw new IOException("[TTSDK] Audio output path is a file: " + audioOutputDir);
            }

            if (useByteAudioAPI)
                return DirectoryReplacementTransaction.Prepare(audioOutputDir);
            return Directory.Exists(audioOutputDir)
                ? DirectoryReplacementTransaction.PrepareForRemoval(audioOutputDir)
                : null;
        }

        /// <summary>
        /// Copies every audio file under the project's Assets into the mirror folder at the same
        /// relative path, and returns how many were copied.
        /// </summary>
        internal static int CopyAudioMirror(string dataPath, string audioOutputDir, string[] extensions)
        {
            var count = 0;
            if (!Directory.Exists(dataPath)) return 0;
            foreach (var file in Directory.GetFiles(dataPath, "*", SearchOption.AllDirectories))
            {
                if (!IsAudio(file, extensions)) continue;
                var target = Path.Combine(audioOutputDir, Path.GetRelativePath(dataPath, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
                count++;
            }

            return count;
        }

        private static bool IsAudio(string file, string[] extensions)
        {
            var ext = Path.GetExtension(file);
            return extensions.Any(e => string.Equals(e, ext, StringComparison.OrdinalIgnoreCase));
        }
    }

    internal static class PluginBundleProvenanceContract
    {
        private const string PluginFileName = "plugin.js";
        private const string ProvenanceFileName = "plugin.provenance.json";

        internal static void ValidateTemplate(string templateDir)
        {
            ValidateFiles(Path.Combine(templateDir, PluginFileName), Path.Combine(templateDir, ProvenanceFileName));
        }

        /// <summary>
        /// plugin.js must be non-empty and match the "size" and "sha256" of its provenance file.
        /// </summary>
        internal static void ValidateFiles(string pluginPath, string provenancePath)
        {
            if (!File.Exists(pluginPath))
                throw new FileNotFoundException("[TTSDK] Plugin bundle is missing: " + pluginPath, pluginPath);
            if (!File.Exists(provenancePath))
                throw new FileNotFoundException("[TTSDK] Plugin provenance is missing: " + provenancePath,
                    provenancePath);
            var bytes = File.ReadAllBytes(pluginPath);
            if (bytes.Length == 0)
                throw new InvalidDataException("[TTSDK] Plugin bundle is empty: " + pluginPath);
            var provenance = BuildArtifactValidator.ParseGeneratedJson(ProvenanceFileName,
                File.ReadAllText(provenancePath));
            if (!provenance.ContainsKey("sha256") || !provenance.ContainsKey("size"))
                throw new InvalidDataException("[TTSDK] Plugin provenance lacks size or sha256: " + provenancePath);
            var sha256 = Convert.ToHexString(SHA256.HashData(bytes));
            if (!string.Equals(sha256, provenance["sha256"].ToString(), StringComparison.OrdinalIgnoreCase) ||
                bytes.Length.ToString() != provenance["size"].ToString())
                throw new InvalidDataException("[TTSDK] Plugin bundle does not match its provenance: " + pluginPath);
        }
    }
}
