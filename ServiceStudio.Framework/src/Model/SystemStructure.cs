/*
 * Represents a system-defined record structure that can only sit directly under an ESpace. It
 * holds a name plus two child sequences, attributes and metadata. The nested Kind creates
 * instances for the loader and for merge, and lists the properties and child collections. Every
 * change to the name or to either sequence records an undo entry first and then raises a property
 * or collection update. Binary serialization, undo deserialization, XML load/save and merge all
 * handle the name first, then attributes, then metadata. Parent-dependent actions are rejected,
 * and name clashing and validation are both reported as skipped.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.RuntimeCommon;

using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;

using Implementation = BridaNia.Model.Implementation;
using MetaModel = BridaNia.MetaModel;
using ObjectKeys = BridaNia.ObjectKeys;
#endregion

namespace ServiceStudio.Model
{
    public sealed partial class SystemStructure : AbstractStructure
                                             , BridaNia.Model.Data.IStructureSignature
                                             , BridaNia.Model.Logic.Aggregates.IDataSource
                                             , BridaNia.Model.Types.IRecordTypeSignature
                                             , IObjectWithWritableName
                                             , IParent<StructureAttribute>
                                             , IParent<AbstractMetadata>
    {
        /// <summary>
        /// Built lazily on first use and shared by every instance, since they are static;
        /// PropertyCollection combines the inherited list with specificProperties.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        private string _name;
        /// <summary>
        /// Starts as a shared empty placeholder sequence; AddChild swaps it for a real owned
        /// sequence through Collections.Initialize, and InitializeCollectionDuringLoad replaces it
        /// when loading.
        /// </summary>
        private ISSSequence<StructureAttribute> _attributes = Collections.EmptySequence<StructureAttribute>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Per-instance cache for the Properties override, filled on the first read and reused
        /// afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> inheritedProperties;
        #region System Structure Objects

        #region System Objects

        /// <summary>
        /// Filters Attributes through OfType, so only attributes that implement the signature
        /// interface are exposed through this view.
        /// </summary>
        IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes => this.Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>();

        /// <summary>
        /// These audit values are not kept by this type, so reading any of them through the
        /// structure signature throws InvalidOperationException.
        /// </summary>
        string BridaNia.Model.Data.IStructureSignature.CreatedBy => throw new InvalidOperationException();
        string BridaNia.Model.Data.IStructureSignature.LastMergedBy => throw new InvalidOperationException();
        DateTime BridaNia.Model.Data.IStructureSignature.LastMergedDate => throw new InvalidOperationException();        
        string BridaNia.Model.Data.IStructureSignature.LastModifiedBy => throw new InvalidOperationException();
        DateTime BridaNia.Model.Data.IStructureSignature.LastModifiedDate => throw new InvalidOperationException();
        /// <summary>
        /// The signature view can read the name but not write it; renaming goes through SetName
        /// instead.
        /// </summary>
        string BridaNia.Model.Data.IStructureSignature.Name { get { return this.Name; } set { throw new InvalidOperationException(); } }
        IEnumerable<BridaNia.Model.Data.IStructureAttributeSignature> BridaNia.Model.Data.IStructureSignature.Attributes => this.Attributes.OfType<BridaNia.Model.Data.IStructureAttributeSignature>();


        #region System Structures

        #region System Structures

        #region Kind
        /// <summary>
        /// Singleton kind descriptor used by the loader and merge to create SystemStructure
        /// instances, and by the model to list their properties and child collections.
        /// </summary>
        public sealed class Kind : AbstractStructureKind<Kind>
        {
            public override string TagName { get { return "SystemStructure"; } }
            public override string DisplayName { get { return "SystemStructure"; } }
            /// <summary>
            /// Loader-created instances use the private key-only constructor, so the name stays
            /// unset until LoadPropertyAttributes assigns it.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKeys.ObjectKey key)
            {
                return new SystemStructure(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKeys.ObjectKey key)
            {
                return new SystemStructure(key);
            }

            /// <summary>
            /// Both the base check and the parent-kind check must pass, so a SystemStructure is
            /// accepted only when the parent kind is the ESpace kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && (parentKind == ESpace.Kind.Instance);
            }

            public override bool IsSystemObject => true;
            public override MetaModel.ModelFeatures.ModelFeature ModelFeature => ModelFeatures.ModelFeatures.ReactiveEmailAttachments;
            public override Implementation.SoftwareUnitClass SoftwareUnitClass => Implementation.SoftwareUnitClass.SSTRUCTURE;

            #region Properties
            /// <summary>
            /// Yields five property pairs in a fixed order: unique id, disabled flag, description,
            /// folder, then this class's own name descriptor and metadata.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStructure.FolderPropertyDescriptor, AbstractStructure.FolderPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SystemStructure.NamePropertyDescriptor, NamePropertyMetadata);
                }
            }
            #endregion

            #region Run-Time Structure-Level Properties

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // A system structure contributes no structure-level runtime properties, so
                    // callers always receive an empty sequence.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            #endregion

            #region Children

            /// <summary>
            /// Lists only attributes and metadata; the instance-level ChildCollections also yields
            /// the text resources collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AttributesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Additional Data

            /// <summary>
            /// Deliberately empty: no additional import data is set for this kind, whether or not
            /// it is for a reference.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
            }

            #endregion
        }

        #endregion
        #endregion

        #region Access Point

        /// <summary>
        /// Always returns the same singleton Kind instance, whatever state the structure is in.
        /// </summary>
        public sealed override AbstractStructureKind AbstractStructureKind { get { return Kind.Instance; } }

        #endregion

        #endregion Children and Parent


        #endregion

        #endregion

        #region Name

        /// <summary>
        /// Normalizes the value with the string utility, resolves name clashes only for
        /// PropertyChanged (merge and other reasons keep the value as given), and returns early
        /// when nothing changed. In that case no lock is taken, no undo entry is recorded and no
        /// update is raised.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }

            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The owner ESpace can suppress the before-change callback; when it is not
                    // suppressed, the callback receives the old and new names before anything is
                    // modified.
                    if (!this.OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(this.Name, value, reason);
                    }
                    // The undo entry is created before the assignment, while _name still holds the
                    // old value; moving it after the assignment would capture the new name
                    // instead.
                    Undo.Operations.CreateChangeField<SystemStructure, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // Runs even when the callback or notification throws, so the write lock is
                    // never left held.
                    ExitWriteLock();
                }
            }
        }

        public sealed override string Name { get { return _name; } }

        /// <summary>
        /// Public entry used by both constructors and by NamePropertyDescriptor's setter; it always
        /// takes the PropertyChanged path, which includes name clash resolution.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        #endregion Name

        #region Parent

        /// <summary>
        /// The cast relies on Kind.IsAllowedInKind admitting only ESpace parents.
        /// </summary>
        public ESpace Parent { get { return (ESpace)GetParent(); } }

        #endregion

        #region Actions

        /// <summary>
        /// System objects reject every parent-dependent action by throwing, regardless of the
        /// action passed.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
        }

        #endregion

        #region Visitors
        [DebuggerNonUserCode]
        public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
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
        #endregion Visitors

        #region Properties and Collections

        public override IEnumerable<PropertyDescriptor> Properties
        {
            // Appends the name descriptor to the base descriptors and materializes the result as
            // an array on the first read; later reads return that cached array.
            get { return properties ?? (properties = base.Properties.Concat(NamePropertyDescriptor).ToArray()); }
        }
        /// <summary>
        /// Matches the name descriptor's own Name (from nameof(Name), i.e. "Name") and answers it
        /// directly; any other name falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == SystemStructure.NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Children and Collections

        #region Collection Metadata

        /// <summary>
        /// Maps a requested element type to the collections that could contain it at any depth. For
        /// IIntermediateObject both Metadata and Attributes are yielded, in that order; every other
        /// listed type yields only Attributes. An unlisted type only goes through
        /// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {            /******************** attributes ********************/
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return AttributesCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        /// <summary>
        /// Same mapping as above but for immediate children only. The only difference is
        /// IIntermediateObject: here only Metadata is yielded, because Attributes was listed above
        /// for deeper descendants.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            /******************** attributes ********************/
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return AttributesCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion Collection Metadata

        #region Attributes

        /// <summary>
        /// The setter is private and skips reference-equal values, so assigning the same sequence
        /// records no undo entry. A new sequence is recorded through the static getter/setter
        /// delegates before the field is replaced.
        /// </summary>
        public ISSSequence<StructureAttribute> Attributes
        {
            get { return _attributes; }
            private set
            {
                if (!object.ReferenceEquals(_attributes, value))
                {
                    Undo.Operations.CreateChangeField<SystemStructure, ISSSequence<StructureAttribute>>(this, _attributesGetter, _attributesSetter);
                    _attributes = value;
                }
            }
        }



        #endregion Attributes

        #region Metadata

        /// <summary>
        /// Same pattern as Attributes: the setter is private, skips reference-equal values, and
        /// records undo before replacing the sequence.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (!object.ReferenceEquals(_metadata, value))
                {
                    Undo.Operations.CreateChangeField<SystemStructure, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }



        #endregion Metadata

        #region Merge order

        /// <summary>
        /// Runs after the base reordering. For each collection not skipped by the match, it
        /// reorders this side to follow the foreign structure's order, and raises ChildMoved only
        /// when MergeOrderWith reports that the order changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The match is expected to pair this object with another SystemStructure; any other
            // foreign type makes the cast throw.
            SystemStructure foreignSystemStructure = (SystemStructure)this.Match.ForeignObject;

            if (!this.Match.SkipProperty(Implementation.CollectionIndex.Attributes)
                && Attributes != null
                && (Attributes.MergeOrderWith(foreignSystemStructure.Attributes)))
            {
                OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved);
            }
            if (!this.Match.SkipProperty(Implementation.CollectionIndex.Metadata)
                && Metadata != null
                && (Metadata.MergeOrderWith(foreignSystemStructure.Metadata)))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        #endregion

        #region Child Collections

        /// <summary>
        /// Yields three collections in this order: text resources (from the base), attributes,
        /// metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        #endregion

        #region Accepts Kind In Collection

        /// <summary>
        /// Attributes accept only the exact StructureAttribute kind instance, while Metadata
        /// accepts any AbstractMetadataKind; in both cases the child kind must also allow this
        /// object as its parent.
        /// </summary>
        public override bool AcceptsKindInCollection(Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case Implementation.CollectionIndex.Attributes :
                    return
                        childKind == AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance &&
                        childKind.IsAllowedIn(this);
                case Implementation.CollectionIndex.Metadata :
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        #endregion

        #region Try Get Child Collection

        /// <summary>
        /// Returns the fields directly, so an untouched collection comes back as the empty
        /// placeholder rather than null. skipUnloadedObjects is not consulted for these two
        /// collections.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case Implementation.CollectionIndex.Attributes : return _attributes;
                case Implementation.CollectionIndex.Metadata : return _metadata;
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        #endregion

        #region Initialize child collection during load

        /// <summary>
        /// Prepares a collection before the loader fills it, replacing it without an undo entry. An
        /// empty collection becomes a fresh owned sequence sized to capacity. A non-empty one must
        /// hold only system-structure entries, which are copied first into a larger sequence; for
        /// example, 2 existing entries with capacity 5 give a sequence sized 7 that starts with
        /// those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(Implementation.CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case Implementation.CollectionIndex.Attributes :
                    // Debug-only assertion: unless the feature flag is on, the existing sequence
                    // must be read-only. With the flag on, a collection that may contain system
                    // objects is also accepted.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_attributes.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_attributes.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_attributes.IsEmpty())
                    {
                        _attributes = Collections.CreateSSSequence<StructureAttribute>(this, AttributesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_attributes.All(x => x.FromSystemStructure));
                        var oldValue = _attributes;
                        _attributes = Collections.CreateSSSequence<StructureAttribute>(this, AttributesCollectionMetadata, capacity + oldValue.Count);
                        _attributes.AddAll(oldValue);
                    }
                    break;
                case Implementation.CollectionIndex.Metadata :
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var oldValue = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldValue.Count);
                        _metadata.AddAll(oldValue);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        #endregion

        #region ChildCollectionIsEmpty

        /// <summary>
        /// Answers from the current sequences, so the empty placeholder counts as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(Implementation.CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case Implementation.CollectionIndex.Attributes : return Attributes.IsEmpty();
                case Implementation.CollectionIndex.Metadata : return Metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        #endregion

        #region IParent<StructureAttribute>

        /// <summary>
        /// The sequence is initialized and the child added inside the ESpace's scope-cache wrapper.
        /// Initialize goes through the private setter, so replacing the placeholder is recorded for
        /// undo. AndCheckResult is applied to the Add result, and the notifications run only after
        /// the wrapper returns.
        /// </summary>
        void IParent<StructureAttribute>.AddChild(StructureAttribute child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Attributes = Collections.Initialize(Attributes, this, AttributesCollectionMetadata, null);
                Attributes.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is read before removal because OnAfterChildRemoved needs the child's former
        /// position. Unlike AddChild, the collection update is raised before the per-child hook.
        /// </summary>
        void IParent<StructureAttribute>.RemoveChild(StructureAttribute child)
        {
            var indexInParent = Attributes.IndexOf(child).AndCheckResult();
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Attributes.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change upward as a ChildUpdated collection update, keeping the
        /// original metadata, owner and change-tracking flag.
        /// </summary>
        void IParent<StructureAttribute>.OnChildUpdate(StructureAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<StructureAttribute>.GetChildCollectionMetadata(StructureAttribute child)
        {
            return AttributesCollectionMetadata;
        }

        ISSCollection<StructureAttribute> IParent<StructureAttribute>.GetChildCollection(StructureAttribute child)
        {
            return Attributes;
        }

        #endregion

        #region IParent<AbstractMetadata>

        /// <summary>
        /// Mirrors the attribute AddChild: the metadata sequence is initialized and appended inside
        /// the scope-cache wrapper, then the hooks fire.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata, null);
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Mirrors the attribute RemoveChild, including capturing the index before removal and
        /// raising the collection update before the per-child hook.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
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
            return Metadata;
        }

        #endregion

        #region GetChildCollectionMetadataForKind

        /// <summary>
        /// Uses the same kind rules as AcceptsKindInCollection but without the IsAllowedIn check;
        /// any other kind is resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance)
            {
                return AttributesCollectionMetadata;
            }
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #endregion Children and Collections

        #region Static Views

        #region Fields

        /// <summary>
        /// Static accessors that let the undo entries read and restore the raw fields without going
        /// through SetName or the private setters.
        /// </summary>
        private static readonly Func<SystemStructure, string> _nameGetter = obj => obj._name;
        private static readonly Action<SystemStructure, string> _nameSetter = (obj, val) => obj._name = val;
        /// <summary>
        /// Shared metadata for the name property, used by serialization, XML save/load, merge
        /// skipping and update notifications.
        /// </summary>
        private static readonly PropertyMetadata NamePropertyMetadata =
            new PropertyMetadata(nameof(SystemStructure.Name), "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);

        private static readonly Func<SystemStructure, ISSSequence<StructureAttribute>> _attributesGetter = obj => obj._attributes;
        private static readonly Action<SystemStructure, ISSSequence<StructureAttribute>> _attributesSetter = (obj, val) => obj._attributes = val;
        private static readonly Func<SystemStructure, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<SystemStructure, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        /// <summary>
        /// Describes the Attributes collection (element kind StructureAttribute.Kind); the same
        /// instance is used for notifications, serialization and save/load gating.
        /// </summary>
        private static readonly CollectionMetadata AttributesCollectionMetadata =
            new CollectionMetadata(Implementation.CollectionIndex.Attributes, nameof(SystemStructure.Attributes), false, false, true, false, true, true, false, null,
                              "All", false, typeof(StructureAttribute.Kind), true, false, false, true, false, true, false, false, false, false);
        /// <summary>
        /// Describes the metadata collection, with a null name and AbstractMetadataKind as the
        /// element kind.
        /// </summary>
        private static readonly CollectionMetadata MetadataCollectionMetadata =
            new CollectionMetadata(Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null,
                              "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        #region PropertyDescriptors
        /// <summary>
        /// The getter reads Name, and the setter calls the public SetName, so edits made through
        /// the descriptor get normalization, clash resolution, undo and notification.
        /// </summary>
        private static readonly PropertyDescriptor NamePropertyDescriptor =
            new NamePropertyDescriptor<SystemStructure>(
                info: new PropertyDescriptorInfo(
                    MetaModel.Enumerations.PropertyType.Name,
                    nameof(Name),
                    "Name",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    obj => null,
                    null),
                metadataGetter: o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));

        #endregion

        #region Constructors

        /// <summary>
        /// Used by the Kind factory for load and merge; it sets only the empty placeholder
        /// sequences and leaves the name unset.
        /// </summary>
        private SystemStructure(ObjectKeys.ObjectKey key)
             : base(key)
        {
            _attributes = Collections.EmptySequence<StructureAttribute>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Sets the name through SetName and runs OnAfterInit while holding the write lock; the
        /// finally block releases the lock even if either call throws.
        /// </summary>
        internal SystemStructure(ESpace parent, ObjectKeys.ObjectKey key, string name)
            : base(parent, key)
        {
            _attributes = Collections.EmptySequence<StructureAttribute>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads values in the same order Serialize writes them after the base: name, attributes,
        /// metadata. A null read for either sequence is replaced by the empty placeholder, so later
        /// code never sees null.
        /// </summary>
        public SystemStructure(IUndoDeserializer reader)
            : base(reader)
        {
            _attributes = Collections.EmptySequence<StructureAttribute>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _name);
            reader.Read(out _attributes);
            if (_attributes == null)
            {
                _attributes = Collections.EmptySequence<StructureAttribute>();
            }
            reader.Read(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

        }
        #endregion

        #endregion Constructors

        #region Persistent Behaviour

        #region Serialization

        /// <summary>
        /// After the base fields, writes the name, attributes and metadata, each only when the
        /// writer asks for it; this order must match the undo deserializing constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(SystemStructure.NamePropertyMetadata))
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(SystemStructure.AttributesCollectionMetadata))
            {
                writer.Write(Attributes);
            }
            if (writer.ShouldSerialize(SystemStructure.MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }

        #endregion

        #region Property Attributes

        /// <summary>
        /// Assigns _name directly, bypassing SetName, so the loaded value is not normalized,
        /// clash-checked, recorded for undo or announced.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(SystemStructure.NamePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, SystemStructure.NamePropertyMetadata))
            {
                saver.AddAttribute(SystemStructure.NamePropertyMetadata, _name);
            }
        }

        #endregion

        #region Load

        /// <summary>
        /// Loads attribute children before metadata children, each only when the loader asks for
        /// that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(SystemStructure.AttributesCollectionMetadata))
            {
                loader.LoadChildren(this, Implementation.CollectionIndex.Attributes);
            }
            if (loader.ShouldLoad(SystemStructure.MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, Implementation.CollectionIndex.Metadata);
            }
        }
        #endregion

        #region Save
        /// <summary>
        /// Saves attributes and then metadata, passing each sequence's current count along with it.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, SystemStructure.AttributesCollectionMetadata))
            {
                saver.SaveChildren(this, SystemStructure.AttributesCollectionMetadata, Attributes, Attributes.Count);
            }
            if (saver.ShouldSave(this, SystemStructure.MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, SystemStructure.MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        #endregion

        #region Execute Event

        /// <summary>
        /// Raises the name update only when the merge actually set the name.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
        }

        #endregion

        #region Merge properties

        /// <summary>
        /// A skipped name is added to skippedProperties for the caller. Otherwise the foreign name
        /// is applied with the Merge reason, which normalizes the name but skips clash resolution.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            SystemStructure foreignSystemStructure = (SystemStructure)Match.ForeignObject;

            if (Match.SkipProperty(SystemStructure.NamePropertyMetadata))
            {
                skippedProperties.Add(SystemStructure.NamePropertyMetadata);
            }
            else
            {
                SetName(foreignSystemStructure.Name, SetReason.Merge);
            }
        }

        #endregion

        #endregion

        #region Scope

        /// <summary>
        /// Adds no members beyond the base scope entry; it exists so the scope entry has its own
        /// concrete type for this structure.
        /// </summary>
        private class SystemStructureScopeEntry : AbstractStructure.AbstractStructureScopeEntry
        {
            private SystemStructure Owner => (SystemStructure)OwnerObject;

            public SystemStructureScopeEntry(ScopeEntry parent, AbstractObject context, SystemStructure owner) : base(parent, context, owner)
            {

            }
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new SystemStructureScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Scope cache whose AddEntries only calls the base, so it contributes no entries of its
        /// own.
        /// </summary>
        private class SystemStructureScopeCache : AbstractStructure.AbstractStructureScopeCache
        {
            private SystemStructure Owner => (SystemStructure)owner;

            public SystemStructureScopeCache(SystemStructure owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new SystemStructureScopeCache(this);
        }

        #endregion

        #region Misc

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter = null)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        /// <summary>
        /// The name is mandatory for this type, and edits through the interface use the same
        /// descriptor as the rest of the class.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional { get { return false; } }
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }


        #region Specific and Inherited Properties

        #region Specific Properties
        /// <summary>
        /// Built once and shared by all instances: the name descriptor, then wrappers for the
        /// attributes and metadata child collections.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(Implementation.CollectionIndex.Attributes, nameof(Attributes)), new ChildrenWrapperPropertyDescriptor(Implementation.CollectionIndex.Metadata, nameof(Metadata)) };
                }
                return specificProperties;
            }
        }
        #endregion

        #region Inherited Properties
        /// <summary>
        /// Under a lock on the type object, builds the shared list once: the inherited description
        /// descriptor, then the specific descriptors, reordered by CustomizePropertiesOrder. Every
        /// instance then returns that same list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(SystemStructure))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor> { AbstractNamedRecord.DescriptionPropertyDescriptor };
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

        #endregion Inherited Properties

        #endregion Specific and Inherited Properties

        /// <summary>
        /// Adds the base usages and may report the ElementsMetadata feature depending on the kinds
        /// of the metadata children. An empty Metadata sequence makes Any false, so no extra usage
        /// is added.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, default(PropertyDescriptor));
            }
        }

        /// <summary>
        /// System structures report that name clashing, validation and children validation are all
        /// skipped.
        /// </summary>
        public override bool SkipNameClashing => true;
        public override bool SkipValidation => true;
        public override bool SkipChildrenValidation => true;
        #endregion

        #region Constructors

        /// <summary>
        /// The fixed keys of the anonymous structure that stands for this structure, of its attribute
        /// and of its list (null when the structure was not created with them).
        /// </summary>
        internal ObjectKeys.ObjectKey AnonymousKey { get; private set; }
        internal ObjectKeys.ObjectKey AnonymousAttributeKey { get; private set; }
        internal ObjectKeys.ObjectKey AnonymousListKey { get; private set; }

        /// <summary>
        /// Takes the name before the key, unlike the other internal constructor. The anonymous keys
        /// are assigned before SetName and OnAfterInit, so they are already set when those run
        /// under the write lock.
        /// </summary>
        internal SystemStructure(ESpace parent, string name, ObjectKeys.ObjectKey key, ObjectKeys.ObjectKey anonymousKey, ObjectKeys.ObjectKey anonymousAttributeKey, ObjectKeys.ObjectKey anonymousListKey)
            : base(parent, key)
        {
            _attributes = Collections.EmptySequence<StructureAttribute>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            this.AnonymousKey = anonymousKey;
            this.AnonymousAttributeKey = anonymousAttributeKey;
            this.AnonymousListKey = anonymousListKey;
            EnterWriteLock();
            try
            {
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #endregion

        #region Compile Methods

        /// <summary>
        /// Exposes the same Attributes sequence typed as the abstract attribute base.
        /// </summary>
        public override IEnumerable<AbstractStructureAttribute> StructureAttributes => Attributes;

        protected override CollectionMetadata GetAttributesCollectionMetadata()
        {
            return AttributesCollectionMetadata;
        }

        public override PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadata;
        }

        public override PropertyDescriptor GetNamePropertyDescriptor()
        {
            return NamePropertyDescriptor;
        }
                
        /// <summary>
        /// Calls the override at 946 directly, so callers of this entry get both the base usages
        /// and the metadata-based usage.
        /// </summary>
        internal override void AddModelFeaturesUsages(Action<MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            this.InnerAddModelFeaturesUsages(addUsage);
        }
        #endregion

        #endregion

    }
}
