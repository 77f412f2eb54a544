using Newtonsoft.Json;
using System;

namespace SoldaVik.UpdatesService
{
    /// <summary>
    /// Holds information about a given component's last available version
    /// </summary>
    internal class LatestVersionInfo
    {
        /// <summary>
        /// Updater's latest available version
        /// </summary>
        [JsonProperty("version")]
        internal Version LatestVersion { get; }

        /// <summary>
        /// Updater's latest available version's package download URL
        /// </summary>
        [JsonProperty("link")]
        internal string DownloadURL { get; }

        /// <summary>
        /// Represents if the update must be mandatory or not
        /// </summary>
        [JsonProperty("forceUpdate")]
        internal bool UpdateIsRequired { get; }

        /// <summary>
        /// Hash the installer file must have to be considered valid
        /// </summary>
        [JsonProperty("installerHash")]
        internal string InstallerHash { get; }

        /// <summary>
        /// Missing JSON fields arrive as null. They become an empty URL, an empty hash and not
        /// required, while LatestVersion stays null. An empty hash always fails
        /// ValidateInstallerHash.
        /// </summary>
        [JsonConstructor]
        internal LatestVersionInfo(
            Version latestVersion = null,
            string downloadURL = null,
            bool? updateIsRequired = null,
            string installerHash = null)
        {
            this.LatestVersion = latestVersion;
            this.DownloadURL = downloadURL ?? string.Empty;
            this.UpdateIsRequired = updateIsRequired ?? false;
            this.InstallerHash = installerHash ?? string.Empty;
        }
    }
}
