/*
 * Models one dependency from a screen data-fetch element (a DataScreenActionFlow or
 * WebScreenDataSet parent) on a view data source with fetch status, plus a child collection of
 * AbstractMetadata. Every change to the Dependency reference goes through SetDependency, which
 * records undo, keeps the target's referer list in step and deletes this object when the reference
 * becomes null. Reference replacement, merge and import refresh all route through that same rule.
 * The object is persisted twice: to a binary undo stream and to XML, where the reference is a
 * property attribute and Metadata is a child collection. The nested Kind supplies the tag name,
 * the allowed parents and factories for loader and merge, and the scope cache and entry add
 * nothing beyond their bases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Concurrency;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using ServiceStudio.DragDrop;
using ServiceStudio.ModelFeatures;
using ServiceStudio.CopyPaste;




namespace ServiceStudio.Model
{
    public sealed partial class ViewDataSourceDependency : AbstractObject, IIntermediateObject, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
    {
        #region Properties
        // Dependency
        #region Dependency

        #region TransientValue
        static readonly Func<ViewDataSourceDependency, IViewDataSourceWithDataFetchStatus> _dependencyGetter = obj => obj._dependency;
        /// <summary>
        /// The undo system uses this getter/setter pair to read and restore _dependency directly,
        /// so an undo touches only the field and does not repeat SetDependency's referer updates or
        /// deletion.
        /// </summary>
        static readonly Action<ViewDataSourceDependency, IViewDataSourceWithDataFetchStatus> _dependencySetter = (obj, val) => obj._dependency = val;
        #endregion

        /// <summary>
        /// Backing field for the single reference. It can be null after CleanupReferences, or
        /// before load or deserialization fills it in.
        /// </summary>
        IViewDataSourceWithDataFetchStatus _dependency;

        /// <summary>
        /// Callers pass PropertyChanged, ReferenceReplaced or Merge as the reason. The null check
        /// at the end runs even when the value did not change, so setting null on an object whose
        /// field is already null still deletes it.
        /// </summary>
        void SetDependency(IViewDataSourceWithDataFetchStatus value, SetReason reason)
        {
            if (_dependency != value)
            {
                // The write lock spans the undo record, the field swap, both referer updates and
                // the notification, so no reader sees a half-updated reference.
                EnterWriteLock();
                try
                {
                    IViewDataSourceWithDataFetchStatus oldValue = _dependency;
                    // The undo record is taken before the assignment so that it captures the old
                    // reference as the value to restore.
                    Undo.Operations.CreateChangeField(this, _dependencyGetter, _dependencySetter, DependencyPropertyDescriptor.PropertyCSharpType);
                    _dependency = value;
                    
                    // Registering on the new target lets it list this object among its referers.
                    // The old target is unregistered only after the new one is in place.
                    if (_dependency != null)
                        _dependency.AsAbstractObject.AddReferer(this);

                    if (oldValue != null)
                        oldValue.AsAbstractObject.RemoveReferer(this);

                    // The change is announced only after the field and both referer lists agree.
                    OnPropertyUpdate(DependencyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // A null reference means the dependency has nothing to point at, so the object removes
            // itself. For example, ReplaceReferences with a replacement that is not a data source
            // with fetch status passes null here, and the object is deleted.
            if (value == null)
                Delete();
        }

        /// <summary>
        /// This metadata is the key that ShouldSerialize, ShouldSave, the merge skip test, change
        /// notifications and the mandatory check all use to identify the Dependency property.
        /// </summary>
        internal static readonly PropertyMetadata DependencyPropertyMetadata = new PropertyMetadata("Dependency", "Dependency", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        public IViewDataSourceWithDataFetchStatus Dependency
        {
            get
            {
                return _dependency;
            }
            set
            {
                // Assigning the property always takes the full SetDependency path, including
                // deletion when the value is null.
                SetDependency(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// The descriptor's getter and setter go through the public property, so edits made through
        /// the descriptor behave exactly like direct assignments.
        /// </summary>
        internal new static ModelObjectPropertyDescriptor<ViewDataSourceDependency, IViewDataSourceWithDataFetchStatus> DependencyPropertyDescriptor { get; } = new ModelObjectPropertyDescriptor<ViewDataSourceDependency, IViewDataSourceWithDataFetchStatus>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Reference, "Dependency", "Dependency", null, null, false, false, false, true, true, false, true, obj => null, null), o => DependencyPropertyMetadata, obj => obj.Dependency, (obj, val) => obj.Dependency = val);
        #endregion

        #endregion

        #region AbstractObject implementation

        /// <summary>
        /// This property and the explicit IIntermediateObject one below return the same singleton
        /// Kind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return Kind.Instance;
            }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get
            {
                return Kind.Instance;
            }
        }

        /// <summary>
        /// Hidden from the user.
        /// </summary>
        public override bool IsUserVisible => false;

        /// <summary>
        /// The name comes from the referenced target, rendered as it appears when referenced from
        /// this object. While the reference is null, the base name is used.
        /// </summary>
        public sealed override string DisplayName
        {
            get
            {
                if (Dependency != null)
                    return Dependency.AsAbstractObject.GetDisplayNameUsedInReference(this);
                else
                    return base.DisplayName;
            }
        }

        /// <summary>
        /// The cast assumes the parent implements IParent&lt;ViewDataSourceDependency&gt;, which
        /// both typed constructors guarantee for newly created instances.
        /// </summary>
        public IParent<ViewDataSourceDependency> Parent => (IParent<ViewDataSourceDependency>)GetParent();

        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the typed parent along with this object so the action can work on the
            // parent–child pair.
            action.Execute(Parent, this);
        }

        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the visitor's overload for this type is chosen here.
            visitor.Visit(this);
        }

        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Dependency is the only input to DisplayName, so only changes to it need to refresh the
        /// displayed name.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return DependencyPropertyDescriptor;
            }
        }

        // Necessary only because of the mandatory properties hash. Each mandatory property has to be in Properties
        PropertyDescriptor[] properties;

        /// <summary>
        /// Built on first access and then cached per instance: the base descriptors followed by the
        /// Dependency descriptor.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                    properties = base.Properties.Concat(DependencyPropertyDescriptor).ToArray();

                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Dependency is matched by name first; any other name goes to the base lookup.
            return name == DependencyPropertyDescriptor.Name
                ? DependencyPropertyDescriptor
                : base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Runs after the base checks and reports a message when the mandatory Dependency is
            // missing.
            DependencyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// The type parameter is named Type, so typeof(Type) here is the generic argument, not
        /// System.Type. Only a request for IIntermediateObject yields the Metadata collection; any
        /// other type only runs the selector check. Because this is an iterator, that check runs
        /// only when the result is enumerated.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same rule as the method above, for direct children only.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion

        #region Child collections
        #region Metadata

        #region TransientValue
        /// <summary>
        /// Undo accessors for the Metadata sequence, used by the private setter so the first real
        /// allocation can be undone back to the empty sequence.
        /// </summary>
        static readonly Func<ViewDataSourceDependency, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        static readonly Action<ViewDataSourceDependency, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        #endregion

        /// <summary>
        /// Describes the Metadata child collection, whose children are of kind
        /// AbstractMetadataKind.
        /// </summary>
        internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Starts as an empty placeholder sequence. A real sequence replaces it on the first
        /// AddChild or during load.
        /// </summary>
        ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <remarks><para>Type: <see cref="ServiceStudio.Model.AbstractMetadataKind"/>.
        /// </para></remarks>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                // Undo is recorded only when the sequence instance actually changes; adding to an
                // existing sequence does not come through here.
                if (_metadata != value)
                {
                    
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Reorders the local Metadata to follow the order of the matched foreign object. A
        /// ChildMoved update is raised only if MergeOrderWith reports that the order changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            var foreign = (ViewDataSourceDependency)Match.ForeignObject;

            if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata)
                && Metadata != null
                && Metadata.MergeOrderWith(foreign.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null);
            }
        }

        #endregion

        /// <summary>
        /// The text resources collection comes first, then Metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Metadata accepts only kinds derived from AbstractMetadataKind that also allow this
            // object as their parent.
            if (collectionIndex == CollectionIndex.Metadata)
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return _metadata;

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // The placeholder must be read-only. When the feature flag is on, a collection
                // that may contain system objects is also accepted.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _metadata.IsReadOnly.MustBeTrue();
                else
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();


                // An empty placeholder is replaced by a fresh sequence sized to the count the
                // loader announced.
                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else // We are reading from the system module, the collection is already initialized
                {
                    (_metadata.All(x => x.FromSystemStructure)).MustBeTrue();
                    // System-structure items already present are kept at the front, and the
                    // capacity grows by their count. For example, 3 system items and a capacity of
                    // 5 give a sequence sized 8, holding the 3 items first.
                    var readFromSystem = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + readFromSystem.Count);
                    _metadata.AddAll(readFromSystem);

                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return Metadata.IsEmpty();

            else
                return base.ChildCollectionIsEmpty(collectionIndex);
        }
        /// <summary>
        /// Initialize turns the empty placeholder into a real sequence on the first child, inside a
        /// change that affects the scope caches. Notifications are sent only after the child is
        /// stored.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the child's
            // former position. The call fails if the child is not in Metadata.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });

            // The collection update comes before OnAfterChildRemoved; that order matches AddChild,
            // which calls OnAfterChildAdded first.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside a metadata child is reported upward as an update of the Metadata
            // collection, keeping the original change metadata and its owner.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)

        {
            // Any metadata kind maps to the Metadata collection; other kinds go to the base
            // mapping.
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The two typed constructors limit direct creation to the two parent kinds that
        /// Kind.IsAllowedInKind accepts.
        /// </summary>
        public ViewDataSourceDependency(NRFlows.DataScreenActionFlow parent, IViewDataSourceWithDataFetchStatus dependency)
            : this((IParent<ViewDataSourceDependency>)parent, dependency) { }

        public ViewDataSourceDependency(NRNodes.WebScreenDataSet parent, IViewDataSourceWithDataFetchStatus dependency)
            : this((IParent<ViewDataSourceDependency>)parent, dependency) { }

        /// <summary>
        /// Dependency is assigned through the property under the write lock, so undo and referer
        /// registration happen. Passing null deletes the new object straight away. OnAfterInit runs
        /// only after the reference is set.
        /// </summary>
        public ViewDataSourceDependency(IParent<ViewDataSourceDependency> parent, IViewDataSourceWithDataFetchStatus dependency)
            : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                Dependency = dependency;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by the Kind factories for loading and merging. The reference is filled in later by
        /// LoadPropertyAttributes or MergeRegularProperties.
        /// </summary>
        ViewDataSourceDependency(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Reads the fields directly, in the order Serialize writes them: reference first, then
        /// Metadata. This bypasses SetDependency, so no referer update or undo record is made. A
        /// null sequence is normalized to the empty placeholder.
        /// </summary>
        public ViewDataSourceDependency(IUndoDeserializer reader) : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _dependency);
            reader.Read(out _metadata);
            if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
        }

        /// <summary>
        /// The write order here must match the read order in the deserializing constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(DependencyPropertyMetadata)) writer.Write(_dependency);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigns the field without undo or referer registration, because the loader supplies
            // the reference.
            _dependency = loader.LoadReference<IViewDataSourceWithDataFetchStatus>(this, DependencyPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // A null reference is saved as a null target.
            if (saver.ShouldSave(this, DependencyPropertyMetadata))
                saver.SaveReference(this, DependencyPropertyMetadata, null, _dependency == null ? null : _dependency.AsAbstractObject);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
        #endregion

        #region References
        /// <summary>
        /// Acts only when the object being replaced is the current target. If the replacement is
        /// not a view data source with fetch status, the cast gives null, and SetDependency then
        /// deletes this object.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_dependency != null && previousObject == _dependency.AsAbstractObject)
            {
                var new_reference = newObject as IViewDataSourceWithDataFetchStatus;
                SetDependency(new_reference, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Must run with change tracking off. It clears the field without undo, notification or
            // deletion.
            OwnerESpace.TrackChanges.MustBeFalse();

            if (_dependency != null && previousObject == _dependency.AsAbstractObject)
                _dependency = null;
        }

        /// <summary>
        /// The base references come first, then the target when it is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject obj in base.ReferedObjects)
                    yield return obj;

                if (_dependency != null)
                    yield return _dependency.AsAbstractObject;
            }
        }

        #endregion

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // A property event is raised only if the merge actually set Dependency.
            if (wasSet(DependencyPropertyMetadata))
                OnPropertyUpdate(DependencyPropertyMetadata);
        }

        /// <summary>
        /// When Dependency is skipped, the skip is recorded for the caller. Otherwise the foreign
        /// target is mapped to its local counterpart.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            var foreign = (ViewDataSourceDependency)Match.ForeignObject;

            if (Match.SkipProperty(DependencyPropertyMetadata))
            {
                skippedProperties.Add(DependencyPropertyMetadata);
            }
            else
            {
                var newReference = foreign.Dependency;

                IViewDataSourceWithDataFetchStatus reference = newReference == null ? null : (IViewDataSourceWithDataFetchStatus)MatchTree.ForeignToLocal(newReference.AsAbstractObject);

                // A local counterpart that is a zombie counts as missing; the null then makes
                // SetDependency delete this object.
                if (reference != null && reference.AsAbstractObject.IsZombie)
                    reference = null;
                SetDependency(reference, SetReason.Merge);
            }
        }

        #endregion

        #region Scope

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each scope lookup gets a fresh entry wrapping this object.
            return new ViewDataSourceDependencyScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The top-level scope cache is the type-specific cache defined below.
            return new ViewDataSourceDependencyScopeCache(this);
        }

        #endregion

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // After an import or a merge, an object left without a dependency deletes itself and
            // stops refreshing.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (Dependency == null)
                {
                    Delete();
                    return;
                }
            }

                // A surviving dependency is coerced to a valid value, keeping the previous one
                // when coercion allows.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    DependencyPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            
        }

        #region PropertyDescriptor collections

        List<IPropertyDescriptor> specificProperties;

        /// <summary>
        /// Built once per instance: the Dependency descriptor, then a wrapper that exposes Metadata
        /// as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        DependencyPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }

                return specificProperties;
            }
        }

        List<IPropertyDescriptor> propertyCollection;
        List<IPropertyDescriptor> inheritedProperties = null;

        /// <summary>
        /// The lock is on the type object. inheritedProperties is only ever an empty list here, so
        /// the result is the specific descriptors after CustomizePropertiesOrder; it is built once
        /// and cached.
        /// </summary>
        protected sealed override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(ViewDataSourceDependency))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>();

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

        #endregion
        /// <summary>
        /// The ElementsMetadata feature is reported as used when any metadata child's kind has no
        /// feature or has a feature other than ElementsMetadata.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Model Features____________________________________________

            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);

            // End Model Features ________________________________________
        }

        /// <ihtmlcomment doc="AbstractObject" />
        bool IIntermediateObject.ContributesWithProperties(bool showHiddenProperties)
        {
            // Adds no properties to the parent's property view, even when hidden properties are
            // shown.
            return false;
        }

        #region Kind

        /// <summary>
        /// Describes this object type: its tag and doc names, allowed parents, feature, property
        /// list and child collections.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind
        {
            #region AbstractObjectKind implementation

            public override string TagName => "ViewDataSourceDependency";

            public override string DisplayName => "ViewDataSourceDependency";

            public override bool ExcludeFromAutoDoc => true;

            /// <summary>
            /// The loader and merge factories both use the key-only constructor; the remaining
            /// state is filled in afterwards.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ViewDataSourceDependency(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ViewDataSourceDependency(key);
            }

            /// <summary>
            /// Allowed only under a DataScreenActionFlow or a WebScreenDataSet, and then only if
            /// the base rule also passes.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && (parentKind == NRFlows.AbstractServerScreenActionFlowKind<NRFlows.DataScreenActionFlow.Kind>.Instance || parentKind == Nodes.AbstractDataSetKind<NRNodes.WebScreenDataSet.Kind>.Instance);
            }

            public override string DocName => "ViewDataSourceDependency";

            public override bool DocSummary => true;

            /// <summary>
            /// Using this object counts as using the ScreenDataDependencies feature.
            /// </summary>
            public override ModelFeature ModelFeature => ModelFeatures.ModelFeatures.ScreenDataDependencies;

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.ViewDataSourceDependency;

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Dependency is the only property the Kind declares.
                    yield return Pair.Create((PropertyDescriptor)DependencyPropertyDescriptor, DependencyPropertyMetadata);
                }
            }

            /// <summary>
            /// No runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Metadata is the only child collection the Kind declares.
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region IIntermediateObjectKind Members

            /// <summary>
            /// There is no property group, and the group is not part of the name.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                return null;
            }

            bool IIntermediateObjectKind.GroupIsPartOfName
            {
                get
                {
                    return false;
                }
            }

            #endregion
        }

        #endregion

        #region Scope cache

        /// <summary>
        /// The scope cache adds only the base entries.
        /// </summary>
        sealed class ViewDataSourceDependencyScopeCache : AbstractObjectScopeCache
        {
            new ViewDataSourceDependency Owner => (ViewDataSourceDependency)owner;

            public ViewDataSourceDependencyScopeCache(ViewDataSourceDependency owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region Scope entry

        /// <summary>
        /// The scope entry adds nothing to the base entry apart from a typed Owner.
        /// </summary>
        class ViewDataSourceDependencyScopeEntry : AbstractObjectScopeEntry
        {
            new ViewDataSourceDependency Owner => (ViewDataSourceDependency)OwnerObject;

            public ViewDataSourceDependencyScopeEntry(ScopeEntry parent, AbstractObject context, ViewDataSourceDependency owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion
    }
}
