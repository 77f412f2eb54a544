/*
 * Carries the absolute compound key of an entity that owns an imported object. The key is taken
 * from a live entity, or parsed from the XML attribute "ObjectCompoundKey". Serialize writes that
 * same attribute, so the data round-trips through the configuration tag "OwnerEntity".
 */
namespace ServiceStudio.Import {
    using System.Xml.Linq;

    using BridaNia.FrameworkExtensions;
    using BridaNia.MetaModel.CompoundKeys;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;

    internal sealed class OwnerEntityAdditionalData : IImportAdditionalData {

        public readonly CompoundKey OwnerEntityKey;

        public OwnerEntityAdditionalData(AbstractEntity entity) {
            OwnerEntityKey = entity.GetAbsoluteKey();
        }

        public OwnerEntityAdditionalData(XElement element) {
            // This reads the same attribute name that Serialize writes.
            OwnerEntityKey = CompoundKey.Parse(element.GetAttribute("ObjectCompoundKey"));
        }

        public void Serialize(XStreamingElement element) {
            element.AddAttribute("ObjectCompoundKey", OwnerEntityKey.SerializeToString());
        }

        public IImportAdditionalDataConfiguration Configuration {
            get { return AutoRegistryType<OwnerEntityAdditionalDataConfiguration>.Instance; }
        }

    }

    internal sealed class OwnerEntityAdditionalDataConfiguration
        : AutoRegistryImportAdditionalDataConfiguration<OwnerEntityAdditionalDataConfiguration> {
        
        public override string TagName {
            get { return "OwnerEntity"; }
        }

        public override IImportAdditionalData CreateAdditionalData(XElement element) {
            return new OwnerEntityAdditionalData(element);
        }

    }

}
