/*
 * Base for plugin descriptors that hold a name and a Guid, with helpers that load embedded
 * resources from the assembly of the concrete subclass. A resource name is built from that
 * subclass's namespace, an optional folder, and a file name whose directory separators become
 * dots. The single-name overloads use DefaultResourcesFolderName as the folder. A resource can be
 * loaded at once as bytes or text, or wrapped in a delegate that loads it on each call, and
 * HasResource checks a name against the assembly's manifest list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BridaNia.Model.Plugins
{
    public abstract class AbstractPluginDescriptor
    {
        private readonly string name;
        private readonly Guid guid;
        private HashSet<string> resourceNames = null;

        public string GetName()
        {
            return name;
        }

        public Guid GetGuid()
        {
            return guid;
        }

        /// <summary>
        /// Leaves the name null and the Guid as Guid.Empty.
        /// </summary>
        public AbstractPluginDescriptor() { }

        /// <summary>
        /// The name is checked first, so an empty name throws NotSupportedException before the guid
        /// string is parsed. A null or malformed guid string then makes new Guid throw.
        /// </summary>
        public AbstractPluginDescriptor(string guid, string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new NotSupportedException("Plugin names cannot be null or empty.");

            this.name = name;
            this.guid = new Guid(guid);
        }

        /// <summary>
        /// Empty by default, so the single-name overloads look for resources directly under the
        /// namespace.
        /// </summary>
        protected virtual string DefaultResourcesFolderName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Loads an embedded resource file from the assembly of this descriptor
        /// </summary>
        /// <param name="path">The folder of the manifest resource, relative to the namespace of this descriptor.</param>
        /// <param name="name">The file name of the manifest resource (without namespace)</param>
        /// <returns>The manifest resource stream object</returns>
        protected Stream LoadEmbeddedResource(string path, string name)
        {
            var resourceFullName = GetResourceFullname(path, name);

            return this.LoadEmbeddedResource(resourceFullName);
        }

        protected virtual Stream LoadEmbeddedResource(string fullname)
        {
            return this.GetType().Assembly.GetManifestResourceStream(fullname);
        }

        protected virtual string GetResourceFullname(string path, string name)
        {
            // Example: a subclass in namespace Demo.Plugin, with path "Images" and name
            // "icons/a.png" on a system whose separator is '/', gives
            // "Demo.Plugin.Images.icons.a.png". A null or empty path drops its segment and gives
            // "Demo.Plugin.icons.a.png", while a null name throws.
            var resourceFullName = this.GetType().Namespace + "." + (String.IsNullOrEmpty(path) ? "" : path + ".") + name.Replace(Path.DirectorySeparatorChar, '.');

            return resourceFullName;
        }

        public byte[] LoadEmbeddedBinaryResource(string name)
        {
            return LoadEmbeddedBinaryResource(DefaultResourcesFolderName, name);
        }

        public Func<byte[]> GetEmbeddedBinaryResourceDelegate(string name)
        {
            return GetEmbeddedBinaryResourceDelegate(DefaultResourcesFolderName, name);
        }

        public byte[] LoadEmbeddedBinaryResource(string path, string name)
        {
            using (Stream stream = LoadEmbeddedResource(path, name))
            {
                // A missing resource yields a null stream, so the method returns null instead of
                // throwing.
                if (stream != null) // load from embedded resource
                {
                    var retVal = new byte[stream.Length];
                    stream.Read(retVal, 0, retVal.Length);
                    return retVal;
                }
            }
            return null;
        }

        public Func<byte[]> GetEmbeddedBinaryResourceDelegate(string path, string name)
        {
            // The lambda captures path and name, so each call reopens and rereads the resource
            // with nothing cached.
            return () => LoadEmbeddedBinaryResource(path, name);
        }

        public string LoadEmbeddedTextResource(string name)
        {
            return LoadEmbeddedTextResource(DefaultResourcesFolderName, name);
        }

        public Func<string> GetEmbeddedTextResourceDelegate(string name)
        {
            return GetEmbeddedTextResourceDelegate(DefaultResourcesFolderName, name);
        }

        public string LoadEmbeddedTextResource(string path, string name)
        {
            using (Stream stream = LoadEmbeddedResource(path, name))
            {
                // The text is read with StreamReader's default encoding detection, and a missing
                // resource again yields null.
                if (stream != null) // load from embedded resource
                {
                    using (var reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            return null;
        }

        public Func<string> GetEmbeddedTextResourceDelegate(string path, string name)
        {
            return () => LoadEmbeddedTextResource(path, name);
        }

        public bool HasResource(string path, string name)
        {
            // The manifest name set is read once per descriptor instance and then reused. It lists
            // only the assembly's own resources, even when a subclass overrides
            // LoadEmbeddedResource(fullname).
            if (this.resourceNames == null) resourceNames = new HashSet<string>(GetType().Assembly.GetManifestResourceNames());

            var resourceFullName = GetResourceFullname(path, name);
            return resourceNames.Contains(resourceFullName);
        }

        public bool HasResource(string name)
        {
            return HasResource(DefaultResourcesFolderName, name);
        }
    }
}
