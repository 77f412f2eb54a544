/*
 * Exception raised for an unsupported newer version; it keeps the name and version string it was
 * given and puts the version in its message.
 */
using System;
namespace BridaNia.MetaModel
{
    public sealed class UnsupportedNewerVersion : Exception
    {
        public String ESpaceName
        {
            get { return this.eSpaceName; }
        }
        private String eSpaceName = String.Empty;

        public String Version
        {
            get { return this.version; }
        }
        private String version = String.Empty;

        public UnsupportedNewerVersion(String eSpaceName, String version)
            : base("Unsupported newer version " + version)
        {
            this.eSpaceName = eSpaceName;
            this.version = version;
        }
    }
}
