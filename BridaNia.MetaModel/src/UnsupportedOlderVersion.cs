/*
 * Exception raised for an unsupported older version, holding a module name and version string and
 * naming the version in its message.
 */
using System;
namespace BridaNia.MetaModel
{
    public sealed class UnsupportedOlderVersion : Exception
    {
        public String ModuleName
        {
            get { return this.moduleName; }
        }
        private String moduleName = String.Empty;

        public String Version
        {
            get { return this.version; }
        }
        private String version = String.Empty;

        /// <summary>
        /// Without arguments both values become "Unknown", giving the message "Unsupported older
        /// version Unknown".
        /// </summary>
        public UnsupportedOlderVersion() : this("Unknown", "Unknown") { }

        public UnsupportedOlderVersion(String moduleName, String version)
            : base("Unsupported older version " + version)
        {
            this.moduleName = moduleName;
            this.version = version;
        }
    }
}
