/*
 * Models one attribute entry of an entity index: a reference to an EntityAttribute plus an ordered
 * child sequence of AbstractMetadata objects. Every change to the reference that goes through
 * SetAttribute (the property setter, reference replacement and merge) adjusts the referer links on
 * both attributes, raises a property update, and deletes this element once the reference becomes
 * null; import and merge refreshes also delete it when no attribute is set. Metadata children are
 * added and removed through the IParent implementation, and the real sequence is created on first
 * add or during load. The object is persisted both through an undo byte stream and through XML
 * attributes and children, and the nested Kind supplies the factory methods and restricts the
 * parent to EntityIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Model {

    #region Entity index attribute

    public sealed partial class EntityIndexAttribute :
            AbstractEntityIndexAttribute,
            IReferenceableElement,
            ICommandTarget,
            IImportTarget,
            IPasteTarget,
            IDropTarget,
            IDraggableObject,
            IDraggableType,
            ICustomCommandTarget,
            IReferer, IParent<AbstractMetadata> {
        /// <summary>
        /// Per-instance cache of the descriptor array built on first access to Properties; never
        /// invalidated afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every instance, built lazily on first access to
        /// SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        #region constructors

        /// <summary>
        /// Chains to the parent-only constructor, then assigns through the Attribute setter, so the
        /// new attribute registers this element as a referer; passing null here ends in Delete().
        /// </summary>
        public EntityIndexAttribute(EntityIndex parent, EntityAttribute attribute)
            : this(((ServiceStudio.Model.Interfaces.IParent<EntityIndexAttribute>)(parent))) {

            Attribute = attribute;
        }

        /// <summary>
        /// Initialization hooks run under the write lock, and the finally block releases it even if
        /// OnAfterInit throws.
        /// </summary>
        public EntityIndexAttribute(ServiceStudio.Model.Interfaces.IParent<EntityIndexAttribute> parent)
            : base(parent.AsAbstractObject) {

            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by the Kind factory methods for loading and merging; it skips OnAfterInit, and
        /// the fields are filled in afterwards by the load or merge code.
        /// </summary>
        EntityIndexAttribute(BridaNia.ObjectKeys.ObjectKey key)
            : base(key) {

            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        // This constructor must be present in all non-abstract classes that implement ISSSerializable
        public EntityIndexAttribute(IUndoDeserializer reader)
            : base(reader) {

            // Reads fields in the same order that Serialize writes them: the attribute reference
            // first, then the metadata sequence.
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            // read fields

            reader.Read(out _attribute);
            // Read() may leave the sequence null, so it is reset to the empty sequence before
            // anyone enumerates it.
            reader.Read(out _metadata);

            // fix-up null fields in case of older cache

            if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion

        #region AbstractEntityIndexAttribute (inheritance)

        /// <summary>
        /// Gives the base class the strongly typed attribute, widened to AbstractEntityAttribute.
        /// </summary>
        public override sealed AbstractEntityAttribute GetAttribute() {
            return Attribute;
        }

        public override sealed AbstractEntityIndexAttributeKind AbstractEntityIndexAttributeKind {
            get {
                // Every instance returns the single shared Kind descriptor.
                return AbstractEntityIndexAttributeKind<Kind>.Instance;
            }
        }

        #endregion

        #region Attribute

        /// <summary>
        /// The reason argument is not consulted here; every caller goes through the same
        /// bookkeeping. Example: with A set and the setter called with B, the change is recorded
        /// while _attribute still reads A, then B gains this element as a referer and A loses it.
        /// </summary>
        void SetAttribute(EntityAttribute value, SetReason reason) {
            // Assigning the current value again does no locking, recording or notification, but a
            // null value still reaches the Delete call below.
            if (_attribute != value) {
                EnterWriteLock();
                try {
                    EntityAttribute previous = _attribute;
                    // Called before the field is overwritten, so the getter delegate still sees
                    // the previous value.
                    Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);

                    _attribute = value;
                    // The new referer is added before the old one is removed, which matters when
                    // the same attribute is reached through both links during the swap.
                    if (_attribute != null) _attribute.AddReferer(this);
                    if (previous != null) previous.RemoveReferer(this);

                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }

            // Runs outside the write lock and also when the field was already null, so clearing
            // the reference always removes this element.
            if (value == null) Delete();
        }

        EntityAttribute _attribute;
        public EntityAttribute Attribute {
            get {
                return _attribute;
            }

            set {
                SetAttribute(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Static accessors that let the change-recording code read and write the private field
        /// directly, bypassing the setter and its Delete side effect.
        /// </summary>
        static Func<EntityIndexAttribute, EntityAttribute> _attributeGetter = obj => obj._attribute;
        static Action<EntityIndexAttribute, EntityAttribute> _attributeSetter = (obj, val) => obj._attribute = val;
        /// <summary>
        /// Shared metadata naming the property "Attribute"; it is the key used for update events,
        /// ShouldSerialize/ShouldSave checks, merge skipping and reference loading.
        /// </summary>
        public readonly static PropertyMetadata AttributePropertyMetadata =
            new PropertyMetadata(nameof(Attribute), nameof(Attribute), false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// The descriptor's getter and setter go through the public Attribute property, so edits
        /// made through the descriptor get the full SetAttribute handling, including deletion on
        /// null.
        /// </summary>
        public static AbstractEntityIndexAttributePropertyDescriptor<EntityIndexAttribute, EntityAttribute> AttributePropertyDescriptor { get; } =
            new AbstractEntityIndexAttributePropertyDescriptor<EntityIndexAttribute, EntityAttribute>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.AbstractEntityAttribute,
                    nameof(Attribute),
                    nameof(Attribute),
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    true,
                    obj => null,
                    null
            ), o => AttributePropertyMetadata, obj => obj.Attribute, (obj, val) => obj.Attribute = val);

        #endregion

        #region DisplayName

        /// <summary>
        /// The name is derived from the referenced attribute as seen from this element; the base
        /// name is used only while no attribute is set.
        /// </summary>
        public sealed override string DisplayName {
            get {
                if (Attribute != null) {
                    return Attribute.GetDisplayNameUsedInReference(this);
                }
                return base.DisplayName;
            }
        }

        #endregion

        #region Parent

        /// <summary>
        /// The cast assumes the parent is an EntityIndex, which Kind.IsAllowedInKind enforces.
        /// </summary>
        public EntityIndex Parent {
            get {
                return (EntityIndex)(GetParent());
            }
        }

        #endregion

        #region Execute

        public sealed override void Execute(ParentDependentAction action) {
            // Hands the action both the owning index and this element, so actions can depend on
            // the parent.
            action.Execute(Parent, this);
        }

        #endregion

        #region Visitor

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            // Double dispatch so the visitor resolves the overload for this concrete type.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        #endregion

        #region PropertiesThatAffectDisplayName

        /// <summary>
        /// Only Attribute is listed, matching DisplayName, which depends on nothing else.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName {
            get {
                yield return AttributePropertyDescriptor;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Base descriptors come first and Attribute is appended last; ToArray freezes the result
        /// so later enumerations do not rebuild the sequence.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = base.Properties.Concat(AttributePropertyDescriptor).ToArray();
                }
                return properties;
            }
        }
        #endregion

        #region GetPropertyByName

        public override PropertyDescriptor GetPropertyByName(string name) {
            // A direct name check answers the most common lookup without walking the base
            // descriptors.
            if (name == AttributePropertyDescriptor.Name) return AttributePropertyDescriptor;

            return base.GetPropertyByName(name);
        }
        #endregion

        #region ValidateProperties

        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);

            // Adds a verify message through the callback when the mandatory Attribute is missing,
            // after all base checks have run.
            AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion

        #region CollectionsThatMayHaveChildrenOfType

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Only IIntermediateObject maps to the metadata collection. Because this is an
            // iterator, the type check in the other branch runs only when the result is
            // enumerated, and that branch yields nothing.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            } else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Same mapping as the method above, limited to direct children; here the metadata
            // collection is the only child collection that can qualify.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            } else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }
        }

        #endregion

        #region Metadata

        /// <summary>
        /// Starts as the shared empty sequence; the real sequence replaces it on first child add or
        /// during load.
        /// </summary>
        ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }

            // Private so the sequence instance changes only through child management and merging;
            // identical references are not recorded.
            private set {
                if (_metadata != value) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        static Func<EntityIndexAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        static Action<EntityIndexAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        /// <summary>
        /// Static description of the metadata child collection, returned by every metadata lookup,
        /// update event and save/load check in this class.
        /// </summary>
        public readonly static CollectionMetadata MetadataCollectionMetadata =
            new CollectionMetadata(
                    BridaNia.Model.Implementation.CollectionIndex.Metadata,
                    null,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    null,
                    "All",
                    false,
                    typeof(AbstractMetadataKind),
                    false,
                    true,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    false
                    );

        /// <summary>
        /// Reorders local metadata to follow the matched foreign element's order, unless the merge
        /// skips that collection.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            var m = (EntityIndexAttribute)(Match.ForeignObject);

            if (!(Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata))) {
                if (Metadata != null)  {
                    // The ChildMoved update is raised only when MergeOrderWith reports that the
                    // order actually changed.
                    if (this.Metadata.MergeOrderWith(m.Metadata)) OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }

        #endregion

        #region ChildCollections

        /// <summary>
        /// Text resources are listed before metadata; this is the enumeration order callers see.
        /// </summary>
        public override sealed IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }
        #endregion

        #region AcceptsKindInCollection
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata) {
                // A kind is accepted only if it is a metadata kind and also allows this particular
                // instance as its parent.
                return ((childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this));
            } else {
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        #endregion

        #region TryGetChildCollection

        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata) {
                // Returns the field itself, possibly the shared empty sequence;
                // skipUnloadedObjects only affects the base lookup.
                return _metadata;
            } else {
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
        #endregion

        #region InitializeCollectionDuringLoad

        /// <summary>
        /// Builds the metadata sequence with room for the children about to be loaded.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata) {
                // Unless the feature flag relaxes the rule, the current sequence must still be the
                // read-only placeholder; with the flag on, a collection that may hold system
                // objects is also accepted.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                else {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || (collectionIndex.MayContainSystemObjects()));
                }
                // An empty placeholder is simply replaced by a new sequence sized to the incoming
                // count.
                if (_metadata.IsEmpty()) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else {
                    //Merge System.. and Custom... collections
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    ISSSequence<AbstractMetadata> existingCollection = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingCollection.Count);
                    _metadata.AddAll(existingCollection);
                }
            }
            else {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }
        #endregion

        #region ChildCollectionIsEmpty

        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata) {
                return (Metadata.IsEmpty());
            } else {
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
        #endregion

        #region IParent

        /// <summary>
        /// The change is wrapped so the owning eSpace handles scope caches, with the lazy-loading
        /// flag passed through.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                // Turns the placeholder into a real sequence; assigning through the private setter
                // records a change only if Initialize returns a different instance.
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                // AndCheckResult asserts that the add succeeded.
                Metadata.Add(child).AndCheckResult();
            });
            // Child-added hooks and the ChildCreated update run after the scope-cache wrapper
            // returns, so observers see the final collection.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // The index is captured before removal so OnAfterChildRemoved receives the position
            // the child had; AndCheckResult asserts the child is present.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                Metadata.RemoveAt(indexInParent);
            });
            // Unlike AddChild, the collection update is raised before the per-child hook here.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // Passes the original change information upward so outer observers see which object
            // and metadata triggered the update, along with the change-tracking flag.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the single Metadata collection, so the child argument is
        /// not inspected.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        /// <summary>
        /// Any metadata kind maps to the Metadata collection; other kinds go to the base mapping.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region Kind

        /// <summary>
        /// Type descriptor for this element, providing its tag and display names, construction,
        /// allowed parent and property and child listings.
        /// </summary>
        public sealed class Kind : AbstractEntityIndexAttributeKind<Kind> {
            public override string TagName { get { return "EntityIndexAttribute"; } }
            public override string DisplayName { get { return "Entity Index Attribute"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Loader and merge both create instances through the key-only constructor, without the
            /// init hooks.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new EntityIndexAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new EntityIndexAttribute(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Besides the base rules, the only allowed parent kind is EntityIndex.
                return this.BaseIsAllowedInKind(parentKind) && (parentKind == AbstractEntityIndexKind<EntityIndex.Kind>.Instance);
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                get {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.EntityIndexAttribute;
                }
            }

            /// <summary>
            /// Lists Attribute as the single declared property together with its metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create(
                        (PropertyDescriptor)(EntityIndexAttribute.AttributePropertyDescriptor),
                        EntityIndexAttribute.AttributePropertyMetadata
                    );
                }
            }

            /// <summary>
            /// This kind declares no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Metadata is the only child collection declared by the kind; the instance-level
            /// ChildCollections also lists text resources.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return EntityIndexAttribute.MetadataCollectionMetadata;
                }
            }
        }

        #endregion

        /// <summary>
        /// Declares the conversion pairing from this kind to the ReferenceEntityIndexAttribute
        /// kind; the conversion work itself comes from the generic base class.
        /// </summary>
        public sealed class FromEntityIndexAttributeToReferenceEntityIndexAttributeConversion
            : FromReferenceableElementToReferenceElementConversion<FromEntityIndexAttributeToReferenceEntityIndexAttributeConversion> {

            public override ServiceStudio.Model.AbstractObjectKind SourceKind { get { return EntityIndexAttribute.Kind.Instance; } }
            public override ServiceStudio.Model.AbstractObjectKind TargetKind { get { return ReferenceEntityIndexAttribute.Kind.Instance; } }
        }

        #region Scopes

        /// <summary>
        /// Adds no entries of its own; AddEntries defers entirely to the base cache.
        /// </summary>
        class EntityIndexAttributeScopeCache : AbstractEntityIndexAttributeScopeCache {
            /// <summary>
            /// Narrows the base owner to this type with a cast.
            /// </summary>
            new EntityIndexAttribute Owner {
                get {
                    return (EntityIndexAttribute)(owner);
                }
            }

            public EntityIndexAttributeScopeCache(EntityIndexAttribute owner)
                : base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();

            }
        }

        /// <summary>
        /// Scope entry typed for this element; all behaviour comes from the base entry.
        /// </summary>
        class EntityIndexAttributeScopeEntry : AbstractEntityIndexAttribute.AbstractEntityIndexAttributeScopeEntry {
            new EntityIndexAttribute Owner {
                get {
                    return (EntityIndexAttribute)(OwnerObject);
                }
            }

            public EntityIndexAttributeScopeEntry(ScopeEntry parent, AbstractObject context, EntityIndexAttribute owner)
                : base(parent, context, owner) {
            }
        }

        /// <summary>
        /// Creates a new scope entry on every call, bound to the given parent and context.
        /// </summary>
        public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new EntityIndexAttributeScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Creates the cache that holds this element's top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new EntityIndexAttributeScopeCache(this);
        }
        #endregion

        #region RefreshState
        /// <summary>
        /// After imports and merges, an element without an attribute is deleted, and the early
        /// return skips coercion of a value that no longer exists.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject)) {
                if (Attribute == null) {
                    Delete();
                    return;
                }
            }

            if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject)) {
                // Reached only when an attribute is present, so coercion always has a value to
                // work on.
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        #endregion

        #region Property collections

        /// <summary>
        /// Attribute first, then a wrapper that exposes the Metadata collection as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor> { AttributePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata") };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Built once under a type-wide lock. The inherited list is always empty here, so the
        /// collection holds the specific descriptors, reordered by CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(EntityIndexAttribute)) {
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

        #region ModelFeaturesUsages

        /// <summary>
        /// Reports the ElementsMetadata feature once if at least one metadata child has a kind that
        /// is not tagged with that feature, untagged kinds included; an empty collection reports
        /// nothing.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature,PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))) {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion

        #region actual save/load

        // This method must exist in every non-abstract SSSerializable class
        public override void Serialize(IBinarySerializer writer) {
            // Base fields are written first; each own field is written only if the writer asks for
            // it.
            base.Serialize(writer);

            if (writer.ShouldSerialize(AttributePropertyMetadata)) writer.Write(_attribute);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(this.Metadata);
        }
        #endregion

        #region Attribute store and load
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);


            // Assigns the field directly, so loading neither registers this element as a referer,
            // records a change nor deletes the element when the reference is missing.
            _attribute = loader.LoadReference<EntityAttribute>(this, AttributePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);



            // Saves the reference only when the saver asks for it; a null attribute is passed
            // through as null.
            if (saver.ShouldSave(this, AttributePropertyMetadata)) saver.SaveReference(this, AttributePropertyMetadata, null, _attribute == null ? null : _attribute);
        }
        #endregion

        #region InnerLoad and Save children
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            // Children are loaded into the Metadata collection by index, which goes through
            // InitializeCollectionDuringLoad.
            if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);

            // The current count is passed along with the sequence being saved.
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, Metadata.Count);
        }
        #endregion

        #region ReplaceReferences

        /// <summary>
        /// Acts only when the replaced object is the current attribute; a replacement that is not
        /// an EntityAttribute becomes null, and SetAttribute then deletes this element.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);

            if ((_attribute != null && previousObject == _attribute)) {
                EntityAttribute _val = (newObject as EntityAttribute);
                SetAttribute(_val, SetReason.ReferenceReplaced);
            }
        }
        #endregion

        #region CleanupReferences

        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            // Asserts that change tracking is off, because the field is cleared directly with no
            // change record, referer update, notification or deletion.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if ((_attribute != null && previousObject == _attribute)) _attribute = null;
        }
        #endregion

        #region ReferedObjects

        /// <summary>
        /// Base referenced objects come first, then the attribute when set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (AbstractObject referedObject in base.ReferedObjects) {
                    yield return referedObject;
                }
                if (_attribute != null) {
                    yield return _attribute;
                }
            }
        }
        #endregion

        #region merge

        /// <summary>
        /// Raises the Attribute update only when the merge actually set that property.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(AttributePropertyMetadata)) OnPropertyUpdate(AttributePropertyMetadata);
        }

        /// <summary>
        /// Maps the foreign element's attribute onto its local counterpart before assigning it.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);

            var m = (EntityIndexAttribute)(Match.ForeignObject);

            // Skipped properties are collected for the caller instead of being merged.
            if (Match.SkipProperty(AttributePropertyMetadata)) {
                skippedProperties.Add(AttributePropertyMetadata);
            } else {

                var src = m.Attribute;
                var targetAttribute = (src == null ? null : ((EntityAttribute)(MatchTree.ForeignToLocal(src))));
                // A zombie local target is treated as missing, so SetAttribute receives null and
                // deletes this element.
                if ((targetAttribute != null) && (targetAttribute.IsZombie)) targetAttribute = null;
                SetAttribute(targetAttribute, SetReason.Merge);
            }
        }
        #endregion
    }
    #endregion
}
