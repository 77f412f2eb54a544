using BridaNia.Communication.Identity;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Common {

    public static class HostInfoExtensions {
        /// <summary>
        /// Checks if target environment is Personal Cloud, Personal Cloud Trial or Supported FE using duck-typing
        /// </summary>
        /// <returns> returns true if is Personal Cloud, Personal Cloud Trial or Supported FE. Else returns false </returns>
        public static bool IsPersonalCloudTrialOrFreeEditionEnvironment(this HostInfo hostInfo) {
            // Checking the host name first means a known cloud host matches even when its
            // environment type is not set.
            bool isPersonalCloudTrialOrFreeEdition = ContainsBridaNiaCloudDomain(hostInfo?.HostName);
            if (!isPersonalCloudTrialOrFreeEdition && hostInfo != null) {
                isPersonalCloudTrialOrFreeEdition = hostInfo.HostEnvironmentType == (HostInfo.EnvironmentType.PersonalCloud) || hostInfo.HostEnvironmentType == HostInfo.EnvironmentType.SupportedFreeEdition;
            }

            return isPersonalCloudTrialOrFreeEdition;
        }

        public static bool IsNullOrDefault(this HostInfo hostInfo) {
            // The Equals(null) check relies on HostInfo's own equality, which can treat a default
            // value as null.
            return hostInfo is null || hostInfo.Equals(null);
        }

        private static bool ContainsBridaNiaCloudDomain(string hostname) {
            return hostname?.Contains(".platformcloud.example") ?? false;
        }
    }
}
