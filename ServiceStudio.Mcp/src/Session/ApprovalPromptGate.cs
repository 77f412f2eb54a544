using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections.Concurrent;

namespace ServiceStudio.Mcp.Session {
    /// <summary>
    /// Serialises consent prompts and rate-limits attempts per agent identity.
    ///
    /// Unauthenticated local endpoint: any process on the box can open the port.
    /// The session-token middleware raises the bar against drive-by requests;
    /// fatigue defence here bounds how many dialogs one agent can provoke in a
    /// short window.
    /// </summary>
    public sealed class ApprovalPromptGate : IApprovalPromptGate
    {
        const string UnknownClientName = "Unknown agent";

        const string ConnectionApprovedLabel = "Mcp.ConnectionApproved";
        const string ConnectionRejectedLabel = "Mcp.ConnectionRejected";
        const string ConnectionFatigueRejectedLabel = "Mcp.ConnectionFatigueRejected";
        private readonly IMcpConnectionPrompt prompt;
        private readonly ILogger logger;
        private readonly Func<DateTime> utcNow;

        internal const int MaxAttemptsPerWindow = 10;
        internal const int MaxGlobalAttemptsPerWindow = 30;
        internal const int MaxTrackedClients = 200;
        internal const int MaxClientNameLength = 200;

        static readonly TimeSpan FatigueWindow = TimeSpan.FromMinutes(1);

        public ApprovalPromptGate(IMcpConnectionPrompt prompt, ILogger logger)
            : this(prompt, logger, () => DateTime.UtcNow)
        {
        }

        readonly object promptGate = new object();
        readonly ConcurrentDictionary<string, AttemptWindow> attemptsByClient;
        readonly object globalAttemptsLock = new object();
        AttemptWindow globalAttempts;

        /// <summary>
        /// Test seam for the fatigue-window clock. Not public on purpose: the
        /// only runtime caller is the public ctor above, which passes the real
        /// UTC clock.
        /// </summary>
        internal ApprovalPromptGate(IMcpConnectionPrompt prompt, ILogger logger, Func<DateTime> utcNow)
        {
            this.prompt = prompt ?? throw new ArgumentNullException(nameof(prompt));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.utcNow = utcNow ?? throw new ArgumentNullException(nameof(utcNow));
            attemptsByClient = new ConcurrentDictionary<string, AttemptWindow>(StringComparer.Ordinal);
            globalAttempts = new AttemptWindow(0, DateTime.MinValue);
        }

        /// <inheritdoc/>
        public bool RequestApproval(string clientName)
        {
            // Null, empty and whitespace-only names all share one identity, so they also share one
            // fatigue budget.
            var name = string.IsNullOrWhiteSpace(clientName)
                ? UnknownClientName
                : clientName;

            // The name is truncated before the fatigue check, so names that differ only beyond the
            // 200th char count as one client and share one window.
            name = Truncate(name, MaxClientNameLength);

            // The fatigue check runs before the prompt lock is taken, so an over-budget agent is
            // turned away without queueing behind a dialog that is still open.
            if (IsFatigued(name))
            {
                logger.Log(LogLevel.Warning,
                    "MCP connection auto-rejected: too many attempts",
                    () => new() { { "clientName", name } });
                SSTelemetry.SystemEvent.Generic(ConnectionFatigueRejectedLabel,
                    parameters: new TelemetryParameters { { "clientName", name } });
                return false;
            }

            bool approved;
            // Only one consent dialog is shown at a time. Other callers block here until the user
            // answers the current one.
            lock (promptGate)
            {
                approved = prompt.AskUserToAllow(name);
            }

            var label = approved
                ? ConnectionApprovedLabel
                : ConnectionRejectedLabel;

            SSTelemetry.SystemEvent.Generic(label,
                parameters: new TelemetryParameters { { "clientName", name } });

            return approved;
        }

        /// <summary>
        /// True when the attempt puts the client past its windowed budget.
        /// Each call records one more attempt against the client's window.
        /// </summary>
        bool IsFatigued(string clientName)
        {
            var now = utcNow();

            // Prune expired entries when the table is at capacity, so a
            // rotating stream of distinct client names cannot grow it
            // without bound. Sweeping only on overflow keeps the common
            // path lock-free.
            if (attemptsByClient.Count >= MaxTrackedClients)
            {
                PruneExpiredAttempts(now);
            }

            // Capacity guard: a new client while still at capacity is
            // rejected outright rather than evicting another agent's live
            // window — that eviction would reopen its prompt budget. The
            // check is approximate (no lock), which is fine: the table may
            // overshoot by the size of a concurrent burst, but remains
            // bounded and the prune above reclaims it.
            if (!attemptsByClient.ContainsKey(clientName) && attemptsByClient.Count >= MaxTrackedClients)
            {
                return true;
            }

            // Every attempt that passes the capacity guard counts, including ones the user later
            // allows. The 11th attempt in a window is the first one rejected.
            var (AttemptCount, GloballyFatigued) = RecordAttempt(clientName, now, 1);
            // The global budget of 30 per window also rejects clients that are still under their
            // own 10, so many distinct names cannot add up to unbounded prompts.
            return AttemptCount > MaxAttemptsPerWindow || GloballyFatigued;
        }

        /// <summary>
        /// Adds <paramref name="weight"/> attempts against both the per-client
        /// and global windows. Returns the new per-client count and whether the
        /// global window is over budget.
        /// </summary>
        (int AttemptCount, bool GloballyFatigued) RecordAttempt(string clientName, DateTime now, int weight)
        {
            // AddOrUpdate may run the update delegate more than once under contention. The
            // delegate only builds a new value and has no side effects, so a retry is harmless.
            var attempts = attemptsByClient.AddOrUpdate(
                clientName,
                _ => new AttemptWindow(weight, now),
                (_, existing) =>
                {
                    // Window elapsed: start a fresh budget for this client.
                    if (now - existing.WindowStart > FatigueWindow)
                    {
                        return new AttemptWindow(weight, now);
                    }

                    return new AttemptWindow(existing.Count + weight, existing.WindowStart);
                });

            bool globallyFatigued;
            // The global window is a single struct that is read and then replaced, so it needs a
            // lock. The per-client windows get atomicity from AddOrUpdate instead.
            lock (globalAttemptsLock)
            {
                // This uses the same reset rule as the per-client window. For example, at 30
                // attempts, a call 61s after WindowStart restarts the count at 1.
                globalAttempts = now - globalAttempts.WindowStart > FatigueWindow
                    ? new AttemptWindow(weight, now)
                    : new AttemptWindow(globalAttempts.Count + weight, globalAttempts.WindowStart);

                globallyFatigued = globalAttempts.Count > MaxGlobalAttemptsPerWindow;
            }

            return (attempts.Count, globallyFatigued);
        }

        /// <summary>
        /// Cuts a client name to <paramref name="maxLength"/> chars, stepping
        /// back one when the cut would split a surrogate pair.
        /// </summary>
        static string Truncate(string value, int maxLength)
        {
            if (value.Length <= maxLength)
            {
                return value;
            }

            var end = maxLength;

            // If the last kept char is a high surrogate, it is dropped so the result never ends in
            // half a pair. With maxLength 200 the result can then be 199 chars.
            if (end > 0 && char.IsHighSurrogate(value[end - 1]))
            {
                end--;
            }

            return value.Substring(0, end);
        }

        /// <summary>
        /// Evicts window entries whose window has elapsed. Caller must hold
        /// no lock; ConcurrentDictionary enumeration is safe against the
        /// concurrent writers the AddOrUpdate call above performs.
        /// </summary>
        void PruneExpiredAttempts(DateTime now)
        {
            foreach (var entry in attemptsByClient)
            {
                if (now - entry.Value.WindowStart > FatigueWindow)
                {
                    // TryRemove keys only on the name. An entry that a concurrent writer refreshed
                    // between the read and the remove can still be dropped, which resets that
                    // client's count.
                    attemptsByClient.TryRemove(entry.Key, out _);
                }
            }
        }

        /// <summary>
        /// Number of client identities currently tracked. Test seam for the
        /// capacity bound; not part of the public surface.
        /// </summary>
        internal int TrackedClientCount => attemptsByClient.Count;

        /// <summary>
        /// Count and WindowStart are always replaced together as one value, so a reader never sees
        /// a count from one window paired with the start of another.
        /// </summary>
        readonly record struct AttemptWindow(
            int Count,
            DateTime WindowStart);
    }
}
