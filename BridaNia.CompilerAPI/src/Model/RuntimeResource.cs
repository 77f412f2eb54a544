using System;

namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// Base for every packaged resource. Filename, Version and the content callback are set only
    /// through constructors.
    /// </summary>
    public class RuntimeResource
    {
        // Using this constructor makes the resource file dynamic - meaning it is generated in the backoffice every time we refresh manually deploy (not publish)
        public RuntimeResource(string filename)
            : this(filename, new Version())
        { }

        /// <summary>
        /// GetContentMethod stays null here. Only the two constructors below set it.
        /// </summary>
        public RuntimeResource(string filename, Version version)
        {
            Filename = filename;
            Version = version;
        }

        public RuntimeResource(string filename, Func<byte[]> getContentMethod, Version version)
        {
            Filename = filename;
            Version = version;
            GetContentMethod = getContentMethod;
        }

        public RuntimeResource(string filename, byte[] content, Version version)
        {
            Filename = filename;
            Version = version;
            // The delegate holds the array reference, so every call returns that same array,
            // including any later changes made to it.
            GetContentMethod = delegate() { return content; };
        }

        public string Filename
        {
            get; private set;
        }

        /// <summary>
        /// Version used to differentiate resources with the same name. Platform will only keep one occurrence of a resource with a given Filename, and the one chosen will be the one with the highest version.
        /// </summary>
        public Version Version
        {
            get; private set;
        }

        /// <summary>
        /// Callback to get the resource's content.
        /// </summary>
        public Func<byte[]> GetContentMethod
        {
            get; private set;
        }
    }
}
