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

            return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
        }

        public override bool AccessSync(string path)
        {
            try
            {
                var localPath = GetLocalPath(path);
                return File.Exists(localPath) || Directory.Exists(localPath);
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "AccessSync failed: " + e.Message);
                return false;
            }
        }

        public override TTStatInfo StatSync(string path, bool recursive = false)
        {
            try
            {
                var localPath = GetLocalPath(path);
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

                TTSDKLog.Error(TAG, "StatSync failed: no such file or directory " + path);
                return null;
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "StatSync failed: " + e.Message);
                return null;
            }
        }

        public override string WriteFileSync(string filePath, byte[] data)
        {
            try
            {
                File.WriteAllBytes(GetLocalPath(filePath), data ?? Array.Empty<byte>());
                TTAPIMock.ResetUserDataSize();
                return string.Empty;
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "WriteFileSync failed: " + e.Message);
                return e.Message;
            }
        }

        public override byte[] ReadFileSync(string filePath)
        {
            try
            {
                return File.ReadAllBytes(GetLocalPath(filePath));
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "ReadFileSync failed: " + e.Message);
                return null;
            }
        }

        public override string RenameFileSync(string srcPath, string destPath)
        {
            try
            {
                File.Move(GetLocalPath(srcPath), GetLocalPath(destPath), true);
                TTAPIMock.ResetUserDataSize();
                return string.Empty;
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "RenameFileSync failed: " + e.Message);
                return e.Message;
            }
        }

        public override string UnlinkSync(string filePath)
        {
            try
            {
                var localPath = GetLocalPath(filePath);
                if (!File.Exists(localPath))
                {
                    throw new FileNotFoundException("no such file " + filePath);
                }
                File.Delete(localPath);
                TTAPIMock.ResetUserDataSize();
                return string.Empty;
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "UnlinkSync failed: " + e.Message);
                return e.Message;
            }
        }

        public override string MkdirSync(string dirPath, bool recursive = false)
        {
            try
            {
                var localPath = GetLocalPath(dirPath);
                if (!recursive && !Directory.Exists(Path.GetDirectoryName(localPath)))
                {
                    throw new DirectoryNotFoundException("no such directory " + Path.GetDirectoryName(dirPath));
                }
                Directory.CreateDirectory(localPath);
                TTAPIMock.ResetUserDataSize();
                return string.Empty;
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "MkdirSync failed: " + e.Message);
                return e.Message;
            }
        }

        public override string[] ReadDirSync(string dirPath)
        {
            try
            {
                var entries = Directory.GetFileSystemEntries(GetLocalPath(dirPath));
                for (var i = 0; i < entries.Length; i++)
                {
                    entries[i] = Path.GetFileName(entries[i]);
                }
                return entries;
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "ReadDirSync failed: " + e.Message);
                return null;
            }
        }
    }
}
