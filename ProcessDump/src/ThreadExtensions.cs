using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Diagnostics.Runtime;

namespace ProcessDump;

/// <summary>
/// Provides lock (monitor) inspection for ClrThread objects.
/// </summary>
public static class ThreadExtensions
{
    private const string MonitorTypeName = "System.Threading.Monitor";

    private static readonly string[] MonitorAcquireMethodPrefixes =
    [
        "Enter", "TryEnter"
    ];

    /// <summary>
    /// Returns the managed thread IDs this thread is waiting for, derived by locating the
    /// <c>Monitor.Enter*</c> frame on its stack and resolving the lock owner via the SyncBlock.
    /// </summary>
    /// <param name="thread">The CLR thread.</param>
    /// <returns>Array containing the owner <c>ManagedThreadId</c>, or empty.</returns>
    public static int[] GetWaitingFor(this ClrThread thread)
    {
        // Any failure while walking the dump yields an empty result instead of an exception, so
        // one bad thread does not stop a whole report.
        try
        {
            // Searches every frame, not just the innermost, because the Monitor frame may sit
            // below runtime or helper frames.
            var monitorFrame = thread.EnumerateStackTrace(includeContext: false)
                .FirstOrDefault(f => f.Kind == ClrStackFrameKind.ManagedMethod
                    && f.Method?.Type?.Name == MonitorTypeName
                    && MonitorAcquireMethodPrefixes.Any(p => f.Method.Name?.StartsWith(p, StringComparison.Ordinal) == true));

            if (monitorFrame is null)
                return [];

            // Pairs the stack root with the Monitor.Enter* frame by instruction pointer, so only
            // objects rooted at that frame count; a held sync block owned by this same thread is
            // skipped, since a reentrant enter never blocks.
            var root = thread.EnumerateStackRoots().FirstOrDefault(x =>
                x.StackFrame?.InstructionPointer == monitorFrame.InstructionPointer
                && x.Object.SyncBlock is { IsMonitorHeld: true } sb
                && sb.HoldingThreadAddress != thread.Address);

            if (root?.Object.SyncBlock is null)
                return [];

            // Maps the holder's native thread address back to a ClrThread; if no listed thread
            // matches, the owner is unknown and the result is empty.
            var owner = thread.Runtime.Threads.FirstOrDefault(x => x.Address == root.Object.SyncBlock!.HoldingThreadAddress);

            return owner is null ? [] : [owner.ManagedThreadId];
        }
        catch (Exception)
        {
            return [];
        }
    }

    /// <summary>
    /// Returns descriptions of objects that the specified thread currently holds as monitor locks
    /// (i.e. it called Monitor.Enter on them and hasn't released them).
    /// </summary>
    /// <param name="thread">The ClrThread to inspect.</param>
    /// <returns>Labels of the held monitor objects.</returns>
    public static string[] GetLocks(this ClrThread thread)
    {
        try
        {
            // Materialized once because it is enumerated twice below.
            var clrObjects = thread.GetObjectsFromStackRoots();
            var syncBlocks = thread.GetSyncBlockObjectAddresses(clrObjects);

            return clrObjects
                .Where(o => syncBlocks.Any(s => o.Address == s))
                .Select(x => "[" + (x.Type?.ToString() ?? "unknown") + "]")
                .ToArray();
        }
        catch (Exception)
        {
            return [];
        }
    }

    /// <summary>
    /// Returns the addresses of objects whose sync block names this thread as holder; Distinct
    /// drops repeats when several roots reach one object.
    /// </summary>
    private static IEnumerable<ulong> GetSyncBlockObjectAddresses(this ClrThread thread, IEnumerable<ClrObject> clrObjects)
    {
        return clrObjects
            .Where(o => o.SyncBlock is not null && o.SyncBlock.HoldingThreadAddress == thread.Address)
            .Select(x => x.SyncBlock!.Object)
            .Distinct();
    }

    private static IList<ClrObject> GetObjectsFromStackRoots(this ClrThread thread)
    {
        return thread.EnumerateStackRoots()
            .Select(r => r.Object)
            .Distinct()
            .ToList();
    }
}
