/*
 * Holds the property, child-collection and expression plumbing of the ExecuteQuery node. It
 * exposes six property descriptors for lookup and validation, and it keeps two child containers:
 * an Arguments collection and an ordered Metadata sequence. A single MaxRecords expression sits in
 * its own field, and index-based queries present it as a one-element collection. Children are
 * added and removed through the explicit IParent interfaces. These run the mutation inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection-update notifications.
 * Load-time initialization rebuilds each collection at the requested capacity and carries over any
 * system-structure children already present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Internal;

namespace ServiceStudio.Model
{
public static partial class TestNodes {

  public sealed partial class ExecuteQuery : AbstractNode, IReferedInScope, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, IReferedByName, BridaNia.Model.IObjectSignature, IBreakpointable, IWatchable, IObjectWithTypeDependentOnRecordDefinition, IObjectWithWritableName, IObjectWithCalculatedName, IReferer, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IParent<Argument> {
    /// <summary>
    /// Cache for Properties: null until the first read, then holds the combined array so the
    /// concatenation is built only once.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    [System.Diagnostics.DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
      visitor.OnExit(this);
    }

    /// <summary>
    /// Yields only QueryPropertyDescriptor, marking Query as the single property of this node that
    /// its display name depends on.
    /// </summary>
    public sealed override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName {
      get {
        yield return QueryPropertyDescriptor;
      }
    }

    /// <summary>
    /// Base properties come first, followed by this node's six descriptors. ToArray materialises
    /// the result so later enumerations reuse the cached array instead of re-running Concat.
    /// </summary>
    public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
      get {
        if (properties == null) {
          properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { NamePropertyDescriptor, QueryPropertyDescriptor, MaxRecordsPropertyDescriptor, TypePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor }).ToArray();
        }
        return properties;
      }
    }

    /// <summary>
    /// Compares the requested name against each of this node's six descriptor names with ordinal
    /// string equality. Any other name, such as an inherited property, is resolved by the base
    /// class.
    /// </summary>
    public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
      if ((name == NamePropertyDescriptor.Name)) {
        return NamePropertyDescriptor;
      }
      if ((name == QueryPropertyDescriptor.Name)) {
        return QueryPropertyDescriptor;
      }
      if ((name == MaxRecordsPropertyDescriptor.Name)) {
        return MaxRecordsPropertyDescriptor;
      }
      if ((name == TypePropertyDescriptor.Name)) {
        return TypePropertyDescriptor;
      }
      if ((name == CustomNamePropertyDescriptor.Name)) {
        return CustomNamePropertyDescriptor;
      }
      if ((name == CustomNameIsSuffixPropertyDescriptor.Name)) {
        return CustomNameIsSuffixPropertyDescriptor;
      }
      return base.GetPropertyByName(name);
    }

    /// <summary>
    /// Base validation runs first. Then Query is checked as mandatory and MaxRecords is validated
    /// by its own descriptor. Problems are reported through addMessage rather than thrown.
    /// </summary>
    protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
      base.ValidateProperties(addMessage);
      QueryPropertyDescriptor.ValidateMandatory(this, addMessage);
      MaxRecordsPropertyDescriptor.Validate(this, addMessage);
    }

    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
      if ((typeof(Type) == typeof(Argument))) {
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IIntermediateObject))) {
        yield return ArgumentsCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield return AbstractNode.LinksCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IObjectWithMetadata))) {
        yield return AbstractNode.LinksCollectionMetadata;
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName))) {
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IObjectWithTypeConversions))) {
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IReferenceableElement))) {
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      #pragma warning disable 162
      // A type matching none of the branches yields nothing, and the type is passed to this check
      // instead.
      AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
      if ((typeof(Type) == typeof(Argument))) {
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IIntermediateObject))) {
        yield return ArgumentsCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IObjectWithMetadata))) {
        yield return AbstractNode.LinksCollectionMetadata;
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName))) {
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IObjectWithTypeConversions))) {
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      if ((typeof(Type) == typeof(IReferenceableElement))) {
        yield return ArgumentsCollectionMetadata;
        yield break;
      }
      #pragma warning disable 162
      AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// The setter is private. It records an undo field change through the getter/setter pair before
    /// swapping the reference. Assigning the same instance does nothing, so no empty undo step is
    /// recorded.
    /// </summary>
    public ISSCollection<Argument> Arguments {
      get {
        return _arguments;
      }
      private set {
        if ((this._arguments != value)) {
          ServiceStudio.Undo.Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
          this._arguments = value;
        }
      }
    }

    /// <summary>
    /// Works like Arguments, but as an ordered sequence. That is why MergeSequencesOrder reconciles
    /// its order and does not touch Arguments.
    /// </summary>
    public ISSSequence<AbstractMetadata> Metadata {
      get {
        return _metadata;
      }
      private set {
        if ((this._metadata != value)) {
          ServiceStudio.Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
          this._metadata = value;
        }
      }
    }

    /// <summary>
    /// Match.ForeignObject is the corresponding ExecuteQuery being merged, cast so its Metadata can
    /// be read. Nothing happens when Match says to skip Metadata or Metadata is null. A ChildMoved
    /// notification is raised only if MergeOrderWith reports that the order changed.
    /// </summary>
    internal override void MergeSequencesOrder() {
      base.MergeSequencesOrder();
      var typedMatch = ((TestNodes.ExecuteQuery)(Match.ForeignObject));
      if ((!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata) && (this.Metadata != null))) {
        if (this.Metadata.MergeOrderWith(typedMatch.Metadata)) {
          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }
      }
    }

    /// <summary>
    /// Lists the child collections in a fixed order: text resources, arguments, metadata, links,
    /// and last the MaxRecords expression slot.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> ChildCollections {
      get {
        yield return AbstractObject.TextResourcesCollectionMetadata;
        yield return ArgumentsCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield return AbstractNode.LinksCollectionMetadata;
        yield return MaxRecordsCollectionMetadata;
    }
    }
    /// <summary>
    /// Arguments accept only the exact Argument kind, Metadata accepts any AbstractMetadataKind,
    /// and the MaxRecords slot accepts any AbstractExpressionKind. In each case the kind must also
    /// report that it is allowed in this node. The MaxRecords index comes from its descriptor
    /// rather than a constant, so it is tested in default before falling back to base.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
      switch (collectionIndex) {
        case CollectionIndex.Arguments:
          return ((childKind == AbstractObjectKind<Argument.Kind>.Instance) && childKind.IsAllowedIn(this));
        case CollectionIndex.Metadata:
          return ((childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this));
        default:
          if ((collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)) {
            return ((childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this));
          }
          break;
      }
      return base.AcceptsKindInCollection(collectionIndex, childKind);
    }
    /// <summary>
    /// Arguments and Metadata return their backing fields directly, while MaxRecords is wrapped as
    /// a sequence by Collections.ToSSSequence. skipUnloadedObjects only matters to the base lookup.
    /// </summary>
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
      switch (collectionIndex) {
        case CollectionIndex.Arguments:
          return _arguments;
        case CollectionIndex.Metadata:
          return _metadata;
        default:
          if ((collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)) {
            return Collections.ToSSSequence(MaxRecords);
          }
          break;
      }
      return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }
    /// <summary>
    /// Called during load with the number of children about to be read. The existing collection is
    /// expected to be read-only, or, with the feature flag on, it may instead be one that can
    /// contain system objects.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
      switch (collectionIndex) {
        case CollectionIndex.Arguments:
          if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
            DebugExtensions.MustBeTrue((_arguments.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)));
          }
          else {
            DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
          }
          // With nothing to keep, the collection is simply replaced by a new one of the requested
          // capacity.
          if (Collections.IsEmpty(_arguments)) {
            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
          }
          else {
            // A non-empty collection at this point may hold only system-structure children. They
            // are kept by copying them into a larger new collection.
            DebugExtensions.MustBeTrue(_arguments.All(((Func<Argument, bool>)(x => x.FromSystemStructure))));
            ISSCollection<Argument> arguments = _arguments;
            // Capacity covers both the loaded and the kept children. For example, capacity 3 with
            // 2 system arguments creates room for 5.
            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, (capacity + arguments.Count));
            _arguments.AddAll(arguments);
          }
          break;
        case CollectionIndex.Metadata:
          if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
            DebugExtensions.MustBeTrue((_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)));
          }
          else {
            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
          }
          // Mirrors the Arguments branch for the ordered Metadata sequence: replace when empty,
          // otherwise copy the system-structure items into a sequence sized capacity plus their
          // count.
          if (Collections.IsEmpty(_metadata)) {
            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
          }
          else {
            DebugExtensions.MustBeTrue(_metadata.All(((Func<AbstractMetadata, bool>)(x => x.FromSystemStructure))));
            ISSSequence<AbstractMetadata> metadata = _metadata;
            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, (capacity + metadata.Count));
            _metadata.AddAll(metadata);
          }
          break;
        default:
          base.InitializeCollectionDuringLoad(collectionIndex, capacity);
          break;
      }
    }
    /// <summary>
    /// The MaxRecords slot counts as empty exactly when the expression is null. Other indexes defer
    /// to base.
    /// </summary>
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
      switch (collectionIndex) {
        case CollectionIndex.Arguments:
          return Collections.IsEmpty<Argument>(Arguments);
        case CollectionIndex.Metadata:
          return Collections.IsEmpty<AbstractMetadata>(this.Metadata);
        default:
          if ((collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)) {
            return (MaxRecords == null);
          }
          break;
      }
      return base.ChildCollectionIsEmpty(collectionIndex);
    }
    /// <summary>
    /// Collections.Initialize creates the Arguments collection first if needed. The add runs inside
    /// DoModelChangeAffectingScopeCaches, which receives isLazyLoading. AndCheckResult asserts that
    /// Add returned true. The after-add hook and the ChildCreated notification run only once the
    /// change has completed.
    /// </summary>
    void ServiceStudio.Model.Interfaces.IParent<Argument>.AddChild(Argument child, bool isLazyLoading) {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (() => {
        this.Arguments = Collections.Initialize(this.Arguments, this, ArgumentsCollectionMetadata);
        DebugExtensions.AndCheckResult(this.Arguments.Add(child));
        ;
      }));
      OnAfterChildAdded(child);
      OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }
    /// <summary>
    /// Arguments are removed by value, so no position is looked up and OnAfterChildRemoved receives
    /// -1. Here the ChildDeleted notification comes before the removal hook, the reverse of the add
    /// order.
    /// </summary>
    void ServiceStudio.Model.Interfaces.IParent<Argument>.RemoveChild(Argument child) {
      int index = -1;
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, (() => {
        DebugExtensions.AndCheckResult(this.Arguments.Remove(child));
        ;
      }));
      OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      OnAfterChildRemoved(child, index);
    }
    /// <summary>
    /// A change inside an argument is re-raised as ChildUpdated on the Arguments collection,
    /// passing on the original change metadata, its owner and the ignore flag.
    /// </summary>
    void ServiceStudio.Model.Interfaces.IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }
    CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Argument>.GetChildCollectionMetadata(Argument child) {
      return ArgumentsCollectionMetadata;
    }
    ISSCollection<Argument> ServiceStudio.Model.Interfaces.IParent<Argument>.GetChildCollection(Argument child) {
      return this.Arguments;
    }
    /// <summary>
    /// Same flow as adding an Argument, but the child is appended to the Metadata sequence, which
    /// is created on first use.
    /// </summary>
    void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (() => {
        this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
        DebugExtensions.AndCheckResult(this.Metadata.Add(child));
        ;
      }));
      OnAfterChildAdded(child);
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }
    void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
      // The position is read before removal because the sequence is changed by index and
      // OnAfterChildRemoved needs that index. AndCheckResult asserts the lookup succeeded.
      int index = DebugExtensions.AndCheckResult(this.Metadata.IndexOf(child));
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, (() => {
        this.Metadata.RemoveAt(index);
        ;
      }));
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      OnAfterChildRemoved(child, index);
    }
    /// <summary>
    /// Forwards a metadata child's change as ChildUpdated on the Metadata collection, then calls
    /// the after-update hook.
    /// </summary>
    void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }
    CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
      return MetadataCollectionMetadata;
    }
    ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
      return this.Metadata;
    }
    /// <summary>
    /// Uses the same kind tests as AcceptsKindInCollection for Arguments and Metadata. Expression
    /// kinds and every other kind are resolved by base.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
      if ((kind == AbstractObjectKind<Argument.Kind>.Instance)) {
        return ArgumentsCollectionMetadata;
      }
      if ((kind is AbstractMetadataKind)) {
        return MetadataCollectionMetadata;
      }
      return base.GetChildCollectionMetadataForKind(kind);
    }
    /// <summary>
    /// Read-only here; the value is changed through SetMaxRecords, so the slot is kept consistent
    /// with the expression child bookkeeping.
    /// </summary>
    public AbstractExpression MaxRecords {
      get {
        return _maxRecords;
      }
    }

    /// <summary>
    /// Sets MaxRecords from expression text through AbstractExpression.SetExpression, bound to this
    /// node's MaxRecords descriptor.
    /// </summary>
    public void SetMaxRecords(string value) {
      AbstractExpression.SetExpression(this, MaxRecordsPropertyDescriptor, value);
    }
    /// <summary>
    /// MaxRecords is the only expression slot this node declares.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> Expressions {
      get {
        yield return MaxRecordsCollectionMetadata;
    }
    }
    /// <summary>
    /// Returns MaxRecords when the index matches its descriptor; any other expression index is
    /// handled by base.
    /// </summary>
    public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
      if ((expressionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)) {
        return MaxRecords;
      }
      return base.GetExpression(expressionIndex);
    }

    /// <summary>
    /// Expressions are routed by their associated property. A MaxRecords child requires the slot to
    /// be empty, is stored with reason PropertyChanged, and then gets the after-add hook. Other
    /// expressions go to base.
    /// </summary>
    protected sealed override void AddExpression(AbstractExpression child) {
      if ((child.AssociatedProperty.AsPropertyDescriptor == MaxRecordsPropertyDescriptor)) {
        DebugExtensions.MustNotBeSet(MaxRecords);
        SetMaxRecords(child, SetReason.PropertyChanged);
        OnAfterChildAdded(child);
      }
      else {
        base.AddExpression(child);
      }
    }
    /// <summary>
    /// Removing a MaxRecords expression asserts the slot was set and then clears it to null. Other
    /// expressions are removed by base.
    /// </summary>
    protected sealed override void RemoveExpression(AbstractExpression child) {
      if ((child.AssociatedProperty.AsPropertyDescriptor == MaxRecordsPropertyDescriptor)) {
        DebugExtensions.MustBeSet(MaxRecords);
        SetMaxRecords(null, SetReason.PropertyChanged);
      }
      else {
        base.RemoveExpression(child);
      }
    }
    /// <summary>
    /// Resolves the collection of an expression child from its associated property: MaxRecords maps
    /// to its own collection metadata, anything else to base.
    /// </summary>
    protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
      if ((child.AssociatedProperty.AsPropertyDescriptor == MaxRecordsPropertyDescriptor)) {
        return MaxRecordsCollectionMetadata;
      }
      return base.GetExpressionCollectionId(child);
    }
    #pragma warning disable 0162
    /// <summary>
    /// MaxRecords must evaluate to an Integer, resolved against OwnerESpace. The required types for
    /// other expression properties come from base.
    /// </summary>
    public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
      RequiredTypes res;
      if ((exprProperty.AsPropertyDescriptor == MaxRecordsPropertyDescriptor)) {
        res = new RequiredTypes(OwnerESpace, TypeKind.Integer);
      } else {
        res = base.GetRequiredExpressionTypes(exprProperty);
      }
      return res;
    }
    #pragma warning restore 0162
  }
}
}
