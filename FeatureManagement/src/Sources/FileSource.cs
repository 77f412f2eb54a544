/*
 * Keeps one XML file as a feature source. Load deserializes the file into Data, and Save writes a
 * set back and keeps a copy of it as Data. A missing file loads as an empty set. When an expected
 * version is given, a file with any other version also loads as empty. Sources are read-only
 * unless constructed otherwise; a read-only Save throws. Both operations run synchronously and
 * return completed tasks.
 */
using FeatureManagement.Cryptography;
using FeatureManagement.Serializers;

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace FeatureManagement.Sources
{
    public class FileSource : IFeaturesSource
    {
        private readonly string filename;
        private readonly IFileSystem fileSystem;
        private readonly ICryptography cryptoAlgorithm;
        private readonly ISerializer serializer;
        private readonly string version;

        /// <summary>
        /// Takes the file system as a parameter, while the public constructor below uses real
        /// files.
        /// </summary>
        internal FileSource(string filename, IFileSystem fileSystem, bool readOnly = true, ICryptography cryptoAlgorithm = null, string version = null)
        {
            this.filename = filename;
            this.fileSystem = fileSystem;
            this.cryptoAlgorithm = cryptoAlgorithm;
            this.version = version;

            IsReadonly = readOnly;
            serializer = XMLSerializer.Instance;
        }

        public FileSource(string filename, bool readOnly = true, ICryptography cryptoAlgorithm = null, string version = null)
            : this(filename, new FileSystem(), readOnly, cryptoAlgorithm, version)
        {
         
        }

        public FeatureToggleSet Data { get; internal set; }
        public bool IsReadonly { get; }

        public Task Load()
        {
            if (fileSystem.FileExists(filename))
            {
                using (var stream = new StreamReader(fileSystem.OpenToRead(filename)))
                {
                    try
                    {
                        Data = serializer.Deserialize(stream.ReadToEnd(), cryptoAlgorithm, out string version);
                        // With expected version "2", a file marked "1" or carrying no version
                        // (read as "") loads as empty. A null expectation accepts any version.
                        if (this.version != null && version != this.version) Data = new FeatureToggleSet(Enumerable.Empty<IFeatureToggle>());
                        return Task.CompletedTask;
                    }
                    catch (XmlException ex)
                    {
                        throw new InvalidDataException("It seems like the file " + filename + " is in an invalid format", ex);
                    }
                }
            }
            else
            {
                Data = new FeatureToggleSet(Enumerable.Empty<IFeatureToggle>());
                return Task.CompletedTask;
            }
        }

        public void Save(FeatureToggleSet values)
        {
            if (IsReadonly)
                throw new InvalidOperationException("Cannot save values because the file features source is readonly");

            // OpenToWrite truncates the file before the new text is written.
            using (var writer = new StreamWriter(fileSystem.OpenToWrite(filename)))
            {
                var str = serializer.Serialize(values, cryptoAlgorithm, version);
                writer.Write(str);
            }

            // Keeps a shallow copy, so later adds to the caller's set do not change Data.
            Data = (FeatureToggleSet)values.Clone();
        }
    }
}
