using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ServiceStudio.Mcp.Oml
{
    /// <summary>
    /// ConcurrentDictionary-backed implementation of <see cref="IOmlSessionState"/>.
    /// </summary>
    /// <remarks>
    /// The dictionary makes single map operations atomic, but several operations here read an entry and
    /// then act on it (delete its file, replace or remove it, read the tracked path). Each such sequence
    /// runs under a per-module lock so no other caller can slip in between the check and the action.
    /// </remarks>
    public class InProcessOmlSessionState : IOmlSessionState
    {
        /// <summary>Telemetry label for a file delete that threw.</summary>
        private const string FileDeleteFailedLabel = "Mcp.SessionFileDeleteFailed";

        /// <summary>
        /// Lock objects are added per module and never removed, so the same lock object is always
        /// returned for an id, including after its entry has been evicted.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, object> moduleLocks = new ConcurrentDictionary<Guid, object>();

        private object LockFor(Guid moduleInstanceId)
            => moduleLocks.GetOrAdd(moduleInstanceId, _ => new object());

        private readonly ConcurrentDictionary<Guid, OmlSessionEntry> entries
            = new ConcurrentDictionary<Guid, OmlSessionEntry>();

        /// <inheritdoc />
        public OmlSessionEntry GetOrCreate(Guid moduleInstanceId)
        {
            lock (LockFor(moduleInstanceId))
            {
                if (entries.TryGetValue(moduleInstanceId, out var existing))
                {
                    return existing;
                }
                // The new entry has an empty path and generation -1 until a snapshot is set.
                var created = OmlSessionEntry.Empty(moduleInstanceId, DateTime.UtcNow);
                entries[moduleInstanceId] = created;
                return created;
            }
        }

        /// <inheritdoc />
        public bool SetLiveSnapshot(Guid moduleInstanceId, string inputPath, long generation)
        {
            lock (LockFor(moduleInstanceId))
            {
                if (!entries.TryGetValue(moduleInstanceId, out var current))
                {
                    return false;
                }

                if (generation < current.CapturedModelGenVersion)
                {
                    return false;
                }

                var oldPath = current.CurrentOmlPath;
                // The old file is deleted only when the path changes; passing the same path again
                // keeps the file the entry still points at.
                if (!string.Equals(oldPath, inputPath, StringComparison.Ordinal))
                {
                    TryDeleteFile(oldPath);
                }

                entries[moduleInstanceId] = current.WithLiveSnapshot(inputPath, generation);
                return true;
            }
        }

        /// <inheritdoc />
        public void Advance(Guid moduleInstanceId, string newPath, string contentHash)
        {
            lock (LockFor(moduleInstanceId))
            {
                if (!entries.TryGetValue(moduleInstanceId, out var current))
                {
                    // With no entry the call does nothing and reports nothing back to the caller.
                    return;
                }

                var oldPath = current.CurrentOmlPath;
                if (!string.Equals(oldPath, newPath, StringComparison.Ordinal))
                {
                    TryDeleteFile(oldPath);
                }
                entries[moduleInstanceId] = current.WithUnmergedChanges(newPath, contentHash);
            }
        }

        /// <inheritdoc />
        public byte[]? TryReadTrackedFile(Guid moduleInstanceId, string expectedPath, Func<string, byte[]> read)
        {
            lock (LockFor(moduleInstanceId))
            {
                // The read runs only while the entry still points at expectedPath, under the
                // module lock, so no Advance or Close can delete or replace that file during the
                // read.
                if (!entries.TryGetValue(moduleInstanceId, out var current)
                    || !string.Equals(current.CurrentOmlPath, expectedPath, StringComparison.Ordinal))
                {
                    return null;
                }
                return read(expectedPath);
            }
        }

        /// <inheritdoc />
        public void EvictClosedModules(IReadOnlySet<Guid> openModuleInstanceIds)
        {
            if (openModuleInstanceIds == null)
            {
                throw new ArgumentNullException(nameof(openModuleInstanceIds));
            }

            // The list of closed ids is a snapshot taken before any locks; each entry is checked
            // again under its own lock by TryRemove.
            var closed = entries.Keys.Where(id => !openModuleInstanceIds.Contains(id)).ToList();
            var filesToDelete = new List<string>(closed.Count);
            foreach (var moduleId in closed)
            {
                lock (LockFor(moduleId))
                {
                    if (!entries.TryRemove(moduleId, out var removed))
                    {
                        continue; // a concurrent Close beat us to it
                    }
                    // Keep the file of an entry that still holds unmerged changes.
                    if (!removed.HasUnmergedChanges)
                    {
                        filesToDelete.Add(removed.CurrentOmlPath);
                    }
                }
            }
            // Files are deleted after all module locks are released, so slow disk work does not
            // hold any lock.
            foreach (var path in filesToDelete)
            {
                TryDeleteFile(path);
            }
        }

        /// <inheritdoc />
        public bool Reset(Guid moduleInstanceId)
        {
            // The check and the removal happen under the per-module lock, so changes committed by a
            // concurrent caller cannot be discarded between them.
            lock (LockFor(moduleInstanceId))
            {
                if (!entries.TryGetValue(moduleInstanceId, out var current) || !current.HasUnmergedChanges)
                {
                    return false;
                }
                // Only the entry is removed here; its file is left on disk.
                entries.TryRemove(moduleInstanceId, out _);
                return true;
            }
        }

        /// <inheritdoc />
        public bool Open(Guid moduleInstanceId, string inputPath, long generation)
        {
            lock (LockFor(moduleInstanceId))
            {
                // Refuses when there is no entry or a session is already open, so an open session
                // is never replaced by a second open.
                if (!entries.TryGetValue(moduleInstanceId, out var current) || current.IsOpen)
                {
                    return false;
                }

                var oldPath = current.CurrentOmlPath;
                if (!string.Equals(oldPath, inputPath, StringComparison.Ordinal))
                {
                    TryDeleteFile(oldPath);
                }

                entries[moduleInstanceId] = current.WithOpenSnapshot(inputPath, generation);
                return true;
            }
        }

        /// <inheritdoc />
        public (bool Found, bool HasUnmergedChanges) Close(Guid moduleInstanceId)
        {
            // Check, unregister and delete happen inside one lock so a concurrent Open for this module
            // cannot slip in between and have its file deleted.
            lock (LockFor(moduleInstanceId))
            {
                if (!entries.TryGetValue(moduleInstanceId, out var current) || !current.IsOpen)
                {
                    return (false, false);
                }

                entries.TryRemove(moduleInstanceId, out _);
                // The file is deleted even when it holds unmerged changes; the caller learns of
                // this only through the HasUnmergedChanges flag in the result.
                TryDeleteFile(current.CurrentOmlPath);
                return (Found: true, HasUnmergedChanges: current.HasUnmergedChanges);
            }
        }

        /// <summary>
        /// Deletes a tracked file, logging rather than throwing when the delete fails. Null and empty
        /// paths mean nothing is tracked and are skipped.
        /// </summary>
        private static void TryDeleteFile(string path)
        {
            // Only IO and access failures are logged; any other exception still propagates.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (IOException fault)
            {
                McpTelemetry.LogFailure(FileDeleteFailedLabel, nameof(InProcessOmlSessionState), fault);
            }
            catch (UnauthorizedAccessException fault)
            {
                McpTelemetry.LogFailure(FileDeleteFailedLabel, nameof(InProcessOmlSessionState), fault);
            }
        }
    }
}
