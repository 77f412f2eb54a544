/*
 * Models a child element of a GroupBy data-set operation whose only content is an ordered sequence
 * of metadata children. The nested Kind supplies the element's tag, icon, factory methods and
 * placement rule. The collection members keep the `_metadata` sequence in step with change
 * tracking, merging, loading and undo serialization. The private `Metadata` setter records each
 * field change through the static getter and setter delegates declared at the end. In scope, the
 * element appears as an entry whose type comes from the parent GroupBy's source operation, and
 * property descriptors are built once and shared by all instances.
 */
using C5;
using JetBrains.Annotations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ServiceStudio.Model {
    public sealed partial class DetailsAttribute : AbstractObject, IReferedInScope, IParent<AbstractMetadata> {
        /// <summary>
        /// Static caches shared by every instance: `SpecificPropertyCollection` fills
        /// `specificProperties`, and `PropertyCollection` fills the other two on first use.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Invalidation for possible referrers is not handled on this object; it is forwarded to
        /// the parent GroupBy's top-level scope caches.
        /// </summary>
        void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
            Parent.InvalidateTopLevelScopeEntriesCaches();
        }

        /// <summary>
        /// Answers true for every context and property; `InnerExcludeFromScope` further down
        /// answers false on its own.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            return true;
        }

        
        /// <summary>
        /// Kind descriptor reached through `Kind.Instance`, which names, pictures and creates
        /// DetailsAttribute objects and decides where they may be placed.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind> {
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/StructureAttribute.ico");

            public override string TagName {
                get { return "DetailsAttribute"; }
            }

            public override string DisplayName {
                get { return "Details Attribute"; }
            }

            public override Icon Icon {
                get { return _icon; }
            }

            public override bool ExcludeFromAutoDoc {
                get { return true; }
            }

            /// <summary>
            /// Loading and merging both use the key-only constructor, which sets up an empty
            /// metadata sequence and does not run `OnAfterInit`.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new DetailsAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new DetailsAttribute(key);
            }

            /// <summary>
            /// Both conditions must hold: the base placement check and a parent kind that is
            /// exactly the GroupBy operation kind. Under any other parent kind this returns false.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTableOperationKind<DataSetOperations.GroupBy.Kind>.Instance;
            }

            protected override bool DisallowImportFromIfRoot {
                get { return true; }
            }

            public override string DefaultName {
                get { return "Details"; }
            }

            public override bool IsTopLevelScopeEntry {
                get { return true; }
            }

            public override SoftwareUnitClass SoftwareUnitClass {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.DataGroupDetailsAttribute; }
            }

            /// <summary>
            /// The kind declares no editable or runtime properties, so the element's content comes
            /// only from its child collection.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Metadata is the only child collection the kind advertises.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        /// <exclude />
        public sealed override AbstractObjectKind AbstractObjectKind {
            get {
                return DetailsAttribute.Kind.Instance;
            }
        }

        /// <exclude />
        public new DataSetOperations.GroupBy Parent {
            get {
                // The cast assumes the parent is a GroupBy, which is the only parent kind
                // `IsAllowedInKind` permits. A parent of another type raises
                // `InvalidCastException`.
                return (DataSetOperations.GroupBy)GetParent();
            }
        }

        /// <exclude />
        public sealed override void Execute(ParentDependentAction action) {
            // The action receives both the parent GroupBy and this attribute.
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Do not call this method. Accept is intended to be called from a Visitor.
        /// </summary>
        /// <exclude />
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        /// <exclude />
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        /// <exclude />
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        /// <exclude />
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // An `IIntermediateObject` request yields only the metadata collection. Any other type
            // yields nothing after `CheckIfTypeIsInTypesForESpaceElementSelector` runs. Because
            // this is an iterator, that check runs only when the caller enumerates the result.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <exclude />
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Same rule as the method above, for direct children. The type check is likewise
            // deferred until enumeration.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #region Collections

        /// <exclude />
        public ISSSequence<AbstractMetadata> Metadata {
            get { return _metadata; }
            // The setter is private, so replacements happen only inside this class. It registers
            // the change with `Operations`, passing the static accessor delegates, before storing
            // the new reference. Assigning the same reference records nothing.
            private  set {
                if (_metadata != value) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            // The cast assumes the matched foreign object is also a DetailsAttribute.
            DetailsAttribute other = (DetailsAttribute)Match.ForeignObject;
            // Metadata is reordered to follow the foreign object's order unless the merge skips
            // this collection. `ChildMoved` is raised only when `MergeOrderWith` reports a change.
            if (!Merge.MergeExtensions.SkipProperty(Match, CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(other.Metadata)) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }
        /// <exclude />
        public override sealed IEnumerable<CollectionMetadata> ChildCollections {
            // Two collections are listed, text resources first. Only Metadata is handled by the
            // overrides here; other indices fall through to the base class.
            get {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <exclude />
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == CollectionIndex.Metadata) {
                // A child fits the Metadata collection only if its kind is a metadata kind and
                // that kind also accepts this object as its parent.
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <exclude />
        protected sealed override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if (collectionIndex == CollectionIndex.Metadata) {
                // The field is returned as is; `skipUnloadedObjects` only matters for indices
                // passed to the base class.
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <exclude />
        internal sealed override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if (collectionIndex == CollectionIndex.Metadata) {
                // Debug check before loading: the current sequence must be read-only. When the
                // feature flag is on, a collection index that may contain system objects also
                // passes.
                DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()) : _metadata.IsReadOnly);
                // With no existing items, a fresh sequence is created with exactly the capacity
                // the loader asked for.
                if (Collections.IsEmpty(_metadata)) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else {
                    // Any existing items must all come from the system structure. They are kept,
                    // and the capacity grows by their count: three system items and a requested
                    // capacity of 5 give a sequence sized for 8, with the old items added first.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    ISSSequence<AbstractMetadata> oldMetadata = (ISSSequence<AbstractMetadata>)_metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                    _metadata.AddAll(oldMetadata);
                }
            } else {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if (collectionIndex == CollectionIndex.Metadata) {
                // Emptiness is tested with `Collections.IsEmpty`, the same helper used for
                // `_metadata` during load.
                return Collections.IsEmpty(this.Metadata);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <exclude />
        [UsedImplicitly]
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            // The add runs inside the scope-cache-affecting change so dependent caches stay
            // consistent. `Collections.Initialize` first replaces the empty placeholder with a
            // real sequence owned by this object.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate { 
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                // `AndCheckResult` checks that `Add` reported success.
                DebugExtensions.AndCheckResult(Metadata.Add(child));
            });
            // The child hook runs before the collection update notification here. `RemoveChild`
            // uses the reverse order.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <exclude />
        [UsedImplicitly]
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // The index is captured before removal because `OnAfterChildRemoved` needs the child's
            // former position. `AndCheckResult` checks the lookup result.
            int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child)); 
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <exclude />
        [UsedImplicitly]
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // A change inside a metadata child is passed up as a `ChildUpdated` update of the
            // Metadata collection, carrying the original change data and tracking flag.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <exclude />
        [UsedImplicitly]
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            // Every metadata child belongs to the single Metadata collection.
            return MetadataCollectionMetadata;
        }

        /// <exclude />
        [UsedImplicitly]
        [return: System.Diagnostics.CodeAnalysis.NotNull]
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        /// <exclude />
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // Any metadata kind maps to the Metadata collection; all other kinds are resolved by
            // the base class.
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion /Collections

        #region Table operation behavior methods

        /// <summary>
        /// Constructor to be used when creating a new Details. Normally you should
        /// use the Create[ObjectType] methods of appropriate factories in your code.
        /// </summary>
        /// <exclude />
        public DetailsAttribute(DataSetOperations.GroupBy parent)
            : this((IParent<DetailsAttribute>)parent) { }

        public DetailsAttribute(IParent<DetailsAttribute> parent) : base(parent.AsAbstractObject)
        {
            // The sequence starts as the shared empty placeholder; `AddChild` replaces it on the
            // first insertion.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // `OnAfterInit` runs under the write lock, and the `finally` block releases the lock
            // even if `OnAfterInit` throws.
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

        /// <exclude />
        private DetailsAttribute(ObjectKey key)
            : base(key) {
            // Key-only constructor used by the Kind for loading and merging. Unlike the
            // parent-based constructor, it takes no lock and does not call `OnAfterInit`.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <exclude />
        public DetailsAttribute(IUndoDeserializer reader)
            : base(reader) {
            // Early property initialization
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Whatever the undo reader produces replaces the placeholder. A null result is turned
            // back into an empty sequence so later members find a sequence rather than null.
            reader.Read(out _metadata);
            if (_metadata == null)
                _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <exclude />
        public override void Serialize(IBinarySerializer writer) {
            // Base state is written first, then the metadata sequence, but only when the writer
            // selects that collection.
            base.Serialize(writer);
            // Child Collections
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(_metadata);
        }

        /// <exclude />
        protected sealed override void InnerLoadChildren(IXmlDeserializer loader) {
            // Base children load first, then the Metadata collection, if the loader selects it.
            base.InnerLoadChildren(loader);
            // Child Collections
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        /// <exclude />
        public override void SaveChildren(IXmlSerializer saver) {
            // The sequence's current `Count` is passed along with the items it saves.
            base.SaveChildren(saver);
            // Child Collections
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }

        /// <exclude />
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            // Answers false unconditionally, unlike the public `ExcludeFromScope` override above.
            return false;
        }
        /// <exclude />
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)  {
            // Each call builds a new scope entry bound to the given parent entry and context.
            return new DetailsAttributeScopeEntry(parent, context, this);
        }
        private sealed class DetailsAttributeScopeEntry : AbstractObjectScopeEntry {
            public override AbstractType Type {
                get {
                    // With no source operation on the parent GroupBy, the entry is typed as the
                    // unknown record-list type of the owning eSpace. Otherwise it takes the
                    // `ResultingType` of that source operation, so changing the source changes
                    // this entry's type.
                    if (Owner.Parent.SourceOperation == null) {
                        return BasicTypes.GetUnknownRecordListType(Owner.OwnerESpace);
                    } 

                    return Owner.Parent.SourceOperation.ResultingType;
                }
            }

            private DetailsAttribute Owner {
                get { return (DetailsAttribute)OwnerObject; }
            }

            public DetailsAttributeScopeEntry(ScopeEntry parent, AbstractObject context, DetailsAttribute owner) : base(parent, context, owner) { }

            /// <summary>
            /// Scope tree listings place this entry under the "Attributes" folder.
            /// </summary>
            public override string ScopeTreeFolder {
                get {
                    return "Attributes";
                }
            }
        }
        /// <exclude />
        protected sealed override ScopeCache CreateTopLevelScopeEntriesCache() {
            // The top-level scope cache is created for this object.
            return new DetailsAttributeScopeCache(this);
        }
        private sealed class DetailsAttributeScopeCache : AbstractObjectScopeCache {
            private DetailsAttribute Owner {
                get { return (DetailsAttribute)owner; }
            }

            public DetailsAttributeScopeCache(DetailsAttribute owner) : base(owner) { }

            /// <summary>
            /// No entries are added beyond those the base cache adds.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }
        #endregion /Table operation behavior methods

        


        #region PropertiesCollection
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Lazy fill without a lock. The only caller shown, `PropertyCollection`, calls it
                // while holding the type lock.
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor> {
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                    };
                }
                return specificProperties;
            }
        }

        /// <exclude />
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // Locking on the type object guards the static lists shared by every instance.
                // `inheritedProperties` is only ever created empty here, so the combined list
                // holds the specific descriptors in the order `CustomizePropertiesOrder` gives
                // them.
                lock (typeof(DetailsAttribute)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion

        /// <exclude />
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor?> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            // `ElementsMetadata` usage is reported, at most once, when any child's kind has no
            // model feature or has a different one. Example: two children both tagged
            // `ElementsMetadata` report nothing, while adding one child with a null feature makes
            // the usage appear.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        /// <exclude />
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, 
            null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Static accessor delegates for the `_metadata` field, tagged with the Metadata collection
        /// index and passed to `Operations.CreateChangeField` by the `Metadata` setter.
        /// </summary>
        [CollectionGetterAndSetter, Getter(CollectionIndex.Metadata)]
        private static readonly Func<DetailsAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;

        /// <summary>
        /// The setter delegate writes the field directly, without triggering change tracking again.
        /// </summary>
        [CollectionGetterAndSetter, Setter(CollectionIndex.Metadata)]
        private static readonly Action<DetailsAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <exclude />
        [ProtectWithGetter(CollectionIndex.Metadata)]
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

    }
}
