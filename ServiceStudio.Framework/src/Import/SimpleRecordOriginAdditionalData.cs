/*
 * Remembers the simple record an imported value came from, in two ways. It keeps a global compound
 * key that can be resolved inside the target eSpace, and the record's object identifier as a
 * fallback. GetSimpleRecord tries the key first and, only if that gives nothing, resolves the
 * identifier as a top-level reference through the importer. SimpleRecordAvailable applies the same
 * order to tell whether either route would succeed. Both values are written as XML attributes and
 * read back under the tag "SimpleRecordOrigin".
 */
namespace ServiceStudio.Import {
    using System;
    using System.Xml.Linq;

    using BridaNia.FrameworkExtensions;
    using BridaNia.MetaModel.CompoundKeys;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.WeakReferences;

    internal sealed class SimpleRecordOriginAdditionalData : IImportAdditionalData {

        private readonly GlobalCompoundKey simpleRecordGlobalCompoundKey;
        private readonly AbstractObjectIdentifier simpleRecordId;

        public SimpleRecordOriginAdditionalData(AbstractNamedRecord simpleRecord) {
            this.simpleRecordGlobalCompoundKey = GlobalCompoundKey.Create(simpleRecord);
            this.simpleRecordId = simpleRecord.Id;
        }

        public SimpleRecordOriginAdditionalData(XElement element) {
            simpleRecordGlobalCompoundKey = GlobalCompoundKey.Parse(element.GetAttribute("OriginalSimpleRecordGlobalCompoundKey"));
            // The id attribute is read without a null check.
            simpleRecordId = new AbstractObjectIdentifier(element.GetAttribute("OriginalSimpleRecordId"));
        }

        public void Serialize(XStreamingElement element) {
            element.AddAttribute("OriginalSimpleRecordGlobalCompoundKey", simpleRecordGlobalCompoundKey.SerializeToString());
            element.AddAttribute("OriginalSimpleRecordId", simpleRecordId.SerializeToString());
        }

        public AbstractNamedRecord TryGetSimpleRecordIfPresent(ESpace targetESpace) {
            // The key is resolved in the target eSpace, and the result is null if the record is
            // not present there.
            return (AbstractNamedRecord)simpleRecordGlobalCompoundKey.TryGetObject(targetESpace);
        }

        public AbstractNamedRecord GetSimpleRecord(ESpace targetESpace, IImporter importer) {
            var result = TryGetSimpleRecordIfPresent(targetESpace);
            if (result != null) {
                return result;
            }

            // The fallback resolves the original identifier as a top-level reference in the target
            // eSpace.
            return (AbstractNamedRecord)targetESpace.GetTopLevelReferenceOrReferenceElementOnImport(this.simpleRecordId, importer);
        }

        public bool SimpleRecordAvailable(ESpace targetESpace) {

            // Finding the record in the target eSpace through the key is enough.
            if (this.simpleRecordGlobalCompoundKey.TryGetObject(targetESpace) != null) {
                return true;
            }

            var simpleRecord = this.simpleRecordId.TryGetAbstractObject();
            // Otherwise the original object must still resolve from its identifier and must be
            // referable directly.
            return simpleRecord != null && ImportExtensions.CanBeReferencedDirectly(simpleRecord);
        }

        public IImportAdditionalDataConfiguration Configuration {
            get { return AutoRegistryType<SimpleRecordOriginAdditionalDataConfiguration>.Instance; }
        }

        public static SimpleRecordOriginAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter) {
            return (SimpleRecordOriginAdditionalData)additionalDataGetter("SimpleRecordOrigin");
        }
    }
}
