/*
 * Resolves and caches per-process identifiers for this installation and finds the
 * IntegrationStudio launch command in the Windows registry. The installer id comes from a provider
 * set through SetInstallationDataProvider. That call must come before the first read of
 * InstallerId, because the first result is cached for the life of the process, even when it is a
 * fallback or error marker. ServiceStudioId is derived from InstallerId plus the machine name. The
 * IntegrationStudio path is looked up first at the current registry key and then at the legacy
 * one.
 */
using System;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography;

namespace ServiceStudio.Common {
    public static class BridaNiaInstallation {

        private static string installerId = null;
        private static string ssId = null;
        private static IInstallationDataProvider installationDataProvider;

        public const string DefaultActivationCode = "000.000.000.000.000.000.000.000";
        public const string DefaultSerialNumber = "000.000.000.000.000.000.000.000";

        public static void SetInstallationDataProvider(IInstallationDataProvider provider) {
            installationDataProvider = provider;
        }

        [DebuggerNonUserCode]
        public static string InstallerId {
            get {
                // Both lazy properties lock the same type object, so ServiceStudioId can read
                // InstallerId inside its own lock, since Monitor locks can be re-entered by the
                // same thread.
                lock (typeof(BridaNiaInstallation)) {
                    if (installerId != null) {
                        return installerId;
                    }

                    try {
                        // A missing provider or a null id both give the "INSTALLER_ID_NOT_FOUND"
                        // marker. A throwing provider gives "ERR_" plus the exception type name,
                        // e.g. "ERR_System.IO.IOException". Either marker is cached and never
                        // retried.
                        installerId = installationDataProvider?.GetInstallerId() ?? "INSTALLER_ID_NOT_FOUND";
                    } catch (Exception ex) {
                        installerId = "ERR_" + ex.GetType().FullName;
                    }

                    return installerId;
                }
            }
        }

        [DebuggerNonUserCode]
        public static string ServiceStudioId {
            get {
                lock (typeof(BridaNiaInstallation)) {
                    if (ssId == null) {
                        // Hashing in the machine name ties the value to this machine, so one
                        // installer id gives different values on two machines.
                        ssId = HashSHA1Helper.HashFromASCII(InstallerId + "|" + Environment.MachineName);
                    }

                    return ssId;
                }
            }
        }

        [DebuggerNonUserCode]
        private static string IntegrationStudioPath {
            get {
                if (integrationStudioPath == null) {
                    var version = Versioning.Version;
                    var ssRegPath = GetIntegrationStudioPath(version, false);
                    // BridaNia.IntegrationStudio15.shell.open.command = "Software\\classes\\IntegrationStudio15\\shell\\open\\command" 
                    // @C:\Program Files (x86)\BridaNia\IntegrationStudio\IntegrationStudio.exe -url %1 
                    // @C:\Program Files (x86)\BridaNia\IntegrationStudio\IntegrationStudio.exe -url %L (older location)
                    integrationStudioPath = ssRegPath == "" ? GetIntegrationStudioPath(version, true) : ssRegPath;
                }

                return integrationStudioPath;
            }
        }

        private static string integrationStudioPath = null;

        [DebuggerNonUserCode]
        public static string GetIntegrationStudioPath() {
            return IntegrationStudioPath;
        }

        [DebuggerNonUserCode]
        private static string GetIntegrationStudioPath(Version version, bool legacyLocation) {
            try {
                using var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(GetIntegrationStudioInstallationKey(version, legacyLocation));
                if (key != null) {
                    string value = key.GetValue("").ToString();
                    // Both the "%L" and "%1" placeholders are removed from the path.
                    return value.Replace("%L", "").Replace("%1", "");
                }
            } catch { }

            // Reached when the key is absent or any registry or conversion error occurs, so
            // callers get "" rather than an exception.
            return "";
        }

        private static string GetIntegrationStudioInstallationKey(Version version, bool legacyLocation) {
            var legacyOption = legacyLocation ? "0" : "";
            // For major version 11 this gives
            // "Software\classes\IntegrationStudio11\shell\open\command", or "IntegrationStudio110"
            // in place of "IntegrationStudio11" for the legacy location.
            return $@"Software\classes\IntegrationStudio{version.Major}{legacyOption}\shell\open\command";
        }
    }
}
