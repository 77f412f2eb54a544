using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Common.Observability;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Framework.Model.CommonVersionServices;

public class LowestForeignCommonVersionService : ICommonVersionService
{
    private readonly ILogger logger;
    
    private const int MaxLocalVersionsToCheckForTheLowestCommonVersion = 20;
    
    public LowestForeignCommonVersionService(ILogger logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// This implementation will find the common version with the lowest index in the foreignVersions list,
    /// checking at least MaxLocalVersionsToCheckForTheLowestCommonVersion elements of localVersions
    /// (or more, until a common version is found).
    ///
    /// After checking the common version it will iterate over localVersions and yield every other
    /// local version that is also found in foreignVersions.
    /// </summary>
    public IEnumerable<Guid> GetCommonVersions(IList<IVersion> localVersions, IList<IVersion> foreignVersions)
    {
        // Guid.Empty stays the hash to skip when no common version is found, so a local version
        // with an empty hash would also be skipped then.
        var lowestCommonVersionGeneralHash = Guid.Empty;
        var lowestCommonVersionInForeignVersionsIndex = int.MaxValue;

        LogVersionsTelemetry(localVersions.Take(MaxLocalVersionsToCheckForTheLowestCommonVersion).ToList(),
            $"[{nameof(LowestForeignCommonVersionService)}.{nameof(GetCommonVersions)}] Local versions");
        LogVersionsTelemetry(foreignVersions.Take(MaxLocalVersionsToCheckForTheLowestCommonVersion).ToList(),
            $"[{nameof(LowestForeignCommonVersionService)}.{nameof(GetCommonVersions)}] Foreign versions");

        // The max value of the foreignVersions index,
        // is already not better than the foreignVersions index for the lowest common version,
        // so there's no need to look for anything on the foreignVersions list anymore
        for (var localIndex = 0; localIndex < localVersions.Count; localIndex++)
        {
            var localVersionOnLocalVersions = localVersions[localIndex];
            var lowestCommonVersionOnForeignVersions = -1;
            
            // The scan stops at the current best index, so only strictly earlier foreign matches
            // can replace it.
            for (var i = 0; 
                 i < foreignVersions.Count && i < lowestCommonVersionInForeignVersionsIndex; 
                 i++)
            {
                if (foreignVersions[i].GeneralHash == localVersionOnLocalVersions.GeneralHash)
                {
                    lowestCommonVersionOnForeignVersions = i;
                    break;
                }
            }
            
            // Update the lowest common version if the new found one is lower in the sequence
            if (lowestCommonVersionOnForeignVersions >= 0 &&
                lowestCommonVersionOnForeignVersions < lowestCommonVersionInForeignVersionsIndex)
            {
                lowestCommonVersionInForeignVersionsIndex = lowestCommonVersionOnForeignVersions;
            }
            
            // We want to check at least <MaxLocalVersionsToCheckForTheLowestCommonVersion> local versions,
            // even if we found the common version before.
            if (lowestCommonVersionInForeignVersionsIndex != int.MaxValue &&
                localIndex >= MaxLocalVersionsToCheckForTheLowestCommonVersion)
            {
                break;
            }
        }
        
        // We found a Common Version
        if (lowestCommonVersionInForeignVersionsIndex != int.MaxValue)
        {
            var lowestCommonVersion = foreignVersions[lowestCommonVersionInForeignVersionsIndex];
            lowestCommonVersionGeneralHash = lowestCommonVersion.GeneralHash;
            
            LogMergeVersionTelemetry(
                $"[{nameof(LowestForeignCommonVersionService)}.{nameof(GetCommonVersions)}] " +
                $"Common Version found (is not max value)",
                        lowestCommonVersion);
            yield return lowestCommonVersionGeneralHash;
        }
        
        // Yield every other local version that is also a foreign version.
        foreach (var localVersion in localVersions)
        {
            if (localVersion.GeneralHash == lowestCommonVersionGeneralHash) continue;
            
            foreach (var foreignVersion in foreignVersions)
            {
                if (foreignVersion.GeneralHash == localVersion.GeneralHash)
                {
                    LogMergeVersionTelemetry(
                        $"[{nameof(LowestForeignCommonVersionService)}.{nameof(GetCommonVersions)}] " +
                        $"Common Version found (local version)",
                        localVersion);
                    yield return localVersion.GeneralHash;
                    break;
                }
            }
        }
    }
    
    private void LogVersionsTelemetry(IList<IVersion> versions, string message)
    {
        logger.Log(LogLevel.Information, message, () => new TelemetryParameters
        {
            { "versions", JsonSerializer.Serialize(versions.Take(MaxLocalVersionsToCheckForTheLowestCommonVersion)) },
        });
    }
    
    private void LogMergeVersionTelemetry(string message, IVersion version)
    {
        logger.Log(LogLevel.Information, message, () => new TelemetryParameters
        {
            { "versionHash", new Hash(version.GeneralHash).ToString() },
            { "versionUUID", version.GeneralHash.ToString() },
            { "isModifiedDateValid", version.IsModifiedDateValid },
            { "modifiedDate", version.ModifiedDate.ToString(CultureInfo.InvariantCulture) },
        });
    }
}
