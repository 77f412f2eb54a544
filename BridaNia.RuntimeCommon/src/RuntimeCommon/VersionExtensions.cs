using System;

namespace BridaNia.RuntimeCommon {

    public static class VersionExtensions {

        /// <summary>
        /// All four parts of the version ("5.0.0.0"), an undefined part written as 0: the form
        /// stored in files and sent to servers.
        /// </summary>
        public static string VersionString(this Version version) {
            return Math.Max(version.Major, 0) + "." + Math.Max(version.Minor, 0) + "." + Math.Max(version.Build, 0) + "." + Math.Max(version.Revision, 0);
        }
    }
}
