/*
 * Holds pending edit changes in a static, process-wide map. Each key maps to a dictionary of
 * RecordPendingChanges entries. Constructing the store loads the map from a JSON file. Add and
 * remove change it in memory and mark it dirty, and Save writes the whole map back, which ClearAll
 * schedules on the task runner. Instance builds the shared registry lazily from a factory given to
 * SetFactory.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using ServiceStudio.Presenter.EditData;

internal sealed class PendingChangesStore : IPendingChangesRegistry
{
    internal const string EditDataFolderName = "EditData";
    internal const string PendingChangesFileName = "PendingChanges.bin";

    private static readonly object locker = new object();

    private static readonly JsonSerializer serializer = new JsonSerializer
    {
        Formatting = Formatting.Indented,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
    };

    /// <summary>
    /// Used once: the first Instance read after SetFactory invokes it and clears it, so setting a
    /// new factory replaces the instance on the next read.
    /// </summary>
    private static Func<IPendingChangesRegistry> factory;
    private static IPendingChangesRegistry instance;
    /// <summary>
    /// Static, so all store objects share one map; each constructor call replaces it with a fresh
    /// load from disk.
    /// </summary>
    private static ConcurrentDictionary<string, ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges>> records;
    /// <summary>
    /// Set by AddRecords and RemoveRecords and cleared by Save once serialization succeeds; Save
    /// writes nothing while it is false.
    /// </summary>
    private static bool isDirty;

    /// <summary>
    /// Factory is checked outside the lock as a cheap test and again inside it, so only one
    /// reader invokes it.
    /// </summary>
    public static IPendingChangesRegistry Instance
    {
        get
        {
            if (factory != null)
            {
                lock (locker)
                {
                    if (factory != null)
                    {
                        instance = factory.Invoke();
                        factory = null;
                    }
                }
            }

            return instance;
        }
    }

    public PendingChangesStore()
    {
        records = Load();
    }

    public static void SetFactory(Func<IPendingChangesRegistry> newFactory)
    {
        lock (locker)
        {
            factory = newFactory;
        }
    }

    private static string GetDirectory()
    {
        return Path.Combine(ServiceStudio.Runtime.Instance.GetResourcesDirectory(true), StringResources.LookupString(248147));
    }

    private static string GetFilePath()
    {
        return Path.Combine(GetDirectory(), StringResources.LookupString(248170));
    }

    public void ClearAll()
    {
        // The returned task is not awaited, so ClearAll returns before the write finishes;
        // exceptions inside Save are handled by Save's own catch.
        ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(Save, default(CancellationToken)).ConfigureAwait(false);
    }

    private static void Save()
    {
        // A cheap unlocked check; it is repeated under the lock because another thread may have
        // saved in between.
        if (!isDirty)
        {
            return;
        }

        lock (locker)
        {
            if (!isDirty)
            {
                return;
            }

            try
            {
                Directory.CreateDirectory(GetDirectory());
                // FileMode.Create truncates any existing file, so the file always holds exactly
                // the current map.
                using (var stream = new FileStream(GetFilePath(), FileMode.Create))
                using (var streamWriter = new StreamWriter(stream))
                using (var jsonWriter = new JsonTextWriter(streamWriter))
                {
                    serializer.Serialize(jsonWriter, records);
                    // Reached only if Serialize did not throw; on an exception the flag stays set,
                    // so a later Save tries again.
                    isDirty = false;
                }
            }
            catch (Exception e)
            {
                EditDataTelemetry.TrackProblemScenario(StringResources.LookupString(248315), e, null);
            }
        }
    }

    private static ConcurrentDictionary<string, ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges>> Load()
    {
        ConcurrentDictionary<string, ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges>> result = null;
        try
        {
            var file = new FileInfo(GetFilePath());
            if (file.Exists)
            {
                using (var stream = file.OpenRead())
                using (var streamReader = new StreamReader(stream))
                using (var jsonReader = new JsonTextReader(streamReader))
                {
                    try
                    {
                        result = serializer.Deserialize<ConcurrentDictionary<string, ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges>>>(jsonReader);
                    }
                    catch (JsonReaderException e) when (e.Message.StartsWith(StringResources.LookupString(248191)))
                    {
                        result = null;
                    }
                }
            }
        }
        catch (Exception e)
        {
            EditDataTelemetry.TrackProblemScenario(StringResources.LookupString(248226), e, null);
        }

        // A missing file, an empty file that deserializes to null, or any failure all yield an
        // empty map, so callers never get null.
        return result ?? new ConcurrentDictionary<string, ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges>>();
    }

    public void AddRecords(string key, ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges> changes)
    {
        // Replaces any existing entry for the key and stores the passed dictionary itself, so
        // later changes to it are saved by the next Save.
        records[key] = changes;
        isDirty = true;
    }

    public void RemoveRecords(string key)
    {
        // An absent key leaves isDirty unchanged, so removing a missing key never triggers a
        // write.
        if (!records.ContainsKey(key))
        {
            return;
        }

        records.TryRemove(key, out _);
        isDirty = true;
    }

    public ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges> GetRecords(string key)
    {
        // The empty dictionary returned on a miss is not stored; entries added to it stay unsaved
        // unless it is passed to AddRecords.
        if (!records.TryGetValue(key, out var changes))
        {
            return new ConcurrentDictionary<string, PendingChangeCache.RecordPendingChanges>();
        }

        return changes;
    }
}
