/*
 * Implements the file manager with System.IO on the local disk. Each method resolves its path with
 * GetLocalPath and runs inside Run, which logs any exception and turns it into a failure value.
 * AccessSync then gives false, and StatSync, ReadFileSync and ReadDirSync give null. Write,
 * rename, unlink and mkdir go through Change, which returns an empty string on success or the
 * exception's message. A null or empty path throws inside that wrapper, so it too becomes a
 * failure value rather than escaping.
 */
using System;
using System.IO;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// 编辑器下的文件管理器：直接读写本机文件系统，相对路径以 userdata 目录（Application.persistentDataPath）为根。
    /// </summary>
    public class TTFileSystemManagerDefault : TTFileSystemManager
    {
        private const string TAG = "TTFileSystemManagerDefault";

        public static readonly TTFileSystemManagerDefault Instance = new TTFileSystemManagerDefault();

        private static string GetLocalPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("path is null or empty");
            }

            // A rooted path is used as is; "saves/a.bin" becomes persistentDataPath/saves/a.bin.
            return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
        }

        /// <summary>
        /// Runs one file operation; an exception is logged under the operation's name and turned
        /// into the failure value.
        /// </summary>
        private static T Run<T>(string operation, Func<T> action, Func<Exception, T> onFail)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, operation + " failed: " + e.Message);
                return onFail(e);
            }
        }

        /// <summary>
        /// A change of the folder: empty string on success, the error message on failure.
        /// </summary>
        private static string Change(string operation, Action change)
        {
            return Run(operation, () =>
            {
                change();
                // Runs only after the change succeeds, so a failed write or delete leaves the user
                // data size alone.
                TTAPIMock.ResetUserDataSize();
                return string.Empty;
            }, e => e.Message);
        }

        public override bool AccessSync(string path)
        {
            return Run(nameof(AccessSync), () =>
            {
                var localPath = GetLocalPath(path);
                return File.Exists(localPath) || Directory.Exists(localPath);
            }, _ => false);
        }

        public override TTStatInfo StatSync(string path, bool recursive = false)
        {
            return Run(nameof(StatSync), () =>
            {
                var localPath = GetLocalPath(path);
                // A file reports its length. A directory reports 0 unless recursive is set; then
                // it reports the sum of the lengths of all files below it, at every depth.
                if (File.Exists(localPath))
                {
                    return new TTStatInfo { size = new FileInfo(localPath).Length };
                }

                if (Directory.Exists(localPath))
                {
                    long size = 0;
                    if (recursive)
                    {
                        foreach (var file in new DirectoryInfo(localPath).GetFiles("*", SearchOption.AllDirectories))
                        {
                            size += file.Length;
                        }
                    }
                    return new TTStatInfo { size = size };
                }

                // Neither a file nor a directory: this is logged here, because returning null does
                // not pass through Run's catch.
                TTSDKLog.Error(TAG, "StatSync failed: no such file or directory " + path);
                return null;
            }, _ => null);
        }

        public override string WriteFileSync(string filePath, byte[] data)
        {
            // Null data writes an empty file, and an existing file is overwritten. A missing
            // parent directory makes WriteAllBytes throw, and its message is returned.
            return Change(nameof(WriteFileSync), () => File.WriteAllBytes(GetLocalPath(filePath), data ?? Array.Empty<byte>()));
        }

        public override byte[] ReadFileSync(string filePath)
        {
            return Run(nameof(ReadFileSync), () => File.ReadAllBytes(GetLocalPath(filePath)), _ => null);
        }

        public override string RenameFileSync(string srcPath, string destPath)
        {
            // The overwrite flag lets an existing destination file be replaced instead of failing.
            return Change(nameof(RenameFileSync), () => File.Move(GetLocalPath(srcPath), GetLocalPath(destPath), true));
        }

        public override string UnlinkSync(string filePath)
        {
            return Change(nameof(UnlinkSync), () =>
            {
                var localPath = GetLocalPath(filePath);
                // File.Delete does not throw for a missing file, so this check makes deleting a
                // nonexistent path fail with a message.
                if (!File.Exists(localPath))
                {
                    throw new FileNotFoundException("no such file " + filePath);
                }
                File.Delete(localPath);
            });
        }

        public override string MkdirSync(string dirPath, bool recursive = false)
        {
            return Change(nameof(MkdirSync), () =>
            {
                var localPath = GetLocalPath(dirPath);
                // With recursive false the parent must already exist, because CreateDirectory
                // would otherwise create every missing level. For "a/b/c" with no "a", the call
                // returns "no such directory a/b"; with recursive true it creates a, a/b and
                // a/b/c. An existing directory succeeds and returns an empty string.
                if (!recursive && !Directory.Exists(Path.GetDirectoryName(localPath)))
                {
                    throw new DirectoryNotFoundException("no such directory " + Path.GetDirectoryName(dirPath));
                }
                Directory.CreateDirectory(localPath);
            });
        }

        public override string[] ReadDirSync(string dirPath)
        {
            return Run(nameof(ReadDirSync), () =>
            {
                var entries = Directory.GetFileSystemEntries(GetLocalPath(dirPath));
                for (var i = 0; i < entries.Length; i++)
                {
                    // Only names are returned, files and subdirectories alike, in the order the
                    // file system lists them.
                    entries[i] = Path.GetFileName(entries[i]);
                }
                return entries;
            }, _ => null);
        }
    }
}
