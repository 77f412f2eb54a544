/*
 * Writes an information-level log entry that records which ESpace hash was obtained after a merge
 * and where it came from. When no ESpace is given, it logs only the source and the origin's custom
 * telemetry. Otherwise it attaches a telemetry parameter set that is built inside a callback
 * rather than up front.
 */
using ServiceStudio.Common.Observability;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter.Commands
{
    public class LogsHelper
    {
        private static readonly ILogger logger = new Logger(CProducts.ServiceStudio, Runtime.Instance);

        internal static void LogMergeTelemetry(ESpace targetESpace, ICustomTelemetryProvider targetSyncOrigin, MergeSource targetSyncComponentSource)
        {
            if (targetESpace == null)
            {
                logger.Log(LogLevel.Information, $"ESpace hash downloaded from {targetSyncComponentSource}, no eSpace available", targetSyncOrigin.GetCustomTelemetry);
                return;
            }

            // A Local source uses the hash computed from the model with the latest OML hash type.
            // Any other source uses the general hash stored in the OML header.
            var eSpaceHash = targetSyncComponentSource == MergeSource.Local ? targetESpace.GetHash(HashType.OmlHashLatest) : targetESpace.Oml.Header.GeneralHash;

            logger.Log(LogLevel.Information, $"ESpace hash downloaded from {targetSyncComponentSource}", () =>
             {
                 // Starts from the origin's custom telemetry and adds the hash in two forms, the
                 // version, and the last-upload details.
                 var telemetry = new TelemetryParameters(targetSyncOrigin.GetCustomTelemetry())
                 {
                     { "esB64Hash", eSpaceHash.ToString() },
                     { "esHash", eSpaceHash.Value.ToString() },
                     { "eSpaceVersion", targetESpace.Version },
                     { "eSpaceLastUploadDateTime", targetESpace.LastUploadDateTime },
                     { "eSpaceLastUploadServer", targetESpace.LastUploadServer },
                     { "eSpaceLastUploadUser", targetESpace.LastUploadUser },
                     { "eSpaceIsPublished", targetESpace.IsPublishedVersion }
                 };
                 return telemetry;
             });
        }
    }
}
