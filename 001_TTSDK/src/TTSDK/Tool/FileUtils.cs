/*
 * Static file-system helpers that check folders, list zip entries and format a file's size and
 * modification time for display. Each method reads the disk directly and keeps no state.
 */
using System;
using System.IO;  
using System.Linq;
using System.IO.Compression;
using System.Collections.Generic;

namespace TTSDK.Tool
{   
    public static class FileUtils
    {
        /// <summary>
        /// 检查文件夹是否为空
        /// </summary>
        public static bool IsFolderEmpty(string folderPath)
        {
            // A missing folder counts as empty rather than raising an error.
            if (!Directory.Exists(folderPath))
                return true;

            return Directory.GetFiles(folderPath).Length == 0 &&
                   Directory.GetDirectories(folderPath).Length == 0;
        }

        /// <summary>
        /// 检查文件夹是否包含指定子文件夹（不区分大小写）
        /// </summary>
        public static bool ContainsSubfolder(string parentFolderPath, string targetFolderName)
        {
            // Unlike IsFolderEmpty, a missing parent throws. Only direct children are compared, by
            // their last path segment and ignoring case.
            if (!Directory.Exists(parentFolderPath))
                throw new DirectoryNotFoundException($"目录不存在: {parentFolderPath}");

            string[] subfolders = Directory.GetDirectories(parentFolderPath);
            foreach (var subfolder in subfolders)
            {
                if (Path.GetFileName(subfolder).Equals(targetFolderName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public static bool DirEmpty(string dir)
        {
            // Returns true when at least one file sits directly in dir; subfolders are not
            // examined, and a missing dir throws.
            return Directory.GetFiles(dir,"*", SearchOption.TopDirectoryOnly).Any();
        }
    
        
        /// <summary>
        /// 获取ZIP文件中所有文件的名称（不解压）
        /// </summary>
        /// <param name="zipFilePath">ZIP文件路径</param>
        /// <returns>文件名称列表（相对路径）</returns>
        public static List<string> GetFileNamesInZip(string zipFilePath)
        {
            List<string> fileNames = new List<string>();
            
            using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
            {
                // 遍历所有条目（包括文件和文件夹）
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // FullName is the path inside the archive; folder entries are included too,
                    // usually ending in a slash.
                    fileNames.Add(entry.FullName);
                }
            }
            
            return fileNames;
        }
        
        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <returns>文件大小，带单位（B、KB或MB）</returns>
        public static string GetFileSize(string filePath)
        {
            long length = new System.IO.FileInfo(filePath).Length;
            // Uses binary units with two decimals, e.g. 1023 gives 1023B, 1536 gives 1.50KB and
            // 3145728 gives 3.00MB. The decimal separator follows the current culture.
            if (length < 1024)
            {
                return length.ToString() + "B";
            }
            else if (length < 1024 * 1024)
            {
                double kb = length / 1024.0;
                return $"{kb:0.00}KB";
            }
            else
            {
                double mb = length / (1024.0 * 1024.0);
                return $"{mb:0.00}MB";
            }
        }
        
        /// <summary>
        /// 获取文件的最后修改时间 yyyy-MM-dd HH:mm:ss 格式
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetFileLastUpdateTime(string filePath)
        {
            // Local time. For a missing file .NET returns a fixed earliest time instead of
            // throwing, so a formatted string comes back either way.
            return System.IO.File.GetLastWriteTime(filePath).ToString("yyyy-MM-dd HH:mm:ss");
            
        }
    }

}
