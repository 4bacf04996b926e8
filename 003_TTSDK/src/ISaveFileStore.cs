/*
 * Saves files by writing to a temporary file and then swapping it with a backup, so a crash or
 * failed step leaves either the previous save or the new one in place. ISaveFileStore reduces file
 * access to five synchronous calls, and TTSaveFileStore forwards them to TTFileSystemManager.
 * SaveFileContract validates save names and quota sizes. It works on three paths derived from one
 * final path: the final path, the final path plus .ttsdk.tmp, and the final path plus .ttsdk.bak.
 * Readers call PrepareForRead before reading, which completes or discards an interrupted publish;
 * writers call TryPublish, which makes the same repair strictly before writing. The three classes
 * at the end hold the result fields and callbacks of a game club data request.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine.Scripting;

namespace TTSDK
{
    /// <summary>
    /// WriteAllBytes, Move and Delete return null or an empty string on success and an error
    /// message otherwise, as Succeeded checks.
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
            // A null manager throws here, so every forwarding method below can use it unchecked.
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public bool Exists(string path)
        {
            return _fileSystem.AccessSync(path);
        }

        public long GetLength(string path)
        {
            var statInfo = _fileSystem.StatSync(path, false);
            // -1 reports a file that cannot be statted without throwing; TryPublish's length
            // checks then fail, because an array length is never negative.
            return statInfo == null ? -1L : statInfo.size;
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

    internal static class SaveFileContract
    {
        /// <summary>
        /// Both suffixes are appended to the final path, so user names ending in them are rejected
        /// below to keep one save from colliding with another save's artifacts.
        /// </summary>
        internal const string TemporarySuffix = ".ttsdk.tmp";
        internal const string BackupSuffix = ".ttsdk.bak";
        internal const int MaxFileNameUtf8Bytes = 255;

        internal static string ResolveSaveName(Type dataType, string saveName)
        {
            if (dataType == null)
            {
                throw new ArgumentNullException(nameof(dataType));
            }

            // A null or empty saveName falls back to the type's simple name, e.g. a class
            // PlayerData saves as "PlayerData". A whitespace-only name is not replaced and throws
            // below.
            string resolvedName = string.IsNullOrEmpty(saveName) ? dataType.Name : saveName;
            if (string.IsNullOrWhiteSpace(resolvedName))
            {
                throw new ArgumentException("Save name cannot be empty or whitespace.", nameof(saveName));
            }

            // MiniGame APIs accept single-file names, not URL schemes or path traversal segments.
            if (resolvedName == "." || resolvedName == ".."
                || resolvedName.IndexOf('/') >= 0
                || resolvedName.IndexOf('\\') >= 0
                || resolvedName.IndexOf(':') >= 0
                || resolvedName.IndexOf('\0') >= 0)
            {
                throw new ArgumentException(
                    "Save name must be a single file name without a scheme or path traversal.",
                    nameof(saveName));
            }

            if (resolvedName.EndsWith(TemporarySuffix, StringComparison.Ordinal)
                || resolvedName.EndsWith(BackupSuffix, StringComparison.Ordinal))
            {
                throw new ArgumentException(
                    "Save name uses an SDK-reserved transaction suffix.",
                    nameof(saveName));
            }

            // Both suffixes are 10 UTF-8 bytes, which leaves 245 bytes for the name. A
            // 245-character ASCII name passes and 246 throws; 82 three-byte CJK characters (246
            // bytes) also throw.
            int reservedSuffixBytes = Math.Max(
                Encoding.UTF8.GetByteCount(TemporarySuffix),
                Encoding.UTF8.GetByteCount(BackupSuffix));
            int maximumBaseNameBytes = MaxFileNameUtf8Bytes - reservedSuffixBytes;
            int actualBaseNameBytes = Encoding.UTF8.GetByteCount(resolvedName);
            if (actualBaseNameBytes + reservedSuffixBytes > MaxFileNameUtf8Bytes)
            {
                throw new ArgumentException(
                    "Save name is too long after reserving space for SDK transaction artifacts. Maximum UTF-8 bytes="
                    + maximumBaseNameBytes.ToString(CultureInfo.InvariantCulture)
                    + ".",
                    nameof(saveName));
            }

            return resolvedName;
        }

        /// <summary>
        /// Projects total storage after one file is replaced: the current total, minus the old
        /// file's size, plus the new data. Example: total 1000, existing 200, incoming 500 and
        /// maximum 1200 give 1300 and false, and projectedBytes stays 1300 so the caller can report
        /// it. Negative inputs, an existing size above the total, or a checked overflow return
        /// false with -1.
        /// </summary>
        internal static bool TryComputeProjectedSize(
            long currentTotalBytes,
            long existingFileBytes,
            long incomingBytes,
            long maximumBytes,
            out long projectedBytes)
        {
            projectedBytes = -1L;
            if (currentTotalBytes < 0L || existingFileBytes < 0L || incomingBytes < 0L
                || maximumBytes < 0L || existingFileBytes > currentTotalBytes)
            {
                return false;
            }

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
        /// Repairs what an interrupted publish left behind and reports whether a final file exists
        /// to read. Only a failed backup recovery returns false early. A stale temp or backup that
        /// cannot be deleted is just warned about and does not block reading.
        /// </summary>
        internal static bool PrepareForRead(
            ISaveFileStore store,
            string finalPath,
            Action<string> warn)
        {
            ValidateArguments(store, finalPath);

            string temporaryPath = finalPath + TemporarySuffix;
            string backupPath = finalPath + BackupSuffix;

            // A crash after moving final -> backup but before moving temp -> final
            // leaves backup as the last fully published version.
            if (!store.Exists(finalPath) && store.Exists(backupPath))
            {
                string recoverError = store.Move(backupPath, finalPath);
                if (!Succeeded(recoverError))
                {
                    Warn(warn, "Recovering the previous save failed: " + recoverError);
                    return false;
                }
            }

            // With both files present, the final is the newer completed publish, so the backup is
            // redundant.
            if (store.Exists(finalPath) && store.Exists(backupPath))
            {
                DeleteBestEffort(store, backupPath, warn);
            }

            // A crash before publish can leave an incomplete temp. Final/backup are
            // always publish-valid, so deleting the temp cannot lose the last save.
            if (store.Exists(temporaryPath))
            {
                DeleteBestEffort(store, temporaryPath, warn);
            }

            // Also returns false when no save has ever been published.
            return store.Exists(finalPath);
        }

        /// <summary>
        /// Writes the data to the temp path and checks its length, then moves any current final to
        /// backup and moves the temp to final. It then checks the final length and drops the
        /// backup. Each failure warns, rolls back what was already moved and returns false, so a
        /// rolled-back failure leaves the previous save in place. A null data array throws instead.
        /// </summary>
        internal static bool TryPublish(
            ISaveFileStore store,
            string finalPath,
            byte[] data,
            Action<string> warn)
        {
            ValidateArguments(store, finalPath);
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            string temporaryPath = finalPath + TemporarySuffix;
            string backupPath = finalPath + BackupSuffix;

            // Unlike the read path, leftovers must really be gone here: the temp path must be
            // empty for the new write, and the backup path must be free for the final-to-backup
            // move.
            if (!PrepareTransactionPaths(store, finalPath, temporaryPath, backupPath, warn))
            {
                return false;
            }

            string writeError = store.WriteAllBytes(temporaryPath, data);
            if (!Succeeded(writeError))
            {
                Warn(warn, "Writing the temporary save failed: " + writeError);
                DeleteBestEffort(store, temporaryPath, warn);
                return false;
            }

            // A write that reported success but left a different size, or a file that cannot be
            // statted (-1), is rejected here before the existing save is touched.
            long temporaryLength = store.GetLength(temporaryPath);
            if (temporaryLength != data.Length)
            {
                Warn(
                    warn,
                    "Temporary save length mismatch. Expected "
                    + data.Length.ToString(CultureInfo.InvariantCulture)
                    + ", actual "
                    + temporaryLength.ToString(CultureInfo.InvariantCulture)
                    + ".");
                DeleteBestEffort(store, temporaryPath, warn);
                return false;
            }

            // hadFinal records whether a previous save exists to restore. On a first save no
            // backup is made, and rollback only deletes the rejected file.
            bool hadFinal = store.Exists(finalPath);
            if (hadFinal)
            {
                string backupError = store.Move(finalPath, backupPath);
                if (!Succeeded(backupError))
                {
                    Warn(warn, "Moving the previous save to backup failed: " + backupError);
                    DeleteBestEffort(store, temporaryPath, warn);
                    return false;
                }
            }

            string publishError = store.Move(temporaryPath, finalPath);
            if (!Succeeded(publishError))
            {
                Warn(warn, "Publishing the new save failed: " + publishError);
                // The final was already moved to backup, so RestoreBackup moves it back. The
                // leftover temp is deleted afterwards.
                RestoreBackup(store, finalPath, backupPath, hadFinal, warn);
                DeleteBestEffort(store, temporaryPath, warn);
                return false;
            }

            long finalLength = store.GetLength(finalPath);
            if (finalLength != data.Length)
            {
                Warn(
                    warn,
                    "Published save length mismatch. Expected "
                    + data.Length.ToString(CultureInfo.InvariantCulture)
                    + ", actual "
                    + finalLength.ToString(CultureInfo.InvariantCulture)
                    + ".");
                // After a successful move the temp no longer exists, so only the final needs
                // rolling back here.
                RestoreBackup(store, finalPath, backupPath, hadFinal, warn);
                return false;
            }

            // A failed backup delete only warns, because the new save is already published. The
            // next read or publish removes a backup that sits beside a final.
            if (hadFinal && store.Exists(backupPath))
            {
                DeleteBestEffort(store, backupPath, warn);
            }

            return true;
        }

        /// <summary>
        /// Removes the save and both artifacts. Each delete is independent, so one failure is
        /// warned about and the others still run.
        /// </summary>
        internal static void DeleteArtifacts(ISaveFileStore store, string finalPath, Action<string> warn)
        {
            ValidateArguments(store, finalPath);
            DeleteBestEffort(store, finalPath, warn);
            DeleteBestEffort(store, finalPath + TemporarySuffix, warn);
            DeleteBestEffort(store, finalPath + BackupSuffix, warn);
        }

        /// <summary>
        /// Does the same recovery as PrepareForRead but stops at the first failure: any delete that
        /// fails aborts the publish before anything is written.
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
                string recoverError = store.Move(backupPath, finalPath);
                if (!Succeeded(recoverError))
                {
                    Warn(
                        warn,
                        "Recovering the previous save before publishing failed: " + recoverError);
                    return false;
                }
            }

            if (store.Exists(finalPath) && store.Exists(backupPath)
                && !DeleteChecked(store, backupPath, warn))
            {
                return false;
            }

            if (store.Exists(temporaryPath) && !DeleteChecked(store, temporaryPath, warn))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Puts the previous save back after a failed publish. With no previous save (hadFinal
        /// false), it only removes the rejected final, which leaves no save at all.
        /// </summary>
        private static void RestoreBackup(
            ISaveFileStore store,
            string finalPath,
            string backupPath,
            bool hadFinal,
            Action<string> warn)
        {
            // Move does not overwrite an existing destination, so a rejected final
            // must be removed before a successful backup is restored.
            if (store.Exists(finalPath) && !DeleteChecked(store, finalPath, warn))
            {
                Warn(warn, "Cannot remove the rejected save; backup was not restored.");
                return;
            }

            // There is nothing to restore when there was no previous save or when its backup is
            // gone.
            if (!hadFinal || !store.Exists(backupPath))
            {
                return;
            }

            string restoreError = store.Move(backupPath, finalPath);
            if (!Succeeded(restoreError))
            {
                Warn(warn, "Restoring the previous save failed: " + restoreError);
            }
        }

        /// <summary>
        /// Treats a path that is already absent as success, so callers can delete unconditionally.
        /// Returns false, after warning, only when the store reports a delete error.
        /// </summary>
        private static bool DeleteChecked(ISaveFileStore store, string path, Action<string> warn)
        {
            if (!store.Exists(path))
            {
                return true;
            }

            string error = store.Delete(path);
            if (Succeeded(error))
            {
                return true;
            }

            Warn(warn, "Deleting save artifact failed: " + error);
            return false;
        }

        /// <summary>
        /// Used where a leftover file is harmless; the warning from DeleteChecked is the only trace
        /// of a failure.
        /// </summary>
        private static void DeleteBestEffort(ISaveFileStore store, string path, Action<string> warn)
        {
            DeleteChecked(store, path, warn);
        }

        /// <summary>
        /// Store calls signal success with null or an empty string; any other text is the error
        /// message.
        /// </summary>
        private static bool Succeeded(string error)
        {
            return string.IsNullOrEmpty(error);
        }

        private static void Warn(Action<string> warn, string message)
        {
            // warn may be null, in which case messages are dropped.
            warn?.Invoke(message);
        }

        /// <summary>
        /// Argument errors throw, while file-system failures come back as a false result plus a
        /// warning.
        /// </summary>
        private static void ValidateArguments(ISaveFileStore store, string finalPath)
        {
            if (store == null)
            {
                throw new ArgumentNullException(nameof(store));
            }

            if (string.IsNullOrWhiteSpace(finalPath))
            {
                throw new ArgumentException("Final save path cannot be empty.", nameof(finalPath));
            }
        }
    }

    /// <summary>
    /// Preserve keeps Unity's managed code stripping from removing this class even when no code
    /// references it directly.
    /// </summary>
    [Preserve]
    // ReSharper disable once ClassCanBeSealed.Global
    public class TTGetGameClubData
    {
        public string followDate;
        public int todayLikeCount;
        public int todayLikePostCount;
        public int todayCommentCount;
        public int todaySharePostCount;
        public string[] todayLikePostId;
    }
    
    /// <summary>
    /// Holds the callbacks of the game club data request: success gets the result, fail gets an
    /// ErrorInfo, and complete takes no arguments.
    /// </summary>
    public class TTGetGameClubDataParam
    {
        public Action<TTGetGameClubDataSuccessCallbackResult> success;
        public Action<ErrorInfo> fail;
        public Action complete;
    }
    
    public class TTGetGameClubDataSuccessCallbackResult
    {
        public string errMsg;
        public TTGetGameClubData data;
    }
}
