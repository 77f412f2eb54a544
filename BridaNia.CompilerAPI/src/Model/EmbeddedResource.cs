/*
 * Sealed RuntimeResource for eSpace resources. Each constructor forwards to the base class; the
 * forms without a version pass new Version().
 */
using System;

namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// A runtime resource that will be copied to a eSpace's resources folder.
    /// </summary>
    public sealed class EmbeddedResource : RuntimeResource
    {
        public EmbeddedResource(string filename, Func<byte[]> getContentMethod, Version version)
            : base(filename, getContentMethod, version) { }

        public EmbeddedResource(string filename, byte[] content, Version version)
            : base(filename, content, version) { }

        /// <summary>
        /// new Version() is 0.0, so a same-named resource with any higher version is the one kept.
        /// </summary>
        public EmbeddedResource(string filename, byte[] content)
            : this(filename, content, new Version())
        { }

        public EmbeddedResource(string filename, Func<byte[]> getContentMethod)
            : this(filename, getContentMethod, new Version())
        { }
    }
}
