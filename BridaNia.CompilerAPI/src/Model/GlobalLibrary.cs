using System;

namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// Uses only the filename-and-version base constructor, so GetContentMethod is always null for
    /// a global library.
    /// </summary>
    public sealed class GlobalLibrary : RuntimeResource
    {
        // Using this constructor makes the resource file dynamic - meaning it is generated in the backoffice every time we refresh manually deploy (not publish)
        public GlobalLibrary(string filename, string fullyQualifiedName,  Version version)
            : base(filename, version)
        {
            FullyQualifiedName = fullyQualifiedName;
            // Libraries start as required. IsSystem keeps its default of false, so the library
            // counts as a plugin resource unless a caller changes it.
            IsRequired = true;
        }

        /// <summary>
        /// FullyQualifiedName is needed if the library needs to be explicitly loaded into the global class loader (possibly a Java restriction too).
        /// </summary>
        public String FullyQualifiedName
        {
            get; private set;
        }

        /// <summary>
        /// Is the resource essential, or can we be optimistic and ignore any resource loading errors
        /// </summary>
        public Boolean IsRequired
        {
            get; set;
        }

        /// <summary>
        /// Denotes which resources are part of the BridaNia Runtime (e.g. Platform Server). All other resources are denoted as being plugins.
        /// System resources are never duplicated in a monolithic .war file for example.
        /// </summary>
        public Boolean IsSystem
        {
            get; set;
        }
    }
}
