/*
 * Describes, for import, a record that an imported object refers to, in one of two shapes. A named
 * record is kept as its object identifier. An anonymous structure is kept as its field list, where
 * each field has its custom name settings, its type id and a fallback type name. GetRecord turns
 * this back into a record in the importing eSpace. It resolves the identifier through the referer,
 * or it resolves each field's type and asks the owner eSpace for a matching anonymous structure.
 * Serialize writes the identifier as an attribute and each field as a "RecordField" child element,
 * which the XElement constructor reads back.
 */
namespace ServiceStudio.Import {
    using System;
    using System.Linq;
    using System.Xml.Linq;

    using BridaNia.FrameworkExtensions;
    using BridaNia.MetaModel.CompoundKeys;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.WeakReferences;

    internal sealed class RecordObjectReferenceAdditionalData : IImportAdditionalData {

        /// <summary>
        /// Set only for anonymous structures when built from a live record. When read from XML,
        /// this is always an array, possibly empty.
        /// </summary>
        private readonly RecordField[] fields;
        /// <summary>
        /// Set only for records that are not anonymous structures. From XML it is null unless a
        /// "RecordId" attribute is present.
        /// </summary>
        private readonly AbstractObjectIdentifier recordId;

        public RecordObjectReferenceAdditionalData(AbstractRecord recordObject) {
            var anonymousStructure = recordObject as AnonymousStructure;
            if (anonymousStructure != null) {
                this.fields = anonymousStructure.Attributes.Select(
                    attr => {
                        // A field without a type keeps a null type id and depends on its stored
                        // name alone.
                        var typeId = attr.Type == null ? null : attr.Type.Id;
                        // The name the reference previously used comes first, and the current type
                        // name is the fallback. For example, an Integer-typed attribute with no
                        // previous value stores the Integer type's id together with the name
                        // "Integer".
                        var typeName = attr.PreviousTypeValue == null ? null : attr.PreviousTypeValue.PreviousNameUsedInReference;
                        if (typeName == null && attr.Type != null) {
                            typeName = attr.Type.Name;
                        }
                        return new RecordField(attr.CustomNameIsSuffix, attr.CustomName, typeId, typeName);
                    }).ToArray();
                // Anonymous structures are described by their fields only, so recordId stays null.
                return;
            }
            this.recordId = recordObject.Id;
        }

        public AbstractRecord GetRecord(IReferer referer, bool directReference, IImporter importer, bool isEntityIdentifier) {
            // A stored identifier wins: the record is resolved as a top-level reference through
            // the referer, with the same directness, importer and entity-identifier flags.
            if (recordId != null) {
                return (AbstractRecord)referer.GetTopLevelReferenceOrReferenceElementOnImport(recordId, directReference, importer, isEntityIdentifier);
            }

            // Each field's type is resolved in the referer's eSpace before the structure is looked
            // up.
            var fieldSpecs = fields.Select(field => GetFieldSpec(referer, field, directReference, importer)).ToArray();
            // With no fields there is no structure to look up, so the result is null.
            if (fieldSpecs.IsEmpty()) {
                return null;
            }
            // The structure is fetched from the eSpace that owns the referer, based on the
            // resolved field specs.
            return referer.AsAbstractObject.OwnerESpace.GetAnonymousStructure(fieldSpecs);
        }

        private static AnonymousStructureAttribute.Spec GetFieldSpec(IReferer referer, RecordField field, bool directReference, IImporter importer) {
            var esp = referer.AsAbstractObject.OwnerESpace;
            AbstractType type = null;
            if (field.TypeId != null) {
                // The type is first resolved by its id as a reference; the entity-identifier flag
                // is always false here.
                type = (AbstractType)referer.GetTopLevelReferenceOrReferenceElementOnImport(field.TypeId, directReference, importer, false);
            }
            if (type == null) {
                // If that fails, a type is looked up by name in the eSpace, limited to types whose
                // meta-object flag equals the referer's. SingleOrDefault returns null when none
                // match and throws when more than one does.
                type = esp.GetAllChildrenOfType<AbstractType>().SingleOrDefault(t => t.Name == field.PreviousTypeName && t.IsMetaObject == referer.AsAbstractObject.IsMetaObject);
            }
            // The stored name is passed as the previous value, so the attribute keeps the name it
            // was imported under even when the type was not found.
            var previous = field.PreviousTypeName == null ? null : new PreviousValue(field.PreviousTypeName, null);
            return AnonymousStructureAttribute.GetFieldSpec(esp, field.CustomNameIsSuffix, field.CustomName, type, previous);
        }

        public RecordObjectReferenceAdditionalData(XElement element) {
            recordId = GetObjectIdentifier(element, "RecordId");
            // Each "RecordField" child becomes one field, in document order, and missing
            // attributes come back as false or null.
            this.fields = element.Elements("RecordField").Select(
                (fieldElem) => new RecordField(
                    customNameIsSuffix: fieldElem.GetAttribute("CustomNameIsSuffix") == "Yes",
                    customName: fieldElem.GetAttribute("CustomName"),
                    typeId: GetObjectIdentifier(fieldElem, "TypeId"),
                    previousTypeName: fieldElem.GetAttribute("TypeName"))).ToArray();
        }

        private static AbstractObjectIdentifier GetObjectIdentifier(XElement elem, string attrName) {
            var typeIdStr = elem.GetAttribute(attrName);
            // A missing attribute gives a null identifier instead of an identifier built from
            // null.
            if (typeIdStr == null) {
                return null;
            }
            return new AbstractObjectIdentifier(typeIdStr);
        }

        /// <summary>
        /// Defaults are left out: the suffix flag is written only when true, and a null name or id
        /// and an empty type name are skipped. The XElement constructor reads each missing
        /// attribute back as false or null.
        /// </summary>
        public void Serialize(XStreamingElement element) {
            if (recordId != null) {
                element.AddAttribute("RecordId", recordId.SerializeToString());
            }
            if (fields != null) {
                foreach (var field in fields) {
                    var recordFieldElem = element.AddElement("RecordField");
                    if (field.CustomNameIsSuffix) {
                        recordFieldElem.AddAttribute("CustomNameIsSuffix", "Yes");
                    }
                    if (field.CustomName != null) {
                        recordFieldElem.AddAttribute("CustomName", field.CustomName);
                    }
                    if (field.TypeId != null) {
                        recordFieldElem.AddAttribute("TypeId", field.TypeId.SerializeToString());
                    }
                    if (!string.IsNullOrEmpty(field.PreviousTypeName)) {
                        recordFieldElem.AddAttribute("TypeName", field.PreviousTypeName);
                    }                        
                }
            }
        }

        public IImportAdditionalDataConfiguration Configuration {
            get { return AutoRegistryType<RecordObjectReferenceAdditionalDataConfiguration>.Instance; }
        }

        public static RecordObjectReferenceAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter) {
            // The tag must match RecordObjectReferenceAdditionalDataConfiguration.TagName.
            return (RecordObjectReferenceAdditionalData)additionalDataGetter("RecordObjectReference");
        }

        /// <summary>
        /// An immutable holder for one anonymous-structure field; all values are set in the
        /// constructor and are read-only afterwards.
        /// </summary>
        private class RecordField {
            private bool customNameIsSuffix;
            private string customName;
            private AbstractObjectIdentifier typeId;
            private string previousTypeName;

            public bool CustomNameIsSuffix {
                get {
                    return customNameIsSuffix;
                }
            }

            public string CustomName {
                get {
                    return this.customName;
                }
            }

            public AbstractObjectIdentifier TypeId {
                get {
                    return this.typeId;
                }
            }

            public string PreviousTypeName {
                get {
                    return this.previousTypeName;
                }
            }

            public RecordField(bool customNameIsSuffix, string customName, AbstractObjectIdentifier typeId, string previousTypeName) {
                this.customNameIsSuffix = customNameIsSuffix;
                this.customName = customName;
                this.typeId = typeId;
                this.previousTypeName = previousTypeName;
            }
        }
    }

    internal sealed class RecordObjectReferenceAdditionalDataConfiguration
        : AutoRegistryImportAdditionalDataConfiguration<RecordObjectReferenceAdditionalDataConfiguration> {
        public override string TagName {
            get { return "RecordObjectReference"; }
        }

        public override IImportAdditionalData CreateAdditionalData(XElement element) {
            return new RecordObjectReferenceAdditionalData(element);
        }

    }

}
