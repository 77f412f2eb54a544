/*
 * Fixed English error messages, each built as a Message of type Error. When one of them is passed
 * to Logger.LogMessage, it is written to the platform event log and sent as a telemetry
 * notification. When passed to LogStop, it closes the last started telemetry operation as
 * unsuccessful, because success there means the type is Info. On Windows, WinEventLogger writes
 * these at Error level with EventId 0.
 */
#nullable disable

namespace SoldaVik.Logging
{
    /// <summary>
    /// Failure messages in here are not translated and will always be in English.
    /// </summary>
    internal static class FailureMessages
    {
        /// <summary>
        /// The first argument becomes Message.Id, and in every entry here it matches the field
        /// name. Logger.CreateMessage likewise falls back to the id as text when no text is given.
        /// </summary>
        public static readonly Message DownloadFailed = new("DownloadFailed",
            "Failed to download Component installer.", MessageType.Error);

        public static readonly Message ExtractFailed = new("ExtractFailed",
            "Failed to extract new update files. The process might have reached a timeout.", MessageType.Error);

        public static readonly Message FailedToGetLatestVersion = new("FailedToGetLatestVersion",
            "Failed to get latest version.", MessageType.Error);

        public static readonly Message FailedToLaunchUpdateScript = new("FailedToLaunchUpdateScript",
            "BridaNia Updater was unable to launch the update script.", MessageType.Error);

        public static readonly Message InvalidHash = new("InvalidHash",
            "Installer hash validation has failed. Files might have been tampered.", MessageType.Error);

        public static readonly Message SandboxClearFailed = new("SandboxClearFailed",
            "Failed to clear the sandbox. Some files might be in use.", MessageType.Error);

        public static readonly Message UnableToDownload = new("UnableToDownload",
            "BridaNia Updater was unable to download a new version installer.", MessageType.Error);
        
        public static readonly Message UnableToGetComponentInformation = new("UnableToGetComponentInformation",
            "BridaNia Updater was unable to get component information.", MessageType.Error);
		
        public static readonly Message UnableToValidateEndpointCertificate = new("UnableToValidateEndpointCertificate",
            "Latest version endpoint certificate validation has failed. Endpoint might have been compromised.", MessageType.Error);

        public static readonly Message UpdateFailed = new("UpdateFailed",
            "Something went wrong during the update operation.", MessageType.Error);
    }
}
