using System;

namespace ServiceStudio.Mcp.Oml
{
    /// <summary>
    /// Immutable record describing the tracked OML snapshot of a module. Mutating
    /// session operations produce a new <see cref="OmlSessionEntry"/> via
    /// <see cref="WithLiveSnapshot"/>, <see cref="WithUnmergedChanges"/> or
    /// <see cref="WithOpenSnapshot"/>.
    /// </summary>
    /// <remarks>
    /// Symbolic identity is the module's instance id (the same <see cref="Guid"/> the plugin
    /// carries as <c>module_instance_id</c>).
    ///
    /// <see cref="CapturedModelGenVersion"/> is <c>-1</c> when no generation was captured.
    /// </remarks>
    public class OmlSessionEntry
    {
        /// <summary>
        /// Marks that no generation was captured; an entry made by Empty carries it until a
        /// snapshot sets a real one.
        /// </summary>
        private const long NoGeneration = -1L;
        public OmlSessionEntry(
            Guid moduleInstanceId,
            string currentOmlPath,
            DateTime createdAtUtc,
            bool hasUnmergedChanges,
            long capturedModelGenVersion,
            string? contentHash = null,
            bool isOpen = false)
        {
            ModuleInstanceId = moduleInstanceId;
            // Normalise null to "" so callers can use `CurrentOmlPath.Length == 0` without a null guard.
            CurrentOmlPath = currentOmlPath ?? string.Empty;
            CreatedAtUtc = createdAtUtc;
            HasUnmergedChanges = hasUnmergedChanges;
            CapturedModelGenVersion = capturedModelGenVersion;
            ContentHash = contentHash;
            IsOpen = isOpen;
        }

        /// <summary>Module this snapshot belongs to — the instance id passed by the caller.</summary>
        public Guid ModuleInstanceId { get; }

        /// <summary>Absolute path of the file the snapshot was serialised to. "" if none yet.</summary>
        public string CurrentOmlPath { get; }

        /// <summary>UTC timestamp of when the entry was first created.</summary>
        public DateTime CreatedAtUtc { get; }

        /// <summary>
        /// True when the tracked file holds changes that have not been pulled back into the live model.
        /// </summary>
        public bool HasUnmergedChanges { get; }

        /// <summary>-1 when unknown; otherwise the captured generation value.</summary>
        public long CapturedModelGenVersion { get; }

        /// <summary>
        /// Hash of the on-disk bytes recorded with unmerged changes; <c>null</c> otherwise.
        /// </summary>
        public string? ContentHash { get; }

        /// <summary>
        /// True when this entry was created for an open OML session (closed via
        /// <c>close_oml_session</c>), false when it tracks the designer's own canvas.
        /// </summary>
        public bool IsOpen { get; }

        /// <summary>Sentinel for a module just seen but with no committed snapshot.</summary>
        public static OmlSessionEntry Empty(Guid moduleInstanceId, DateTime createdAtUtc)
            => new OmlSessionEntry(moduleInstanceId, currentOmlPath: string.Empty, createdAtUtc,
                hasUnmergedChanges: false, capturedModelGenVersion: NoGeneration, contentHash: null);

        /// <summary>
        /// New entry pointing at a fresh live snapshot: unmerged changes and content hash are cleared,
        /// the generation is replaced, and CreatedAtUtc and IsOpen are preserved.
        /// </summary>
        public OmlSessionEntry WithLiveSnapshot(string inputPath, long generation)
            => new OmlSessionEntry(ModuleInstanceId, inputPath, CreatedAtUtc,
                hasUnmergedChanges: false, capturedModelGenVersion: generation,
                contentHash: null, isOpen: IsOpen);

        /// <summary>
        /// New entry pointing at an edited output: <see cref="HasUnmergedChanges"/> is true and the
        /// content hash is recorded; the captured generation is kept.
        /// </summary>
        public OmlSessionEntry WithUnmergedChanges(string outputPath, string contentHash)
            => new OmlSessionEntry(ModuleInstanceId, outputPath, CreatedAtUtc,
                hasUnmergedChanges: true, capturedModelGenVersion: CapturedModelGenVersion,
                contentHash: contentHash, isOpen: IsOpen);

        /// <summary>
        /// New entry for an <c>open_oml_session</c>: the session now points at the given snapshot and
        /// is marked open.
        /// </summary>
        public OmlSessionEntry WithOpenSnapshot(string inputPath, long generation)
            => new OmlSessionEntry(ModuleInstanceId, inputPath, CreatedAtUtc,
                hasUnmergedChanges: false, capturedModelGenVersion: generation,
                contentHash: null, isOpen: true);
    }
}
