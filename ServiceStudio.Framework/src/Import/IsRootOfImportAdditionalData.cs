/*
 * Marks an imported object as the root of an import, with no data of its own. The single shared
 * instance is identified only by its configuration's tag, "IsRootOfImport". Serialize and
 * CreateAdditionalData both throw InvalidOperationException, so this marker is never written to or
 * rebuilt from XML.
 */
namespace ServiceStudio.Import {
    using System;

    using System.Xml.Linq;

    internal sealed class IsRootOfImportAdditionalData : IImportAdditionalData {

        /// <summary>
        /// The private constructor makes this the only instance, so callers can compare by
        /// reference.
        /// </summary>
        public static readonly IsRootOfImportAdditionalData Instance = new IsRootOfImportAdditionalData();

        private IsRootOfImportAdditionalData() {
        }

        public IImportAdditionalDataConfiguration Configuration {
            get { return AutoRegistryType<IsRootOfImportAdditionalDataConfiguration>.Instance; }
        }

        public void Serialize(XStreamingElement elem) {
            // Writing this marker to XML is rejected outright.
            throw new InvalidOperationException();
        }

    }

    internal sealed class IsRootOfImportAdditionalDataConfiguration
        : AutoRegistryImportAdditionalDataConfiguration<IsRootOfImportAdditionalDataConfiguration> {

        public override string TagName {
            get { return "IsRootOfImport"; }
        }

        public override IImportAdditionalData CreateAdditionalData(XElement element) {
            // Rebuilding from an XML element is rejected as well.
            throw new InvalidOperationException();
        }

    }

}
