/*
 * Holds what the component reports about itself in JSON, each property bound to the key named in
 * its attribute. The getter-only properties are set through the constructor, which Parser also
 * calls directly for its fallback object. Nullable flags let the updater tell a missing key from
 * false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SoldaVik
{
    internal class ComponentInfo
    {
        /// <summary>
        /// Null when the key is absent; the updater then treats updates as enabled.
        /// </summary>
        [JsonProperty("Auto-Update Enabled")]
        public bool? AutoUpdateEnabled { get; }

        /// <summary>
        /// Null when absent, which the updater treats as false.
        /// </summary>
        [JsonProperty("Upgrade ARM")]
        public bool? ShouldUpgradeArmToNative { get; }

        [JsonProperty("Id")]
        public string Id { get; }

        [JsonProperty("Installer Id")]
        public string InstallerId { get; }

        [JsonProperty("Version")]
        public Version Version { get; }

        [JsonProperty("Last Upgrade Version")]
        public Version Luv { get; }

        [JsonProperty("Use Proxy Authentication")]
        public bool UseProxyAuthentication { get; }

        [JsonProperty("Proxy Username")]
        public string ProxyUsername { get; }

        [JsonProperty("Proxy Password")]
        public string ProxyPassword { get; }

        public ComponentInfo(bool? autoUpdateEnabled, bool? shouldUpgradeArmToNative, string id, string installerId, Version version, Version luv, bool useProxyAuthentication, string proxyUsername, string proxyPassword)
        {
            AutoUpdateEnabled = autoUpdateEnabled;
            ShouldUpgradeArmToNative = shouldUpgradeArmToNative;
            Id = id;
            InstallerId = installerId;
            Version = version;
            Luv = luv;
            UseProxyAuthentication = useProxyAuthentication;
            ProxyPassword = proxyPassword;
            ProxyUsername = proxyUsername;
        }
    }
}
