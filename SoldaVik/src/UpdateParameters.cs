/*
 * Immutable bundle of what an update run needs: version, channel, installer and task identifiers,
 * optional overrides and optional telemetry details. The constructor also queries
 * SystemInformation for the current operating system, architectures and platform. It therefore
 * throws on an unsupported system or on an unknown macOS CPU.
 */
namespace SoldaVik
{
    internal class UpdateParameters
    {
        public string OverrideAssemblyPath { get; }
        public string MajorVersion { get; }
        public string Channel { get; }
        public string InstallerId { get; }
        public string TempExtractionFolderName { get; }
        public UpdateTelemetryParameters? UpdateTelemetryParameters { get; }
        public OperatingSystem OperatingSystem { get; }
        public Architecture OperatingSystemArchitecture { get; }
        public Architecture ProcessArchitecture { get; }
        public Platform Platform { get; }
        public string? OverrideUpdateId { get; }
        public string? TaskName { get; }
        /// <summary>
        /// Folder names for temporary extraction; the constructor applies neither itself and stores
        /// whatever value it receives, including null.
        /// </summary>
        internal const string DefaultTempExtractionFolderName = ".TEMP_UPDATE";
        internal const string NewUpdaterTempExtractionFolderName = ".TEMP_UPDATE_WITH_NEW_UPDATER";

        public UpdateParameters(
            string majorVersion,
            string channel,
            string installerId,
            string? taskName = null,
            string? tempExtractionFolderName = null,
            string? assemblyPath = null,
            string? updateId = null,
            string? messageId = null,
            string? errorCode = null,
            string? errorMessage = null
        )
        {
            MajorVersion = majorVersion;
            Channel = channel;
            InstallerId = installerId;
            TaskName = taskName;
            TempExtractionFolderName = tempExtractionFolderName;

            OperatingSystem = SystemInformation.GetRunningOperatingSystem();
            ProcessArchitecture = SystemInformation.GetRunningProcessArchitecture();
            OperatingSystemArchitecture = SystemInformation.GetRunningOperatingSystemArchitecture();
            // Platform is derived from the two values above, so it must be computed after them.
            Platform = SystemInformation.GetRunningPlatform(OperatingSystem, OperatingSystemArchitecture);

            OverrideAssemblyPath = assemblyPath;
            OverrideUpdateId = updateId;
            // Telemetry details exist only when a message id is given; an error code or message
            // passed without one is dropped.
            if (messageId != null)
            {
                UpdateTelemetryParameters = new UpdateTelemetryParameters(messageId, errorCode, errorMessage);
            }
        }

        /// <summary>
        /// Rebuilds through the constructor, so system information is queried again. Telemetry
        /// details carry over only when the original had them, since a null message id skips
        /// creating them.
        /// </summary>
        internal UpdateParameters WithInstallerId(string newInstallerId)
        {
            return new UpdateParameters(MajorVersion, Channel, newInstallerId, TaskName, TempExtractionFolderName,
                OverrideAssemblyPath, OverrideUpdateId, UpdateTelemetryParameters?.MessageId,
                UpdateTelemetryParameters?.ErrorCode, UpdateTelemetryParameters?.ErrorMessage);
        }
    }
}
