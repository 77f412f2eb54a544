/*
 * Compares the EULA version stored in user settings with the current version to decide whether the
 * user must accept it, and stores the current version on acceptance.
 */
using ServiceStudio.UserSettings;
using System;

namespace ServiceStudio.Presenter.Eula {
    public class EulaVersionManager : IEulaVersionManager {
        private static readonly Version _currentVersion = new Version("1.0"); // Identifies the current version of the EULA
        public static readonly IEulaVersionManager Instance = new EulaVersionManager();
        private Version eulaAcceptedVersion;

        protected EulaVersionManager() {
            // Any failure to parse the stored value, such as a missing or malformed string, falls
            // back to 0.0. That is below 1.0, so IsEulaNew is true.
            try {
                this.EulaAcceptedVersion = new Version(Settings.Instance.EulaAcceptedVersion);
            } catch {
                this.EulaAcceptedVersion = new Version(0, 0);
            }
        }


        protected Version EulaAcceptedVersion {
            get { return this.eulaAcceptedVersion; }
            set { this.eulaAcceptedVersion = value; }
        }

        private protected virtual Version CurrentVersion => _currentVersion;

        public bool IsEulaNew => this.EulaAcceptedVersion < this.CurrentVersion;

        public void Accept() {
            Settings.Instance.EulaAcceptedVersion = this.CurrentVersion.ToString();
            this.EulaAcceptedVersion = this.CurrentVersion;
        }
    }
}
