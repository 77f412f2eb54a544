/*
 * Holds the new key given to an imported object, as in-memory additional data only. Neither
 * writing it to XML nor reading it back is supported, because both paths throw.
 */
namespace ServiceStudio.Import
{
    using System;
    using System.Xml.Linq;

    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    internal sealed class ImportedObjectNewKeyAdditionalData : IImportAdditionalData
    {
        private readonly ObjectKey newkey;

        public ObjectKey NewKey => newkey;

        public ImportedObjectNewKeyAdditionalData(ObjectKey newkey)
        {
            // The key is passed through AndCheckNotNull before it is stored.
            this.newkey = newkey.AndCheckNotNull();
        }

        public IImportAdditionalDataConfiguration Configuration
            => ImportedObjectNewKeyAdditionalDataConfiguration.Instance;

        public void Serialize(XStreamingElement elem)
        {
            // This data is never written to XML.
            throw new InvalidOperationException();
        }
    }

    internal sealed class ImportedObjectNewKeyAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<ImportedObjectNewKeyAdditionalDataConfiguration>
    {
        public override IImportAdditionalData CreateAdditionalData(XElement element)
        {
            // Because no XML form exists, it can never be created from an element.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The tag name under which this configuration is registered.
        /// </summary>
        public override string TagName => "ImportedObjectNewKey";
    }
}
