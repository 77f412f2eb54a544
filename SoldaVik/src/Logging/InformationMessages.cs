/*
 * Fixed English progress messages, each built as a Message of type Info. Logger.LogMessage writes
 * them to the platform event log and sends a telemetry notification. Logger.LogStop treats any
 * Info message as a successful stop, so closing an operation with one of these reports success and
 * includes version, channel and platform details. On Windows, WinEventLogger records them at Info
 * level with EventId 1. Several of them describe alternative outcomes of one step, such as
 * DownloadInstaller and DownloadSkipped, or HashValidationSucceeded and HashValidationSkipped.
 */
#nullable disable

namespace SoldaVik.Logging
{
    /// <summary>
    /// Information messages in here are not translated and will always be in English.
    /// </summary>
    internal static class InformationMessages
    {
        public static readonly Message ComponentUpdatesDisabled = new("ComponentUpdatesDisabled",
            "Component updates are disabled and therefore the update operation will be cancelled.", MessageType.Info);

        public static readonly Message ComponentUpToDate = new("ComponentUpToDate",
            "Component is already up-to-date.", MessageType.Info);

        /// <summary>
        /// The text reports a failure but the type is Info. As a result, Windows logs it at Info
        /// level with EventId 1, and LogStop given this message reports a successful stop.
        /// </summary>
        public static readonly Message CopyFailed = new("CopyFailed",
            "Failed to copy contents from mounted DMG.", MessageType.Info);

        public static readonly Message DownloadInstaller = new("DownloadInstaller",
            "A legitimate installer file for the new version has not been detected in the filesystem, and therefore download is starting.", MessageType.Info);

        public static readonly Message DownloadSkipped = new("DownloadSkipped",
            "Installer file for the new component version has been detected and therefore the download operation has been skipped.", MessageType.Info);

        public static readonly Message DownloadSucceeded = new("DownloadSucceeded",
            "Component installer has been downloaded with success.", MessageType.Info);

        public static readonly Message ExtractSucceeded = new("ExtractSucceeded",
            "New update files have been extracted with success.", MessageType.Info);

        public static readonly Message FaultyVersionDetected = new("FaultyVersionDetected",
            "A faulty version was detected in the filesystem and therefore an update is required.", MessageType.Info);

        public static readonly Message HashValidationSkipped = new("HashValidationSkipped",
            "Installer hash validation has been skipped.", MessageType.Info);

        public static readonly Message HashValidationSucceeded = new("HashValidationSucceeded",
            "Installer hash validation has succeeded.", MessageType.Info);

        /// <summary>
        /// Like CopyFailed, this is typed Info despite its failure wording, so it takes the Info
        /// paths in the event log and in LogStop.
        /// </summary>
        public static readonly Message MountFailed = new("MountFailed",
            "Failed to mount component's DMG.", MessageType.Info);

        public static readonly Message SandboxCleared = new("SandboxCleared",
            "Sandbox has been cleared with success.", MessageType.Info);

        public static readonly Message SandboxPreparationSucceeded = new("SandboxPreparationSucceeded",
            "BridaNia Updater has prepared the update sandbox with success.", MessageType.Info);

        public static readonly Message StandardUpdate = new("StandardUpdate",
            "Update operation has been started.", MessageType.Info);

        /// <summary>
        /// Also typed Info, so it is treated the same way as MountFailed and CopyFailed.
        /// </summary>
        public static readonly Message UnmountFailed = new("UnmountFailed",
            "Failed to unmount component's DMG.", MessageType.Info);

        public static readonly Message UpdateScriptLaunched = new("UpdateScriptLaunched",
            "Update script has been launched and BridaNia Updater will exit.", MessageType.Info);

        /// <summary>
        /// The text says the current update exits because another update was started with the newer
        /// updater. UpdateWithNewUpdater below is the message for starting such a run.
        /// </summary>
        public static readonly Message UpdateWithNewUpdaterLaunched = new("UpdateWithNewUpdaterLaunched",
            "Exiting current update because a new update operation with the latest version of the updater was launched.",
            MessageType.Info);

        public static readonly Message UpdateWithNewUpdater = new("UpdateWithNewUpdater",
            "Update operation with a new version of the updater has been started.", MessageType.Info);
    }
}
