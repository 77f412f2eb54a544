/*
 * Keyed registry of per-record pending-change caches held in concurrent dictionaries; callers add,
 * read or remove one key's set, or clear them all.
 */
using System.Collections.Concurrent;

internal interface IPendingChangesRegistry
{
    void ClearAll();
    void AddRecords(
    string key,
    ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges> records);
    void RemoveRecords(string key);
    ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges> GetRecords(string key);
}
