/*
 * Records the origin of a reference element being imported. It keeps a global compound key of the
 * source object and the instance id of the eSpace that owned it. The constructor only accepts
 * objects that are user-visible or top-level reference elements, referenceable elements or their
 * parents, or web style sheets; this is asserted with a debug check. SourceReferenceKey gives the
 * object key of the key's root. GetSourceObject finds the source eSpace by instance id and then
 * resolves the key inside it. The XML attributes written by Serialize are read back under the tag
 * "ReferenceOrigin".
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

    internal sealed class ReferenceOriginAdditionalData : IImportAdditionalData {

        public readonly GlobalCompoundKey SourceObjectGlobalCompoundKey;
        public readonly Guid SourceESpaceInstanceId;

        public ReferenceOriginAdditionalData(AbstractObject obj) {
            // This assertion lists the only kinds of object this data is meant to describe.
            DebugExtensions.MustBeTrue(obj is IUserVisibleReferenceElement || obj is ITopLevelReferenceElementParent || obj is IUserVisibleReferenceableElement || obj is ITopLevelReferenceableElementParent || obj is WebStyleSheet);
            this.SourceObjectGlobalCompoundKey = GlobalCompoundKey.Create(obj);
            this.SourceESpaceInstanceId = obj.OwnerESpace.InstanceId;
        }

        public ObjectKey SourceReferenceKey {
            get {
                // The key's root is the top-level object, so this identifies the referenced
                // element rather than any nested child.
                return this.SourceObjectGlobalCompoundKey.Root.GetObjectKey();
            }
        }

        public ReferenceOriginAdditionalData(XElement element) {
            // These are the same attribute names that Serialize writes, so the data round-trips.
            SourceObjectGlobalCompoundKey = GlobalCompoundKey.Parse(element.GetAttribute("SourceObjectGlobalCompoundKey"));
            SourceESpaceInstanceId = Base64.GuidFromBase64(element.GetAttribute("SourceESpaceInstanceId"));
        }

        public void Serialize(XStreamingElement element) {
            element.AddAttribute("SourceObjectGlobalCompoundKey", this.SourceObjectGlobalCompoundKey.SerializeToString());
            element.AddAttribute("SourceESpaceInstanceId", this.SourceESpaceInstanceId.ToBase64());
        }

        public IImportAdditionalDataConfiguration Configuration {
            get { return AutoRegistryType<ReferenceOriginAdditionalDataConfiguration>.Instance; }
        }

        public ESpace GetSourceESpace() {
            return ESpaceInstances.GetESpaceByInstanceId(this.SourceESpaceInstanceId);
        }

        public AbstractObject GetSourceObject() {
            var sourceESpace = this.GetSourceESpace();
            // If the source eSpace is no longer found, the result is null and the key is not
            // resolved.
            return sourceESpace == null ? null : this.SourceObjectGlobalCompoundKey.GetObject(sourceESpace);
        }

        public static ReferenceOriginAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter) {
            // The tag must match ReferenceOriginAdditionalDataConfiguration.TagName.
            return (ReferenceOriginAdditionalData)additionalDataGetter("ReferenceOrigin");
        }

    }

    internal sealed class ReferenceOriginAdditionalDataConfiguration
        : AutoRegistryImportAdditionalDataConfiguration<ReferenceOriginAdditionalDataConfiguration> {
        public override string TagName {
            get { return "ReferenceOrigin"; }
        }

        public override IImportAdditionalData CreateAdditionalData(XElement element) {
            return new ReferenceOriginAdditionalData(element);
        }

    }

}
