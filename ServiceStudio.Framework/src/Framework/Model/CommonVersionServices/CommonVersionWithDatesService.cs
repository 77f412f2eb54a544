/*
 * Finds versions shared by a local and a foreign version list, matching on both general hash and
 * modified date. Each list is sorted newest first, and each local version is scanned against the
 * sorted foreign versions. The first match yields the local hash and ends that inner scan. A local
 * version with an invalid date ends the whole sequence, while an invalid foreign date only ends
 * the inner scan for the current local version. Results are lazy, so the logging and sorting run
 * only when the caller starts enumerating.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Common.Observability;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Framework.Model.CommonVersionServices;

/// <summary>
/// This class will iterate over the versions of both the localVersions and foreignVersions lists and
/// yield those that have matching GeneralHash and ModifiedDate values.
/// Note: it will also stop the iteration if it finds a version that doesn't have a valid modified date.
/// </summary>
public class CommonVersionWithDatesService : ICommonVersionService
{
    private readonly ILogger logger;

    public CommonVersionWithDatesService(ILogger logger)
    {
        this.logger = logger;
    }

    public IEnumerable<Guid> GetCommonVersions(IList<IVersion> localVersions, IList<IVersion> foreignVersions)
    {
        LogVersionsTelemetry(localVersions, 
            $"[{nameof(CommonVersionWithDatesService)}.{nameof(GetCommonVersions)}] Local versions");
        LogVersionsTelemetry(foreignVersions, 
            $"[{nameof(CommonVersionWithDatesService)}.{nameof(GetCommonVersions)}] Foreign versions");

        // OrderByDescending is a stable sort, so versions with equal dates keep their input order.
        // ToArray materializes each list once, because both arrays are logged and the foreign one
        // is rescanned for every local version.
        var sortedLocalVersions = localVersions.OrderByDescending(v => v.ModifiedDate).ToArray();
        var sortedForeignVersions = foreignVersions.OrderByDescending(v => v.ModifiedDate).ToArray();

        LogVersionsTelemetry(sortedLocalVersions, 
            $"[{nameof(CommonVersionWithDatesService)}.{nameof(GetCommonVersions)}] Local versions sorted by date");
        LogVersionsTelemetry(sortedForeignVersions, 
            $"[{nameof(CommonVersionWithDatesService)}.{nameof(GetCommonVersions)}] Foreign versions sorted by date");

        foreach (var localVersion in sortedLocalVersions)
        {
            if (!localVersion.IsModifiedDateValid)
            {
                logger.Log(
                    LogLevel.Information,
                    $"[{nameof(CommonVersionWithDatesService)}.{nameof(GetCommonVersions)}] " +
                    $"Iteration stopped due to local version with invalid modified date",
                    null);
                // yield break ends the sequence, so no local version after this one is compared,
                // even one with a valid date.
                yield break;
            }
            
            foreach (var foreignVersion in sortedForeignVersions)
            {
                if (!foreignVersion.IsModifiedDateValid)
                {
                    LogMergeVersionTelemetry(
                        $"[{nameof(CommonVersionWithDatesService)}.{nameof(GetCommonVersions)}] " +
                        $"Invalid modified date found on foreign versions",
                        foreignVersion);
                    // Only the inner loop ends here. The next local version restarts the foreign
                    // scan from the newest entry, so it can reach and log this same entry again.
                    break;
                }
                
                // Both values must agree: a foreign version with the same hash but a modified date
                // one second apart is not counted as common.
                if (localVersion.GeneralHash == foreignVersion.GeneralHash &&
                    localVersion.ModifiedDate == foreignVersion.ModifiedDate)
                {
                    LogMergeVersionTelemetry(
                        $"[{nameof(CommonVersionWithDatesService)}.{nameof(GetCommonVersions)}] " +
                        $"Common Version found considering modified date",
                        localVersion);
                    yield return localVersion.GeneralHash;
                    // The break means each local version yields at most once. Two local entries
                    // sharing hash and date can still yield the same Guid twice.
                    break;
                }
            }
        }
    }
    
    private void LogVersionsTelemetry(IEnumerable<IVersion> versions, string message)
    {
        // Caps the serialized list at 15 entries. For example, 40 versions log only the first 15
        // in the order given, so the unsorted and sorted logs can show different entries.
        const int maxNumberOfVersionsToLog = 15;
        // The parameters are built inside a factory passed to Log, so the serialization runs only
        // if the logger invokes it.
        logger.Log(LogLevel.Information, message, () => new TelemetryParameters
        {
            { "versions", JsonSerializer.Serialize(versions.Take(maxNumberOfVersionsToLog)) },
        });
    }
    
    private void LogMergeVersionTelemetry(string message, IVersion version)
    {
        // The hash is logged both as a Hash string and as the raw Guid string. The date uses
        // invariant culture, so the log text does not depend on the machine's locale.
        logger.Log(LogLevel.Information, message, () => new TelemetryParameters
        {
            { "versionHash", new Hash(version.GeneralHash).ToString() },
            { "versionUUID", version.GeneralHash.ToString() },
            { "isModifiedDateValid", version.IsModifiedDateValid },
            { "modifiedDate", version.ModifiedDate.ToString(CultureInfo.InvariantCulture) },
        });
    }
}
