/*
 * Backs a feature-toggle source with a file on disk. Load reads the whole file, passes its text to
 * the injected ICustomXMLSerializer and keeps the result as Data. Save serializes a set back to
 * the same file and then keeps a clone of that set as Data. A missing file and a version mismatch
 * both load as an empty set. Writes are refused when the source was built read-only, which is the
 * default.
 */
using FeatureManagement;
using FeatureManagement.Sources;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace ServiceStudio.Common.FeatureManagement
{
    public class CustomFileSource : IFeaturesSource
    {
        private readonly string filename;
        /// <summary>
        /// When null, any stored version is accepted on load and no version is passed to the
        /// serializer on save.
        /// </summary>
        private readonly string version;
        private readonly ICustomXMLSerializer xmlSerializer;

        internal CustomFileSource(string filename, ICustomXMLSerializer xmlSerializer, bool readOnly = true, string version = null)
        {
            this.filename = filename;
            this.version = version;
            this.xmlSerializer = xmlSerializer;
            this.IsReadonly = readOnly;
        }

        public FeatureToggleSet Data { get; private set; }

        public bool IsReadonly { get; }

        public Task Load()
        {
            if (!File.Exists(this.filename))
            {
                // A missing file is not an error; it behaves like a file with no toggles.
                this.Data = new FeatureToggleSet(Enumerable.Empty<IFeatureToggle>());
                return Task.CompletedTask;
            }

            // FileShare.ReadWrite lets the file be read while another handle has it open for
            // writing.
            using (var stream = File.Open(this.filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var reader = new StreamReader(stream))
                {
                    try
                    {
                        var data = xmlSerializer.Deserialize(reader.ReadToEnd(), out string serializedVersion);
                        // For example, with version "2", a file stamped "1" loads as empty instead
                        // of with its toggles. So does a file with no version attribute, since
                        // CustomXMLSerializer reports that as an empty string.
                        if (version != null && serializedVersion != version)
                        {
                            Data = new FeatureToggleSet(Enumerable.Empty<IFeatureToggle>());
                        }
                        else
                        {
                            Data = data;
                        }
                        return Task.CompletedTask;
                    }
                    catch (XmlException noBodyException)
                    {
                        throw new InvalidDataException(
                            $"It seems like the file {this.filename} is in an invalid format",
                            noBodyException);
                    }
                }
            }
        }

        public void Save(FeatureToggleSet values)
        {
            if (this.IsReadonly)
            {
                throw new InvalidOperationException("Cannot save values because the file features source is readonly");
            }

            var serialization = xmlSerializer.Serialize(values, version);
            // FileMode.Create truncates an existing file, so afterwards it holds only the new
            // serialization.
            using var stream = File.Open(this.filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            using var writer = new StreamWriter(stream);
            writer.Write(serialization);
            this.Data = (FeatureToggleSet)values.Clone();
        }
    }
}
