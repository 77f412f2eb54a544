/*
 * Fills a HostInfo from a string property dictionary by parsing the server version and the lowest
 * platform factory version. It turns on ForceSecureAlgorithmsInAuthentication when the version
 * reaches a fixed threshold. A base64 key/value pair of properties can then turn that flag back
 * off. The steps run in order: the version is parsed before the threshold check, and the override
 * comes last so it can undo that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication {
    public static class Extensions {
        public static void FillInfoFromProperties(this HostInfo hostInfo, IDictionary<string, string> properties) {
            OSTrace.Debug("Azure DevOps Properties: {0}", properties == null ? "" : properties.Select(p => $"{p.Key}: {p.Value}").ToString() + "\n");

            // A null dictionary leaves hostInfo untouched, so neither the threshold check nor the
            // final log runs.
            if (properties == null) {
                return;
            }

            if (properties.TryGetValue("Version", out string version)) {
                try {
                    // Only text before the first space is parsed, so "11.5.0 build" becomes
                    // "11.5.0"; a leading space gives end 0, nothing is cut, and parsing fails.
                    int end = version.IndexOf(' ');
                    if (end > 0) {
                        version = version.Substring(0, end);
                    }
                    hostInfo.Version = new Version(version);
                } catch (Exception e) {
                    OSTrace.Info(Constants.AzureDevOpsVersionProperty, e);
                    // Any parse failure falls back to version 0.0, which stays below the threshold
                    // and so never forces secure algorithms.
                    hostInfo.Version = new Version();
                }
            }

            if (hostInfo.Version >= new Version(10, 0, 10906, 0)) {
                hostInfo.ForceSecureAlgorithmsInAuthentication = true;
            }

            if (properties.TryGetValue("LowestPlatformFactoryVersion", out string lowestPlatformFactoryVersion)) {
                try {
                    int end = lowestPlatformFactoryVersion.IndexOf(' ');
                    if (end > 0) {
                        lowestPlatformFactoryVersion = lowestPlatformFactoryVersion.Substring(0, end);
                    }
                    hostInfo.LowestPlatformFactoryVersion = new Version(lowestPlatformFactoryVersion);
                } catch (Exception e) {
                    OSTrace.Info(Constants.AzureDevOpsLowestPlatformFactoryVersionProperty, e);
                    hostInfo.LowestPlatformFactoryVersion = new Version();
                }
            }


            // The override only ever clears the flag. The decoded value must be the key text
            // followed by "False" in any case; for key "K", "Kfalse" clears it and "Ktrue" leaves
            // it.
            if (properties.TryGetValue("ForceSecureAlgorithmsInAuthentication Property Key", out string propertyKey)) {
                if (properties.TryGetValue("ForceSecureAlgorithmsInAuthentication Property Value", out string propertyValue)) {
                    try {
                        string value = CryptographyUtils.Base64Decode(propertyValue);
                        if (propertyKey != null && value.StartsWith(propertyKey, StringComparison.Ordinal)
                            && StringUtils.EqualsIgnoreCase(value.Substring(propertyKey.Length), bool.FalseString)) {
                            hostInfo.ForceSecureAlgorithmsInAuthentication = false;
                        }
                    } catch (Exception e) {
                        // A bad encoding is logged and the flag keeps whatever the version check
                        // set.
                        OSTrace.Error(Constants.AzureDevOpsForceSecureAlgorithmsPropertyException, e);
                    }
                }
            }

            OSTrace.Debug(Constants.EnvironmentInfoLog, hostInfo.Version, hostInfo.ForceSecureAlgorithmsInAuthentication);
        }
    }
}
