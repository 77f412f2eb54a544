/*
 * Models one static record of a meta entity, which owns two child collections: attribute values
 * and metadata. The nested Kind describes the type to the framework. It creates instances for
 * loading and merging, allows the record only under the meta entity kind, and lists the Name and
 * Folder properties and the two collections. Children arrive through the two IParent
 * implementations or through load, binary undo deserialization and merge, and each route ends in
 * OnCollectionUpdate notifications. Both collections start as shared empty placeholders and are
 * swapped for real collections on first add or during load. Property-panel descriptor lists are
 * built lazily into static caches that all instances share.
 */
using System; using System.Collections; using System.Collections.Generic; using System.Linq;
using System.Linq.Expressions; using System.Xml;
using Common = ServiceStudio.Common;
using C5;
using BridaNia.Communication;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Rest;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon; using BridaNia.ServiceStudio.Encryption; using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
/// <summary>
/// Class representing a Static Record of an Enumerate
/// </summary>
public sealed partial class MetaStaticRecord : AbstractStaticRecord, IParent<MetaStaticRecordAttributeValue>, IParent<AbstractMetadata> {
    /// <summary>
    /// Starts as the shared empty placeholder. AddChild or InitializeCollectionDuringLoad replaces
    /// it with a real collection, and the undo constructor restores the placeholder when it reads
    /// null.
    /// </summary>
    private ISSCollection<MetaStaticRecordAttributeValue> _attributeValues = Collections.EmptyCollection<MetaStaticRecordAttributeValue>();
    /// <summary>
    /// Ordered sequence of metadata children, unlike the unordered attribute values. It also starts
    /// as the empty placeholder and is reordered during merge by MergeSequencesOrder.
    /// </summary>
    private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
    /// <summary>
    /// Static caches built on first use and shared by every MetaStaticRecord. Once they are set
    /// they are never rebuilt.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    public sealed class Kind : AbstractStaticRecordKind<MetaStaticRecord.Kind> {
        public override string TagName {
            get {
                return "MetaStaticRecord";
            }
        }
        public override string DisplayName {
            get {
                return "Record";
            }
        }
        public override bool ExcludeFromAutoDoc {
            get {
                return true;
            }
        }
        /// <summary>
        /// Loader and merge both build a bare record from its key through the private constructor,
        /// which skips OnAfterInit and the write lock.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
            return new MetaStaticRecord(key);
        }
        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
            return new MetaStaticRecord(key);
        }
        /// <summary>
        /// The parent kind must pass the base check and also be the exact MetaEntity kind instance
        /// (reference comparison), so no other entity kind can hold this record.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
            return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractEntityKind<MetaEntity.Kind>.Instance);
        }
        public override bool IsCompilationUnit {
            get {
                return false;
            }
        }
        public override bool StoresTextResources {
            get {
                return false;
            }
        }
        public override bool GenerateScriptingMetadata {
            get {
                return false;
            }
        }
        public override SoftwareUnitClass SoftwareUnitClass {
            get {
                return SoftwareUnitClass.Artifact;
            }
        }
        /// <summary>
        /// Only Name and Folder are declared as editable properties for this kind.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
            get {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
            }
        }

        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
            get {
                return Enumerable.Empty<Triplet<string, bool, string>>();
            }
        }
        /// <summary>
        /// The children are listed as attribute values first, then metadata, the same order
        /// ChildCollections and the property descriptors use.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children {
            get {
                yield return AttributeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }
    }

    /// <summary>
    /// MetaStaticRecord attached to an Entity.
    /// </summary>
    /// <param name="parent"> The entity the record is attached to.</param>
    /// <param name="name"> Name given to the EnumerateRecord </param>
    public MetaStaticRecord(MetaEntity parent, string name) : this((IParent<MetaStaticRecord>)parent, name) {

      }

    /// <summary>
    /// Creates a record under a parent and runs OnAfterInit while holding the object's write lock.
    /// The finally block releases the lock even if initialisation throws.
    /// </summary>
    public MetaStaticRecord(IParent<MetaStaticRecord> parent, string name) : base(parent.AsAbstractObject, name)
    {
        _attributeValues = Collections.EmptyCollection<MetaStaticRecordAttributeValue>();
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

    private MetaStaticRecord(ObjectKey key) : base(key) {
    _attributeValues = Collections.EmptyCollection<MetaStaticRecordAttributeValue>();
    _metadata = Collections.EmptySequence<AbstractMetadata>();
    }

    /// <summary>
    /// Adds an attribute value. The collection swap and the Add run inside
    /// DoModelChangeAffectingScopeCaches, with isLazyLoading forwarded. The added-child and
    /// collection-created notifications fire only after that block finishes.
    /// </summary>
    void IParent<MetaStaticRecordAttributeValue>.AddChild(MetaStaticRecordAttributeValue child, bool isLazyLoading) {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
        // Collections.Initialize returns the collection to use. Because the AttributeValues setter
        // compares references, a field change is recorded only when a different instance comes
        // back, as on the first add over the empty placeholder.
        AttributeValues = Collections.Initialize<MetaStaticRecordAttributeValue>(AttributeValues, this, AttributeValuesCollectionMetadata, null);
        DebugExtensions.AndCheckResult(AttributeValues.Add(child));
      });
      OnAfterChildAdded(child);
      OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildCreated);
    }

    void IParent<MetaStaticRecordAttributeValue>.RemoveChild(MetaStaticRecordAttributeValue child) {
      // No position is looked up for attribute values, so OnAfterChildRemoved receives -1. The
      // Metadata removal below passes the real index instead.
      int indexInParent = -1;
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
        DebugExtensions.AndCheckResult(AttributeValues.Remove(child));
      });
      // For removal the collection-deleted notification fires before OnAfterChildRemoved, the
      // reverse of the order used when adding.
      OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildDeleted);
      OnAfterChildRemoved(child, indexInParent);
    }

    /// <summary>
    /// A change inside a child is reported as a ChildUpdated change of the whole collection. The
    /// original change metadata, its owner and the change-tracking flag are passed through
    /// unchanged.
    /// </summary>
    void IParent<MetaStaticRecordAttributeValue>.OnChildUpdate(MetaStaticRecordAttributeValue child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<MetaStaticRecordAttributeValue>.GetChildCollectionMetadata(MetaStaticRecordAttributeValue child) {
      return AttributeValuesCollectionMetadata;
    }

    ISSCollection<MetaStaticRecordAttributeValue> IParent<MetaStaticRecordAttributeValue>.GetChildCollection(MetaStaticRecordAttributeValue child) {
      return AttributeValues;
    }

    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
        Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata, null);
        DebugExtensions.AndCheckResult(Metadata.Add(child));
      });
      OnAfterChildAdded(child);
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
    }

    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
      // The index is taken before the removal so it can be handed to OnAfterChildRemoved
      // afterwards, and the child is removed by position rather than by value.
      int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
        Metadata.RemoveAt(indexInParent);
      });
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
      OnAfterChildRemoved(child, indexInParent);
    }

    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
      return MetadataCollectionMetadata;
    }

    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
      return Metadata;
    }

    /// <summary>
    /// Maps a child kind to its collection. The exact attribute-value kind goes to AttributeValues,
    /// and any metadata kind goes to Metadata. All other kinds are resolved by the base class.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
      if (ReferenceEquals(kind, AbstractStaticRecordAttributeValueKind<MetaStaticRecordAttributeValue.Kind>.Instance)) {
        return AttributeValuesCollectionMetadata;
      }
      if (kind is AbstractMetadataKind) {
        return MetadataCollectionMetadata;
      }
      return base.GetChildCollectionMetadataForKind(kind);
    }

    public sealed override AbstractStaticRecordKind AbstractStaticRecordKind {
      get {
        return AbstractStaticRecordKind<Kind>.Instance;
      }
    }

    public override bool IsMetaObject {
      get {
        return true;
      }
    }

    /// <summary>
    /// Casts the generic parent, so it throws InvalidCastException if the record sits under
    /// anything other than a MetaEntity.
    /// </summary>
    public MetaEntity Parent { get { return (MetaEntity)GetParent(); } }

    /// <summary>
    /// Hands the action both the owning entity and this record.
    /// </summary>
    public sealed override void Execute(ParentDependentAction action) {
      action.Execute(Parent, this);
    }

    public sealed override void Accept(Visitor visitor) {
      visitor.Visit(this);
    }

    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
      return visitor.OnEnter(this);
    }

    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
      visitor.OnExit(this);
    }

    /// <summary>
    /// Answers which collections may hold descendants of the requested type. IIntermediateObject
    /// gets both collections, while IObjectWithMetadata gets only AttributeValues. Any other type
    /// yields nothing and goes to CheckIfTypeIsInTypesForESpaceElementSelector instead.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
      if (typeof(Type) == typeof(IIntermediateObject)) {
        yield return AttributeValuesCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(IObjectWithMetadata)) {
        yield return AttributeValuesCollectionMetadata;
        yield break;
      }

      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// Gives the same answer as the method above for the direct-children question, since neither
    /// collection nests further collections here.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
      if (typeof(Type) == typeof(IIntermediateObject)) {
        yield return AttributeValuesCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(IObjectWithMetadata)) {
        yield return AttributeValuesCollectionMetadata;
        yield break;
      }

      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// Static accessor pair that Operations.CreateChangeField uses to read and restore the field on
    /// a given record without a per-instance closure.
    /// </summary>
    private static readonly Func<MetaStaticRecord, ISSCollection<MetaStaticRecordAttributeValue>> _attributeValuesGetter = obj => obj._attributeValues;
    private static readonly Action<MetaStaticRecord, ISSCollection<MetaStaticRecordAttributeValue>> _attributeValuesSetter = (obj, val) => { obj._attributeValues = val; };
    /// <summary>
    /// <para>Collection for child AttributeValues</para>
    /// See also:
    /// <seealso cref="MetaStaticRecordAttributeValue"/>.
    /// </summary>
    public ISSCollection<MetaStaticRecordAttributeValue> AttributeValues {
      get {
        return _attributeValues;
      }
      private set {
          if (!ReferenceEquals(_attributeValues, value)) {
            // Records the change through the accessor pair before the field is overwritten.
            // Assigning the same instance records nothing.
            Operations.CreateChangeField(this, _attributeValuesGetter, _attributeValuesSetter);
            _attributeValues = value;
          }
      }
    }
    /// <summary>
    /// Metadata for the attribute-value collection, with the children wrapper named
    /// "AttributeValues" and no sequence-order merge.
    /// </summary>
    public static readonly CollectionMetadata AttributeValuesCollectionMetadata = new CollectionMetadata(/*collectionIndex:*/ CollectionIndex.AttributeValues, /*childrenWrapperName:*/ "AttributeValues", /*isAggregation:*/ false, /*skipChildrenMerge:*/ false, /*mergeSequencesOrder:*/ false, /*isDependentCollection:*/ false, /*excludeFromCheckIn:*/ false, /*hasSpecificModelFeature:*/ false, /*childCollectionIsOmittable:*/ false, /*featureName:*/ null, /*featureValue:*/ "All", /*ignoreReference:*/ false, /*childKind:*/ typeof(MetaStaticRecordAttributeValue.Kind), false, false, false, false, false, false, false, false, false, false);
    private static readonly Func<MetaStaticRecord, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
    private static readonly Action<MetaStaticRecord, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };
    /// <summary>
    /// <para>Sequence for child Metadata</para>
    /// See also:
    /// <seealso cref="AbstractMetadata"/>.
    /// </summary>
    public ISSSequence<AbstractMetadata> Metadata {
      get {
        return _metadata;
      }
      private set {
          if (!ReferenceEquals(_metadata, value)) {
            Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
            _metadata = value;
          }
      }
    }
    /// <summary>
    /// Metadata for the metadata sequence. mergeSequencesOrder is true here, which is why
    /// MergeSequencesOrder reorders only this collection.
    /// </summary>
    public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(/*collectionIndex:*/ CollectionIndex.Metadata, /*childrenWrapperName:*/ null, /*isAggregation:*/ false, /*skipChildrenMerge:*/ false, /*mergeSequencesOrder:*/ true, /*isDependentCollection:*/ false, /*excludeFromCheckIn:*/ false, /*hasSpecificModelFeature:*/ false, /*childCollectionIsOmittable:*/ false, /*featureName:*/ null, /*featureValue:*/ "All", /*ignoreReference:*/ false, /*childKind:*/ typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

    /// <summary>
    /// Runs after the base merge step and aligns the order of Metadata with the matched foreign
    /// record. The step is skipped when the match says to skip the Metadata property. ChildMoved is
    /// raised only when MergeOrderWith reports that the order actually changed.
    /// </summary>
    internal override void MergeSequencesOrder() {
      base.MergeSequencesOrder();

      var foreignMetaStaticRecord = (MetaStaticRecord)Match.ForeignObject;

      if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignMetaStaticRecord.Metadata)) {
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
      }
    }

    public sealed override IEnumerable<CollectionMetadata> ChildCollections {
      get {
        yield return AttributeValuesCollectionMetadata;
        yield return MetadataCollectionMetadata;
      }
    }

    /// <summary>
    /// AttributeValues accepts only the exact attribute-value kind, and Metadata accepts any
    /// metadata kind. In both cases the child kind must also agree through IsAllowedIn(this).
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
      switch(collectionIndex) {
      case CollectionIndex.AttributeValues:
        return childKind == AbstractStaticRecordAttributeValueKind<MetaStaticRecordAttributeValue.Kind>.Instance && childKind.IsAllowedIn(this);
      case CollectionIndex.Metadata:
        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
      default:
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }
    }

    /// <summary>
    /// Returns the raw fields, which may still be the empty placeholders, and ignores
    /// skipUnloadedObjects for both of this class's collections.
    /// </summary>
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
      switch(collectionIndex) {
      case CollectionIndex.AttributeValues:
        return _attributeValues;
      case CollectionIndex.Metadata:
        return _metadata;
      default:
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }
    }

    /// <summary>
    /// Prepares a collection before the loader fills it. Normally the field must still be a
    /// read-only placeholder. When the feature flag allows it, the field may instead already hold
    /// system objects.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
      switch(collectionIndex) {
      case CollectionIndex.AttributeValues:
        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
          DebugExtensions.MustBeTrue(_attributeValues.IsReadOnly);
        }
        else {
          DebugExtensions.MustBeTrue(_attributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects());
        }

        // The empty case allocates a collection with exactly the loader's capacity.
        if (Collections.IsEmpty(_attributeValues)) {
          _attributeValues = Collections.CreateSSCollection<MetaStaticRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity);
        } else {
          // Only children from the system structure may exist before loading. They are copied into
          // a new collection sized for both groups: with capacity 3 and 2 existing system values,
          // the new collection gets capacity 5 and starts with those 2.
          DebugExtensions.MustBeTrue(_attributeValues.All(x => x.FromSystemStructure));

          var list = _attributeValues;
          _attributeValues = Collections.CreateSSCollection<MetaStaticRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity + list.Count);
          _attributeValues.AddAll(list);
        }
        break;
      case CollectionIndex.Metadata:
        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
          DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
        }
        else {
          DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
        }

        // The same steps apply to the metadata sequence, which keeps the existing system items
        // first, in their current order.
        if (Collections.IsEmpty(_metadata)) {
          _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
        } else {
          DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

          var list = _metadata;
          _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + list.Count);
          _metadata.AddAll(list);
        }
        break;
      default:
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        break;
      }
    }

    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
      switch(collectionIndex) {
      case CollectionIndex.AttributeValues:
        return Collections.IsEmpty(AttributeValues);
      case CollectionIndex.Metadata:
        return Collections.IsEmpty(Metadata);
      default:
        return base.ChildCollectionIsEmpty(collectionIndex);
      }
    }

    /// <summary>
    /// Rebuilds a record from undo data by reading attribute values and then metadata, the same
    /// order Serialize writes them. A null read is replaced by the empty placeholder so the getters
    /// never return null.
    /// </summary>
    public MetaStaticRecord (IUndoDeserializer reader) : base(reader) {
      _attributeValues = Collections.EmptyCollection<MetaStaticRecordAttributeValue>();
      _metadata = Collections.EmptySequence<AbstractMetadata>();
      ((IBinaryDeserializer)reader).Read(out _attributeValues);
      if (_attributeValues == null) {
        _attributeValues = Collections.EmptyCollection<MetaStaticRecordAttributeValue>();
      }
      ((IBinaryDeserializer)reader).Read(out _metadata);
      if (_metadata == null) {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
      }
    }

    /// <summary>
    /// Writes the base state and then each collection, but only the ones the writer asks for
    /// through ShouldSerialize.
    /// </summary>
    public override void Serialize(IBinarySerializer writer) {
      base.Serialize(writer);
      if (writer.ShouldSerialize(AttributeValuesCollectionMetadata)) {
        writer.Write(AttributeValues);
      }
      if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
        writer.Write(Metadata);
      }
    }

    /// <summary>
    /// Loads XML children after the base class, one collection at a time, and only for the
    /// collections the loader accepts.
    /// </summary>
    protected override void InnerLoadChildren(IXmlDeserializer loader) {
      base.InnerLoadChildren(loader);
      if (loader.ShouldLoad(AttributeValuesCollectionMetadata)) {
        loader.LoadChildren(this, CollectionIndex.AttributeValues);
      }
      if (loader.ShouldLoad(MetadataCollectionMetadata)) {
        loader.LoadChildren(this, CollectionIndex.Metadata);
      }
    }

    public override void SaveChildren(IXmlSerializer saver) {
      base.SaveChildren(saver);
      if (saver.ShouldSave(this, AttributeValuesCollectionMetadata)) {
        // Attribute values are saved sorted by AttributeIndex, so the XML order follows attribute
        // positions rather than insertion order. Metadata is saved in its own sequence order.
        saver.SaveChildren(this, AttributeValuesCollectionMetadata, AttributeValues.OrderBy(o => o.AttributeIndex), AttributeValues.Count);
      }
      if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
        saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
      }
    }

    #region Scopes
    /// <summary>
    /// A static record is never excluded from scope, whatever the context or the property being
    /// edited.
    /// </summary>
    protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
      return false;
    }

    /// <summary>
    /// Each scope lookup wraps this record in a new MetaStaticRecordScopeEntry with the given
    /// parent and context.
    /// </summary>
    public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
      return new MetaStaticRecordScopeEntry(parent, context, this);
    }

    protected override ScopeCache CreateTopLevelScopeEntriesCache() {
      return new MetaStaticRecordScopeCache(this);
    }

    private class MetaStaticRecordScopeCache : AbstractStaticRecordScopeCache {
      MetaStaticRecord Owner { get { return (MetaStaticRecord)owner; } }
      public MetaStaticRecordScopeCache(MetaStaticRecord owner)
        : base(owner) {}

      /// <summary>
      /// Adds no entries beyond those of the base record cache.
      /// </summary>
      protected override void AddEntries() {
        base.AddEntries();
      }
    }

    private class MetaStaticRecordScopeEntry : AbstractStaticRecordScopeEntry {
      MetaStaticRecord Owner { get { return (MetaStaticRecord)OwnerObject; } }
      public MetaStaticRecordScopeEntry(ScopeEntry parent, AbstractObject context, MetaStaticRecord owner) : base(parent, context, owner) {
      }
    }
    #endregion // Scopes

    #region PropertiesControls
    /// <summary>
    /// Holds one children-wrapper descriptor per collection, AttributeValues then Metadata, built
    /// on first read and shared by all instances.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection {
      get {
        if (specificProperties == null) {
          specificProperties = new List<IPropertyDescriptor> { new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributeValues, "AttributeValues"), new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") };
        }
        return specificProperties;
      }
    }
    protected override List<IPropertyDescriptor> PropertyCollection {
      get {
        // Locks on the type so all instances share one build of the static lists. The combined
        // list starts with Name and then adds the two collection wrappers.
        // CustomizePropertiesOrder may then rearrange it, and the result is cached for every later
        // call.
        lock (typeof(MetaStaticRecord)) {
          if (inheritedProperties == null) {
            inheritedProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor };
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
    #endregion //PropertiesControls

    /// <summary>
    /// Records a usage of the ElementsMetadata feature once if any metadata child has a kind whose
    /// model feature is missing or is a different feature.
    /// </summary>
    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
      base.InnerAddModelFeaturesUsages(addUsage);
      if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
        addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
      }
    }
    
    /// <summary>
    /// Exposes the attribute values through the base attribute-value type, as a lazy cast over the
    /// live collection.
    /// </summary>
    public override IEnumerable<AbstractAttributeValue> GetAttributeValues() {
      return AttributeValues.Cast<AbstractAttributeValue>();
    }

    /// <summary>
    /// Casts the entity to IParent&lt;MetaStaticRecord&gt;, so the explicit cast throws
    /// InvalidCastException for an entity that does not implement it.
    /// </summary>
    public  MetaStaticRecord (AbstractReferenceableEntity parent, ObjectKey key, string name)
      : this((IParent<MetaStaticRecord>)parent, key, name) {}

    /// <summary>
    /// Same as the name-only constructor but with a caller-supplied key. It starts from the empty
    /// placeholders and runs OnAfterInit under the write lock.
    /// </summary>
    internal MetaStaticRecord(IParent<MetaStaticRecord> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
    {
        _attributeValues = Collections.EmptyCollection<MetaStaticRecordAttributeValue>();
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
  }
}
