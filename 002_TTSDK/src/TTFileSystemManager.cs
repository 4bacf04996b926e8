using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// 文件管理器。写、改名、删除、建目录的同步接口成功时返回 null 或空字符串，失败时返回错误信息；
    /// 读取失败返回 null。
    /// </summary>
    public abstract class TTFileSystemManager
    {
        private const string TAG = "TTFileSystemManager";
        private const string MigratedKey = "__ttsdk_playerprefs_migrated";

        /// <summary>
        /// 判断文件/目录是否存在
        /// </summary>
        public abstract bool AccessSync(string path);

        /// <summary>
        /// 获取文件信息，失败返回 null
        /// </summary>
        public abstract TTStatInfo StatSync(string path, bool recursive = false);

        /// <summary>
        /// 写文件，成功返回空字符串，失败返回错误信息
        /// </summary>
        public abstract string WriteFileSync(string filePath, byte[] data);

        /// <summary>
        /// 读文件，失败返回 null
        /// </summary>
        public abstract byte[] ReadFileSync(string filePath);

        /// <summary>
        /// 重命名文件，成功返回空字符串，失败返回错误信息
        /// </summary>
        public abstract string RenameFileSync(string srcPath, string destPath);

        /// <summary>
        /// 删除文件，成功返回空字符串，失败返回错误信息
        /// </summary>
        public abstract string UnlinkSync(string filePath);

        /// <summary>
        /// 创建目录，成功返回空字符串，失败返回错误信息
        /// </summary>
        public abstract string MkdirSync(string dirPath, bool recursive = false);

        /// <summary>
        /// 读取目录内的文件列表，失败返回 null
        /// </summary>
        public abstract string[] ReadDirSync(string dirPath);

        /// <summary>
        /// 容器的本地存储（TTStorage）只在容器内可用
        /// </summary>
        public static bool CanUseLocalStorage()
        {
            return TTSDKInner.s_IsInContainer;
        }

        /// <summary>
        /// 之前的 PlayerPrefs 数据是否已迁移到容器的本地存储
        /// </summary>
        public static bool IsDataMigrated()
        {
            return CanUseLocalStorage() && TTStorage.HasKeySync(MigratedKey);
        }

        /// <summary>
        /// 标记 PlayerPrefs 从此改用容器的本地存储，只做一次（Unity 的 PlayerPrefs 列不出已有的键，旧值留在原处）
        /// </summary>
        public static void MigratingData()
        {
            if (!CanUseLocalStorage() || IsDataMigrated())
            {
                return;
            }

            TTStorage.SetIntSync(MigratedKey, 1);
            TTSDKLog.Info(TAG, "PlayerPrefs data migrated to local storage");
        }

        /// <summary>
        /// 把 Unity 的 persistentDataPath 下的路径换成容器的 userdata 目录下的路径；容器外原样返回
        /// </summary>
        public static string FixFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !CanUseLocalStorage())
            {
                return filePath;
            }

            var persistentDataPath = Application.persistentDataPath;
            if (!string.IsNullOrEmpty(persistentDataPath) && filePath.StartsWith(persistentDataPath))
            {
                var userDataDir = TTUtils.GetUserdateDir();
                if (!string.IsNullOrEmpty(userDataDir))
                {
                    return userDataDir.TrimEnd('/') + filePath.Substring(persistentDataPath.Length);
                }
            }

            return filePath;
        }
    }
}
