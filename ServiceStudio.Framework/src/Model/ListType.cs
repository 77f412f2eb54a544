/*
 * Models a list type: an anonymous type under an ESpace whose name, display name, unique id and
 * subtyping all come from one element type. The element type is kept in `_elementType`, and
 * `SetElementType` keeps the referer links in step with it. When that reference is lost, for
 * example because the type was replaced by nothing or a merge found no local counterpart, a
 * `PreviousValue` keeps the old name. That previous value is registered with the owning ESpace as
 * a named reference, so `Rebind` or `InnerRefreshState` can reattach a type with a matching name
 * later. Metadata children are held in a sequence reached through `IParent<AbstractMetadata>`, and
 * the class also handles binary, XML and undo serialization, merging, and hash and scope
 * bookkeeping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.Model.Presenter;
using BridaNia.Model.Types;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Common.FeatureManagement;
using IImportTarget = ServiceStudio.Import.IImportTarget;

namespace ServiceStudio.Model
{
    public sealed partial class ListType : AbstractSerializableType, IListType, IRecordListType, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableType, ICustomCommandTarget, IAnonymousType, IReferedInScope, IObjectWithPropertiesReferedByName, ISignatureVisibleReferenceElement, IParent<AbstractMetadata>
    {
        #region BridaNia.Model

        /// <summary>
        /// The wrapper is given a lambda that reads `this.Metadata` and an identity projection,
        /// rather than the collection object itself.
        /// </summary>
        ISequence<IMetadata> BridaNia.Model.Types.IType.Metadata
        {
            get
            {
                return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
            }
        }

        /// <summary>
        /// Delegates creation to `ModelFactory`, with this list type as the owner of the new
        /// metadata.
        /// </summary>
        T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        ITypeSignature IListType.ElementType
        {
            get { return ElementType; }
        }

        #endregion BridaNia.Model

        /// <summary>
        /// Every list type returns the same singleton `Kind` instance.
        /// </summary>
        public sealed override AbstractSerializableTypeKind AbstractSerializableTypeKind
        {
            get
            {
                return Kind.Instance;
            }
        }

        /// <summary>
        /// Describes the list type class as a whole. Instances are created by key for the loader
        /// and for merge, they may only sit directly under an ESpace, and they are kept out of the
        /// ESpace tree.
        /// </summary>
        public sealed class Kind: AbstractSerializableTypeKind<Kind>
        {
            public override string TagName { get { return "ListType"; } }

            public override string DisplayName { get { return "List"; } }

            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Creates a bare instance that has only its key and an empty metadata sequence;
            /// `LoadPropertyAttributes` and `InnerLoadChildren` fill in the element type and
            /// children afterwards.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ListType(key);
            }

            /// <summary>
            /// Merge creates the same bare instance; `MergeRegularProperties` then fills in the
            /// element type and previous value from the foreign object.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ListType(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both checks must pass, so a parent kind the base would accept is still rejected
                // unless it is exactly the ESpace kind.
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, ESpace.Kind.Instance);
            }

            public override bool IsShownInESpaceTree
            {
                get
                {
                    return false;
                }
            }

            public override string DocName { get { return "ListType"; } }

            public override bool DocSummary
            {
                get
                {
                    return true;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ESpaceSubElements; } }

            /// <summary>
            /// Class-level descriptors: unique id, disabled flag and element type. The instance
            /// `Properties` list also includes `PreviousElementTypeValue`, which is not listed
            /// here.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)ElementTypePropertyDescriptor, ElementTypePropertyMetadata);
                }
            }

            /// <summary>
            /// Each triplet is a name, a flag and a type name. `Current` is the only entry with a
            /// false flag and an empty type name; the inline comment gives the reason.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    yield return Triplet.Create("Current", false, ""); // final types cannot be inferred at compile-time
                    yield return Triplet.Create("EOF", true, "Boolean");
                    yield return Triplet.Create("BOF", true, "Boolean");
                    yield return Triplet.Create("CurrentRowNumber", true, "Integer");
                    yield return Triplet.Create("Length", true, "Integer");
                    yield return Triplet.Create("Empty", true, "Boolean");
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // The base additional data is set first, then the instance adds its record-list
                // data through its `IRecordListType` implementation.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((IRecordListType)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // Whatever the base import returns wins; the record-list lookup is tried only when
                // the base returns null.
                AbstractObject created = base.CreateReferenceOnImport(args);
                if (created == null)
                {
                    created = ImportExtensions.GetRecordListTypeOnImport(args);
                }

                return created;
            }
        }

        /// <summary>
        /// Central writer for the element type; both the property setter and the
        /// reference-replacement and merge paths use it. Assigning the same reference does nothing.
        /// Otherwise, under the write lock, it registers the change, assigns the field, adds this
        /// as a referer of the new type and removes it from the old one. A null value with reason
        /// `ReferenceReplaced` on a live object stores a `PreviousValue` built from the old type.
        /// Any non-null value clears the previous value. A null set for any other reason leaves the
        /// previous value as it was.
        /// </summary>
        private void SetElementType(AbstractType value, SetReason reason)
        {
            if (!ReferenceEquals(_elementType, value))
            {
                EnterWriteLock();
                try
                {
                    AbstractType oldElementType = _elementType;
                    // Registered with the getter/setter pair before `_elementType` is overwritten,
                    // so the change operation is created while the old value is still in the
                    // field.
                    Operations.CreateChangeField(this, _elementTypeGetter, _elementTypeSetter, ElementTypePropertyDescriptor.PropertyCSharpType);
                    _elementType = value;

                    if (_elementType != null)
                    {
                        _elementType.AddReferer(this);
                    }

                    if (oldElementType != null)
                    {
                        oldElementType.RemoveReferer(this);
                    }

                    if (value == null)
                    {
                        // Example: a referenced type "Order" is deleted, so `ReplaceReferences`
                        // passes null with `ReferenceReplaced`. The list then remembers "Order",
                        // and `Name` stays "Order List". A plain property set to null does not
                        // enter this branch.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            // Assigned through the property, so `SetPreviousElementTypeValue` also
                            // registers the value as a named reference with the owning ESpace.
                            PreviousElementTypeValue = new PreviousValue((IReferer)this, (IReferedByName)oldElementType);
                        }
                    }
                    else
                    {
                        // Having a bound element type and a pending previous value at the same
                        // time is not kept; `Sanitize` and `SavePropertyAttributes` rely on the
                        // same rule.
                        PreviousElementTypeValue = null;
                    }

                    // Raised while still under the write lock, once the element type, the referer
                    // links and the previous value all agree.
                    OnPropertyUpdate(ElementTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the ESpace's named-reference registry matched to the field. The old value is
        /// unregistered before it is replaced, and the new one is registered after, so this list
        /// has at most one registration through this path at any time.
        /// </summary>
        private void SetPreviousElementTypeValue(PreviousValue value, SetReason reason)
        {
            if (!ReferenceEquals(_previousElementTypeValue, value))
            {
                EnterWriteLock();
                try
                {
                    if (_previousElementTypeValue != null)
                    {
                        // Has to run while `_previousElementTypeValue` still holds the old object,
                        // because that object is what was registered.
                        OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousElementTypeValue);
                    }

                    Operations.CreateChangeField(this, _previousElementTypeValueGetter, _previousElementTypeValueSetter, PreviousElementTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousElementTypeValue = value;

                    if (_previousElementTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousElementTypeValue);
                    }

                    OnPropertyUpdate(PreviousElementTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The private setter always passes `PropertyChanged`. Setting null through it therefore
        /// never creates a previous value; only `ReplaceReferences` does that.
        /// </summary>
        public AbstractType ElementType
        {
            get
            {
                return _elementType;
            }
            private set
            {
                SetElementType(value, SetReason.PropertyChanged);
            }
        }

        public PreviousValue PreviousElementTypeValue
        {
            get
            {
                return _previousElementTypeValue;
            }
            private set
            {
                SetPreviousElementTypeValue(value, SetReason.PropertyChanged);
            }
        }

        public override TypeKind UnderlyingType
        {
            get
            {
                return TypeKind.RecordList;
            }
        }

        public override bool IsUserVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The name is derived and never stored. For example, an element referenced as "Customer"
        /// gives "Customer List". With no element but a previous value named "Order", it gives
        /// "Order List". With neither, it gives just "List". `GetNameUsedInReference(this)` lets
        /// the element's name depend on how it is referenced from this list.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                if (ElementType != null)
                {
                    return ElementType.GetNameUsedInReference(this) + " List";
                }

                if (PreviousElementTypeValue != null)
                {
                    return PreviousElementTypeValue.PreviousNameUsedInReference + " List";
                }

                return "List";
            }
        }

        public new ESpace Parent
        {
            get
            {
                // The cast matches `Kind.IsAllowedInKind`, which only allows an ESpace as parent.
                return (ESpace)GetParent();
            }
        }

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
        /// Only the element type changes the display name, because both `Name` and `DisplayName`
        /// are built from it.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return ElementTypePropertyDescriptor;
            }
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The array is cached in a static field, so it is built once and shared by every
                // list type instance.
                if (properties == null)
                {
                    properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] {ElementTypePropertyDescriptor, PreviousElementTypeValuePropertyDescriptor}).ToArray();
                }

                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // The two own descriptors are checked first, so they take precedence over any base
            // descriptor with the same name.
            if (name == ElementTypePropertyDescriptor.Name) return ElementTypePropertyDescriptor;
            if (name == PreviousElementTypeValuePropertyDescriptor.Name) return PreviousElementTypeValuePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            ((PropertyDescriptor)ElementTypePropertyDescriptor).ValidateMandatory(this, addMessage);
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // This is an iterator, so nothing here runs until it is enumerated. For
            // `IIntermediateObject` it yields the metadata collection. For any other type it
            // yields nothing, after `CheckIfTypeIsInTypesForESpaceElementSelector` has run.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same rule as the indirect variant, because metadata is the only child collection and
            // its children are direct.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            // A change is registered only when the sequence reference actually changes; altering
            // items inside it does not pass through here.
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Reorders the local metadata to follow the matched foreign object's order, unless the
        /// merge skips that collection. `ChildMoved` is raised only when `MergeOrderWith` reports
        /// that the order changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            ListType mFo = (ListType)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                if (Metadata != null && Metadata.MergeOrderWith(mFo.Metadata)) OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return MetadataCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // The metadata collection accepts only metadata kinds that also declare themselves
                // allowed under this object.
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return _metadata;
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares the metadata collection before load adds children to it. The existing
        /// collection must be read-only at this point: either the shared empty sequence or one
        /// holding only system-structure entries. With the feature flag on, a collection index that
        /// may contain system objects is also accepted.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    // During load, the system structures are created before this method is called
                    // Therefore, collections with system structures are readonly
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                
                if (_metadata.IsEmpty())
                {
                    // Nothing to keep, so the shared placeholder is replaced by an owned sequence
                    // sized for the children about to load.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // Existing entries are accepted only if every one of them comes from a system
                    // structure.
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();

                    var objectsList = _metadata;
                    // Example: 2 system entries and a load capacity of 3 give a new sequence sized
                    // 5. It holds the 2 system entries first, and the loaded children follow them.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + objectsList.Count);
                    _metadata.AddAll(objectsList);
                }
                return;
            }

            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // Reads through the property, which is never null because every constructor and
                // the undo reader set a sequence.
                return Metadata.IsEmpty();
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            // The collection change runs inside `DoModelChangeAffectingScopeCaches`; the
            // notifications are raised only after it has finished.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The result of `Initialize` is assigned back through the setter, so the add goes
                // into the sequence that `Initialize` returns and the swap is registered as a
                // change.
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal and handed to `OnAfterChildRemoved`, because the
            // child has no position once it has been removed. `AndCheckResult` asserts that the
            // child was found.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });

            // Removal raises the collection update before the after-removed hook, the reverse of
            // the order `AddChild` uses.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside a metadata child is reported upward as an update of the metadata
            // collection, and the original change metadata and owner are carried along.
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
            // All metadata kinds map to the single metadata collection; any other kind is resolved
            // by the base.
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        #region fields

        /// <summary>
        /// The bound element type. `SetElementType` writes it, as do the loader, undo and cleanup
        /// paths, which write it directly.
        /// </summary>
        private AbstractType _elementType;
        /// <summary>
        /// The remembered name of a lost element type. While set, it is normally registered with
        /// the owning ESpace as a named reference.
        /// </summary>
        private PreviousValue _previousElementTypeValue;
        /// <summary>
        /// Starts as the shared empty sequence and is never left null: every constructor resets it,
        /// and the undo reader falls back to an empty sequence.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Static caches built lazily on first use and shared by all instances.
        /// </summary>
        private static PropertyDescriptor[] properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        #endregion fields

        #region static fields

        /// <summary>
        /// Incremented by every constructor, so each instance gets a distinct `SerialNumber` in
        /// creation order.
        /// </summary>
        private static int NextSerialNumber = 0;
        internal int SerialNumber { get; private set; }
        private static readonly Func<ListType, AbstractType> _elementTypeGetter = obj => obj._elementType;
        private static readonly Action<ListType, AbstractType> _elementTypeSetter = (obj, val) => obj._elementType = val;

        private static readonly Func<ListType, PreviousValue> _previousElementTypeValueGetter = (obj) => obj._previousElementTypeValue;
        private static readonly Action<ListType, PreviousValue> _previousElementTypeValueSetter = (obj, val) => obj._previousElementTypeValue = val;
        internal static readonly PropertyMetadata ElementTypePropertyMetadata = new PropertyMetadata("ElementType", "ElementType", true, string.Empty, true, true, false, false, false, true, false, true, false, false, false, false, false, true, null);
        internal static readonly PropertyMetadata PreviousElementTypeValuePropertyMetadata = new PropertyMetadata("PreviousElementTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        private static readonly Func<ListType, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<ListType, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        public new static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        /// <summary>
        /// Fixed inner id that `CalculateUniqueId` uses when the list has neither an element type
        /// nor a previous value.
        /// </summary>
        private static readonly Guid NullListUniqueId = new Guid("97B051BD-8F67-42BD-86C1-85FE277D1891");
        /// <summary>
        /// Binds the element type and previous-value accessors into one descriptor, so generic code
        /// such as `GetValueByPreviousValue`, `CoerceValueAndKeepPrevious` and `IsValid` can read
        /// and write both. Its setters go through the private properties, so writes carry the
        /// `PropertyChanged` reason.
        /// </summary>
        internal static readonly ReferedByNamePropertyDescriptor<ListType, AbstractType> ElementTypePropertyDescriptor = new ReferedByNamePropertyDescriptor<ListType, AbstractType>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TypesListElements, "ElementType", "ElementType", null, null, true, false, false, true, true, false, false, obj => null, null)
            , o => ElementTypePropertyMetadata
            , obj => obj.ElementType
            , (obj, val) => obj.ElementType = val
            , obj => obj.PreviousElementTypeValue
            , (obj, val) => obj.PreviousElementTypeValue = val
            );

        /// <summary>
        /// Descriptor for the previous value, linked to the element type descriptor. It is given
        /// only a getter.
        /// </summary>
        private static readonly PropertyDescriptor PreviousElementTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ListType>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousElementTypeValue, "PreviousElementTypeValue", "PreviousElementTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null)
            , o => PreviousElementTypeValuePropertyMetadata
            , obj => obj.PreviousElementTypeValue
            , ElementTypePropertyDescriptor
            );

        #endregion static fields

        #region Constructors

        public ListType(ESpace parent, AbstractType elementType) : this((IParent<ListType>)parent, elementType)
        {
        }

        /// <summary>
        /// The element type is assigned through the property under the write lock, so the referer
        /// registration and the property update happen at construction.
        /// </summary>
        public ListType(IParent<ListType> parent, AbstractType elementType) : base(parent.AsAbstractObject)
        {
            SerialNumber = NextSerialNumber++;
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            EnterWriteLock();
            try
            {
                ElementType = elementType;
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Same as the public constructor, but with a caller-supplied object key.
        /// </summary>
        internal ListType(ESpace parent, AbstractType elementType, ObjectKey key) : base(parent, key)
        {
            SerialNumber = NextSerialNumber++;
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            EnterWriteLock();
            try
            {
                ElementType = elementType;
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by the `Kind` factories. It leaves the element type null until load or merge fills
        /// it in.
        /// </summary>
        private ListType(ObjectKey key): base(key)
        {
            SerialNumber = NextSerialNumber++;
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Restores state for undo by reading straight into the fields. This bypasses
        /// `SetElementType`, so no referers, change registrations or named references are touched.
        /// Fields are read in the order `Serialize` writes them: element type, previous value, then
        /// metadata.
        /// </summary>
        public ListType(IUndoDeserializer reader): base(reader)
        {
            SerialNumber = NextSerialNumber++;
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _elementType);
            reader.Read(out _previousElementTypeValue);
            reader.Read(out _metadata);

            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        #endregion Constructors

        #region Serialize

        /// <summary>
        /// Adds extra data only to the compilation hash. The referers are mapped to their nearest
        /// enclosing `Reference`, nulls and duplicates are dropped, and the rest are sorted by key.
        /// For example, referers inside references B, A and B write A then B, so the hash does not
        /// depend on the order in which referers were added.
        /// </summary>
        private void ExtraSerialize(IBinarySerializer writer)
        {
            if (writer.ForCompilationHash)
            {
                // make sure consistent regardless of reference order
                var referers = Referers.Select(referer => referer.FindParentOrSelf<Reference>()).Where(referer => referer != null).Distinct().OrderBy(reference => reference.Key);
                foreach (var referer in referers)
                {
                    writer.Write(referer.Key);
                }
            }
        }

        /// <summary>
        /// Each field is written only if the writer wants that property. For the compilation
        /// interface hash, the element type's own interface hash is added, or `Guid.Empty` when
        /// there is none.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ElementTypePropertyMetadata))
            {
                writer.Write(_elementType);
            }

            if (writer.ShouldSerialize(PreviousElementTypeValuePropertyMetadata))
            {
                writer.Write(_previousElementTypeValue);
            }

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }

            if (writer.ForCompilationInterfaceHash)
            {
                writer.Write(ElementType == null ? Guid.Empty : ElementType.GetHash(HashType.CompilationInterface).Value);
            }

            ExtraSerialize(writer);
        }

        /// <summary>
        /// Reads straight into the fields without referer bookkeeping or events; any pending
        /// previous value is resolved later by `InnerRefreshState` on import or merge.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _elementType = loader.LoadReference<AbstractType>(this, ElementTypePropertyMetadata);
            _previousElementTypeValue = loader.GetPreviousValue(PreviousElementTypeValuePropertyMetadata);
        }

        /// <summary>
        /// The reference is saved together with both property metadata values. The previous-value
        /// attribute is written only when no element type is bound, so a saved file never carries
        /// both.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, ElementTypePropertyMetadata))
            {
                saver.SaveReference(this, ElementTypePropertyMetadata, PreviousElementTypeValuePropertyMetadata, _elementType == null ? null : (AbstractObject) _elementType);
            }

            if (saver.ShouldSave(this, PreviousElementTypeValuePropertyMetadata))
            {
                // Save the PreviousElementTypeValue just if the ElementType is null
                if (_previousElementTypeValue != null && _elementType == null)
                {
                    saver.AddAttribute(PreviousElementTypeValuePropertyMetadata, _previousElementTypeValue);
                }
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Metadata children are saved with their count taken from the live sequence.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        /// <summary>
        /// Acts only when the replaced object is the current element type. A replacement that is
        /// null or not an `AbstractType` becomes null, and with `ReferenceReplaced` the old name is
        /// kept as the previous value.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_elementType != null && ReferenceEquals(previousObject, _elementType))
            {
                AbstractType newType = newObject as AbstractType;
                SetElementType(newType, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears the element type directly, with no referer removal, change registration or
        /// previous value. The assertion requires that the owning ESpace is not tracking changes
        /// when this runs.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            OwnerESpace.TrackChanges.MustBeFalse();

            if (_elementType != null && ReferenceEquals(previousObject, _elementType))
            {
                _elementType = null;
            }
        }

        /// <summary>
        /// Base referred objects first, then the element type when one is bound.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var q in base.ReferedObjects)
                {
                    yield return q;
                }

                if (_elementType != null)
                {
                    yield return _elementType;
                }
            }
        }

        /// <summary>
        /// Called when a named object appears or is renamed. It returns true when this list has no
        /// pending name equal to the object's new name, ignoring case, or when it rebinds. It
        /// returns false when the name matches but the object is not a type, when the reference
        /// name differs, or when validity checks fail. For example, a pending "Order" and a type
        /// renamed to "order" that is referenced as "Order" and is valid become the element type,
        /// and the previous value is cleared and unregistered.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            var oldRefRebound = true;

            var referenceName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            var newName = renamedObj.AsAbstractObject.Name;

            if (PreviousElementTypeValue != null && PreviousElementTypeValue.PreviousName.EqualsIgnoreCase(newName))
            {
                var newType = renamedObj as AbstractType;
                if (newType == null)
                {
                    oldRefRebound = false;
                }
                else
                {
                    if (PreviousElementTypeValue.PreviousNameUsedInReference.EqualsIgnoreCase(referenceName)
                        && ElementTypePropertyDescriptor.IsValid(this, renamedObj)
                        && IsValidValueForPropertyRebind(ElementTypePropertyDescriptor, renamedObj))
                    {
                        ElementType = newType;
                        PreviousElementTypeValue = null;
                    }
                    else
                    {
                        oldRefRebound = false;
                    }
                }
            }
            return oldRefRebound;
        }

        /// <summary>
        /// Yields at most one name: the pending previous name, if there is one.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousElementTypeValue != null)
                {
                    yield return PreviousElementTypeValue.PreviousName;
                }
            }
        }

        /// <summary>
        /// After a merge, property updates are raised only for the properties that the merge
        /// actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(ElementTypePropertyMetadata)) OnPropertyUpdate(ElementTypePropertyMetadata);
            if (wasSet(PreviousElementTypeValuePropertyMetadata)) OnPropertyUpdate(PreviousElementTypeValuePropertyMetadata);
        }

        /// <summary>
        /// The foreign previous value is merged first, then the element type. The foreign element
        /// type is mapped to its local counterpart, and a zombie counterpart counts as missing.
        /// When the foreign side had a type but nothing local matches, a previous value built from
        /// the foreign type keeps its name. The null element type is then set with `Merge`, which
        /// does not clear that value. A non-null mapped type clears any previous value inside
        /// `SetElementType`.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            ListType mFo = (ListType)Match.ForeignObject;

            if (Match.SkipProperty(PreviousElementTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousElementTypeValuePropertyMetadata);
            }
            else
            {
                SetPreviousElementTypeValue(mFo.PreviousElementTypeValue, SetReason.Merge);
            }

            if (Match.SkipProperty(ElementTypePropertyMetadata))
            {
                skippedProperties.Add(ElementTypePropertyMetadata);
            }
            else
            {
                AbstractType newType = mFo.ElementType == null ? null : (AbstractType)MatchTree.ForeignToLocal(mFo.ElementType);

                if (newType != null && newType.IsZombie) // The Current type points to a zombie
                {
                    newType = null;
                }

                if (newType == null && mFo.ElementType != null)
                {
                    PreviousElementTypeValue = new PreviousValue(this, mFo.ElementType);
                }
                SetElementType(newType, SetReason.Merge);
            }
        }

        #endregion Serialize

        #region ESpaceElement

        public override string DisplayName
        {
            // Uses the element's display name rather than its reference name. Without an element
            // it falls back to `Name`, which gives "X List" from a previous value or just "List".
            get { return ElementType == null ? Name : ElementType.DisplayName + " List"; }
        }
        #endregion ESpaceElement

        #region ISignatureObject

        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // List types are never excluded from scope.
            return false;
        }

        #endregion ISignatureObject

        #region IAnonymousType

        CompoundTypeKind IAnonymousType.Kind
        {
            get
            {
                return CompoundTypeKind.ListTypeCompound;
            }
        }

        #endregion IAnonymousType

        #region Scope Entries

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Wraps this list in a scope entry whose children include the list's runtime
            // properties.
            return new ListTypeScopeEntry(parent, context, this);
        }

        private class ListTypeScopeEntry : AbstractSerializableTypeScopeEntry, IListTypeScopeEntry
        {
            private ListType Owner
            {
                get { return (ListType)OwnerObject; }
            }

            public ListTypeScopeEntry(ScopeEntry parent, AbstractObject context, ListType owner)
                : base(parent, context, owner)
            {
            }

            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                // The base children come first; the list runtime properties from `ScopeUtils` are
                // appended after them.
                return base.GetChildren().Concat(GetRuntimeProperties());
            }

            private IEnumerable<ScopeEntry> GetRuntimeProperties()
            {
                // List properties are auto-generated. No need to make them editable.
                return ScopeUtils.GetListRuntimeProperties(Owner, this, context);
            }

            ScopeEntry IListTypeScopeEntry.AsScopeEntry
            {
                get { return this; }
            }
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ListTypeScopeCache(this);
        }

        private class ListTypeScopeCache : AbstractSerializableTypeScopeCache
        {
            private new ListType Owner
            {
                get { return (ListType)owner; }
            }

            public ListTypeScopeCache(ListType owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion Scope Entries

        /// <summary>
        /// Only after import or merge, and only for a live list with a pending previous value. A
        /// valid bound element type drops the pending name. Otherwise the element is looked up by
        /// the previous value. If nothing is found, the name is registered as a named reference so
        /// a later `Rebind` can attach it; if a type is found, the name is cleared.
        /// `CoerceValueAndKeepPrevious` runs in every import or merge case.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (PreviousElementTypeValue != null && !IsZombie)
                {
                    if (ElementType != null && ElementTypePropertyDescriptor.IsValid(this, ElementType))
                    {
                        PreviousElementTypeValue = null;
                    }
                    else
                    {
                        // Assigned through the property with the `PropertyChanged` reason, so a
                        // null result leaves `PreviousElementTypeValue` in place for the branch
                        // below.
                        ElementType = ElementTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousElementTypeValue);
                        if (ElementType == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousElementTypeValue);
                        }
                        else
                        {
                            PreviousElementTypeValue = null;
                        }
                    }
                }

                ElementTypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once for all instances: the element type descriptor, plus a wrapper that
                // exposes the metadata children as a property.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        ElementTypePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Built under a lock on the type. `inheritedProperties` is only ever created empty
                // here, so the collection is the specific properties reordered by
                // `CustomizePropertiesOrder`.
                lock (typeof(ListType))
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

        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // The usage is recorded when any metadata child's kind has no model feature or has one
            // other than `ElementsMetadata`; an empty metadata collection records nothing.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        public override bool SkipNameClashing
        {
            get
            {
                // Lists that belong to system structures are exempt from name-clash checks, and
                // from validation in the next two properties.
                return FromSystemStructure || base.SkipNameClashing;
            }
        }

        public override bool SkipValidation
        {
            get
            {
                return FromSystemStructure || base.SkipValidation;
            }
        }

        public override bool SkipChildrenValidation
        {
            get
            {
                return FromSystemStructure || base.SkipChildrenValidation;
            }
        }

        /// <summary>
        /// Any referer blocks deletion, and so does belonging to a system structure. For an
        /// anonymous-structure element, deletion is blocked when that structure is the singleton of
        /// a record that needs compound types. It is allowed when the structure has no attributes,
        /// and otherwise only when the structure has exactly one referer compound key. Any other
        /// element type, or none, allows deletion.
        /// </summary>
        public bool CanBeDeleted
        {
            get
            {
                if (HasReferers)
                {
                    return false;
                }

                if (FromSystemStructure)
                {
                    return false;
                }

                var anonymousStructure = ElementType as AnonymousStructure;
                if (anonymousStructure != null)
                {
                    AbstractNamedRecord record = anonymousStructure.RecordForWhichThisIsTheSingletonAnonymousStructure;
                    if (record != null && record.NeedsCompoundTypes)
                    {
                        return false;
                    }

                    if (CollectionsExtensions.IsEmpty(anonymousStructure.GetAttributes()))
                    {
                        return true;
                    }

                    return CollectionsExtensions.IsSingle(anonymousStructure.GetRefererCompoundKeys());
                }

                return true;
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // Runs only when the element type was set. The unique id is invalidated first, because
            // it is derived from the element type.
            if (wasSet(ElementTypePropertyMetadata))
            {
                // before ElementType as to avoid crazy loops with remove referers
                InvalidateUniqueId();

                if (ElementType != null) // Necessary for list types created in Types Cleanup. The ElementType might be null at this point.
                {
                    OnAfterNameChange();

                    // when element type name changes list's compound types have to
                    // be recalculated since concrete types are determined prior to type cleanup
                    GetRefererExpressions().Select(expr => expr.GetParent()).OfType<Argument>().ToArray().Apply(arg => arg.UpdateThisAndSiblingsConcreteParameterType());
                }

                // since this can and should do validation, put this after all other DB status changes
                OwnerESpace.InvalidateDisabledTypesCache();
            }
        }

        internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            // A rename of the element type changes this list's derived name, so the name-change
            // handling runs for the list as well.
            if (ReferenceEquals(referedObject, ElementType))
            {
                OnAfterNameChange();
            }

            base.OnReferedObjectNameChangeWhenLoaded(referedObject);
        }

        /// <summary>
        /// Returns the ESpace's list type for the element with the record replaced. Without an
        /// element type it returns this list unchanged.
        /// </summary>
        public override AbstractType GetTypeWithRecordReplaced(AbstractNamedRecord from, AbstractNamedRecord to)
        {
            if (ElementType != null)
            {
                return OwnerESpace.GetListType(ElementType.GetTypeWithRecordReplaced(from, to));
            }

            return this;
        }

        internal static bool IsRecordListTypeName(string name)
        {
            // A case-sensitive suffix test: "Address Record List" is true, "Integer List" is
            // false.
            return name.EndsWith(" Record List");
        }

        internal static bool IsBasicListTypeName(string name)
        {
            // "Integer List" is true. "Address Record List" is false because it is a record list.
            // "Integer list" is false because the test is case-sensitive.
            return name.EndsWith(" List") && !IsRecordListTypeName(name);
        }

        private static string GetElementTypeName(string listTypeName)
        {
            System.Diagnostics.Debug.Assert(listTypeName == null || listTypeName.ToLower().EndsWith(" list"));

            // Drops the five characters of " List" by length, so "Integer List" becomes "Integer".
            // The assertion checks the suffix ignoring case, but the cut itself does not look at
            // the text.
            return listTypeName.RightCut(" List".Length);
        }

        internal static string GetRecordElementTypeName(string recordListTypeName)
        {
            // Strips the list suffix, then lets `AnonymousStructure` turn the remaining structure
            // name into its attribute names.
            return AnonymousStructure.GetAttributeNames(GetElementTypeName(recordListTypeName));
        }

        private static string GetListTypeNameFor(string elementTypeName)
        {
            //Must always be called with a valid parameter
            Debug.Assert(elementTypeName != null);
            return elementTypeName + " List";
        }

        /// <summary>
        /// Returns the name of a RecordListType give the name of the used type
        /// </summary>
        /// <param name="attributesInfo"></param>
        /// <returns></returns>
        [DoNotObfuscate]
        internal static string GetRecordListTypeNameFor(string attributesInfo)
        {
            // The anonymous structure name is built from the attribute info first, then " List" is
            // appended to it.
            return GetListTypeNameFor(AnonymousStructure.GetAnonymousStructureNameFor(attributesInfo));
        }

        #region Simplification

        #region Replacing anonymous types by others that are similar

        /// <summary>
        /// Set while this type hands its references over to a similar one, so lookups skip it.
        /// </summary>
        public bool IsBeingReplaced { get; private set; }

        /// <summary>
        /// The cast means `similarType` has to be a `ListType`.
        /// </summary>
        public void ReplaceBySimilarType(IAnonymousType similarType, bool duringCloneOrImport)
        {
            ReplaceBySimilarType((ListType)similarType, duringCloneOrImport);
        }

        /// <summary>
        /// A zombie does nothing. Otherwise the unique ids must be equal, which by
        /// `CalculateUniqueId` means the inner element ids match. `IsBeingReplaced` is set before
        /// the references move, then every reference is pointed at the other list, and this list is
        /// deleted.
        /// </summary>
        private void ReplaceBySimilarType(ListType similarListType, bool duringCloneOrImport)
        {
            // if this is a zombie, then it can't be used, we will do nothing
            if (IsZombie)
            {
                return;
            }

            // this is only valid if this type and the other type are similar
            UniqueId.MustBeEqualTo(similarListType.UniqueId);

            // Notify Source objects that the type is going to be replaced
            IsBeingReplaced = true;

            // any reference to this type is replaced by a reference to the other type
            this.ReplaceAllReferencesForTypeUnification(similarListType, duringCloneOrImport);

            // It is deleted.
            Delete();
        }

        #endregion Replacing anonymous types by others that are similar

        #endregion Simplification

        #region IType

        #region General Type Rules

        public override bool IsSubtypeOf(AbstractType other, TypeCompatibility compatibilityCriteria = TypeCompatibility.Strict)
        {
            // Only another list can be a supertype. A null element type on either side gives
            // false.
            if (!(other is ListType otherList) || ElementType == null || otherList.ElementType == null)
            {
                return false;
            }

            // Subtyping follows the elements: "Integer List" is a subtype of "X List" exactly when
            // Integer is a subtype of X under the same compatibility criteria.
            if (ElementType.IsSubtypeOf(otherList.ElementType, compatibilityCriteria)) // the list need to follow the same rules presented for variables from ElementType
            {
                return true;
            }
            return false;
        }

        #endregion General Type Rules

        #region Element's members access

        //rules definition
        public override TypeKind UnderlyingTypeForPropertiesPresenter
        {
            get
            {
                // Lists of named element types present their members as compound;
                // anonymous-structure elements, or no element, use the base rule.
                if (ElementType != null && !(ElementType is AnonymousStructure))
                {
                    return TypeKind.Compound;
                }

                return base.UnderlyingTypeForPropertiesPresenter;
            }
        }

        #endregion Element's members access

        #region Validation & Type definition

        public override void ValidateTypeDefinition(Interfaces.IObject obj, PropertyDescriptor prop, Action<VerifyMessage> addMessage, bool recursive)
        {
            base.ValidateTypeDefinition(obj, prop, addMessage, recursive);

            // A missing element type produces the mandatory message, and validation stops there.
            if (ElementType == null)
            {
                addMessage(ElementTypePropertyDescriptor.GetMandatoryValidationMessage(this, obj, prop));
                return;
            }

            // Otherwise the element type's own definition is validated with the same object,
            // property and recursion flag.
            ElementType.ValidateTypeDefinition(obj, prop, addMessage, recursive);
        }
        #endregion Validation & Type definition

        #endregion IType

        #region Sanitize

        /// <summary>
        /// Restores the rule that an element type and a previous value are not both set. It logs
        /// the conflict and clears the previous value through the property, which also unregisters
        /// it from the ESpace.
        /// </summary>
        public void Sanitize()
        {
            if (ElementType != null && PreviousElementTypeValue != null)
            {
                this.GetGeneralLogger().LogOperation("Sanitize", $"(#918009) List Type \"{Name}\" has both [ElementType = {ElementType.Name}] and [PreviousElementTypeValue = {PreviousElementTypeValue?.ToString()}]");
                PreviousElementTypeValue = null;
            }
        }

        #endregion Sanitize

        #region SimplifiedDBModel

        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);

            if (ReferenceEquals(metadata, ElementTypePropertyMetadata))
            {
                // Each referer is asked to replace this list with itself. The loop runs over an
                // array copy, so it is unaffected if those calls change `Referers`.
                foreach (var referer in Referers.ToArray())
                {
                    referer.ReplaceReferences(this, this);
                }
            }
        }

        #endregion SimplifiedDBModel

        #region Xml Comparison Tree

        internal override bool CanFallbackToMatchByKey
        {
            get
            {
                // Matching for comparison may not fall back to the object key.
                return false;
            }
        }

        #endregion Xml Comparison Tree

        #region Signature references

        /// <summary>
        /// UniqueId is constant throughout the life of an object, even when IsLoaded==false.
        /// </summary>
        protected override Guid CalculateUniqueId()
        {
            // Derived entirely from the element type. A bound element uses its `UniqueId`. With no
            // element, a previous name used in reference is hashed into a Guid with the MD5
            // helper, so an unresolved list keeps an id tied to that name. With neither, the fixed
            // null-list id is used. An undefined inner id stays undefined. Otherwise
            // `GetUniqueIdentifierForList` derives the list id, so lists over the same element
            // share an id, which `ReplaceBySimilarType` relies on.
            Guid innerElementId;
            
            if (ElementType == null)
            {
                if (PreviousElementTypeValue == null)
                {
                    innerElementId = NullListUniqueId;
                }
                else
                {
                    innerElementId = BridaNia.RuntimeCommon.Cryptography.Insecure.MD5GuidHelper.ToGuidUsingDefaultEncoding(PreviousElementTypeValue.PreviousNameUsedInReference);
                }
            }
            else 
            {
                innerElementId = ElementType.UniqueId;
            }

            if (innerElementId == UndefinedUniqueId)
            {
                return UndefinedUniqueId;
            }

            return AnonymousStructureSpec.GetUniqueIdentifierForList(innerElementId);
        }

        public IEnumerable<AbstractNamedRecord> NamedRecordsInUse
        {
            get
            {
                // Delegates to the element type's named-record lookup.
                return ElementType.GetNamedRecordsInUse();
            }
        }

        #endregion Signature references

        #region MetaInformation

        /// <summary>
        /// A new referer changes the parent ESpace's verification and this list's compilation hash,
        /// which includes the keys of referring references through `ExtraSerialize`.
        /// </summary>
        internal override void OnAfterRefererAdded(IReferer referer)
        {
            base.OnAfterRefererAdded(referer);

            Parent.InvalidateSelfVerifyCache();
            
            InvalidateHashes(HashType.Compilation);
        }

        protected override void InvalidateDependentsOnRefererAddedOrRemoved()
        {
            base.InvalidateDependentsOnRefererAddedOrRemoved();

            // When the element is the singleton anonymous structure of a record, that record's
            // verification cache is also invalidated, since `CanBeDeleted` depends on the record
            // and on the referers.
            if (ElementType is AnonymousStructure structure && structure.RecordForWhichThisIsTheSingletonAnonymousStructure != null)
            {
                structure.RecordForWhichThisIsTheSingletonAnonymousStructure.InvalidateSelfVerifyCache();
            }
        }

        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            // Every referer sees the same display name, whatever the context.
            return DisplayName;
        }

        protected override MergeId InnerGetMergeId()
        {
            //when the type has not yet been loaded, we can't return the basic mergeid because the name does not exist, yet
            //this happens for list types referencing entities sources because the type is created before the entity
            return ElementType != null ? ElementType.GetMergeId().Append("List") : base.InnerGetMergeId();
        }

        #endregion MetaInformation

        #region ISignatureVisibleReferenceElement

        ObjectKey ISignatureVisibleReferenceElement.OriginalKey
        {
            // Computed from `UniqueId` on every read; assigning a value always throws.
            get { return ObjectKey.NewKey(UniqueId); }
            set { throw new InvalidOperationException(); } 
        }
        #endregion
    }
}
