/*
 * Turns replacing or removing a build output directory into a staged operation, and checks
 * generated artifacts before they are published. DirectoryReplacementTransaction.Prepare moves any
 * existing output to a hidden sibling backup and publishes a fresh empty claim directory at the
 * output path. The caller then calls either Commit, which deletes the backup (or, for removal, the
 * claim), or Rollback, which moves the backup back. Every move is bracketed by comparisons of the
 * parent, target and backup against identities captured earlier, and any mismatch stops the
 * operation rather than deleting anything. BuildResultContract maps a Unity build result to
 * success and cancellation, and BuildArtifactValidator rejects templates with leftover
 * placeholders and JSON without a root object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TTSDK.UNBridgeLib.LitJson;
using UnityEditor.Build.Reporting;
using UnityEngine;

namespace TTSDK.Tool
{
    /// <summary>
    /// Owns one output path from Prepare until Commit or Rollback; every instance comes from
    /// Prepare, and once either finishing path sets _finished, Commit, CompleteCommit and Rollback
    /// all return early.
    /// </summary>
    internal sealed class DirectoryReplacementTransaction
    {
        /// <summary>
        /// Full, normalized output path; during the transaction it holds the claim directory
        /// published by Prepare.
        /// </summary>
        private readonly string _targetPath;
        private readonly string _backupPath;
        private readonly string _parentPath;
        /// <summary>
        /// Captured once in Prepare; later steps re-read the parent and compare it against this
        /// value before touching any of its children.
        /// </summary>
        private readonly BuildOutputPathContract.PhysicalDirectoryIdentity _parentIdentity;
        /// <summary>
        /// Identity of the claim directory that Prepare moved into the target path, not of the
        /// previous output, so later checks confirm that the claim itself is still there.
        /// </summary>
        private readonly BuildOutputPathContract.PhysicalDirectoryIdentity _targetIdentity;
        /// <summary>
        /// Stays at its default value when there was no previous output, and is compared only when
        /// _hasBackup is true.
        /// </summary>
        private readonly BuildOutputPathContract.PhysicalDirectoryIdentity _backupIdentity;
        /// <summary>
        /// True only when Prepare actually moved an existing output directory aside.
        /// </summary>
        private readonly bool _hasBackup;
        private readonly bool _removeTargetOnCommit;
        /// <summary>
        /// Set by ApplyCommit in removal mode to the ".ttsdk-remove-" sibling the claim was renamed
        /// to; it is null otherwise, and reset to null after a failed removal put the claim back.
        /// </summary>
        private string _removedTargetPath;
        /// <summary>
        /// Set once ApplyCommit succeeds; validation and rollback branch on it because in removal
        /// mode the claim is no longer at its stable path.
        /// </summary>
        private bool _commitApplied;
        /// <summary>
        /// Set by SealCommit or at the end of Rollback; once true, the staged validators and
        /// ApplyCommit throw instead of acting.
        /// </summary>
        private bool _finished;

        private DirectoryReplacementTransaction(string targetPath, string backupPath,
            string parentPath,
            BuildOutputPathContract.PhysicalDirectoryIdentity parentIdentity,
            BuildOutputPathContract.PhysicalDirectoryIdentity targetIdentity,
            BuildOutputPathContract.PhysicalDirectoryIdentity backupIdentity,
            bool hasBackup, bool removeTargetOnCommit)
        {
            _targetPath = targetPath;
            _backupPath = backupPath;
            _parentPath = parentPath;
            _parentIdentity = parentIdentity;
            _targetIdentity = targetIdentity;
            _backupIdentity = backupIdentity;
            _hasBackup = hasBackup;
            _removeTargetOnCommit = removeTargetOnCommit;
        }

        /// <summary>
        /// Replacement mode: on Commit the claim stays at the target path with whatever the build
        /// wrote into it, and the backup is deleted.
        /// </summary>
        internal static DirectoryReplacementTransaction Prepare(string targetPath)
        {
            return Prepare(targetPath, false);
        }

        /// <summary>
        /// Removal mode: the claim must still be empty at commit time, and Commit leaves the target
        /// path vacant.
        /// </summary>
        internal static DirectoryReplacementTransaction PrepareForRemoval(string targetPath)
        {
            return Prepare(targetPath, true);
        }

        private static DirectoryReplacementTransaction Prepare(string targetPath, bool removeTargetOnCommit)
        {
            if (string.IsNullOrWhiteSpace(targetPath))
            {
                throw new ArgumentException("Build output target cannot be empty.", "targetPath");
            }

            string normalizedTarget = Path.GetFullPath(targetPath);
            string targetRoot = Path.GetPathRoot(normalizedTarget);
            // Trailing separators are stripped from both sides so a root is caught in either
            // spelling; on Windows, for example, "C:\" becomes "C:" and its root "C:\" also
            // becomes "C:", so the call throws.
            if (string.Equals(
                    normalizedTarget.TrimEnd(
                        Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                    targetRoot != null
                        ? targetRoot.TrimEnd(Path.DirectorySeparatorChar,
                            Path.AltDirectorySeparatorChar)
                        : targetRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException(
                    "Refusing to replace filesystem root: " + normalizedTarget);
            }

            normalizedTarget = normalizedTarget.TrimEnd(
                Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // A parent is required because the backup and claim are created as siblings, and the
            // parent's identity anchors every later check.
            string parentPath = Path.GetDirectoryName(normalizedTarget);
            if (string.IsNullOrEmpty(parentPath))
            {
                throw new InvalidOperationException(
                    "Build output target has no parent: " + normalizedTarget);
            }

            // Creates a missing parent so that its identity can be captured, rather than treating
            // a missing parent as an error.
            Directory.CreateDirectory(parentPath);
            BuildOutputPathContract.PhysicalDirectoryIdentity parentIdentity
                = BuildOutputPathContract.GetPhysicalDirectoryIdentity(parentPath);
            // Progress flags tell the catch block which steps to undo: only what this call
            // actually created or moved.
            string backupPath = null;
            string claimPath = null;
            bool movedTarget = false;
            bool createdClaim = false;
            bool publishedClaim = false;
            BuildOutputPathContract.PhysicalDirectoryIdentity backupIdentity;
            BuildOutputPathContract.PhysicalDirectoryIdentity claimIdentity;
            backupIdentity = default(BuildOutputPathContract.PhysicalDirectoryIdentity);
            claimIdentity = default(BuildOutputPathContract.PhysicalDirectoryIdentity);

            try
            {
                if (Directory.Exists(normalizedTarget))
                {
                    BuildOutputPathContract.PhysicalDirectoryIdentity originalIdentity
                        = BuildOutputPathContract.GetPhysicalDirectoryIdentity(
                            normalizedTarget);
                    // Renaming to a sibling in the same parent keeps the same directory, so its
                    // identity after the move must equal the one read before; a mismatch means
                    // something else now sits at the backup path.
                    backupPath = CreateUniqueSiblingPath(normalizedTarget, ".ttsdk-backup-");
                    Directory.Move(normalizedTarget, backupPath);
                    movedTarget = true;
                    backupIdentity
                        = BuildOutputPathContract.GetPhysicalDirectoryIdentity(backupPath);
                    if (!backupIdentity.Equals(originalIdentity))
                    {
                        throw new InvalidOperationException(
                            "[TTSDK] Build output '" + normalizedTarget
                            + "' was replaced while it was being moved to its "
                            + "recoverable backup. No directory will be deleted.");
                    }
                }
                else if (File.Exists(normalizedTarget))
                {
                    // A plain file at the target is never moved or replaced.
                    throw new IOException(
                        "Build output target is a file, not a directory: " + normalizedTarget);
                }

                // With the old output moved away or absent, the parent is re-checked before the
                // claim is created beside it.
                EnsureParentIdentityUnchanged(parentPath, parentIdentity, "preparing");
                // The claim is built under a hidden name first and only then renamed onto the
                // target, so the target path goes straight from vacant to a directory whose
                // identity was read before publication.
                claimPath = CreateUniqueSiblingPath(normalizedTarget, ".ttsdk-claim-");
                Directory.CreateDirectory(claimPath);
                createdClaim = true;
                claimIdentity
                    = BuildOutputPathContract.GetPhysicalDirectoryIdentity(claimPath);
                EnsureParentIdentityUnchanged(parentPath, parentIdentity, "claiming");
                // If another entry appeared at the target in the meantime, this move fails, and
                // the catch block undoes the claim and the backup.
                Directory.Move(claimPath, normalizedTarget);
                publishedClaim = true;
                EnsureParentIdentityUnchanged(
                    parentPath, parentIdentity,
                    "finishing preparation of");
                // Confirms that the directory now at the target is the claim just created, and not
                // one swapped in during the rename.
                EnsureDirectoryIdentityUnchanged(
                    normalizedTarget, claimIdentity, "finishing preparation of");

                // The claim's identity becomes the transaction's target identity, and hasBackup
                // mirrors whether an old output was moved.
                return new DirectoryReplacementTransaction(
                    normalizedTarget, backupPath, parentPath, parentIdentity, claimIdentity,
                    backupIdentity, movedTarget, removeTargetOnCommit);
            }
            catch (Exception prepareFailure)
            {
                // Recovery errors are collected instead of thrown, so the original failure is
                // never lost.
                List<Exception> recoveryErrors = new List<Exception>();
                try
                {
                    // If the parent no longer matches, this throws into the catch below and skips
                    // every undo step, leaving the backup and the claim where they are.
                    EnsureParentIdentityUnchanged(
                        parentPath, parentIdentity,
                        "recovering from preparation of");
                    // Only an empty claim with the recorded identity is deleted, and never
                    // recursively; otherwise the failure is recorded and the entry stays.
                    if (publishedClaim)
                    {
                        TryRemoveOwnedEmptyDirectory(
                            normalizedTarget, claimIdentity, recoveryErrors);
                    }
                    else if (createdClaim)
                    {
                        TryRemoveOwnedEmptyDirectory(claimPath, claimIdentity, recoveryErrors);
                    }

                    // The backup is moved back only if the target path is vacant; if the claim
                    // could not be removed, the backup keeps its hidden name.
                    if (movedTarget && !Directory.Exists(normalizedTarget)
                        && !File.Exists(normalizedTarget))
                    {
                        EnsureDirectoryIdentityUnchanged(
                            backupPath, backupIdentity,
                            "restoring after failed preparation of");
                        Directory.Move(backupPath, normalizedTarget);
                        EnsureDirectoryIdentityUnchanged(
                            normalizedTarget, backupIdentity,
                            "verifying restoration after failed preparation of");
                    }
                }
                catch (Exception recoveryFailure)
                {
                    recoveryErrors.Add(recoveryFailure);
                }

                // After a full recovery, the original exception is rethrown unchanged, with its
                // stack trace.
                if (recoveryErrors.Count == 0) throw;

                // Never recursively delete a claim or backup. If identity checks
                // fail, physical recovery entries are a deliberately recoverable
                // state and remain untouched for manual inspection.
                List<Exception> failures = new List<Exception> { prepareFailure };
                // The preparation failure comes first, followed by each recovery failure in the
                // order it happened.
                failures.AddRange(recoveryErrors);
                throw new AggregateException(
                    "[TTSDK] Build output preparation failed and could not be fully "
                    + "recovered. Any .ttsdk-backup-* or .ttsdk-claim-* directory "
                    + "was left untouched.",
                    failures);
            }
        }

        /// <summary>
        /// Runs the four stages in the order their checks assume, and a second Commit after
        /// completion returns quietly. Each stage is also internal and can be called on its own.
        /// </summary>
        internal void Commit()
        {
            if (_finished)
            {
                return;
            }

            ValidateCommitReady();
            ApplyCommit();
            ValidateAppliedCommit();
            CompleteCommit();
        }

        /// <summary>
        /// Signals problems by throwing rather than returning false. Before apply it re-checks the
        /// parent, the claim and the backup; after apply it defers to ValidateAppliedCommit,
        /// because in removal mode the claim has already been renamed away.
        /// </summary>
        internal void ValidateCommitReady()
        {
            if (_finished)
            {
                throw new InvalidOperationException(
                    "[TTSDK] A finished build-output transaction cannot be committed again.");
            }

            if (_commitApplied)
            {
                ValidateAppliedCommit();
                return;
            }

            EnsureParentIdentityUnchanged("committing");
            EnsureDirectoryIdentityUnchanged(
                _targetPath, _targetIdentity, "committing");
            if (_hasBackup)
            {
                EnsureDirectoryIdentityUnchanged(
                    _backupPath, _backupIdentity, "committing");
            }
            // In removal mode nothing should have been written into the claim, so any entry at
            // all, even an empty subdirectory, blocks the commit.
            if (_removeTargetOnCommit && !IsDirectoryEmpty(_targetPath))
            {
                throw new InvalidOperationException(
                    "[TTSDK] Refusing to remove build output '" + _targetPath
                    + "' because the transaction's empty claim acquired contents "
                    + "unexpectedly.");
            }
        }

        /// <summary>
        /// In replacement mode this only sets the flag, and nothing moves until cleanup. In removal
        /// mode it renames the claim out of the stable path, which is the step that makes the
        /// output disappear.
        /// </summary>
        internal void ApplyCommit()
        {
            if (_finished)
            {
                throw new InvalidOperationException(
                    "[TTSDK] A finished build-output transaction cannot be applied again.");
            }

            if (_commitApplied)
            {
                // Idempotent retries do not repeat the removal rename and will
                // reject any concurrently recreated stable path during publication.
                return;
            }
            // Re-validates even when Commit has just done so, since the filesystem can change
            // between the two calls.
            ValidateCommitReady();
            if (_removeTargetOnCommit)
            {
                _removedTargetPath = MoveOwnedDirectoryAside(
                    _targetPath, _targetIdentity, ".ttsdk-remove-", "removing");
                // Emptiness is checked again after the rename, because entries could be added
                // between ValidateCommitReady and the move; the claim is then put back and
                // _commitApplied stays false, so a later Rollback treats the transaction as
                // unapplied.
                if (!IsDirectoryEmpty(_removedTargetPath))
                {
                    TryRestoreMovedDirectory(_removedTargetPath, _targetPath,
                        _targetIdentity);
                    _removedTargetPath = null;
                    throw new InvalidOperationException(
                        "[TTSDK] Refusing to remove build output '" + _targetPath
                        + "' because the transaction's empty claim acquired contents "
                        + "unexpectedly.");
                }
            }
            _commitApplied = true;
        }

        /// <summary>
        /// Checks the post-apply layout without changing anything, so it can be repeated before
        /// CompleteCommit.
        /// </summary>
        internal void ValidateAppliedCommit()
        {
            if (_finished || !_commitApplied)
            {
                throw new InvalidOperationException(
                    "[TTSDK] Build-output commit validation requires an applied, "
                    + "unfinished transaction.");
            }

            EnsureParentIdentityUnchanged("validating coordinated commit of");
            if (_hasBackup)
            {
                EnsureDirectoryIdentityUnchanged(
                    _backupPath, _backupIdentity,
                    "validating coordinated commit of");
            }
            // For removal, the stable path must stay vacant and the renamed claim must still be
            // the same empty directory; for replacement, the target must still be the claim.
            if (_removeTargetOnCommit)
            {
                if (Directory.Exists(_targetPath) || File.Exists(_targetPath))
                {
                    throw new InvalidOperationException(
                        "[TTSDK] Refusing coordinated commit because removed output "
                        + "path '" + _targetPath + "' was recreated.");
                }
                EnsureDirectoryIdentityUnchanged(
                    _removedTargetPath, _targetIdentity,
                    "validating coordinated removal of");
                if (!IsDirectoryEmpty(_removedTargetPath))
                {
                    throw new InvalidOperationException(
                        "[TTSDK] Refusing coordinated commit because removed output "
                        + "claim '" + _removedTargetPath + "' acquired data.");
                }
            }
            else EnsureDirectoryIdentityUnchanged(
                _targetPath, _targetIdentity,
                "validating coordinated commit of");
        }

        /// <summary>
        /// The transaction is sealed before cleanup, so cleanup problems only log warnings and can
        /// no longer lead to a rollback of output that is already published.
        /// </summary>
        internal void CompleteCommit()
        {
            if (_finished)
            {
                return;
            }

            // Delegates to ValidateAppliedCommit, so completion requires the same post-apply
            // layout.
            ValidateCompletionReady();
            SealCommit();
            CleanupCommittedState();
        }

        internal void ValidateCompletionReady()
        {
            ValidateAppliedCommit();
        }

        internal void SealCommit()
        {
            _finished = true;
        }

        /// <summary>
        /// Best effort: every failure is caught and logged with Debug.LogWarning, so this never
        /// throws, and leftover hidden directories remain for manual inspection.
        /// </summary>
        internal void CleanupCommittedState()
        {
            try
            {
                if (_removeTargetOnCommit
                    && !string.IsNullOrEmpty(_removedTargetPath))
                {
                    try
                    {
                        EnsureDirectoryIdentityUnchanged(
                            _removedTargetPath, _targetIdentity,
                            "cleaning committed removal for");
                        // The claim is deleted without recursion and only after an emptiness
                        // check, so an unexpected entry leaves the directory in place with a
                        // warning.
                        if (!IsDirectoryEmpty(_removedTargetPath))
                        {
                            throw new IOException(
                                "Committed removal claim unexpectedly contains data: "
                                + _removedTargetPath);
                        }
                        Directory.Delete(_removedTargetPath, false);
                    }
                    catch (Exception removalCleanupFailure)
                    {
                        Debug.LogWarning(
                            "[TTSDK] Build output removal was published, but its empty "
                            + string.Format("transaction claim could not be removed: {0}. {1}",
                                _removedTargetPath, removalCleanupFailure));
                    }
                }

                if (_hasBackup)
                {
                    try
                    {
                        EnsureDirectoryIdentityUnchanged(
                            _backupPath, _backupIdentity,
                            "cleaning committed backup for");
                        // The backup is renamed to a fresh ".ttsdk-committed-" name and verified
                        // there before the one recursive delete in the commit path, so that delete
                        // only targets a directory whose identity was just confirmed.
                        string committedBackupPath = MoveOwnedDirectoryAside(
                            _backupPath, _backupIdentity,
                            ".ttsdk-committed-", "cleaning committed backup for");
                        try
                        {
                            EnsureDirectoryIdentityUnchanged(
                                committedBackupPath, _backupIdentity,
                                "cleaning committed backup for");
                            Directory.Delete(committedBackupPath, true);
                        }
                        catch (Exception committedDeleteFailure)
                        {
                            // Any remaining committed-* directory is also a
                            // recoverable user backup; never restore from it.
                            Debug.LogWarning(
                                "[TTSDK] Build output published, but its recoverable "
                                + string.Format("committed backup could not be removed: {0}. {1}",
                                    committedBackupPath,
                                    committedDeleteFailure));
                        }
                    }
                    catch (Exception cleanupFailure)
                    {
                        Debug.LogWarning(
                            "[TTSDK] Build output published, but its recoverable backup "
                            + string.Format("could not be removed: {0}. {1}",
                                _backupPath, cleanupFailure));
                    }
                }
            }
            catch (Exception unexpectedCleanupFailure)
            {
                Debug.LogWarning(
                    "[TTSDK] Unexpected committed-output cleanup failure. The published "
                    + "output remains valid and recoverable hidden directories were "
                    + "preserved: "
                    + string.Format("{0}",
                        unexpectedCleanupFailure));
            }
        }

        /// <summary>
        /// Undoes Prepare, and ApplyCommit if it ran: the generated output is moved aside, the
        /// backup returns to the stable path, and then the generated output is deleted. If an
        /// identity check fails first, this throws without moving the backup.
        /// </summary>
        internal void Rollback()
        {
            if (_finished) return;

            EnsureParentIdentityUnchanged("rolling back");
            if (_hasBackup)
            {
                EnsureDirectoryIdentityUnchanged(
                    _backupPath, _backupIdentity, "rolling back");
            }
            string generatedPath = null;
            bool generatedIsOwnedEmptyClaim = false;
            // After an applied removal, the claim already sits under its ".ttsdk-remove-" name, so
            // it serves as the generated output, and the stable path must be vacant for the backup
            // to return.
            if (_commitApplied && _removeTargetOnCommit
                && !string.IsNullOrEmpty(_removedTargetPath))
            {
                if (Directory.Exists(_targetPath) || File.Exists(_targetPath))
                {
                    throw new InvalidOperationException(
                        "[TTSDK] Refusing to roll back removed output because its stable "
                        + "path was recreated: '" + _targetPath + "'. Any "
                        + ".ttsdk-backup-* directory was left untouched.");
                }
                EnsureDirectoryIdentityUnchanged(
                    _removedTargetPath, _targetIdentity,
                    "rolling back removed output for");
                generatedPath = _removedTargetPath;
                generatedIsOwnedEmptyClaim = true;
            }
            else if (Directory.Exists(_targetPath))
            {
                // When not yet applied, or in replacement mode, the claim and whatever the build
                // wrote into it are renamed to a ".ttsdk-rollback-" sibling to free the stable
                // path.
                EnsureDirectoryIdentityUnchanged(
                    _targetPath, _targetIdentity, "rolling back");
                generatedPath = MoveOwnedDirectoryAside(
                    _targetPath, _targetIdentity, ".ttsdk-rollback-", "rolling back");
            }
            else if (File.Exists(_targetPath))
            {
                throw new InvalidOperationException(
                    "[TTSDK] Refusing to roll back build output because the transaction target is now a file: '"
                    + _targetPath + "'. Any .ttsdk-backup-* directory was left untouched.");
            }

            // When the target was missing, generatedPath stays null; when there is no backup,
            // nothing is moved back and the stable path stays vacant.
            try
            {
                if (_hasBackup)
                {
                    Directory.Move(_backupPath, _targetPath);
                    EnsureDirectoryIdentityUnchanged(
                        _targetPath, _backupIdentity,
                        "verifying rollback of");
                }
            }
            catch (Exception restoreFailure)
            {
                // If the backup could not be restored, the generated output is moved back so the
                // stable path is not left empty, and then the restore failure is rethrown.
                if (!string.IsNullOrEmpty(generatedPath))
                {
                    try
                    {
                        TryRestoreMovedDirectory(generatedPath, _targetPath, _targetIdentity);
                    }
                    catch (Exception recoveryFailure)
                    {
                        throw new AggregateException(
                            "[TTSDK] Failed to restore the previous build output and also failed "
                            + "to put the generated output back at its stable path. Both "
                            + "directories were preserved.",
                            restoreFailure, recoveryFailure);
                    }
                }
                throw;
            }

            // Runs only after the backup is back in place; replacement output is deleted
            // recursively, while a removal claim must be empty and is deleted without recursion.
            if (!string.IsNullOrEmpty(generatedPath))
            {
                try
                {
                    EnsureDirectoryIdentityUnchanged(
                        generatedPath, _targetIdentity,
                        "cleaning rolled-back output for");
                    if (generatedIsOwnedEmptyClaim && !IsDirectoryEmpty(generatedPath))
                    {
                        throw new IOException(
                            "[TTSDK] Rolled-back removal claim unexpectedly contains data: "
                            + generatedPath);
                    }
                    Directory.Delete(generatedPath, !generatedIsOwnedEmptyClaim);
                }
                catch (Exception cleanupFailure)
                {
                    // The previous output is already back at the stable path.
                    Debug.LogWarning(
                        "[TTSDK] Previous build output was restored, but the rolled-back generated output could not be "
                        + string.Format("removed: {0}. {1}",
                            generatedPath, cleanupFailure));
                }
            }

            // Reached only when restoration succeeded; cleanup failures above do not stop the
            // transaction from finishing.
            _finished = true;
        }

        /// <summary>
        /// Returns the new sibling path, for example the target path plus ".ttsdk-rollback-" and 32
        /// hex digits. The source is checked before the rename and the moved directory after it, so
        /// the returned path holds exactly the expected directory.
        /// </summary>
        private string MoveOwnedDirectoryAside(
            string sourcePath,
            BuildOutputPathContract.PhysicalDirectoryIdentity expected,
            string suffix, string operation)
        {
            EnsureParentIdentityUnchanged(operation);
            EnsureDirectoryIdentityUnchanged(sourcePath, expected, operation);
            string movedPath = CreateUniqueSiblingPath(sourcePath, suffix);
            Directory.Move(sourcePath, movedPath);
            try
            {
                EnsureParentIdentityUnchanged(operation);
                EnsureDirectoryIdentityUnchanged(movedPath, expected, operation);
                return movedPath;
            }
            catch
            {
                // A swapped identity means this operation did not identify the
                // directory it intended to move. Put it back only if that still
                // succeeds; otherwise preserve it in the transaction claim.
                TryRestoreMovedDirectory(movedPath, sourcePath, expected);
                throw;
            }
        }

        /// <summary>
        /// Does nothing when the moved directory is already gone; it throws and leaves the
        /// directory under its moved name if its identity changed or the stable path is taken.
        /// </summary>
        private static void TryRestoreMovedDirectory(
            string movedPath, string stablePath,
            BuildOutputPathContract.PhysicalDirectoryIdentity expected)
        {
            if (!Directory.Exists(movedPath)) return;
            EnsureDirectoryIdentityUnchanged(movedPath, expected, "recovering");
            if (Directory.Exists(stablePath) || File.Exists(stablePath))
            {
                throw new IOException(
                    "[TTSDK] Cannot recover owned directory '" + movedPath
                    + "' because its stable path is occupied: '" + stablePath + "'.");
            }
            Directory.Move(movedPath, stablePath);
            EnsureDirectoryIdentityUnchanged(
                stablePath, expected, "verifying recovery of");
        }

        /// <summary>
        /// Errors go into the supplied list instead of propagating, so the caller can still try to
        /// restore the backup; a missing path counts as already removed, but a file at that path is
        /// an error.
        /// </summary>
        private static void TryRemoveOwnedEmptyDirectory(
            string path, BuildOutputPathContract.PhysicalDirectoryIdentity expected,
            ICollection<Exception> recoveryErrors)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    if (File.Exists(path))
                    {
                        throw new IOException(
                            "[TTSDK] Cannot remove transaction claim because it is now "
                            + "a file: '" + path + "'.");
                    }
                    return;
                }
                EnsureDirectoryIdentityUnchanged(path, expected, "recovering");
                if (!IsDirectoryEmpty(path))
                {
                    throw new IOException(
                        "[TTSDK] Cannot remove transaction claim because it unexpectedly "
                        + "contains data: '" + path + "'.");
                }
                Directory.Delete(path, false);
            }
            catch (Exception removalFailure)
            {
                recoveryErrors.Add(removalFailure);
            }
        }

        /// <summary>
        /// Counts top-level files and subdirectories only; Directory.GetFileSystemEntries throws if
        /// the path is missing, so callers check existence or identity first.
        /// </summary>
        private static bool IsDirectoryEmpty(string path)
        {
            return Directory.GetFileSystemEntries(path, "*", SearchOption.TopDirectoryOnly).Length == 0;
        }

        /// <summary>
        /// The suffix is appended to the full target path, so the result sits in the same parent:
        /// "/proj/out" with ".ttsdk-claim-" becomes "/proj/out.ttsdk-claim-" followed by 32 hex
        /// digits from Guid format "N", regenerated while that name is taken.
        /// </summary>
        private static string CreateUniqueSiblingPath(string basePath, string suffix)
        {
            string candidatePath;
            do
            {
                candidatePath = basePath + suffix + Guid.NewGuid().ToString("N");
            }
            while (Directory.Exists(candidatePath) || File.Exists(candidatePath));
            return candidatePath;
        }

        /// <summary>
        /// Checks the parent captured by Prepare.
        /// </summary>
        private void EnsureParentIdentityUnchanged(string operation)
        {
            EnsureParentIdentityUnchanged(_parentPath, _parentIdentity, operation);
        }

        /// <summary>
        /// Fails in two ways: an IOException wrapping the cause when the parent can no longer be
        /// read, and an InvalidOperationException when it reads as a different directory.
        /// </summary>
        private static void EnsureParentIdentityUnchanged(
            string parentPath,
            BuildOutputPathContract.PhysicalDirectoryIdentity expected,
            string operation)
        {
            BuildOutputPathContract.PhysicalDirectoryIdentity actualIdentity;
            try
            {
                actualIdentity = BuildOutputPathContract
                    .GetPhysicalDirectoryIdentity(parentPath);
            }
            catch (Exception identityFailure)
            {
                throw new IOException(
                    "[TTSDK] Refusing to continue " + operation
                    + " build output because its parent directory cannot be "
                    + "re-attested: '" + parentPath + "'. Any .ttsdk-backup-* "
                    + "directory is recoverable and was left untouched.",
                    identityFailure);
            }
            if (!actualIdentity.Equals(expected))
            {
                throw new InvalidOperationException(
                    "[TTSDK] Refusing to continue " + operation
                    + " build output because its parent path now resolves to "
                    + "a different physical directory: '" + parentPath
                    + "'. Any .ttsdk-backup-* directory was left untouched.");
            }
        }

        /// <summary>
        /// Applies the same contract as the parent check to one of the transaction's own
        /// directories; callers rely on it throwing before any move or delete.
        /// </summary>
        private static void EnsureDirectoryIdentityUnchanged(
            string path,
            BuildOutputPathContract.PhysicalDirectoryIdentity expected,
            string operation)
        {
            BuildOutputPathContract.PhysicalDirectoryIdentity actualIdentity;
            try
            {
                actualIdentity = BuildOutputPathContract.GetPhysicalDirectoryIdentity(path);
            }
            catch (Exception identityFailure)
            {
                throw new IOException(
                    "[TTSDK] Refusing to continue " + operation
                    + " build output because an owned directory cannot be "
                    + "re-attested: '" + path + "'. No directory was recursively "
                    + "deleted.",
                    identityFailure);
            }
            if (!actualIdentity.Equals(expected))
            {
                throw new InvalidOperationException(
                    "[TTSDK] Refusing to continue " + operation
                    + " build output because '" + path
                    + "' now resolves to a different physical directory. No "
                    + "directory was recursively deleted.");
            }
        }
    }

    /// <summary>
    /// Success means exactly BuildResult.Succeeded; Failed and Unknown return false with
    /// isCancelBuild false, so a caller can tell cancellation apart from failure.
    /// </summary>
    internal static class BuildResultContract
    {
        internal static bool IsSuccessful(BuildResult result, out bool isCancelBuild)
        {
            isCancelBuild = result == BuildResult.Cancelled;
            return result == BuildResult.Succeeded;
        }
    }

    internal static class BuildArtifactValidator
    {
        /// <summary>
        /// Matches a dollar sign, an uppercase letter, then any uppercase letters, digits and
        /// underscores; in "$APP_NAME2x" the match is "$APP_NAME2", and "$app" does not match at
        /// all.
        /// </summary>
        private static readonly Regex TemplatePlaceholderRegex = new Regex(
            @"\$[A-Z][A-Z0-9_]*", RegexOptions.Compiled);

        /// <summary>
        /// Each matched placeholder must be in the allowed list and wrapped in matching quotes, or
        /// the call throws InvalidDataException. For content "let a = '$ID'; $X" with "$ID"
        /// allowed, "$ID" passes and "$X" is reported as unresolved.
        /// </summary>
        internal static void ValidateGeneratedTemplate(
            string artifactName, string content, params string[] allowedLateBoundPlaceholders)
        {
            if (content == null)
            {
                throw new InvalidDataException(
                    "[TTSDK] Generated artifact '" + artifactName + "' is null.");
            }

            // A null list is treated as empty; the sets also drop duplicates, so each placeholder
            // is reported once however often it appears.
            HashSet<string> lateBound = new HashSet<string>(
                allowedLateBoundPlaceholders ?? Array.Empty<string>(), StringComparer.Ordinal);
            HashSet<string> unresolved = new HashSet<string>(StringComparer.Ordinal);
            HashSet<string> invalidLateBoundContext = new HashSet<string>(StringComparer.Ordinal);
            foreach (Match match in TemplatePlaceholderRegex.Matches(content))
            {
                if (!lateBound.Contains(match.Value))
                {
                    unresolved.Add(match.Value);
                }
                else if (!IsQuotedPlaceholder(content, match.Index, match.Length))
                {
                    invalidLateBoundContext.Add(match.Value);
                }
            }

            // Unknown placeholders are reported before quoting problems, and each list is sorted
            // so the message is stable.
            if (unresolved.Count > 0)
            {
                throw new InvalidDataException(
                    "[TTSDK] Generated artifact '" + artifactName
                    + "' contains unresolved placeholders: "
                    + string.Join(", ", unresolved.OrderBy(value => value)));
            }
            if (invalidLateBoundContext.Count > 0)
            {
                throw new InvalidDataException(
                    "[TTSDK] Generated artifact '" + artifactName
                    + "' contains unquoted late-bound placeholders and is not valid before wasm processing: "
                    + string.Join(", ", invalidLateBoundContext.OrderBy(value => value)));
            }
        }

        /// <summary>
        /// Returns the parsed root only when it is a JSON object, so an array or scalar root such
        /// as "[1,2]" is rejected; any other parser exception is rewrapped as InvalidDataException
        /// carrying the parser's message.
        /// </summary>
        internal static JsonData ParseGeneratedJson(string artifactName, string content)
        {
            try
            {
                JsonData result = JsonMapper.ToObject(content);
                if (result == null || !result.IsObject)
                {
                    throw new InvalidDataException(
                        "[TTSDK] Generated JSON artifact '" + artifactName + "' must contain a root object.");
                }
                return result;
            }
            catch (InvalidDataException)
            {
                // Rethrows this method's own root-object error as it is; otherwise the general
                // catch below would wrap it.
                throw;
            }
            catch (Exception parseFailure)
            {
                throw new InvalidDataException(
                    "[TTSDK] Generated JSON artifact '" + artifactName + "' is invalid: "
                    + parseFailure.Message, parseFailure);
            }
        }

        /// <summary>
        /// A match counts as quoted when the characters just before and just after it are the same
        /// quote, single or double. In "x = '$ABC';" the match starts at 5 with length 4, and
        /// positions 4 and 9 both hold "'", so this returns true; a match at the very start or end
        /// of the content counts as unquoted.
        /// </summary>
        private static bool IsQuotedPlaceholder(string content, int index, int length)
        {
            if (index <= 0 || index + length >= content.Length) return false;
            char opening = content[index - 1];
            return (opening == '"' || opening == '\'') && content[index + length] == opening;
        }
    }
}
