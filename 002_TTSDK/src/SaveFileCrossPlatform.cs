/*
 * Implements crash-tolerant save publishing over two interchangeable stores. One store wraps the
 * SDK file system and the other wraps System.IO. Each reports errors as strings, where null or
 * empty means success. SaveFileContract writes new data to a temporary file and moves any existing
 * save aside as a backup. It then renames the temporary file into place and deletes the backup
 * only after the published length checks out. PrepareForRead and the pre-publish step recover a
 * save left in backup by an interrupted attempt and clear stale leftovers. ResolveSaveName keeps
 * names to a single file component with room for both suffixes.
 */
using System;
using System.IO;
using System.Text;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// The string-returning methods give an error message on failure and null or empty on success.
    /// GetLength returns -1 when the size cannot be read.
    /// </summary>
    internal interface ISaveFileStore
    {
        bool Exists(string path);
        long GetLength(string path);
        string WriteAllBytes(string path, byte[] data);
        string Move(string sourcePath, string destinationPath);
        string Delete(string path);
    }

    internal sealed class TTSaveFileStore : ISaveFileStore
    {
        private readonly TTFileSystemManager _fileSystem;

        internal TTSaveFileStore(TTFileSystemManager fileSystem)
        {
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public bool Exists(string path)
        {
            return _fileSystem.AccessSync(path);
        }

        public long GetLength(string path)
        {
            var stat = _fileSystem.StatSync(path, false);
            // A missing stat becomes -1, which can never equal a real data length, so callers see
            // a mismatch.
            return stat == null ? -1 : stat.size;
        }

        public string WriteAllBytes(string path, byte[] data)
        {
            return _fileSystem.WriteFileSync(path, data);
        }

        public string Move(string sourcePath, string destinationPath)
        {
            return _fileSystem.RenameFileSync(sourcePath, destinationPath);
        }

        public string Delete(string path)
        {
            return _fileSystem.UnlinkSync(path);
        }
    }

    internal sealed class LocalSaveFileStore : ISaveFileStore
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public long GetLength(string path)
        {
            // Returns -1 for a missing file, matching the other store's contract.
            return File.Exists(path) ? new FileInfo(path).Length : -1;
        }

        public string WriteAllBytes(string path, byte[] data)
        {
            // Exceptions are turned into their message so this store follows the same error-string
            // contract as the other one.
            try
            {
                File.WriteAllBytes(path, data);
                return string.Empty;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        public string Move(string sourcePath, string destinationPath)
        {
            try
            {
                // The two-argument File.Move throws when the destination already exists. This is
                // why the contract deletes or moves files out of the way before each rename.
                File.Move(sourcePath, destinationPath);
                return string.Empty;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        public string Delete(string path)
        {
            try
            {
                File.Delete(path);
                return string.Empty;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }
    }

    internal static class SaveFileContract
    {
        internal const string TemporarySuffix = ".ttsdk.tmp";
        internal const string BackupSuffix = ".ttsdk.bak";
        /// <summary>
        /// Byte limit applied to the name plus the longer reserved suffix.
        /// </summary>
        internal const int MaxFileNameUtf8Bytes = 255;

        /// <summary>
        /// Rejects ".", "..", slashes, backslashes, colons, NUL and names ending in a reserved
        /// suffix. Both suffixes are 10 ASCII bytes, so names may use at most 245 UTF-8 bytes. For
        /// example, 82 three-byte characters make 246 bytes and are rejected.
        /// </summary>
        internal static string ResolveSaveName(Type dataType, string saveName)
        {
            if (dataType == null) throw new ArgumentNullException(nameof(dataType));
            // A null or empty saveName falls back to the type name. An explicit whitespace name is
            // not empty, so it reaches the check below and is rejected.
            var name = string.IsNullOrEmpty(saveName) ? dataType.Name : saveName;
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Save name cannot be empty or whitespace.", nameof(saveName));
            if (name == "." || name == ".." || name.IndexOf('/') >= 0 ||
                name.IndexOf('\\') >= 0 || name.IndexOf(':') >= 0 || name.IndexOf('\0') >= 0)
                throw new ArgumentException("Save name must be a single file name without a scheme or path traversal.", nameof(saveName));
            if (name.EndsWith(TemporarySuffix, StringComparison.Ordinal) ||
                name.EndsWith(BackupSuffix, StringComparison.Ordinal))
                throw new ArgumentException("Save name uses an SDK-reserved transaction suffix.", nameof(saveName));
            int maxSuffixBytes = Math.Max(
                Encoding.UTF8.GetByteCount(TemporarySuffix),
                Encoding.UTF8.GetByteCount(BackupSuffix));
            if (Encoding.UTF8.GetByteCount(name) + maxSuffixBytes > MaxFileNameUtf8Bytes)
                throw new ArgumentException($"Save name is too long after reserving space for SDK transaction artifacts. Maximum UTF-8 bytes={MaxFileNameUtf8Bytes - maxSuffixBytes}.", nameof(saveName));
            return name;
        }

        /// <summary>
        /// Computes the storage total after replacing one file. For example, current 1000, existing
        /// 300 and incoming 500 give 1200, which fails a 1024 limit but is still reported in
        /// projectedBytes. Negative inputs, an existing size larger than the total, or overflow
        /// return false with -1.
        /// </summary>
        internal static bool TryComputeProjectedSize(
            long currentTotalBytes,
            long existingFileBytes,
            long incomingBytes,
            long maximumBytes,
            out long projectedBytes)
        {
            projectedBytes = -1L;
            if (currentTotalBytes < 0 || existingFileBytes < 0 || incomingBytes < 0 ||
                maximumBytes < 0 || existingFileBytes > currentTotalBytes)
                return false;
            try
            {
                projectedBytes = checked(currentTotalBytes - existingFileBytes + incomingBytes);
                return projectedBytes <= maximumBytes;
            }
            catch (OverflowException)
            {
                projectedBytes = -1L;
                return false;
            }
        }

        /// <summary>
        /// Returns whether a save exists after cleanup. A failed recovery returns false even if the
        /// backup is still present.
        /// </summary>
        internal static bool PrepareForRead(
            ISaveFileStore store,
            string finalPath,
            Action<string> warn)
        {
            ValidateArguments(store, finalPath);
            var temporaryPath = finalPath + TemporarySuffix;
            var backupPath = finalPath + BackupSuffix;
            // The final file is missing but a backup exists, which means an earlier publish
            // stopped after moving the old save aside. The backup is moved back into place.
            if (!store.Exists(finalPath) && store.Exists(backupPath))
            {
                var recover = store.Move(backupPath, finalPath);
                if (!Succeeded(recover))
                {
                    warn?.Invoke($"Recovering the previous save failed: {recover}");
                    return false;
                }
            }
            // When both files exist, the final file is treated as the committed copy and the
            // backup as stale.
            if (store.Exists(finalPath) && store.Exists(backupPath))
                DeleteBestEffort(store, backupPath, warn);
            if (store.Exists(temporaryPath))
                DeleteBestEffort(store, temporaryPath, warn);
            return store.Exists(finalPath);
        }

        /// <summary>
        /// Returns true only when the new bytes are in place at finalPath with the expected length.
        /// Every earlier failure tries to leave the previous save at finalPath.
        /// </summary>
        internal static bool TryPublish(
            ISaveFileStore store,
            string finalPath,
            byte[] data,
            Action<string> warn)
        {
            ValidateArguments(store, finalPath);
            if (data == null) throw new ArgumentNullException(nameof(data));
            var temporaryPath = finalPath + TemporarySuffix;
            var backupPath = finalPath + BackupSuffix;
            // Leftovers that cannot be deleted abort the publish before anything is written,
            // because the renames below cannot overwrite them.
            if (!PrepareTransactionPaths(store, finalPath, temporaryPath, backupPath, warn))
                return false;

            var write = store.WriteAllBytes(temporaryPath, data);
            if (!Succeeded(write))
            {
                warn?.Invoke($"Writing the temporary save failed: {write}");
                DeleteBestEffort(store, temporaryPath, warn);
                return false;
            }
            // Comparing lengths catches a write that reported success but stored fewer bytes.
            var temporaryLength = store.GetLength(temporaryPath);
            if (temporaryLength != data.Length)
            {
                warn?.Invoke($"Temporary save length mismatch. Expected {data.Length}, actual {temporaryLength}.");
                DeleteBestEffort(store, temporaryPath, warn);
                return false;
            }

            // Records whether a previous save existed, so a rollback only restores a backup that
            // this attempt created.
            var hadPreviousSave = store.Exists(finalPath);
            if (hadPreviousSave)
            {
                var moveToBackup = store.Move(finalPath, backupPath);
                if (!Succeeded(moveToBackup))
                {
                    warn?.Invoke($"Moving the previous save to backup failed: {moveToBackup}");
                    DeleteBestEffort(store, temporaryPath, warn);
                    return false;
                }
            }

            var publish = store.Move(temporaryPath, finalPath);
            if (!Succeeded(publish))
            {
                warn?.Invoke($"Publishing the new save failed: {publish}");
                // The backup is restored first, then the temporary file is cleared if the rename
                // left it behind.
                RestoreBackup(store, finalPath, backupPath, hadPreviousSave, warn);
                DeleteBestEffort(store, temporaryPath, warn);
                return false;
            }

            var finalLength = store.GetLength(finalPath);
            if (finalLength != data.Length)
            {
                warn?.Invoke($"Published save length mismatch. Expected {data.Length}, actual {finalLength}.");
                // The temporary file has already been renamed, so rollback deletes the short
                // published file and moves the backup back.
                RestoreBackup(store, finalPath, backupPath, hadPreviousSave, warn);
                return false;
            }
            // The backup is dropped only after the published length is verified. A failed delete
            // only warns, and the leftover is cleared by the next prepare step.
            if (hadPreviousSave && store.Exists(backupPath))
                DeleteBestEffort(store, backupPath, warn);
            return true;
        }

        /// <summary>
        /// Attempts all three paths even if one fails. Failures are only reported through warn.
        /// </summary>
        internal static void DeleteArtifacts(ISaveFileStore store, string finalPath, Action<string> warn)
        {
            ValidateArguments(store, finalPath);
            DeleteBestEffort(store, finalPath, warn);
            DeleteBestEffort(store, finalPath + TemporarySuffix, warn);
            DeleteBestEffort(store, finalPath + BackupSuffix, warn);
        }

        /// <summary>
        /// Same recovery as PrepareForRead, but any delete that fails stops the publish.
        /// </summary>
        private static bool PrepareTransactionPaths(
            ISaveFileStore store,
            string finalPath,
            string temporaryPath,
            string backupPath,
            Action<string> warn)
        {
            if (!store.Exists(finalPath) && store.Exists(backupPath))
            {
                var recover = store.Move(backupPath, finalPath);
                if (!Succeeded(recover))
                {
                    warn?.Invoke($"Recovering the previous save before publishing failed: {recover}");
                    return false;
                }
            }
            if (store.Exists(finalPath) && store.Exists(backupPath) && !DeleteChecked(store, backupPath, warn))
                return false;
            if (store.Exists(temporaryPath) && !DeleteChecked(store, temporaryPath, warn))
                return false;
            return true;
        }

        /// <summary>
        /// The rejected file must be removed first because the rename cannot overwrite it. If that
        /// removal fails, the backup is left untouched for later recovery.
        /// </summary>
        private static void RestoreBackup(
            ISaveFileStore store,
            string finalPath,
            string backupPath,
            bool hadFinal,
            Action<string> warn)
        {
            if (store.Exists(finalPath) && !DeleteChecked(store, finalPath, warn))
            {
                warn?.Invoke("Cannot remove the rejected save; backup was not restored.");
                return;
            }
            if (!hadFinal || !store.Exists(backupPath))
                return;
            var restore = store.Move(backupPath, finalPath);
            if (!Succeeded(restore))
                warn?.Invoke($"Restoring the previous save failed: {restore}");
        }

        /// <summary>
        /// A path that is already absent counts as deleted.
        /// </summary>
        private static bool DeleteChecked(ISaveFileStore store, string path, Action<string> warn)
        {
            if (!store.Exists(path)) return true;
            var error = store.Delete(path);
            if (Succeeded(error)) return true;
            warn?.Invoke($"Deleting save artifact failed: {error}");
            return false;
        }

        private static void DeleteBestEffort(ISaveFileStore store, string path, Action<string> warn)
        {
            DeleteChecked(store, path, warn);
        }

        /// <summary>
        /// Null and empty both mean success under the store contract.
        /// </summary>
        private static bool Succeeded(string error)
        {
            return string.IsNullOrEmpty(error);
        }

        private static void ValidateArguments(ISaveFileStore store, string finalPath)
        {
            if (store == null) throw new ArgumentNullException(nameof(store));
            if (string.IsNullOrWhiteSpace(finalPath))
                throw new ArgumentException("Final save path cannot be empty.", nameof(finalPath));
        }
    }
}
