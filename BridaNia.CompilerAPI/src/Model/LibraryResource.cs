/*
 * Sealed RuntimeResource for libraries, with the same constructor set as EmbeddedResource. The
 * byte-array forms have the base class wrap the array in a delegate, and the forms without a
 * version use new Version().
 */
using System;

namespace BridaNia.CompilerAPI.Model
{
    public sealed class LibraryResource : RuntimeResource
    {
        public LibraryResource(string filename, Func<byte[]> getContentMethod, Version version)
            : base(filename, getContentMethod, version) { }

        public LibraryResource(string filename, byte[] content, Version version)
            : base(filename, content, version) { }

        public LibraryResource(string filename, byte[] content)
            : this(filename, content, new Version())
        { }

        public LibraryResource(string filename, Func<byte[]> getContentMethod)
            : this(filename, getContentMethod, new Version())
        { }
    }
}
