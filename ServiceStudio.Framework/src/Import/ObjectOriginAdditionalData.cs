/*
 * Records where an imported object came from, so the importer can find the original later. The
 * original is identified by its absolute compound key plus the instance id of the eSpace that
 * owned it. The data can be taken from a live object, or read back from the XML attributes that
 * Serialize writes. GetSourceObject first looks up the eSpace by instance id and then resolves the
 * key inside it. The static Get fetches this data by the tag "ObjectOrigin", the same name its
 * configuration declares.
 */
namespace ServiceStudio.Import {
    using System;
    using System.Xml.Linq;

    using BridaNia.FrameworkExtensions;
    using BridaNia.MetaModel.CompoundKeys;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.WeakReferences;

    public sealed class ObjectOriginAdditionalData : IImportAdditionalData {

        /// <summary>
        /// This key is absolute, so it resolves only inside the eSpace named by
        /// SourceESpaceInstanceId.
        /// </summary>
        public readonly CompoundKey SourceObjectCompoundKey;
        public readonly Guid SourceESpaceInstanceId;

        public ObjectOriginAdditionalData(AbstractObject obj) {
            this.SourceObjectCompoundKey = obj.GetAbsoluteKey();
            // The instance id is taken from the object's owner at the moment the origin data is
            // created.
            this.SourceESpaceInstanceId = obj.OwnerESpace.InstanceId;
        }

        public ObjectOriginAdditionalData(XElement element) {
            // The attribute names match those written by Serialize, so saved data round-trips. The
            // Guid is stored in Base64 text.
            SourceObjectCompoundKey = CompoundKey.Parse(this.GetAttribute(element, "SourceObjectGlobalCompoundKey"));
            SourceESpaceInstanceId = Base64.GuidFromBase64(this.GetAttribute(element, "SourceESpaceInstanceId"));
        }

        public void Serialize(XStreamingElement element) {
            this.AddAttribute(element, "SourceObjectGlobalCompoundKey", this.SourceObjectCompoundKey.SerializeToString());
            this.AddAttribute(element, "SourceESpaceInstanceId", this.SourceESpaceInstanceId.ToBase64());
        }

        public IImportAdditionalDataConfiguration Configuration {
            get { return AutoRegistryType<ObjectOriginAdditionalDataConfiguration>.Instance; }
        }

        public ESpace GetSourceESpace() {
            return ESpaceInstances.GetESpaceByInstanceId(this.SourceESpaceInstanceId);
        }

        public AbstractObject GetSourceObject() {
            // The key is resolved against the source eSpace, not against the eSpace being imported
            // into.
            return CompoundKeyResolver.GetObject(this.SourceObjectCompoundKey, this.GetSourceESpace());
        }

        public static ObjectOriginAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter) {
            // The tag must match ObjectOriginAdditionalDataConfiguration.TagName. A value of
            // another type makes the cast throw InvalidCastException, while a null from the getter
            // comes back as null.
            return (ObjectOriginAdditionalData)additionalDataGetter("ObjectOrigin");
        }

        public string GetAttribute(XElement element, XName name) {
            var attribute = element.Attribute(name);
            // A missing attribute gives null instead of throwing.
            return attribute != null ? attribute.Value : null;
        }

        public void AddAttribute(XStreamingElement parent, XName name, object value) {
            parent.Add(new XAttribute(name, value));
        }

    }

    internal sealed class ObjectOriginAdditionalDataConfiguration
        : AutoRegistryImportAdditionalDataConfiguration<ObjectOriginAdditionalDataConfiguration> {
        public override string TagName {
            get { return "ObjectOrigin"; }
        }

        public override IImportAdditionalData CreateAdditionalData(XElement element) {
            return new ObjectOriginAdditionalData(element);
        }

    }

}
