/*
 * Defines a flow node that holds a name, a description, a record list expression, a collection of
 * selected attributes and a sequence of metadata, and connects them to the model's undo
 * serialization, XML load and save, merge, scope, feature tracking and verification. A static
 * constructor builds, once per type, the field accessors, the property and collection metadata and
 * the property descriptors that the instance members then use to decide what to write, read, merge
 * or raise update events for. The record list can be stored either as an XML attribute string or
 * as a child element, so attribute loading and child loading split that work between them. When
 * the record list changes, RefreshState rebinds the selected attributes to the new list's element
 * fields, or clears them, and InnerVerifyNode reports selections that are empty or that point at
 * binary, record or list attributes.
 */
using C5;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using NRNodes = global::ServiceStudio.Model.NRNodes;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ServiceStudio.Model {
    public static partial class Nodes {

        public sealed partial class RecordListToExcel : AbstractNode, global::BridaNia.Model.IFlowNode, IRecordListToExcelNode {
            /// <summary>
            /// Delegates that read and write the private backing fields. They are shared by every
            /// instance and assigned once in the static constructor.
            /// </summary>
            private static readonly Func<RecordListToExcel, string> _nameGetter;
            private static readonly Func<RecordListToExcel, string> _descriptionGetter;
            private static readonly Func<RecordListToExcel, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Func<RecordListToExcel, AbstractExpression> _recordListGetter;
            private static readonly Action<RecordListToExcel, string> _nameSetter;
            private static readonly Action<RecordListToExcel, string> _descriptionSetter;
            private static readonly Action<RecordListToExcel, ISSSequence<AbstractMetadata>> _metadataSetter;
            private static readonly Action<RecordListToExcel, AbstractExpression> _recordListSetter;
            /// <summary>
            /// Metadata keys that the serializers, loaders, merge code and update events use to
            /// identify each property. The positional flags are passed through unchanged to
            /// PropertyMetadata and CollectionMetadata.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            public static readonly PropertyMetadata RecordListPropertyMetadata;
            /// <summary>
            /// Each collection metadata carries the CollectionIndex that child loading and saving
            /// use to address the matching child collection.
            /// </summary>
            public static readonly CollectionMetadata AttributeSelectionCollectionMetadata;
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            public static readonly CollectionMetadata RecordListCollectionMetadata;
            public static readonly NamePropertyDescriptor<RecordListToExcel> NamePropertyDescriptor;
            public static readonly DescriptionPropertyDescriptor<RecordListToExcel> DescriptionPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<RecordListToExcel> RecordListPropertyDescriptor;
            /// <summary>
            /// Descriptor lists built on first use and then cached for every instance of the type.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// The metadata fields are assigned before the descriptors because
            /// RecordListPropertyDescriptor takes RecordListPropertyMetadata directly as a
            /// constructor argument. Moving its creation above that assignment would capture null.
            /// </summary>
            static RecordListToExcel() {
                _nameGetter = (obj) => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _descriptionGetter = (obj) => obj._description;
                _descriptionSetter = (obj, val) => obj._description = val;
                // The long runs of boolean flags are positional. Changing one changes how every
                // consumer of this metadata treats the property.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true, false, false, false, false, false, true, false, false);
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, "", true, false, false, false, true, false, false, false, false, false, false, false, false, false);
                RecordListPropertyMetadata = new PropertyMetadata("RecordList", "RecordList", false, "", true, true, false, false, false, true, false, false, false, false, false, false, false, false);
                _attributeSelectionGetter = (obj) => obj._attributeSelection;
                _attributeSelectionSetter = (obj, val) => obj._attributeSelection = val;
                _metadataGetter = (obj) => obj._metadata;
                _metadataSetter = (obj, val) => obj._metadata = val;

                AttributeSelectionCollectionMetadata = new CollectionMetadata(CollectionIndex.AttributeSelection, "Attributes", false, false, false, false, false, false, false, null, "All", false, typeof(RecordListToExcelAttribute.Kind), false, false, false, false, false, false, false, false, false, false);
                MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
                _recordListGetter = (obj) => obj._recordList;
                _recordListSetter = (obj, val) => obj._recordList = val;
                RecordListCollectionMetadata = new CollectionMetadata(CollectionIndex.RecordList, "RecordList", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, true, false, false, false, false, false, false);

                // Name writes go through SetName rather than the raw field, so a name change made
                // through the descriptor follows the same path as the constructors and merge.
                NamePropertyDescriptor = new NamePropertyDescriptor<RecordListToExcel>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName(val));

                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<RecordListToExcel>(new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => DescriptionPropertyMetadata, (obj) => obj.Description, (obj, val) => obj.Description = val);

                // The record list descriptor has no setter delegate and is tied to
                // CollectionIndex.RecordList. Merge writes it through
                // AbstractExpression.SetExpression with this descriptor, and element-style load
                // and save address it by its CollectionIndex.
                RecordListPropertyDescriptor = new ExpressionPropertyDescriptor<RecordListToExcel>(new PropertyDescriptorInfo(PropertyType.RecordListToExcel_RecordList, "RecordList", "Record List", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => RecordListPropertyMetadata, (obj) => obj.RecordList,
                    null, null, CollectionIndex.RecordList, RecordListPropertyMetadata, false);
            }

            /// <summary>
            /// Each typed parent overload casts to IParent&lt;AbstractNode&gt; so that it forwards
            /// to the general constructor below instead of calling itself.
            /// </summary>
            public RecordListToExcel(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            public RecordListToExcel(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            public RecordListToExcel(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) { }

            /// <summary>
            /// Both collections are set to empty before anything else, so the node never exposes
            /// null collections. SetName and OnAfterInit run under the write lock, and the finally
            /// block releases that lock even if either call throws.
            /// </summary>
            public RecordListToExcel(IParent<AbstractNode> parent, string name) : base(parent) {
                this._attributeSelection = Collections.EmptyCollection<RecordListToExcelAttribute>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                    SetName(name);
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-only constructor takes no lock and sets no name. It only guarantees non-null
            /// empty collections; the name and the other values have to be filled in later, for
            /// example by LoadPropertyAttributes.
            /// </summary>
            RecordListToExcel(ObjectKey key) : base(key) {
                this._attributeSelection = Collections.EmptyCollection<RecordListToExcelAttribute>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Same as the public parent constructor, but it also passes an explicit ObjectKey to
            /// the base. It is marked for use through the model API.
            /// </summary>
            [ModelAPIConstructor]
            internal RecordListToExcel(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key) {
                this._attributeSelection = Collections.EmptyCollection<RecordListToExcelAttribute>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                    SetName(name);
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the node from the undo stream. The fields are read in the same order
            /// Serialize writes them: name, description, record list, attribute selection and
            /// metadata. Swapping any two reads would misassign the values.
            /// </summary>
            public RecordListToExcel(IUndoDeserializer reader) : base(reader) {
                this._attributeSelection = Collections.EmptyCollection<RecordListToExcelAttribute>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out this._name);
                reader.Read(out this._description);
                reader.Read(out this._recordList);
                reader.Read(out this._attributeSelection);
                // A null collection from the stream is replaced with an empty one, which keeps the
                // invariant that the collections are never null.
                if (this._attributeSelection == null) { this._attributeSelection = Collections.EmptyCollection<RecordListToExcelAttribute>(); }
                reader.Read(out this._metadata);
                if (this._metadata == null) { this._metadata = Collections.EmptySequence<AbstractMetadata>(); }
            }

            /// <summary>
            /// Writes each field only when the writer asks for that metadata. The order must stay
            /// aligned with the deserializing constructor.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(this._name); }
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) { writer.Write(this._description); }
                if (writer.ShouldSerialize(RecordListPropertyMetadata)) { writer.Write(this._recordList); }
                if (writer.ShouldSerialize(AttributeSelectionCollectionMetadata)) { writer.Write<RecordListToExcelAttribute>(AttributeSelection); }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) { writer.Write<AbstractMetadata>(Metadata); }
            }

            /// <summary>
            /// Reads the name and description as XML attributes. When the record list is not stored
            /// as an element, its string form is parsed through SetRecordList inside
            /// ExecuteDuringLoadOrImport. The element form is handled later by InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                this._name = loader.GetString(NamePropertyMetadata);
                this._description = loader.GetString(DescriptionPropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(RecordListPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetRecordList(loader.GetString(RecordListPropertyMetadata)));
                }
            }

            /// <summary>
            /// Mirrors the load. The record list is written as an attribute only when it is not
            /// being saved as an element, so exactly one of this method and SaveChildren emits it.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, this._name); }
                if (saver.ShouldSave(this, DescriptionPropertyMetadata)) { saver.AddAttribute(DescriptionPropertyMetadata, this._description); }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(RecordListPropertyMetadata) && saver.ShouldSave(this, RecordListPropertyMetadata)) { saver.AddAttribute(RecordListPropertyMetadata, this._recordList); }
            }

            /// <summary>
            /// Loads the element form of the record list through its descriptor's CollectionIndex,
            /// then the attribute selection and metadata collections when the loader asks for them.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(RecordListPropertyMetadata)) {
                    loader.LoadChildren(this, RecordListPropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(AttributeSelectionCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.AttributeSelection); }
                if (loader.ShouldLoad(MetadataCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.Metadata); }
            }

            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                // The element counterpart of the attribute branch in SavePropertyAttributes; both
                // branches test the same SaveExpressionOrSQLExpressionAsElement call.
                if (saver.SaveExpressionOrSQLExpressionAsElement(RecordListPropertyMetadata) && saver.ShouldSave(this, RecordListPropertyMetadata)) {
                    saver.SaveChild(RecordListPropertyMetadata, RecordListPropertyDescriptor.CollectionIndex, RecordList);
                }
                // Attribute selections are sorted by Key before saving, so the saved order does
                // not depend on the collection's internal order. Metadata is saved in its sequence
                // order.
                if (saver.ShouldSave(this, AttributeSelectionCollectionMetadata)) { saver.SaveChildren<RecordListToExcelAttribute>(this, AttributeSelectionCollectionMetadata, AttributeSelection.OrderBy(o => o.Key), AttributeSelection.Count); }
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) { saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count); }
            }

            /// <summary>
            /// After a merge, raises a property update for each of the three properties the merge
            /// actually set. Properties the merge left alone raise no event.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
                if (wasSet(DescriptionPropertyMetadata)) { OnPropertyUpdate(DescriptionPropertyMetadata); }
                if (wasSet(RecordListPropertyMetadata)) { OnPropertyUpdate(RecordListPropertyMetadata); }
            }

            /// <summary>
            /// Copies the name and description from the matched foreign node through
            /// SetReason.Merge setters. Properties the match says to skip go into skippedProperties
            /// instead, so the caller can see what was left unmerged.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                RecordListToExcel foreignObj = (RecordListToExcel)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata)) { skippedProperties.Add(NamePropertyMetadata); }
                else { SetName(foreignObj.Name, SetReason.Merge); }
                if (Match.SkipProperty(DescriptionPropertyMetadata)) { skippedProperties.Add(DescriptionPropertyMetadata); }
                else { SetDescription(foreignObj.Description, SetReason.Merge); }
            }

            /// <summary>
            /// Merges the record list expression separately from the plain properties, because an
            /// expression has to be rebuilt locally, with MatchTree.ForeignToLocal mapping any
            /// foreign objects it references.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                RecordListToExcel foreignObj = (RecordListToExcel)Match.ForeignObject;
                if (Match.SkipProperty(RecordListPropertyMetadata, foreignObj?.RecordList)) { skippedProperties.Add(RecordListPropertyMetadata); }
                else {
                    AbstractExpression.SetExpression(this, RecordListPropertyDescriptor, foreignObj.RecordList, obj => MatchTree.ForeignToLocal(obj));
                    // After SetExpression, the new local expression takes over the foreign
                    // expression's Match, and that Match's LocalObject is pointed back at the new
                    // expression so the match tree links to the object now in the model.
                    if (foreignObj.RecordList != null) { this.RecordList.Match = foreignObj.RecordList.Match; this.RecordList.Match.LocalObject = this.RecordList; }
                }
            }

            /// <summary>
            /// Visits the record list's text resources only when a record list exists and
            /// AbstractObjectKind reports translation resources for the RecordList property.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action) {
                base.ApplyToTextResources(action);
                if (RecordList != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "RecordList", RecordList)) {
                    RecordList.ApplyToTextResources(action);
                }
            }

            /// <summary>
            /// This node is never excluded from scope, whatever the context or the property being
            /// edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
                return false;
            }

            /// <summary>
            /// Scope lookups for this node go through RecordListToExcelScopeEntry, and its
            /// top-level entries are cached in a RecordListToExcelScopeCache.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new RecordListToExcelScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new RecordListToExcelScopeCache(this);
            }

            /// <summary>
            /// The name is mandatory, and the complete description is just the Description value.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;
            string IObjectWithDescription.CompleteDescription => this.Description;

            /// <summary>
            /// The list is built on first access and then reused. It has no lock of its own;
            /// PropertyCollection calls it while holding the type lock.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor>() {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            RecordListPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributeSelection, "AttributeSelection"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    // Locking on the type makes the one-time build of the shared list run once
                    // even with several threads. After the first call, every caller gets the same
                    // cached list, already ordered by CustomizePropertiesOrder.
                    lock (typeof(RecordListToExcel)) {
                        // Nothing is inherited into the list at this level, so the combined list
                        // starts empty and then receives the specific descriptors.
                        if (inheritedProperties == null) { inheritedProperties = new List<IPropertyDescriptor>(); }
                        if (propertyCollection == null) { propertyCollection = new List<IPropertyDescriptor>(); propertyCollection.AddRange(inheritedProperties); propertyCollection.AddRange(SpecificPropertyCollection); CustomizePropertiesOrder(propertyCollection); }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Reports the ElementsMetadata model feature to addUsage at most once, depending on
            /// the model features of the metadata items' kinds. With an empty metadata sequence,
            /// nothing is reported.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Always true, so the node can always be watched.
            /// </summary>
            public bool IsIndeedWatchable { get { return true; } }

            /// <summary>
            /// Runs only when the record list was set. The early returns postpone any rebinding
            /// until the new list's element type, every selected attribute and every attribute type
            /// of an anonymous structure are resolved, so a half-loaded model is not rewritten.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(RecordListPropertyMetadata)) {
                    var elementType = RecordList?.Type == null ? null : RecordList.Type.Type as IRecordListType;
                    if (elementType?.ElementType == null) return;
                    if (AttributeSelection.Any(attr => attr.Attribute == null)) return;
                    if (elementType.ElementType is AnonymousStructure anonymousStructure && anonymousStructure.Attributes.Any(attr => attr.Type == null)) return;
                    // First, each selection's attribute parent is offered for rebinding to the
                    // current record list.
                    foreach (var attrSelection in AttributeSelection) {
                        SourceAttributeHelper.TryRebindAttributeParentToRecordList(reason,
                                                                                    attrSelection,
                                                                                    RecordListToExcelAttribute.AttributeParentPropertyDescriptor,
                                                                                    RecordListToExcelAttribute.AttributePropertyDescriptor,
                                                                                    RecordList);
                    }

                    // All attributes are considered candidates here, not only the valid ones, so a
                    // selection is judged against every field of the element type.
                    var possibleFields = new System.Collections.Generic.HashSet<RecordAttributeReference>(GetPossibleFields(false));
                    // Iterates over a snapshot of the selections because the loop reassigns their
                    // Attribute and AttributeParent.
                    foreach (var existingAttribute in AttributeSelection.ToArray()) {
                        var parentIndex = existingAttribute.AttributeParent.TryGetSuffixAsIndex();
                        if (!possibleFields.Contains(new RecordAttributeReference(existingAttribute.AttributeParent, existingAttribute.Attribute))) {
                            // A selection with no exact match is moved to a field with the same
                            // name, compared case-insensitively, whose parent suffix index equals
                            // the selection's own parent index and is greater than 0, and which no
                            // other selection already uses. For example, if the old parent's index
                            // is 2, only a candidate under a parent with index 2 qualifies; a
                            // parent index of 0 or less never qualifies.
                            var sameAttribute = possibleFields.FirstOrDefault(possibleAttribute => possibleAttribute.Field.Name.EqualsIgnoreCase(existingAttribute.Attribute.Name) &&
                                                                                                    possibleAttribute.ParentField.TryGetSuffixAsIndex() > 0 && possibleAttribute.ParentField.TryGetSuffixAsIndex() == parentIndex &&
                                                                                                    !AttributeSelection.Any(attr => attr.Attribute == possibleAttribute.Field && attr.AttributeParent == possibleAttribute.ParentField));
                            if (sameAttribute != null) {
                                existingAttribute.Attribute = sameAttribute.Field;
                                existingAttribute.AttributeParent = sameAttribute.ParentField;
                            } else if (!OwnerESpace.IsUpgrading) {
                                existingAttribute.Attribute = null;
                                existingAttribute.AttributeParent = null;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// With onlyValid set, returns the fields of constant database types; otherwise it
            /// returns all attributes. It dereferences RecordList, so callers need a record list;
            /// RefreshState calls it only after confirming one with a resolved element type.
            /// </summary>
            public IEnumerable<RecordAttributeReference> GetPossibleFields(bool onlyValid) {
                return onlyValid ? RecordList.GetRecordListElementType().GetConstantDbTypeFields() : RecordList.GetRecordListElementType().GetAllAttributes();
            }

            /// <summary>
            /// Verification applies only when a record list exists and its type is a ListType whose
            /// element type is a record or is still unknown. Any other type returns with no
            /// messages.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage) {
                base.InnerVerifyNode(addMessage);
                if (RecordList != null) {
                    ListType listType = null;
                    if (RecordList.Type != null && RecordList.Type.Type != null) listType = RecordList.Type.Type as ListType;
                    if (listType == null || (listType.ElementType != null && listType.ElementType.UnderlyingType != TypeKind.Record)) return;
                    // An empty selection produces exactly one InvalidParameter_Attr message.
                    if (AttributeSelection.Count == 0) {
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidParameter_Attr));
                    } else {
                        // Selections are visited by parent name, with a null parent sorting as an
                        // empty string, and then by attribute, so the messages come out in a
                        // stable order. Each binary attribute adds a NoBinary message and each
                        // record or list attribute adds a NoRecord message. Attributes whose type
                        // is null are skipped.
                        foreach (var attributeInfo in AttributeSelection.OrderBy(attr => attr.AttributeParent == null ? "" : attr.AttributeParent.Name).ThenBy(attr => attr.Attribute)) {
                            if (attributeInfo.Attribute.AttributeType != null) {
                                if (attributeInfo.Attribute.AttributeType.UnderlyingType == TypeKind.Binary) {
                                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidParameter_NoBinary, DisplayName));
                                } else if (attributeInfo.Attribute.AttributeType.UnderlyingType == TypeKind.Record || attributeInfo.Attribute.AttributeType.UnderlyingType == TypeKind.List) {
                                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidParameter_NoRecord, DisplayName));
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Exposes the metadata sequence as a plain enumerable.
            /// </summary>
            IEnumerable<AbstractMetadata> InnerMetadata() {
                return this.Metadata;
            }

            /// <summary>
            /// Matches the attribute name exactly and case-sensitively and takes the first match,
            /// so "Id" does not find "id". If nothing matches, it throws an ArgumentException whose
            /// message names the attribute and the record's display name.
            /// </summary>
            internal static AbstractAttribute GetRecordListAttributeByName(AbstractRecord record, string attrName) {
                AbstractAttribute attr = record.GetAttributes().FirstOrDefault(a => a.Name == attrName);
                if (attr == null) {
                    throw new ArgumentException("'" + attrName + "' is not a valid attribute name in type " + record.DisplayName);
                }
                return attr;
            }

            /// <summary>
            /// Maps a foreign object to its local counterpart through the match tree, the same
            /// mapping that the record list merge uses.
            /// </summary>
            AbstractObject InnerForeignToLocal(AbstractObject obj) {
                return MatchTree.ForeignToLocal(obj);
            }
        }
    }
}
