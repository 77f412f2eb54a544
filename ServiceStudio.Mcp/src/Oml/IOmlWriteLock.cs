using System;
using System.Threading.Tasks;

namespace ServiceStudio.Mcp.Oml
{
    /// <summary>
    /// Client-side admission control for stateful oml tool verbs. Every stateful tool call (modify,
    /// commitEdit, resolveCheckout, discardOmlChanges, reopenFolder, reopenFile - read and mutate alike)
    /// holds this lock for its whole sidecar round-trip. Keyed by the tool's client-supplied moduleInstanceId.
    /// Its purpose is preventing two overlapping operations on the same ESpace by the same or different agents,
    /// not guarding the moduleInstanceId trust boundary: moduleInstanceId is self-asserted by the caller.
    ///
    /// What it buys per-tool (the lock must be retained through the Studio round-trip - that is what makes it useful):
    ///   - modify pair: one agent's modify saves file after another's modify started but before its commit-edit ->
    ///     commit-edit would accept the wrong ESpace version
    ///   - modify x resolveCheckout: resolveCheckout writes files under a concurrent modify ->
    ///     modify commits a diff from an inconsistent tree, corrupting merge state
    ///   - reopen corruption: if reopenFolder/reopenFile overlaps with anything for same ESpace, it deletes contents of
    ///     the model's folder while callers reference it as snapshot
    ///
    /// What it doesn't buy
    ///   - Studio-side operations (ctrl-s save, manual user actions) are not covered; this is an admission-control layer,
    ///     not a true data-isolation property
    ///   - publish: overlapping publish collides at Studio's unpublished-model checks regardless of lock
    /// </summary>
    public interface IOmlWriteLock
    {
        /// <summary>
        /// Dispose the returned handle to release the lock. It must be held until the Studio
        /// round-trip ends.
        /// </summary>
        Task<IDisposable> AcquireAsync(Guid moduleInstanceId);
    }
}
