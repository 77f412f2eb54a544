/*
 * Models an index declared on a reference entity: it holds one scalar, OriginalKey, and an ordered
 * sequence of ReferenceEntityIndexAttribute children. Instances come from the public constructors,
 * from the undo deserializer, or from the Kind factories, which use the key-only constructor for
 * loading and merging. Writes to the key and to the attribute sequence are first recorded through
 * Operations.CreateChangeField and then raise update events. Child adds and removes run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches before the collection events fire. Static
 * descriptor lists are built lazily and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model;

/// <summary>
/// Adds OriginalKey and the IndexAttributes collection to AbstractEntityIndex, and acts as parent
/// of its attributes through an explicit IParent implementation.
/// </summary>
public sealed class ReferenceEntityIndex : AbstractEntityIndex, IUserVisibleReferenceElement, ISignatureVisibleReferenceElement, IParent<ReferenceEntityIndexAttribute>
{
    /// <summary>
    /// Per-instance cache, filled on the first read of Properties.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    /// <summary>
    /// These three lists are static, so they are built once and shared by all instances;
    /// PropertyCollection builds the combined list under a lock.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    private ObjectKey _originalKey;
    /// <summary>
    /// Starts as an empty sequence so readers never see null before AddChild or
    /// InitializeCollectionDuringLoad installs a real sequence.
    /// </summary>
    private ISSSequence<ReferenceEntityIndexAttribute> _indexAttributes = Collections.EmptySequence<ReferenceEntityIndexAttribute>();

    /// <summary>
    /// These delegates read and write the raw field, so a recorded change can restore it without
    /// passing through SetOriginalKey and its update event.
    /// </summary>
    private static readonly Func<ReferenceEntityIndex, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
    private static readonly Action<ReferenceEntityIndex, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
    /// <summary>
    /// This metadata gates binary serialization, XML saving, merge skipping and the update event
    /// for the key.
    /// </summary>
    public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true);
    private static readonly Func<ReferenceEntityIndex, ISSSequence<ReferenceEntityIndexAttribute>> _indexAttributesGetter = obj => obj._indexAttributes;
    private static readonly Action<ReferenceEntityIndex, ISSSequence<ReferenceEntityIndexAttribute>> _indexAttributesSetter = (obj, val) => obj._indexAttributes = val;
    /// <summary>
    /// Identifies the IndexAttributes collection in serialization, merging, child lookup and update
    /// events.
    /// </summary>
    public static readonly CollectionMetadata IndexAttributesCollectionMetadata = new(CollectionIndex.IndexAttributes, "Attributes", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceEntityIndexAttribute.Kind));
    /// <summary>
    /// The descriptor's getter and setter go through OriginalKey, so edits made through it are
    /// recorded and raise updates.
    /// </summary>
    public static readonly PropertyDescriptor<ReferenceEntityIndex, ObjectKey> OriginalKeyPropertyDescriptor = new(new PropertyDescriptorInfo(PropertyType.IdKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null), o => OriginalKeyPropertyMetadata, obj => obj.OriginalKey, (obj, val) => obj.OriginalKey = val);

    public ReferenceEntityIndex(ReferenceEntity parent, string name, ObjectKey originalKey) : this((IParent<ReferenceEntityIndex>)parent, name, originalKey) { }

    /// <summary>
    /// The key is assigned through the property inside the write lock, and OnAfterInit runs only
    /// after the key has been set.
    /// </summary>
    public ReferenceEntityIndex(ServiceStudio.Model.Interfaces.IParent<ReferenceEntityIndex> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject, name)
    {
        _indexAttributes = Collections.EmptySequence<ReferenceEntityIndexAttribute>();
        EnterWriteLock();
        try
        {
            OriginalKey = originalKey;
            OnAfterInit();
        }
        finally
        {
            ExitWriteLock();
        }
    }

    /// <summary>
    /// Used only by the Kind factories; it leaves OriginalKey unset.
    /// </summary>
    private ReferenceEntityIndex(ObjectKey key) : base(key)
    {
        _indexAttributes = Collections.EmptySequence<ReferenceEntityIndexAttribute>();
    }

    /// <summary>
    /// Reads the key and then the attributes; a null sequence is swapped for the empty one so Count
    /// and IsEmpty stay callable.
    /// </summary>
    public ReferenceEntityIndex(IUndoDeserializer reader) : base(reader)
    {
        _indexAttributes = Collections.EmptySequence<ReferenceEntityIndexAttribute>();
        reader.Read(out _originalKey);
        reader.Read(out _indexAttributes);
        if (_indexAttributes == null)
            _indexAttributes = Collections.EmptySequence<ReferenceEntityIndexAttribute>();   
    }

    /// <summary>
    /// Each field is written only when the writer requests it through its metadata, so the written
    /// set can vary between calls.
    /// </summary>
    public override void Serialize(IBinarySerializer writer)
    {
        base.Serialize(writer);
        if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
            writer.Write(_originalKey);
        if (writer.ShouldSerialize(IndexAttributesCollectionMetadata))
            writer.Write(IndexAttributes);
    }
    
    /// <summary>
    /// Only the key is read here; the attributes arrive as children through InnerLoadChildren.
    /// </summary>
    public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
    {
        base.LoadCriticalPropertyAttributes(loader);
        _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
    }

    public override void SavePropertyAttributes(IXmlSerializer saver)
    {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
            saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
    }

    protected override void InnerLoadChildren(IXmlDeserializer loader)
    {
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(IndexAttributesCollectionMetadata))
            loader.LoadChildren(this, CollectionIndex.IndexAttributes);
    }

    public override void SaveChildren(IXmlSerializer saver)
    {
        base.SaveChildren(saver);
        if (saver.ShouldSave(this, IndexAttributesCollectionMetadata))
            saver.SaveChildren(this, IndexAttributesCollectionMetadata, IndexAttributes, IndexAttributes.Count);
    }

    /// <summary>
    /// Raises an update for the key only when the merge actually set it.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(OriginalKeyPropertyMetadata))
            OnPropertyUpdate(OriginalKeyPropertyMetadata);
    }

    #region Properties

    /// <summary>
    /// The equality check means that assigning the same key records nothing and raises no event.
    /// CreateChangeField runs before the assignment, while the field still holds the old key.
    /// </summary>
    private void SetOriginalKey(ObjectKey value, SetReason reason)
    {
        if (_originalKey != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                _originalKey = value;
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            finally { ExitWriteLock(); }
        }
    }

    public ObjectKey OriginalKey
    {
        get => _originalKey;
        set => SetOriginalKey(value, SetReason.PropertyChanged);
    }

    /// <summary>
    /// Built once per instance: the base descriptors followed by OriginalKey.
    /// </summary>
    public override IEnumerable<PropertyDescriptor> Properties => properties ??= CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { OriginalKeyPropertyDescriptor }).ToArray();

    public override PropertyDescriptor GetPropertyByName(string name)
    {
        if (name == OriginalKeyPropertyDescriptor.Name)
            return OriginalKeyPropertyDescriptor;
        return base.GetPropertyByName(name);
    }

    protected override void ValidateProperties(Action<VerifyMessage> addMessage)
    {
        base.ValidateProperties(addMessage);
        // OriginalKey is validated as mandatory.
        OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
    }

    /// <summary>
    /// Takes the foreign object's key unless the match skips it; a skipped key is added to
    /// skippedProperties instead. Because it goes through SetOriginalKey, the change is recorded
    /// and notified.
    /// </summary>
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
    {
        base.MergeRegularProperties(skippedProperties);
        var foreignObject = (ReferenceEntityIndex)Match.ForeignObject;
        if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            skippedProperties.Add(OriginalKeyPropertyMetadata);
        else
            SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
    }

    #endregion

    #region Parents

    public override bool IsMergeUnit => false;

    /// <summary>
    /// A direct cast, so a parent that is not a ReferenceEntity throws InvalidCastException.
    /// </summary>
    public ReferenceEntity Parent => (ReferenceEntity)GetParent();

    /// <summary>
    /// Double dispatch, so the action receives the typed parent and this index.
    /// </summary>
    public sealed override void Execute(ParentDependentAction action)
    {
        action.Execute(Parent, this);
    }

    #endregion

    #region Navigation

    public sealed override void Accept(Visitor visitor)
    {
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
    #endregion
    #region Children

    /// <summary>
    /// IndexAttributes is the only child collection.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> ChildCollections
    {
        get
        {
            yield return IndexAttributesCollectionMetadata;
        }
    }

    /// <summary>
    /// As an iterator, the body runs only when enumerated. For the three listed types it yields the
    /// attributes collection; for any other type it yields nothing and passes the type to
    /// CheckIfTypeIsInTypesForESpaceElementSelector.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
    {
        if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
        {
            yield return IndexAttributesCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return IndexAttributesCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IReferenceElement))
        {
            yield return IndexAttributesCollectionMetadata;
            yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// Returns the same answers as GetCollectionsThatMayHaveChildrenOfType for each type.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
    {
        if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
        {
            yield return IndexAttributesCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return IndexAttributesCollectionMetadata;
            yield break;
        }
        if (typeof(Type) == typeof(IReferenceElement))
        {
            yield return IndexAttributesCollectionMetadata;
            yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    public ISSSequence<ReferenceEntityIndexAttribute> IndexAttributes
    {
        get => _indexAttributes;
        // Records a change only when the reference differs. No update event is raised here, so
        // callers raise OnCollectionUpdate themselves.
        private set
        {
            if (_indexAttributes != value)
            {
                Operations.CreateChangeField(this, _indexAttributesGetter, _indexAttributesSetter);
                _indexAttributes = value;
            }
        }
    }

    /// <summary>
    /// Merges order only when the collection is not skipped and is not null; ChildMoved is raised
    /// only when MergeOrderWith reports a change.
    /// </summary>
    internal override void MergeSequencesOrder()
    {
        base.MergeSequencesOrder();
        var foreignObject = (ReferenceEntityIndex)Match.ForeignObject;
        if (!Match.SkipProperty(CollectionIndex.IndexAttributes) && IndexAttributes != null && IndexAttributes.MergeOrderWith(foreignObject.IndexAttributes))
            OnCollectionUpdate(IndexAttributesCollectionMetadata, UpdateReason.ChildMoved);
    }

    /// <summary>
    /// The attributes collection accepts only the ReferenceEntityIndexAttribute kind, and only when
    /// that kind allows this object as parent.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
        if (collectionIndex == CollectionIndex.IndexAttributes)
            return ReferenceEntityIndexAttribute.Kind.Instance == childKind && childKind.IsAllowedIn(this);
        return base.AcceptsKindInCollection(collectionIndex, childKind);
    }

    /// <summary>
    /// Returns the field as it is, so it may be the empty placeholder.
    /// </summary>
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
        if (collectionIndex == CollectionIndex.IndexAttributes)
            return _indexAttributes;
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }

    /// <summary>
    /// The current sequence must be read-only unless the feature flag allows collections that may
    /// hold system objects. An empty sequence is replaced by one sized to capacity. A non-empty one
    /// must hold only system-structure attributes, which are copied to the front of a larger
    /// sequence. Example: 2 system attributes and capacity 3 give a sequence of capacity 5 that
    /// starts with those 2.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
        if (collectionIndex == CollectionIndex.IndexAttributes)
        {
            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                _indexAttributes.IsReadOnly.MustBeTrue();
            else
                (_indexAttributes.IsReadOnly||collectionIndex.MayContainSystemObjects()).MustBeTrue();
            if (_indexAttributes.IsEmpty())
            {
                _indexAttributes = Collections.CreateSSSequence<ReferenceEntityIndexAttribute>(this, IndexAttributesCollectionMetadata, capacity);
                return;
            }
            _indexAttributes.All(x => x.FromSystemStructure).MustBeTrue();
            var collection = _indexAttributes;
            _indexAttributes = Collections.CreateSSSequence<ReferenceEntityIndexAttribute>(this, IndexAttributesCollectionMetadata, capacity + collection.Count);
            _indexAttributes.AddAll(collection);
            return;
        }
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }

    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
        if (collectionIndex == CollectionIndex.IndexAttributes)
            return IndexAttributes.IsEmpty();
        return base.ChildCollectionIsEmpty(collectionIndex);
    }

    /// <summary>
    /// Collections.Initialize's result is assigned through the private setter, so a replaced
    /// sequence is recorded. The add must succeed (AndCheckResult), and the child and collection
    /// events fire only after the scope-cache wrapper returns.
    /// </summary>
    void IParent<ReferenceEntityIndexAttribute>.AddChild(ReferenceEntityIndexAttribute child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
            IndexAttributes = Collections.Initialize(IndexAttributes, this, IndexAttributesCollectionMetadata);
            IndexAttributes.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(IndexAttributesCollectionMetadata, UpdateReason.ChildCreated);
    }

    /// <summary>
    /// The position is taken before removal because OnAfterChildRemoved needs the old index. Here
    /// the collection update fires before the after-removal hook, the reverse of AddChild.
    /// </summary>
    void IParent<ReferenceEntityIndexAttribute>.RemoveChild(ReferenceEntityIndexAttribute child)
    {
        var indexInParent = IndexAttributes.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => IndexAttributes.RemoveAt(indexInParent));
        OnCollectionUpdate(IndexAttributesCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
    }

    /// <summary>
    /// A change inside an attribute is reported as a ChildUpdated collection update on this index,
    /// passing through the original metadata and owner.
    /// </summary>
    void IParent<ReferenceEntityIndexAttribute>.OnChildUpdate(ReferenceEntityIndexAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        OnCollectionUpdate(IndexAttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ReferenceEntityIndexAttribute>.GetChildCollectionMetadata(ReferenceEntityIndexAttribute child)
    {
        return IndexAttributesCollectionMetadata;
    }

    ISSCollection<ReferenceEntityIndexAttribute> IParent<ReferenceEntityIndexAttribute>.GetChildCollection(ReferenceEntityIndexAttribute child)
    {
        return IndexAttributes;
    }

    /// <summary>
    /// Maps the attribute kind to its collection; any other kind is resolved by the base class.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
        if (kind == ReferenceEntityIndexAttribute.Kind.Instance)
            return IndexAttributesCollectionMetadata;
        return base.GetChildCollectionMetadataForKind(kind);
    }
    
    #endregion
    
    #region Descriptors

    /// <summary>
    /// Describes the element type for loading, merging and validation. IsAllowedInKind permits this
    /// element only under the ReferenceEntity kind, and only if the base check also passes.
    /// </summary>
    public sealed class Kind : AbstractEntityIndexKind<Kind>
    {
        public override string TagName => "ReferenceEntityIndex";
        public override string DisplayName => "Index";
        public override bool ExcludeFromAutoDoc => true;
        /// <summary>
        /// Both factories use the key-only constructor, so loaded or merged instances start with
        /// empty attributes and no key.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new ReferenceEntityIndex(key);
        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new ReferenceEntityIndex(key);
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) && parentKind == AbstractEntityKind<ReferenceEntity.Kind>.Instance;
        public override bool StoresTextResources => false;
        public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.ReferenceEntityIndex;

        /// <summary>
        /// Name is paired with its default metadata; the other three descriptors are paired with
        /// their own metadata.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
        {
            get
            {
                yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadataDefault);
                yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                yield return Pair.Create((PropertyDescriptor)UniquePropertyDescriptor, UniquePropertyMetadata);
                yield return Pair.Create((PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
            }
        }

        /// <summary>
        /// Declares no runtime properties.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

        public override IEnumerable<CollectionMetadata> Children
        {
            get
            {
                yield return IndexAttributesCollectionMetadata;
            }
        }
    }

    /// <summary>
    /// A static list built on first access and shared by all instances; it wraps IndexAttributes as
    /// a property-like descriptor.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ??= new List<IPropertyDescriptor>
    {
        OriginalKeyPropertyDescriptor,
        new ChildrenWrapperPropertyDescriptor(CollectionIndex.IndexAttributes, "IndexAttributes")
    };

    /// <summary>
    /// Locking on the type object serializes the first build across threads. The combined list is
    /// Name, Description and Unique, then the specific descriptors, and CustomizePropertiesOrder
    /// may then reorder it. Every caller receives the same list instance.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection
    {
        get
        {
            lock (typeof(ReferenceEntityIndex))
            {
                inheritedProperties ??= new List<IPropertyDescriptor>
                {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    UniquePropertyDescriptor
                };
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

    public sealed override AbstractEntityIndexKind AbstractEntityIndexKind => AbstractEntityIndexKind<Kind>.Instance;
    #endregion
    #region Scope

    /// <summary>
    /// Each call creates a new scope entry bound to the parent, the context and this index.
    /// </summary>
    public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
    {
        return new ReferenceEntityIndexScopeEntry(parent, context, this);
    }

    protected override ScopeCache CreateTopLevelScopeEntriesCache()
    {
        return new ReferenceEntityIndexScopeCache(this);
    }

    /// <summary>
    /// Adds no entries beyond those of the base cache.
    /// </summary>
    private class ReferenceEntityIndexScopeCache : AbstractEntityIndexScopeCache
    {
        private new ReferenceEntityIndex Owner => (ReferenceEntityIndex)owner;

        public ReferenceEntityIndexScopeCache(ReferenceEntityIndex owner) : base(owner) { }

        protected override void AddEntries()
        {
            base.AddEntries();
        }
    }

    private class ReferenceEntityIndexScopeEntry : AbstractEntityIndexScopeEntry
    {
        private new ReferenceEntityIndex Owner => (ReferenceEntityIndex)OwnerObject;

        public ReferenceEntityIndexScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceEntityIndex owner) : base(parent, context, owner)
        {
        }
    }
    #endregion
    
    /// <summary>
    /// Exposes the attributes as the base attribute type through a lazy cast over the live
    /// sequence.
    /// </summary>
    public override IEnumerable<AbstractEntityIndexAttribute> GetIndexAttributes()
    {
        return IndexAttributes.Cast<AbstractEntityIndexAttribute>();
    }

}
