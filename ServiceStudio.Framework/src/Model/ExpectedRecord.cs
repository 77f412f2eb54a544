/*
 * ExpectedRecord is a model node that lives only under a TestNodes.DataAssert and owns two child
 * collections: attribute values, held as an unordered collection, and metadata, held as an ordered
 * sequence. Both fields start as shared empty placeholders and are swapped for real collections on
 * the first add or while loading. Children are added and removed through the explicit IParent
 * implementations, which change the collection inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection-update notifications.
 * Removing the last attribute value makes the record delete itself. Binary, undo and XML
 * persistence each handle attribute values first and metadata second, and the nested Kind supplies
 * the tag, the names and the factories used by the loader and merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model
{

    public sealed partial class ExpectedRecord : AbstractPredefinedRecord, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, IParent<AbstractMetadata>, IParent<ExpectedRecordAttributeValue>
    {
        /// <summary>
        /// Property-descriptor lists are static, so they are shared by every ExpectedRecord and
        /// built lazily by the two property-collection getters near the end of the class.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// The empty placeholder stays until AddChild calls Initialize or
        /// InitializeCollectionDuringLoad installs a real collection, so code can read the field
        /// without null checks.
        /// </summary>
        private ISSCollection<ExpectedRecordAttributeValue> _attributeValues = Collections.EmptyCollection<ExpectedRecordAttributeValue>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// These static accessors are handed to Undo.Operations.CreateChangeField so an undo
        /// operation can read and write the private field of whichever instance it belongs to.
        /// </summary>
        private static readonly Func<ExpectedRecord, ISSCollection<ExpectedRecordAttributeValue>> _attributeValuesGetter = obj => obj._attributeValues;
        private static readonly Action<ExpectedRecord, ISSCollection<ExpectedRecordAttributeValue>> _attributeValuesSetter = (obj, val) => obj._attributeValues = val;
        private static readonly Func<ExpectedRecord, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<ExpectedRecord, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// This instance is compared by reference in OnAfterCollectionUpdate, Serialize,
        /// SaveChildren and the IParent members to identify the attribute-value collection.
        /// </summary>
        public static readonly CollectionMetadata AttributeValuesCollectionMetadata = new CollectionMetadata(CollectionIndex.AttributeValues, "AttributeValues", false, false, false, false, false, false, false, null, "All", false, typeof(ExpectedRecordAttributeValue.Kind), false, false, false, false, false, false, false, false, false, false);
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        public override IEnumerable<AbstractAttributeValue> GetAttributeValues()
        {
            return AttributeValues.Cast<AbstractAttributeValue>();
        }

        /// <summary>
        /// A record may not outlive its attribute values: if an attribute-value update with reason
        /// ChildDeleted leaves the collection empty, the record calls Delete on itself. For
        /// example, with one attribute value, removing it leaves zero items and deletes the record,
        /// while removing one of two leaves the record in place.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            if (collection == AttributeValuesCollectionMetadata && reason == UpdateReason.ChildDeleted && AttributeValues.IsEmpty()) {
                Delete();
            }
        }

        public sealed override AbstractPredefinedRecordKind AbstractPredefinedRecordKind
        {
            get
            {
                return AbstractPredefinedRecordKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// The cast throws if the parent is not a DataAssert; Kind.IsAllowedInKind allows only that
        /// parent kind.
        /// </summary>
        public TestNodes.DataAssert Parent => (TestNodes.DataAssert) GetParent();

        /// <summary>
        /// Double dispatch: the action receives the typed DataAssert parent together with this
        /// record.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }
        
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Because this is an iterator, nothing runs until the result is enumerated. For
        /// IIntermediateObject both collections are yielded, and for IObjectWithMetadata only
        /// attribute values. For any other type no collection is yielded, and the result depends
        /// only on CheckIfTypeIsInTypesForESpaceElementSelector.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AttributeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributeValuesCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gives the same answers as GetCollectionsThatMayHaveChildrenOfType, so for this class
        /// direct and indirect children are reported alike.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AttributeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributeValuesCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #region Properties

        /// <summary>
        /// The private setter records an undo operation only when the reference really changes. The
        /// operation is created before the assignment, while the getter still returns the old
        /// collection.
        /// </summary>
        public ISSCollection<ExpectedRecordAttributeValue> AttributeValues
        {
            get
            {
                return _attributeValues;
            }
            private set
            {
                if(!ReferenceEquals(_attributeValues, value))
                {
                    Undo.Operations.CreateChangeField(this, _attributeValuesGetter, _attributeValuesSetter);
                    _attributeValues = value;
                }
            }
        }
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        /// <summary>
        /// Only the metadata sequence has an order to merge here. When the match does not skip
        /// Metadata and MergeOrderWith reports a change against the foreign record's sequence, a
        /// ChildMoved update is raised so listeners see the reordering.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            ExpectedRecord foreignExpectedRecord = ((ExpectedRecord) Match.ForeignObject);
            if (!Match.SkipProperty(CollectionIndex.Metadata)) {
                if ((this.Metadata != null) &&
                    this.Metadata.MergeOrderWith(foreignExpectedRecord.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null);
                }
            }
        }
        #endregion

        #region Model operations

        /// <summary>
        /// This list also includes the base class's text-resource collection, unlike Kind.Children,
        /// which lists only the two collections declared here.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return AttributeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Attribute values accept only the exact ExpectedRecordAttributeValue kind, while metadata
        /// accepts any AbstractMetadataKind. Both cases also require the child kind's own
        /// IsAllowedIn check to pass for this record.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.AttributeValues:
                    return childKind == AbstractExternalAttributeValueKind<ExpectedRecordAttributeValue.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the raw fields, which may still be the empty placeholders; skipUnloadedObjects
        /// matters only to the base class.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.AttributeValues:
                    return _attributeValues;
                case CollectionIndex.Metadata:
                    return _metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
        /// <summary>
        /// Prepares a collection just before the loader fills it with capacity items. The current
        /// collection must be read-only (the placeholder), or, when the feature flag is on, the
        /// index may instead allow system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.AttributeValues:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _attributeValues.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_attributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // An empty collection is simply replaced by a real one sized for the incoming
                    // items.
                    if (_attributeValues.IsEmpty())
                    {
                        _attributeValues = Collections.CreateSSCollection<ExpectedRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity);
                        return;
                    }

                    // Items already present must all come from the system structure. They are
                    // carried over into a larger collection; for example, 2 existing items with
                    // capacity 5 give a new collection of capacity 7 holding those 2 before
                    // loading adds 5.
                    _attributeValues.All(x => x.FromSystemStructure).MustBeTrue();
                    ISSCollection<ExpectedRecordAttributeValue> attributeValues = _attributeValues;
                    _attributeValues = Collections.CreateSSCollection<ExpectedRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity + attributeValues.Count);
                    _attributeValues.AddAll(attributeValues);
                    break;
                // Same steps as the attribute-value case, but it builds an ordered sequence, so
                // the carried-over metadata keeps its order ahead of the loaded items.
                case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        return;
                    }

                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    ISSSequence<AbstractMetadata> metadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + metadata.Count);
                    _metadata.AddAll(metadata);
                    break;
            default:
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }
        /// <summary>
        /// A collection that is still the placeholder counts as empty here.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.AttributeValues:
                    return AttributeValues.IsEmpty();
                case CollectionIndex.Metadata:
                    return this.Metadata.IsEmpty();
        default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Initialize replaces the placeholder with a real collection through the undo-tracked
        /// setter, and AndCheckResult checks the add result. The post-add hook and the ChildCreated
        /// notification run only after the scope-cache change has finished.
        /// </summary>
        void IParent<ExpectedRecordAttributeValue>.AddChild(ExpectedRecordAttributeValue child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                isLazyLoading,
                () =>
                    {
                        AttributeValues = AttributeValues.Initialize(this, AttributeValuesCollectionMetadata);
                        AttributeValues.Add(child).AndCheckResult();
                    });
            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildCreated, null, null);
        }

        void IParent<ExpectedRecordAttributeValue>.RemoveChild(ExpectedRecordAttributeValue child)
        {
            // The attribute-value collection has no positions, so -1 is passed as the removed
            // child's index.
            const int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                false,
                () => AttributeValues.Remove(child).AndCheckResult());
            // This raises the ChildDeleted reason that OnAfterCollectionUpdate checks, and it is
            // raised before the post-removal hook runs.
            OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildDeleted, null, null);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a child is reported as a ChildUpdated update of the owning collection,
        /// forwarding the original change metadata and the change-tracking flag.
        /// </summary>
        void IParent<ExpectedRecordAttributeValue>.OnChildUpdate(ExpectedRecordAttributeValue child, global::ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every attribute-value child belongs to the single attribute-value collection, whatever
        /// child is passed.
        /// </summary>
        CollectionMetadata IParent<ExpectedRecordAttributeValue>.GetChildCollectionMetadata(ExpectedRecordAttributeValue child)
        {
            return AttributeValuesCollectionMetadata;
        }

        ISSCollection<ExpectedRecordAttributeValue> IParent<ExpectedRecordAttributeValue>.GetChildCollection(ExpectedRecordAttributeValue child)
        {
            return AttributeValues;
        }

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                isLazyLoading,
                () =>
                    {
                        // The same lazy initialization as for attribute values, but into a
                        // sequence, so the child is appended at the end.
                        Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                        Metadata.Add(child).AndCheckResult();
                    });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The position is read before removal so that OnAfterChildRemoved receives the child's
            // original index; AndCheckResult checks that the child was found. For example,
            // removing the third item passes 2.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                false,
                () => Metadata.RemoveAt(indexInParent));
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, global::ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }
        /// <summary>
        /// Maps kinds to collections the same way AcceptsKindInCollection does, but without the
        /// IsAllowedIn check.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractExternalAttributeValueKind<ExpectedRecordAttributeValue.Kind>.Instance)
            {
                return AttributeValuesCollectionMetadata;
            }
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region ISSSerializable Members
        //Initialize
        public ExpectedRecord(TestNodes.DataAssert parent) : this((IParent<ExpectedRecord>) parent)
        {
        }

        /// <summary>
        /// The fields are set to placeholders before OnAfterInit runs. The write lock is released
        /// in finally, so it is freed even if initialization throws.
        /// </summary>
        public ExpectedRecord(IParent<ExpectedRecord> parent) : base(parent.AsAbstractObject)
        {
            _attributeValues = Collections.EmptyCollection<ExpectedRecordAttributeValue>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by the Kind factories for the loader and merge; unlike the parent constructor,
        /// it does not call OnAfterInit and takes no lock.
        /// </summary>
        private ExpectedRecord(ObjectKey key)
            : base(key)
        {
            _attributeValues = Collections.EmptyCollection<ExpectedRecordAttributeValue>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        public ExpectedRecord(IUndoDeserializer reader)
            : base(reader)
        {
            _attributeValues = Collections.EmptyCollection<ExpectedRecordAttributeValue>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Reads attribute values and then metadata. A null result is swapped back to an empty
            // placeholder, so neither field stays null.
            reader.Read(out _attributeValues);
            if (_attributeValues == null)
            {
                _attributeValues = Collections.EmptyCollection<ExpectedRecordAttributeValue>();
            }
            reader.Read(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        //Serialize
        public override void Serialize(IBinarySerializer writer)
        {
            // Each collection is written only when the writer asks for it. Metadata is cast to
            // ISSCollection<AbstractMetadata> so it is written through the same collection form as
            // attribute values.
            base.Serialize(writer);

            if (writer.ShouldSerialize(AttributeValuesCollectionMetadata))
            {
                writer.Write(AttributeValues);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write((ISSCollection<AbstractMetadata>) Metadata);
            }
        }

        #endregion

        #region InnerLoadChildren and SaveChildren
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            // The base children load first, then attribute values, then metadata, each only if the
            // loader wants that collection.
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(AttributeValuesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.AttributeValues);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, AttributeValuesCollectionMetadata))
            {
                // Attribute values are saved sorted by Key, so the saved order does not depend on
                // their order in the collection. Metadata is saved in its own sequence order.
                saver.SaveChildren(this, AttributeValuesCollectionMetadata, AttributeValues.OrderBy(o => o.Key), AttributeValues.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        #endregion

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Wraps the record in a scope entry whose typed Owner is this record.
            return new ExpectedRecordScopeEntry(parent, context, this);
        }

        #region Scope

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ExpectedRecordScopeCache(this);
        }

        /// <summary>
        /// Adds no entries beyond those of the predefined-record base cache.
        /// </summary>
        private class ExpectedRecordScopeCache : AbstractPredefinedRecordScopeCache
        {
            // make the owner typed.
            private ExpectedRecord Owner
            {
                get
                {
                    return (ExpectedRecord)this.owner;
                }
            }
            public ExpectedRecordScopeCache(ExpectedRecord owner)
                : base(owner)
            {
            }

            #region ScopeCache
            protected override void AddEntries()
            {
                base.AddEntries();
            }

            #endregion

        }

        private class ExpectedRecordScopeEntry : AbstractPredefinedRecordScopeEntry
        {
            // make the owner typed.
            private ExpectedRecord Owner
            {
                get
                {
                    return (ExpectedRecord)this.OwnerObject;
                }
            }

            public ExpectedRecordScopeEntry(ScopeEntry parent, AbstractObject context, ExpectedRecord owner)
                : base(parent, context, owner)
            {

            }
        }
        #endregion

        /// <summary>
        /// Built without a lock on first access. PropertyCollection reads it while holding its
        /// lock, but other callers do not.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributeValues, "AttributeValues"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }

                return specificProperties;
            }
        }

        /// <summary>
        /// The combined list is built once under a lock on the type and shared by every instance.
        /// inheritedProperties is always an empty list here, so the result is the two children
        /// wrappers after CustomizePropertiesOrder has reordered them.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof( ExpectedRecord))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// A usage of ElementsMetadata is reported, with no property descriptor, when any metadata
        /// item's kind has a null feature or a feature other than ElementsMetadata. For example, a
        /// single item whose feature is ElementsMetadata adds no usage, while an item with a null
        /// feature adds one.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
             {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
             }
        }

        #region Kind

        /// <summary>
        /// Describes ExpectedRecord to the metamodel: it is saved under the tag ExpectedRecord,
        /// kept out of automatic documentation and classed as a test software unit.
        /// </summary>
        public sealed class Kind : AbstractPredefinedRecordKind<Kind>
        {
            public override string TagName
            {
                get { return "ExpectedRecord"; }
            }

            public override string DisplayName
            {
                get { return "Expected Record"; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// The loader and merge factories both use the key constructor, so neither path runs
            /// OnAfterInit.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ExpectedRecord(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ExpectedRecord(key);
            }

            /// <summary>
            /// The parent must pass the base check and also be exactly the DataAssert assert kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == TestNodes.AbstractAssertKind<TestNodes.DataAssert.Kind>.Instance;
            }

            public override string DocName
            {
                get
                {
                    return "ExpectedRecord";
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.TestSoftwareUnit; }
            }

            /// <summary>
            /// The record declares no simple properties of its own, and no runtime properties
            /// below, only the two child collections.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>();
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Lists only the two collections declared here, not the text resources included in
            /// ChildCollections.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        #endregion

    }
}
