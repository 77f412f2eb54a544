/*
 * Defines two model nodes as nested partial classes of Nodes. ApplicationPhone holds a name, a
 * description and a child collection of metadata objects, and its static constructor builds the
 * metadata and descriptors that the binary undo serializer, the XML loader and saver, merging and
 * change notifications all use. GoToSMSDestination holds a reference to an ISMSDestinationWithUrl
 * and registers itself as a referer of that target. When the reference is cleared by replacement,
 * it keeps a PreviousValue so its name and display name can still be shown. Both classes route
 * every field change through a write lock, an undo record and a property-update notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Merge;

namespace ServiceStudio.Model;

public static partial class Nodes {

  public sealed partial class ApplicationPhone : AbstractNode, IServerScreenFlowNode, IObjectWithDescription, IObjectWithWritableName, IParent<AbstractMetadata> {
    /// <summary>
    /// Assigned once in the static constructor; each delegate reads or writes the backing field
    /// directly, with no locking, undo record or notification.
    /// </summary>
    private static readonly Func<ApplicationPhone, string> _nameGetter;
    private static readonly Func<ApplicationPhone, string> _descriptionGetter;
    private static readonly Func<ApplicationPhone, ISSSequence<AbstractMetadata>> _metadataGetter;
    private static readonly Action<ApplicationPhone, string> _nameSetter;
    private static readonly Action<ApplicationPhone, string> _descriptionSetter;
    private static readonly Action<ApplicationPhone, ISSSequence<AbstractMetadata>> _metadataSetter;
    /// <summary>
    /// Identifies each property or collection to the serializer, XML saver, merge code and update
    /// events; created in the static constructor before any instance exists.
    /// </summary>
    public static readonly PropertyMetadata NamePropertyMetadata;
    public static readonly PropertyMetadata DescriptionPropertyMetadata;
    public static readonly CollectionMetadata MetadataCollectionMetadata;
    public static readonly NamePropertyDescriptor<ApplicationPhone> NamePropertyDescriptor;
    public static readonly DescriptionPropertyDescriptor<ApplicationPhone> DescriptionPropertyDescriptor;
    /// <summary>
    /// Lazily filled caches shared by all instances: specificProperties by
    /// SpecificPropertyCollection, the other two by PropertyCollection under a type lock.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    #region Constructors

    /// <summary>
    /// Partial hook with no body here; only the constructors that take a name call it, inside the
    /// write lock and after the name is set, while the key-only and deserializing constructors skip
    /// it.
    /// </summary>
    partial void OnAfterInit();

    /// <summary>
    /// The typed overloads cast their parent to IParent&lt;AbstractNode&gt; and forward to the
    /// general constructor.
    /// </summary>
    public ApplicationPhone(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) { }

    public ApplicationPhone(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) { }

    public ApplicationPhone(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) { }

    public ApplicationPhone(IParent<AbstractNode> parent, string name) : base(parent) {
      // Starts with an empty sequence so Metadata is never null before children are loaded or
      // added.
      _metadata = Collections.EmptySequence<AbstractMetadata>();

      // The name is set under the write lock, and the finally block releases the lock even if
      // SetName or the hook throws.
      EnterWriteLock();
      try {
        SetName(name);

        OnAfterInit();
      } finally {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Creates an object from a key only: no name is set and OnAfterInit is not called.
    /// </summary>
    private ApplicationPhone(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
      _metadata = Collections.EmptySequence<AbstractMetadata>();
    }

    /// <summary>
    /// Same steps as the public constructor, but with an explicit key passed to the base.
    /// </summary>
    [ModelAPIConstructorAttribute]
    internal ApplicationPhone(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, String name) : base(parent, key) {
      _metadata = Collections.EmptySequence<AbstractMetadata>();

      EnterWriteLock();
      try {
        SetName(name);

        OnAfterInit();
      } finally {
        ExitWriteLock();
      }
    }

    #endregion
    #region Compiler-generated constructors and deserializers

    /// <summary>
    /// Deserializing constructor for ApplicationPhone.
    /// </summary>
    /// <remarks>Do NOT call OnAfterInit method.</remarks>
    /// <param name="reader">Deserializer instance.</param>
    public ApplicationPhone(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
      // The reads must follow the order in which Serialize writes: name, then description, then
      // metadata.
      _metadata = Collections.EmptySequence<AbstractMetadata>();
      reader.Read(out _name);
      reader.Read(out _description);

      reader.Read(out _metadata);

      // A null read result is replaced by the empty sequence, so Metadata stays non-null.
      if (_metadata == null) {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
      }
    }

    #endregion
    #region Child collections

    /// <summary>
    /// During load, swaps the placeholder metadata sequence for a writable one sized for the
    /// incoming children; the debug checks expect the placeholder to be read-only, or, with the
    /// feature flag on, allow a collection that may hold system objects.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
      if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata) {
        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
          global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
        } else {
          global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
        }
        // With no existing entries, a fresh sequence of the requested capacity is enough.
        if (Collections.IsEmpty<AbstractMetadata>(_metadata)) {
          _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
          return;
        }
        // Existing entries must all be from the system structure; they are copied into a larger
        // sequence, so capacity 3 with 2 system entries gives room for 5.
        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(static x => x.FromSystemStructure));
        ISSSequence<AbstractMetadata> systemMetadata = _metadata;
        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
        ((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(systemMetadata);
        return;
      }
      // Other collection indexes are handled by the base class.
      base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }

    public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
      if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata) {
        return Collections.IsEmpty<AbstractMetadata>(Metadata);
      }
      return base.ChildCollectionIsEmpty(collectionIndex);
    }

    /// <summary>
    /// Initialize is applied first so the add goes into an initialized, writable collection; the
    /// add runs inside DoModelChangeAffectingScopeCaches with the lazy-loading flag, and
    /// notifications are sent only after the change.
    /// </summary>
    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
        Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata, null);
        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
      });
      OnAfterChildAdded(child);
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
      // The index is taken before removal so OnAfterChildRemoved receives the child's former
      // position; here the collection event fires before that hook, the reverse of AddChild.
      int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).IndexOf(child));
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
        ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
      });
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      OnAfterChildRemoved(child, indexInParent);
    }

    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      // A change inside a child is reported as an update of the Metadata collection, passing the
      // original change details and tracking flag through.
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    /// <summary>
    /// There is one child collection, so the child argument is not needed to choose it.
    /// </summary>
    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
      return MetadataCollectionMetadata;
    }

    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
      return Metadata;
    }

    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
      // Any kind deriving from AbstractMetadataKind belongs in the Metadata collection; other
      // kinds are resolved by the base.
      if (kind is AbstractMetadataKind) {
        return MetadataCollectionMetadata;
      }
      return base.GetChildCollectionMetadataForKind(kind);
    }

    #endregion
    #region Serializer

    /// <remarks>
    /// Do NOT serialize read-only properties value.
    /// </remarks>
    /// <param name="writer">Serializer instance.</param>
    public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
      // Base fields come first; each field here is written only when ShouldSerialize allows it, in
      // the same order the deserializing constructor reads.
      base.Serialize(writer);
      if (writer.ShouldSerialize(NamePropertyMetadata)) {
        writer.Write(_name);
      }
      if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
        writer.Write(_description);
      }

      if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
        writer.Write(this.Metadata);
      }
    }

    #endregion

    /// <summary>
    /// Load all properties from attributes (overriden properties call base).
    /// </summary>
    /// <param name="loader"></param>
    public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
      base.LoadPropertyAttributes(loader);
      // Fields are assigned directly rather than through SetName, so loading creates no undo
      // record and raises no update events.
      _name = loader.GetString(NamePropertyMetadata);
      _description = loader.GetString(DescriptionPropertyMetadata);
    }

    /// <summary>
    /// Save all properties to attributes (overriden properties call base).
    /// </summary>
    /// <param name="saver"></param>
    public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
      base.SavePropertyAttributes(saver);
      // Each attribute is written only when the saver decides the property should be saved.
      if (saver.ShouldSave(this, NamePropertyMetadata)) {
        saver.AddAttribute(NamePropertyMetadata, _name);
      }
      if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
        saver.AddAttribute(DescriptionPropertyMetadata, _description);
      }
    }

    /// <summary>
    /// Load all children from xml (overriden properties call base).
    /// </summary>
    /// <param name="loader"></param>
    protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
      base.InnerLoadChildren(loader);
      // Metadata children are loaded only when the loader accepts that collection.
      if (loader.ShouldLoad(MetadataCollectionMetadata)) {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
      }
    }

    /// <summary>
    /// Save all children to xml.
    /// </summary>
    /// <param name="saver"></param>
    public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
      base.SaveChildren(saver);
      if (saver.ShouldSave(this, Nodes.ApplicationPhone.MetadataCollectionMetadata)) {
        // Passes the current count with the children so the saver knows how many to write.
        saver.SaveChildren(this, Nodes.ApplicationPhone.MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
      }
    }

    /// <summary>
    /// Common method to call events
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
      // After a merge, raises an update only for those properties that wasSet reports as changed.
      base.CallEventsForMergedProperties(wasSet);
      if (wasSet(NamePropertyMetadata)) {
        OnPropertyUpdate(NamePropertyMetadata);
      }
      if (wasSet(DescriptionPropertyMetadata)) {
        OnPropertyUpdate(DescriptionPropertyMetadata);
      }
    }

    /// <summary>
    /// Merge all properties from foreign object to local.
    /// </summary>
    /// <param name="skippedProperties">Properties skipped during update</param>
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
      base.MergeRegularProperties(skippedProperties);
      // Match.ForeignObject must be an ApplicationPhone; properties the match skips are collected
      // for the caller, the rest are copied with SetReason.Merge.
      ApplicationPhone otherObj = (ApplicationPhone)Match.ForeignObject;
      if (Match.SkipProperty(NamePropertyMetadata)) {
        skippedProperties.Add(NamePropertyMetadata);
      } else {
        SetName(otherObj.Name, SetReason.Merge);
      }
      if (Match.SkipProperty(DescriptionPropertyMetadata)) {
        skippedProperties.Add(DescriptionPropertyMetadata);
      } else {
        SetDescription(otherObj.Description, SetReason.Merge);
      }
    }

    #region Scope

    /// <summary>
    /// Scope lookups for this node use dedicated entry and cache types.
    /// </summary>
    public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new ApplicationPhoneScopeEntry(parent, context, this);

    protected override ScopeCache CreateTopLevelScopeEntriesCache() => new ApplicationPhoneScopeCache(this);

    #endregion

    #region IObjectWithWritableName

    /// <inheritdoc />
    bool IObjectWithWritableName.NameIsOptional => false;

    /// <inheritdoc />
    PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

    #region IObjectWithDescription

    PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }

    string IObjectWithDescription.CompleteDescription { get { return Description; } }

    #endregion

    #endregion

    #region Model Features

    protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
      get {
        // Built once without a lock; PropertyCollection calls this getter while holding its own
        // lock.
        if (specificProperties == null) {
          specificProperties = [
            NamePropertyDescriptor,
            DescriptionPropertyDescriptor,
            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
          ];
        }
        return specificProperties;
      }
    }

    /// <seealso cref = "AbstractObject"/>
    protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
      get {
        // Locking on the type object makes concurrent first callers share one list; since
        // inheritedProperties is empty, the result is the specific descriptors in the order set by
        // CustomizePropertiesOrder.
        lock (typeof(Nodes.ApplicationPhone)) {
          if (inheritedProperties == null) {
            inheritedProperties = [];
          }
          if (propertyCollection == null) {
            propertyCollection = [];
            propertyCollection.AddRange(inheritedProperties);
            propertyCollection.AddRange(SpecificPropertyCollection);
            CustomizePropertiesOrder(propertyCollection);
          }
          return propertyCollection;
        }
      }
    }

    /// <seealso cref = "AbstractObject.AddModelFeaturesUsages"/>
    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
      base.InnerAddModelFeaturesUsages(addUsage);
      // Reports ElementsMetadata when any metadata child has a kind whose feature is null or
      // differs from ElementsMetadata; an empty collection, or one where every child's feature is
      // ElementsMetadata, reports nothing here.
      if (Metadata.Any(static c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
        addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
      }
    }

    #endregion

    /// <summary>
    /// Runs once before first use of the type, so every static metadata and descriptor field is set
    /// before any instance reads it.
    /// </summary>
    static ApplicationPhone() {      
      #region Runtime Property Getters/Setters
      _nameGetter = static obj => obj._name;
      _nameSetter = static (obj, val) => obj._name = val;
      _descriptionGetter = static obj => obj._description;
      _descriptionSetter = static (obj, val) => obj._description = val;
      #endregion

      #region Property Metadata
      NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
      DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
      #endregion

      #region Runtime Property Getters/Setters
      // These delegates read or write the metadata field directly, like the name and description
      // delegates above.
      _metadataGetter = static obj => obj._metadata;
      _metadataSetter = static (obj, val) => obj._metadata = val;
      #endregion

      #region Collection Metadata
      // Declares the Metadata child collection; its kind type is AbstractMetadataKind, matching
      // GetChildCollectionMetadataForKind.
      MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
      #endregion

      #region Property descriptors
      // The Name descriptor writes through SetName and the Description descriptor through the
      // Description property, so edits made via descriptors run the normal setter logic.
      NamePropertyDescriptor = new PropertyDescriptors.NamePropertyDescriptor<Nodes.ApplicationPhone>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, new Func<ServiceStudio.Model.Interfaces.IObject, object>(static (ServiceStudio.Model.Interfaces.IObject obj) => null), null), (Nodes.ApplicationPhone o) => NamePropertyMetadata, static (Nodes.ApplicationPhone obj) => obj.Name, static (Nodes.ApplicationPhone obj, string value) => obj.SetName(value));
      DescriptionPropertyDescriptor = new PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.ApplicationPhone>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, new Func<ServiceStudio.Model.Interfaces.IObject, object>(static (ServiceStudio.Model.Interfaces.IObject obj) => null), null), (Nodes.ApplicationPhone o) => DescriptionPropertyMetadata, static (Nodes.ApplicationPhone obj) => obj.Description, static (Nodes.ApplicationPhone obj, string value) => obj.Description = value);
      #endregion
    }
  }
  public sealed partial class GoToSMSDestination : AbstractGoToDestinationNode, ISMSDestination, IObjectWithPropertiesReferedByName, IReferer {
    /// <summary>
    /// Current target, name data kept after the target was replaced, and a lazily built descriptor
    /// array.
    /// </summary>
    private ISMSDestinationWithUrl _destination;
    private PreviousValue _previousDestinationValue;
    private IEnumerable<PropertyDescriptor> properties;
    #region Enumerations

    /// <summary>
    /// Always answers with the singleton kind instance for this node type.
    /// </summary>
    public sealed override AbstractGoToDestinationNodeKind AbstractGoToDestinationNodeKind { get { return AbstractGoToDestinationNodeKind<Kind>.Instance; } }

    #endregion
    #region Setters

    /// <summary>
    /// Does nothing when the same reference is assigned again; otherwise records the undo change
    /// before the field is written, registers as referer on the new target, then unregisters from
    /// the old one.
    /// </summary>
    private void SetDestination(ServiceStudio.Model.Interfaces.ISMSDestinationWithUrl value, SetReason reason) {
      if (!ReferenceEquals(_destination, value)) {
        EnterWriteLock();
        try {
          ISMSDestinationWithUrl oldValue = _destination;

          ServiceStudio.Undo.Operations.CreateChangeField(this, _destinationGetter, _destinationSetter, DestinationPropertyDescriptor.PropertyCSharpType);

          _destination = value;
          if (_destination != null) {
            _destination.AsAbstractObject.AddReferer(this);
          }
          if (oldValue != null) {
            oldValue.AsAbstractObject.RemoveReferer(this);
          }

          // Clearing with ReferenceReplaced on a live node keeps the old target's name in a
          // PreviousValue; setting any non-null target drops it; clearing for another reason
          // leaves the previous value unchanged.
          if (value == null) {
            if (reason == SetReason.ReferenceReplaced && !IsZombie) {
              PreviousDestinationValue = new PreviousValue(this, oldValue);
            }
          } else {
            PreviousDestinationValue = null;
          }

          // The update notification is sent last, after the referer lists and the previous value
          // are consistent.
          OnPropertyUpdate(DestinationPropertyMetadata);
        } finally {
          ExitWriteLock();
        }
      }
    }

    private void SetPreviousDestinationValue(PreviousValue value, SetReason reason) {
      // The old named reference is unregistered before the new one is registered, so the owning
      // space tracks at most the current value.
      if (!ReferenceEquals(_previousDestinationValue, value)) {
        EnterWriteLock();
        try {
          if (_previousDestinationValue != null) {
            OwnerESpace.UnregisterNamedReference(this, _previousDestinationValue);
          }

          // Recorded before the field changes so undo restores the old value.
          ServiceStudio.Undo.Operations.CreateChangeField(this, _previousDestinationValueGetter, _previousDestinationValueSetter, PreviousDestinationValuePropertyDescriptor.PropertyCSharpType);

          _previousDestinationValue = value;
          if (_previousDestinationValue != null) {
            OwnerESpace.RegisterNamedReference(this, _previousDestinationValue);
          }

          OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
        } finally {
          ExitWriteLock();
        }
      }
    }

    
    
    /// <summary>
    /// The public setter uses PropertyChanged, so clearing through it never creates a
    /// PreviousValue.
    /// </summary>
    public ISMSDestinationWithUrl Destination { get { return _destination; } set { SetDestination(value, SetReason.PropertyChanged); } }

    #endregion

    #region Properties

    /// <summary>
    /// Only SetDestination changes this value, through the private setter.
    /// </summary>
    public PreviousValue PreviousDestinationValue { get { return _previousDestinationValue; } private set { SetPreviousDestinationValue(value, SetReason.PropertyChanged); } }

    #endregion

    #region Display Name

    /// <seealso cref="IObject"/>
    public sealed override string DisplayName {
      get {
        // Falls back from the live target's display name, to the stored previous name, to the
        // literal "(Undefined)".
        if (Destination != null) {
          return ((IObject)Destination).AsAbstractObject.DisplayName;
        }
        if (PreviousDestinationValue != null) {
          return PreviousDestinationValue.PreviousName;
        }
        return "(Undefined)";
      }
    }

    public sealed override string Name {
      get {
        // Same fallback order as DisplayName, but asks the target for the name used in a reference
        // from this node and ends at base.Name.
        if (Destination != null) {
          return ((IObject)Destination).AsAbstractObject.GetNameUsedInReference(this);
        }
        if (PreviousDestinationValue != null) {
          return PreviousDestinationValue.PreviousNameUsedInReference;
        }
        return base.Name;
      }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor) {
      // Double dispatch: the visitor's overload for this exact type is chosen.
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

    #region Display Name Properties

    public sealed override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName {
      get {
        // Only the destination changes what DisplayName shows, so it is the single property
        // listed.
        yield return DestinationPropertyDescriptor;
      }
    }

    #endregion

    #region IObjectWithPropertiesReferedByName

    /// <seealso cref="Nodes.AbstractNode"/>
    public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties => properties ??= base.Properties.Concat([DestinationPropertyDescriptor, PreviousDestinationValuePropertyDescriptor]).ToArray();

    /// <seealso cref="Nodes.AbstractNode"/>
    public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
      // The two local descriptors are matched by name first; any other name goes to the base
      // lookup.
      if (name == DestinationPropertyDescriptor.Name) return DestinationPropertyDescriptor;
      if (name == PreviousDestinationValuePropertyDescriptor.Name) return PreviousDestinationValuePropertyDescriptor;

      return base.GetPropertyByName(name);
    }

    #endregion IObjectWithPropertiesReferedByName

    #region Validation overrides

    /// <seealso cref = "Nodes.AbstractNode" />
    protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
      base.ValidateProperties(addMessage);
      // Adds a validation message through addMessage when the mandatory destination is not set.
      DestinationPropertyDescriptor.ValidateMandatory(this, addMessage);
    }

    #endregion

    #region CollectionsThatMayHaveChildrenOfType overrides

    [System.Diagnostics.DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
      // IIntermediateObject may sit in Metadata or Links, IObjectWithMetadata only in Links; any
      // other type is passed to the type check and yields no collections.
      if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return LinksCollectionMetadata;  yield break; }
      if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return LinksCollectionMetadata;  yield break; }
      AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    [System.Diagnostics.DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
      // The direct variant lists only the collections that hold the type as immediate children, so
      // IIntermediateObject maps to Metadata alone.
      if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata;  yield break; }
      if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return LinksCollectionMetadata;  yield break; }
      AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

  #endregion

    #region ChildCollections

    public sealed override IEnumerable<CollectionMetadata> ChildCollections {
      get {
        // Enumerates the three child collections in a fixed order: text resources, metadata, then
        // links.
        yield return AbstractObject.TextResourcesCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield return LinksCollectionMetadata;
      }
    }

    #endregion
  }
}
