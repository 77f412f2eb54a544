/*
 * Models one outgoing branch of a Switch flow node: a Boolean Value expression paired with a
 * Links.Condition connector that draws the branch, plus a Metadata child collection. A condition
 * whose Link is null counts as unused; such conditions skip child validation, get an "Unused"
 * display name and are told apart during merge by ranking. Every change to Link, Value or Metadata
 * takes the write lock (Metadata via the scope-cache wrapper), registers the field change with
 * Operations, and then fires a property or collection update. Loading, saving, binary
 * serialization, merge and reference replacement each read or write the same three members. The
 * generic IConnector and IActionConnector views route Source and Target through the link's nodes.
 */
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
//<Header>
using System.Diagnostics;
using System.Text;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;
using C5;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.RefreshReason;
using ServiceStudio.Hashes;
using static ServiceStudio.Model.API.V1.ModelExtensions;
using BridaNia.Model.Logic.Nodes;

namespace ServiceStudio.Model {
  //<Body>
  public sealed partial class SwitchCondition: AbstractObject, BridaNia.Model.IConnector, BridaNia.Model.Logic.IActionConnector, ISwitchCondition, IIntermediateObject, IObjectThatCanBeUnused, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer {
    /// <summary>
    /// Built lazily per instance by the Properties getter and then reused.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    /// <summary>
    /// These three lists are static, so they are built once and shared by every SwitchCondition.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;

    /// <summary>
    /// Reads through Link, so it only has a meaningful answer on a used condition.
    /// </summary>
    BridaNia.Model.IFlowNode BridaNia.Model.IConnector.Source {
      get {
        return SourceNode;
      }
    }

    BridaNia.Model.IFlowNode BridaNia.Model.IConnector.Target {
      get {
        return TargetNode;
      }
      // The incoming flow node is cast to AbstractNode, with "Target" used to name the property in
      // the cast, and then handed to the TargetNode setter, which may create or delete the link.
      set {
        TargetNode = API.V1.ModelExtensions.TryCast<AbstractNode>(this, value, "Target");
      }
    }

    IEnumerable<string> BridaNia.Model.IConnector.TextResourcesIds => GetTextResourcesIds();

    /// <summary>
    /// Passes a getter rather than the current sequence, because the Metadata field is replaced by
    /// AddChild and during load.
    /// </summary>
    BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

    /// <summary>
    /// An object without text resources yields an empty sequence instead of null.
    /// </summary>
    IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

    T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

    /// <summary>
    /// Converts the interface culture enum to a CultureInfo before delegating.
    /// </summary>
    void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
      CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
    }

    void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
      CreateOrUpdateTranslationBehavior(id, behavior);
    }

    /// <summary>
    /// Hard cast: it assumes the link's source node also implements IActionNode.
    /// </summary>
    IActionNode BridaNia.Model.Logic.IActionConnector.Source {
      get => (IActionNode) this.SourceNode;
    }

    IActionNode BridaNia.Model.Logic.IActionConnector.Target {
      get => (IActionNode) this.TargetNode;
      set => this.TargetNode = API.V1.ModelExtensions.TryCast<AbstractNode>(this, value, "Target");
    }

    BridaNia.Model.IExpression ISwitchCondition.Value => this.Value;

    /// <summary>
    /// Routes to the public string overload, which goes through AbstractExpression.SetExpression
    /// with ValuePropertyDescriptor.
    /// </summary>
    void ISwitchCondition.SetValue(string value) {
      SetValue(value);
    }

    /// <summary>
    /// The label lives on the link, not on the condition, so an unused condition reads as null.
    /// </summary>
    string ISwitchCondition.Label {
      get {
        return this.Link?.Label;
      }
      set {
        // With no link, clearing the label (null) is quietly accepted, while a non-null label
        // throws because there is nowhere to store it.
        if (this.Link == null) {
          if (value != null)
            throw new System.InvalidOperationException("It is only possible to set the Label when the SwitchCondition's Target is not null");
        } else {
          this.Link.Label = value;
        }
      }
    }

    public override sealed AbstractObjectKind AbstractObjectKind {
      get { return AbstractObjectKind<Kind>.Instance; }
    }

    //<AbstractObjectKindInterface>
    IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind {
      get { return AbstractObjectKind<Kind>.Instance; }
    }
    //</AbstractObjectKindInterface>

    private Links.Condition _link = null;
    /// <summary>
    /// These static accessors let Operations.CreateChangeField read and write _link without a
    /// closure over a particular instance.
    /// </summary>
    private static readonly Func<SwitchCondition, Links.Condition> _linkGetter = obj => obj._link;
    private static readonly Action<SwitchCondition, Links.Condition> _linkSetter = (obj, val) => obj._link = val;
    /// <summary>
    /// Central setter for Link. It keeps the referer bookkeeping on both the old and the new link
    /// in step with the field.
    /// </summary>
    private void SetLink(Links.Condition value, SetReason reason) {
      // Assigning the same instance does nothing: no lock, no change record and no update event.
      if (object.ReferenceEquals(_link, value)) return;
      EnterWriteLock();
      try {
        Links.Condition original = _link;
        // The change is registered before the field is overwritten, while _link still holds the
        // original value.
        Operations.CreateChangeField<SwitchCondition, Links.Condition>(this, _linkGetter, _linkSetter, LinkPropertyDescriptor.PropertyCSharpType);
        _link = value;
        // The new link is told about this referer before the old one forgets it. Swapping A for B
        // therefore calls B.AddReferer and then A.RemoveReferer.
        if (_link != null)
          _link.AddReferer(this);
        if (original != null)
          original.RemoveReferer(this);
        // Raised inside the lock, after both the field and the referer lists have been updated.
        OnPropertyUpdate(LinkPropertyMetadata);
      } finally {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Metadata for the Link property, tagged with the "Connector" group; used for change events,
    /// serialization and merge decisions.
    /// </summary>
    public static readonly PropertyMetadata LinkPropertyMetadata = new PropertyMetadata("Link", "Connector", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

    /// <summary>
    /// The single Boolean expression of this branch. It is exposed as a one-element child
    /// collection under CollectionIndex.Value.
    /// </summary>
    private ServiceStudio.Expressions.AbstractExpression _value = null;
    private static readonly Func<SwitchCondition, ServiceStudio.Expressions.AbstractExpression> _valueGetter = obj => obj._value;
    private static readonly Action<SwitchCondition, ServiceStudio.Expressions.AbstractExpression> _valueSetter = (obj, val) => obj._value = val;
    /// <summary>
    /// Like SetLink, but without referer bookkeeping, and the update event can be suppressed.
    /// </summary>
    private void SetValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
      if (object.ReferenceEquals(_value, value)) return;
      EnterWriteLock();
      try {
        Operations.CreateChangeField<SwitchCondition, ServiceStudio.Expressions.AbstractExpression>(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
        _value = value;
        // SkipPropertyUpdate decides, from the new expression, whether listeners hear about this
        // change.
        if (!SkipPropertyUpdate(value))
          OnPropertyUpdate(ValuePropertyMetadata);
      } finally {
        ExitWriteLock();
      }
    }

    public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Condition", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

    /// <summary>
    /// Lets the Value expression be treated as a child collection restricted to
    /// AbstractExpressionKind children.
    /// </summary>
    public static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

    /// <summary>
    /// Descriptor for Link. Its getter and setter go through the public Link property, so edits
    /// made through it also maintain referers and raise events.
    /// </summary>
    public static readonly SwitchConditionLinkPropertyDescriptor LinkPropertyDescriptor = new SwitchConditionLinkPropertyDescriptor(
      new PropertyDescriptorInfo(PropertyType.Reference, "Link", "Link", null, null, false, false, false, true, true, false, false, obj => null, (BridaNia.MetaModel.ModelFeatures.ModelFeature) null),
      o => LinkPropertyMetadata,
      obj => obj.Link,
      (obj, val) => obj.Link = val);

    /// <summary>
    /// Descriptor for Value. It has no setter lambda, so changes arrive through
    /// AbstractExpression.SetExpression and AddExpression/RemoveExpression.
    /// </summary>
    public static readonly SwitchConditionExpressionPropertyDescriptor ValuePropertyDescriptor = new SwitchConditionExpressionPropertyDescriptor(
      new PropertyDescriptorInfo(PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, true, false, false, obj => null, (BridaNia.MetaModel.ModelFeatures.ModelFeature) null),
      o => ValuePropertyMetadata,
      obj => obj.Value,
      null,
      null,
      CollectionIndex.Value,
      ValuePropertyMetadata,
      false);

    //<GeneratedCodeSwitchCondition>
    public Links.Condition Link {
      get { return _link; }
      // Every public assignment is recorded with SetReason.PropertyChanged.
      set { SetLink(value, SetReason.PropertyChanged); }
    }

    /// <summary>
    /// Conditions are never shown to the user as standalone elements.
    /// </summary>
    public override bool IsUserVisible {
      get {
        return false;
      }
    }

    /// <summary>
    /// Used conditions append the link index. For example, if base.DisplayName is "Condition" and
    /// Link.Index is 2, the result is "Condition 2"; with no link it is "Unused Condition".
    /// </summary>
    public sealed override string DisplayName {
      get {
        if (this.Link != null)
          return base.DisplayName + " " + this.Link.Index;
        return "Unused " + base.DisplayName;
      }
    }

    /// <summary>
    /// Hard cast: Kind.IsAllowedInKind only accepts a Switch parent.
    /// </summary>
    public Nodes.Switch Parent {
      get {
        //<ParentGetter>
        return (Nodes.Switch) GetParent();
        //</ParentGetter>
      }
    }

    /// <summary>
    /// The action receives both the parent Switch and this condition.
    /// </summary>
    public sealed override void Execute(ParentDependentAction action) {
      action.Execute<SwitchCondition>(this.Parent, this);
    }

    [DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor) {
      visitor.Visit(this);
    }

    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
      return visitor.OnEnter(this);
    }

    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
      visitor.OnExit(this);
    }

    /// <summary>
    /// The base descriptors come first, followed by Link and then Value, copied into an array once
    /// and cached.
    /// </summary>
    public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
      get {
        if (this.properties == null) {
          this.properties =
            base.Properties.Concat(
              LinkPropertyDescriptor,
              ValuePropertyDescriptor).ToArray();
        }
        return this.properties;
      }
    }

    /// <summary>
    /// Matches this type's two properties by name before falling back to the base lookup.
    /// </summary>
    public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
      if (name == LinkPropertyDescriptor.Name)
        return LinkPropertyDescriptor;
      if (name == ValuePropertyDescriptor.Name)
        return ValuePropertyDescriptor;
      return base.GetPropertyByName(name);
    }

    protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
      base.ValidateProperties(addMessage);
      // Link gets only a mandatory check. Value gets full validation, which includes its
      // expression type.
      LinkPropertyDescriptor.ValidateMandatory(this, addMessage);
      ValuePropertyDescriptor.Validate(this, addMessage);
    }

    /// <summary>
    /// Only the IIntermediateObject query yields a collection (Metadata). Any other type is passed
    /// to CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
      if (typeof(Type) == typeof(IIntermediateObject)) {
        yield return MetadataCollectionMetadata;
        yield break;
      }
      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
      if (typeof(Type) == typeof(IIntermediateObject)) {
        yield return MetadataCollectionMetadata;
        yield break;
      }
      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// Starts as an empty sequence and is replaced by a real, owned sequence on first add or during
    /// load.
    /// </summary>
    private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
    private static readonly Func<SwitchCondition, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
    private static readonly Action<SwitchCondition, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

    public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

    public ISSSequence<AbstractMetadata> Metadata {
      get { return _metadata; }
      // Private: outside code changes metadata only through the IParent add and remove members.
      private set {
        if (!object.ReferenceEquals(_metadata, value)) {
          Operations.CreateChangeField<SwitchCondition, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
          _metadata = value;
        }
      }
    }

    /// <summary>
    /// Reorders Metadata to follow the foreign object's order during merge, unless the match skips
    /// that collection.
    /// </summary>
    internal override void MergeSequencesOrder() {
      base.MergeSequencesOrder();
      // Match.ForeignObject is assumed to be a SwitchCondition, since merges pair objects of the
      // same kind.
      SwitchCondition match = (SwitchCondition) Match.ForeignObject;
      if (!Match.SkipProperty(CollectionIndex.Metadata)) {
        // The ChildMoved update is raised only when MergeOrderWith returns true.
        if (Metadata != null && Metadata.MergeOrderWith(match.Metadata)) {
          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }
      }
    }

    /// <summary>
    /// The yield order is TextResources, Metadata, Value. The Kind's Children list has only
    /// Metadata.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> ChildCollections {
      get {
        yield return TextResourcesCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield return ValueCollectionMetadata;
      }
    }

    /// <summary>
    /// Metadata takes only metadata kinds and the Value slot takes only expression kinds, and each
    /// kind must also pass IsAllowedIn for this object.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
      if (collectionIndex == CollectionIndex.Metadata)
        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
      if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
        return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
      return base.AcceptsKindInCollection(collectionIndex, childKind);
    }

    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
      if (collectionIndex == CollectionIndex.Metadata)
        return _metadata;
      // Wraps the single Value expression so callers can treat it like any other child collection.
      if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
        return ((AbstractExpression) Value).ToSSSequence();
      return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }

    /// <summary>
    /// Prepares Metadata before children are loaded, keeping any system-structure items already
    /// present.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
      if (collectionIndex == CollectionIndex.Metadata) {
        // The feature flag picks which read-only rule the existing sequence must satisfy;
        // MustBeTrue asserts the rule.
        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
          // this collection is readonly in ServiceStudio 11.0 or below the cache files
          _metadata.IsReadOnly.MustBeTrue();
        } else {
          // the cache files are generated with an upgraded version of ServiceStudio, but we need to check the readonly nature of the collection on the previous model.
          (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
        }
        // With nothing to keep, a fresh sequence sized exactly to the incoming count replaces the
        // placeholder.
        if (Metadata.IsEmpty()) {
          _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
          return;
        }
        // Anything already present must come from the system structure, because only those items
        // may exist before load.
        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
        ISSSequence<AbstractMetadata> originalSequence = _metadata;
        // Existing items are copied first and room is left for the loaded ones. For example, 2
        // system items and capacity 3 give a sequence sized 5 that starts with those 2 items.
        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + originalSequence.Count);
        _metadata.AddAll(originalSequence);
        return;
      }
      base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }

    /// <summary>
    /// Value counts as empty when no expression is set; Metadata counts as empty when the sequence
    /// has no items.
    /// </summary>
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
      if (collectionIndex == CollectionIndex.Metadata)
        return this.Metadata.IsEmpty();
      if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
        return this.Value == null;
      return base.ChildCollectionIsEmpty(collectionIndex);
    }

    /// <summary>
    /// Adds a metadata child. Collection initialization and the add happen inside
    /// DoModelChangeAffectingScopeCaches, and notifications are sent afterwards.
    /// </summary>
    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
      // Collections.Initialize swaps the empty placeholder for an owned sequence before the first
      // Add. AndCheckResult asserts that the add succeeded.
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
        //<CollectionInitWhenEmpty Collection="[Metadata,398]" IsInAddChild="true" IsForLazyLoading="false">
        this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, MetadataCollectionMetadata);
        //</CollectionInitWhenEmpty>
        this.Metadata.Add(child).AndCheckResult();
      });
      // Child-added hooks run before the collection-level ChildCreated update.
      OnAfterChildAdded(child);
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    /// <summary>
    /// Removes a metadata child. The index is looked up before removal because RemoveAt and
    /// OnAfterChildRemoved both need it.
    /// </summary>
    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
      // AndCheckResult asserts that the child is actually in Metadata.
      int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
        this.Metadata.RemoveAt(indexInParent);
      });
      // Here the collection update comes before the per-child hook, the reverse of AddChild.
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      OnAfterChildRemoved(child, indexInParent);
    }

    /// <summary>
    /// A change inside a metadata child is reported as a ChildUpdated change on this object,
    /// forwarding the original change metadata and owner.
    /// </summary>
    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    /// <summary>
    /// Metadata is the only collection served through IParent&lt;AbstractMetadata&gt;, so every
    /// child maps to it.
    /// </summary>
    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
      return MetadataCollectionMetadata;
    }

    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
      return this.Metadata;
    }

    /// <summary>
    /// Metadata kinds map to the Metadata collection; any other kind is resolved by the base class.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
      if (kind is AbstractMetadataKind) {
        //<Int2MapCollectionIdFromKind Key="kind">
        return MetadataCollectionMetadata;
        //</Int2MapCollectionIdFromKind>
      }
      return base.GetChildCollectionMetadataForKind(kind);
    }

    /// <summary>
    /// Read-only here; writes go through SetValue(string) or the expression add and remove hooks.
    /// </summary>
    public ServiceStudio.Expressions.AbstractExpression Value {
      get {
        return _value;
      }
    }

    /// <summary>
    /// Replaces Value from expression text by delegating to AbstractExpression.SetExpression.
    /// </summary>
    public void SetValue(string value) {
      AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
    }

    /// <summary>
    /// Value is the only expression slot this type declares.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> Expressions {
      get {
        yield return ValueCollectionMetadata;
      }
    }

    public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
      if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
        return this.Value;
      return base.GetExpression(expressionIndex);
    }

    /// <summary>
    /// Attaches an expression whose associated property is Value. The slot must be empty first, as
    /// MustNotBeSet asserts.
    /// </summary>
    protected sealed override void AddExpression(AbstractExpression child) {
      if (object.ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
        this.Value.MustNotBeSet();
        SetValue(child, SetReason.PropertyChanged);
        // Only the add path calls OnAfterChildAdded; removal just clears the field.
        OnAfterChildAdded(child);
        return;
      }
      base.AddExpression(child);
    }

    /// <summary>
    /// Detaches the Value expression. The slot must currently be set, as MustBeSet asserts.
    /// </summary>
    protected sealed override void RemoveExpression(AbstractExpression child) {
      if (object.ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
        this.Value.MustBeSet();
        SetValue(null, SetReason.PropertyChanged);
        return;
      }
      base.RemoveExpression(child);
    }

    /// <summary>
    /// The identity check picks the Value collection for its own expression; anything else is
    /// resolved by the base.
    /// </summary>
    protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
      if (object.ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor))
        return ValueCollectionMetadata;
      return base.GetExpressionCollectionId(child);
    }

    /// <summary>
    /// Only the Value property gets a fixed requirement: Boolean in the owning eSpace.
    /// </summary>
    public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
      RequiredTypes res;
      if (object.ReferenceEquals(exprProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
        res = new RequiredTypes(this.OwnerESpace, new[] { BridaNia.RuntimeCommon.TypeKind.Boolean });
      } else {
        res = base.GetRequiredExpressionTypes(exprProperty);
      }
      return res;
    }

    /// <summary>
    /// For Value, the mandatory check goes to the descriptor's AddMandatoryVerifyMessages instead
    /// of the base handling.
    /// </summary>
    public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
      if (object.ReferenceEquals(exprProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
        ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
        return;
      }
      base.ValidateMandatoryOfExpression(exprProperty, addMessage);
    }
//</GeneratedCodeSwitchCondition>

    public sealed class Kind: AbstractObjectKind<Kind>, IIntermediateObjectKind {
      /// <summary>
      /// Tag used for this kind.
      /// </summary>
      public override string TagName {
        get { return "SwitchCondition"; }
      }
  
      public override string DisplayName {
        get { return "Condition"; }
      }
  
      /// <summary>
      /// Conditions are excluded from automatic documentation.
      /// </summary>
      public override bool ExcludeFromAutoDoc {
        get { return true; }
      }
  
      //<StaticConstructorCreateInstances>
      protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
        // Loader and merge both build instances through the private key constructor, which skips
        // OnAfterInit.
        return new SwitchCondition(key);
      }

      protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
        return new SwitchCondition(key);
      }
      //</StaticConstructorCreateInstances>

  
      public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
        // Conditions may exist only directly under a Switch node, and only if the base rules also
        // allow it.
        return BaseIsAllowedInKind(parentKind) &&
               parentKind == AbstractNodeKind<Nodes.Switch.Kind>.Instance;
      }
  
      //<KindMetadata>
      public override string DocName {
        get {
          return "SwitchCondition";
        }
      }
  
      public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
        get {
          return BridaNia.Model.Implementation.SoftwareUnitClass.INTERNAL_STRUCTURE;
        }
      }
  
      /// <summary>
      /// Lists the two properties with their metadata, Link first and then Value.
      /// </summary>
      public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
        get {
          yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) SwitchCondition.LinkPropertyDescriptor, SwitchCondition.LinkPropertyMetadata);
          yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) SwitchCondition.ValuePropertyDescriptor, SwitchCondition.ValuePropertyMetadata);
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
      /// Only Metadata appears here; the Value expression is not listed as a kind child.
      /// </summary>
      public override IEnumerable<CollectionMetadata> Children {
        get {
          yield return SwitchCondition.MetadataCollectionMetadata;
        }
      }
      //</KindMetadata>

      string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) {
        // Conditions belong to no property group, and GroupIsPartOfName is false.
        return null;
      }

      bool IIntermediateObjectKind.GroupIsPartOfName {
        get {
          return false;
        }
      }
    }

//<ConstructorActionNode>
    public SwitchCondition(Nodes.Switch parent) : this((IParent<SwitchCondition>) parent) {}
//</ConstructorActionNode>

    public SwitchCondition(IParent<SwitchCondition> parent) : base(parent.AsAbstractObject)
    {
        // Set before OnAfterInit so that initialization code sees a non-null Metadata.
        _metadata = Collections.EmptySequence<AbstractMetadata>();
        // OnAfterInit runs under the write lock, which is released even if it throws.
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
    /// Used by the Kind for loading and merging; it only assigns the placeholder collection.
    /// </summary>
    private SwitchCondition(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
      _metadata = Collections.EmptySequence<AbstractMetadata>();
    }

    //<ConstructorDeserializer>
    //<ConstructorActionDeserializer>
    public SwitchCondition(IUndoDeserializer reader): base(reader) {
      // Set first as a fallback; the reads below overwrite it.
      _metadata = Collections.EmptySequence<AbstractMetadata>();
      //</ConstructorActionDeserializer>

      reader.Read(out _link);
      // The read order link, value, metadata must match the order in which Serialize writes them.
      reader.Read(out _value);
      reader.Read(out _metadata);
      // A null sequence from the stream is normalized back to the empty placeholder.
      if (_metadata == null)
        _metadata = Collections.EmptySequence<AbstractMetadata>();
    }
    //</ConstructorDeserializer>

    //<Serialize>
    //<CallBaseSerialize>
    public override void Serialize(IBinarySerializer writer) {
      //<SerializationVersion>
      base.Serialize(writer);
      //</SerializationVersion>

      if (writer.ShouldSerialize(LinkPropertyMetadata))
        writer.Write(_link);
      // Each part is written only when the writer reports that it should be serialized, so some
      // parts may be absent from a stream.
      if (writer.ShouldSerialize(ValuePropertyMetadata))
        writer.Write(_value);
      // Metadata is written through the public property, which holds the same sequence as the
      // field.
      if (writer.ShouldSerialize(MetadataCollectionMetadata))
        writer.Write(this.Metadata);
    }
    //</CallBaseSerialize>
    //</Serialize>

    //<LoadProperties>
    //<MandatoryLoadMethod>
    //<BaseMandatoryLoadPropertyAttributes>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
      // Loads the Link reference directly into the field, bypassing SetLink, so no referer or
      // event work happens at this point.
      base.LoadPropertyAttributes(loader);
      _link = loader.LoadReference<Links.Condition>(this, LinkPropertyMetadata);
      // When Value is not stored as a child element, it comes from an attribute string and is
      // parsed by SetValue.
      if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
        // The parse is deferred through ExecuteDuringLoadOrImport.
        ExecuteDuringLoadOrImport(() => {
          SetValue(loader.GetString(ValuePropertyMetadata));
        });
      }
    }
    //</BaseMandatoryLoadPropertyAttributes>
    
    //</LoadProperties>

    //<SaveProperties>
    //<SaveMandatoryProperties>
    //<BaseMandatorySavePropertyAttributes>
    public override void SavePropertyAttributes(IXmlSerializer saver) {
      // Writes Link as a reference attribute, and writes Value as an attribute only when it is not
      // saved as an element.
      base.SavePropertyAttributes(saver);
      if (saver.ShouldSave(this, LinkPropertyMetadata)) {
        saver.SaveReference(this, LinkPropertyMetadata, null, (_link == null) ? null as AbstractObject : _link);
      }
      // This mirrors SaveChildren: at most one of the two paths writes Value, depending on
      // SaveExpressionOrSQLExpressionAsElement.
      if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
        saver.AddAttribute(ValuePropertyMetadata, _value);
    }
    //</BaseMandatorySavePropertyAttributes>
    //</SaveMandatoryProperties>
    //</SaveProperties>

    //<LoadAndSaveElements>
    //<LoadElements>
    //<InnerLoadChildrenMethod>
    //<BaseInnerLoadChildren>
    protected override void InnerLoadChildren(IXmlDeserializer loader) {
      // Loads Value as a child element when it was saved that way, then loads Metadata children if
      // they should be loaded.
      base.InnerLoadChildren(loader);
      //<LoadExpressionAsElement>
      if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
        loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
      }
      //</LoadExpressionAsElement>
      if (loader.ShouldLoad(MetadataCollectionMetadata)) {
        loader.LoadChildren(this, CollectionIndex.Metadata);
      }
    }
    //</BaseInnerLoadChildren>
    //</InnerLoadChildrenMethod>
    //</LoadElements>

    //<SaveElements>
    //<SaveElementsMethod>
    //<BaseSaveElementsMethod>
    public override void SaveChildren(IXmlSerializer saver) {
      // Saves Value as a child element only when the element format is chosen, then saves all
      // Metadata items.
      base.SaveChildren(saver);
      // The cast to AbstractObject is needed by SaveChild.
      if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata)) {
        saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, (AbstractObject) Value);
      }
      if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
        saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
      }
    }
    //</BaseSaveElementsMethod>
    //</SaveElementsMethod>
    //</SaveElements>

    //<SerializationImplementation>
    //<BaseReplaceReferences>
    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
      // Repoints Link when the replaced object is the current link.
      base.ReplaceReferences(previousObject, newObject);
      if (_link != null && object.ReferenceEquals(previousObject, _link)) {
        // A replacement that is not a Links.Condition becomes null, which leaves the condition
        // unused.
        Links.Condition newObj = newObject as Links.Condition;
        SetLink(newObj, SetReason.ReferenceReplaced);
      }
    }
    //</BaseReplaceReferences>

    //<BaseCleanupReferences>
    public override void CleanupReferences(AbstractObject previousObject) {
      // Drops a reference to a removed object without change tracking, events or referer updates.
      base.CleanupReferences(previousObject);
      // Asserts that change tracking is off, because the field is cleared directly without
      // recording the change.
      OwnerESpace.TrackChanges.MustBeFalse();
      if (_link != null && object.ReferenceEquals(previousObject, _link)) {
        _link = null;
      }
    }
    //</BaseCleanupReferences>

    //<BaseReferedObjects>
    public override IEnumerable<AbstractObject> ReferedObjects {
      // Yields the base references first, then the link when one is set.
      get {
        foreach (AbstractObject x in base.ReferedObjects) {
          yield return x;
        }
        if (_link != null)
          yield return _link;
      }
    }
    //</BaseReferedObjects>

    //<CallEventsForMergedProperties>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
      // After a merge, raises property updates only for the properties that the merge actually
      // set.
      base.CallEventsForMergedProperties(wasSet);
      if (wasSet(LinkPropertyMetadata))
        OnPropertyUpdate(LinkPropertyMetadata);
      if (wasSet(ValuePropertyMetadata))
        OnPropertyUpdate(ValuePropertyMetadata);
    }
    //</CallEventsForMergedProperties>
    //<MergeOverride>
    internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
      // Copies the merged Link from the foreign object, mapping it into the local tree.
      base.MergeRegularProperties(skippedProperties);
      SwitchCondition match = (SwitchCondition) Match.ForeignObject;
      // Skipped properties are collected so the caller can tell what was left unmerged.
      if (Match.SkipProperty(LinkPropertyMetadata)) {
        skippedProperties.Add(LinkPropertyMetadata);
      } else {
        var link = match.Link;
        // The foreign link is translated to its local counterpart. A link that maps to a zombie
        // object is treated as no link.
        var val = link == null ? null : (Links.Condition) MatchTree.ForeignToLocal(link);
        if (val?.IsZombie == true)
          val = null;
        SetLink(val, SetReason.Merge);
      }
    }
    //</MergeOverride>

    //<MergeOverrideExpressions>
    internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
      // Copies the foreign Value expression into this object, mapping referenced objects to their
      // local counterparts.
      base.MergeExpressionsAndSQLExpressions(skippedProperties);
      SwitchCondition match = (SwitchCondition) Match.ForeignObject;
      // The skip decision can also depend on the foreign expression itself.
      if (Match.SkipProperty(ValuePropertyMetadata, match?.Value)) {
        skippedProperties.Add(ValuePropertyMetadata);
      } else {
        AbstractExpression.SetExpression(this, ValuePropertyDescriptor, match.Value, obj => MatchTree.ForeignToLocal(obj));
        // The new local expression takes over the foreign expression's Match, which is then
        // pointed back at the local copy.
        if (match.Value != null) {
          Value.Match = match.Value.Match;
          Value.Match.LocalObject = Value;
        }
      }
    }
    //</MergeOverrideExpressions>

    //<ApplyToTextResources>
    internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action) {
      // Visits the Value expression's text resources only when a value exists and the kind reports
      // translation resources for "Value".
      base.ApplyToTextResources(action);
      if (Value != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Value", Value))
        Value.ApplyToTextResources(action);
    }
    //</ApplyToTextResources>

    //<BaseAsScopeEntry>
    public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
      // Scope entries for conditions add nothing beyond AbstractObjectScopeEntry.
      return new SwitchConditionScopeEntry(parent, context, this);
    }

    private class SwitchConditionScopeEntry: AbstractObjectScopeEntry {

      private SwitchCondition Owner {
        get { return (SwitchCondition) OwnerObject; }
      }
             
      public SwitchConditionScopeEntry(ScopeEntry parent, AbstractObject context, SwitchCondition owner):
        base(parent, context, owner) { }
    }
          
    //</BaseAsScopeEntry>
    
    //<BaseCreateScopeEntriesCacheForOwnerOfKind>
    protected override ScopeCache CreateTopLevelScopeEntriesCache() {
      return new SwitchConditionScopeCache(this);
    }

    private class SwitchConditionScopeCache: AbstractObjectScopeCache {

      private SwitchCondition Owner {
        get { return (SwitchCondition) owner; }
      }
     
      public SwitchConditionScopeCache(SwitchCondition owner) : base(owner) { }

      /// <summary>
      /// Contributes no entries of its own beyond those added by the base.
      /// </summary>
      protected override void AddEntries() {
        base.AddEntries();
      }

    }
    
    //</BaseCreateScopeEntriesCacheForOwnerOfKind>
    //<InnerRefreshStateMethod>

    //<BaseInnerRefreshState>
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
      //<RefreshStateContext>
      base.InnerRefreshState(reason, wasSet, additionalDataGetter);
      //</RefreshStateContext>
      //<RefreshStateReasonSpecificCode>
      if (reason == ImportedObject || reason == MergedObject) {
        // After import or merge, the link value is coerced while keeping the previous value, so it
        // fits the merged or imported state.
        LinkPropertyDescriptor.CoerceValueAndKeepPrevious(this);
      }
      //</RefreshStateReasonSpecificCode>
    }
    //</BaseInnerRefreshState>
    //</InnerRefreshStateMethod>

    protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
      get {
        // Built on first use and then shared by all instances; it also exposes Metadata through a
        // children wrapper.
        if (specificProperties == null) {
          specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>() {
            LinkPropertyDescriptor,
            ValuePropertyDescriptor,
            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
          };
        }
        return specificProperties;
      }
    }

    protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
      get {
        // Locking on the type serializes the first build of the shared static lists.
        lock (typeof(SwitchCondition)) {
          //<LockedAddModelFeaturesUsages>
          if (inheritedProperties == null) {
             inheritedProperties = new List<IPropertyDescriptor>();
          }
          //</LockedAddModelFeaturesUsages>
          if (propertyCollection == null) {
            // The combined list is inherited descriptors followed by specific ones, reordered once
            // by CustomizePropertiesOrder and then cached.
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
    /// Reports usage of the ElementsMetadata feature when any metadata child's kind has no model
    /// feature or a different one.
    /// </summary>
    protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
      //<BaseInnerAddModelFeaturesUsages>
      base.InnerAddModelFeaturesUsages(addUsage);
      //<FeatureUsageAdded Property="Metadata,398">
      if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
        addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
      }
      //</FeatureUsageAdded>
      //</BaseInnerAddModelFeaturesUsages>
    }

    /// <summary>
    /// Conditions add no properties to their parent's property view.
    /// </summary>
    bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) {
      return false;
    }

    public override bool SkipChildrenValidation {
      get {
        // An unused condition skips validation of its children entirely.
        if (IsUnused)
          return true;
        return base.SkipChildrenValidation;
      }
    }

    internal override IEnumerable<VerifyMessage> GetMandatoryVerifyMessagesOverride(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop) {
      // For a used condition, a missing Value is reported as a bad link condition citing the link
      // index. The IsUnused test guarantees that Link is non-null here.
      if (prop == ValuePropertyDescriptor && !IsUnused) {
        return Enumerable.Repeat(new VerifyMessage(this, prop, VerifyMessageId.InvalidFlow_BadLinkCondition, Link.Index.ToString()), 1);
      }
      return base.GetMandatoryVerifyMessagesOverride(prop);
    }

    /// <summary>
    /// Same message and guard as above, used when Value has the wrong type.
    /// </summary>
    internal override VerifyMessage GetInvalidTypeMessageOverride(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor prop) {
      if (prop == ValuePropertyDescriptor && !IsUnused) {
        return new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.InvalidFlow_BadLinkCondition, Link.Index.ToString());
      }
      return base.GetInvalidTypeMessageOverride(prop);
    }

    /// <summary>
    /// A condition counts as unused exactly when it has no link.
    /// </summary>
    public bool IsUnused {
      get {
        return Link == null;
      }
    }

    /// <summary>
    /// Used conditions take their link's merge id. Unused ones get "Unused" plus their rank among
    /// unused siblings.
    /// </summary>
    protected override MergeId InnerGetMergeId() {
      // The properties of the parent are assured to be set in AfterMerge so it is safe to call Parent.Conditions
      if (Link != null)
        return Link.GetMergeId();
      // Ranks unused siblings by Value text, with null counting as "", then by Key. For example,
      // unused values "b", null and "a" sort as null, "a", "b", so the "a" condition gets
      // "Unused1".
      int c = Parent.Conditions
        .Where(x => x.IsUnused)
        .OrderBy(x => x.Value == null ? "" : x.Value.GetText())
        .ThenBy(x => x.Key)
        .IndexOf(this);
      return new MergeId(this, "Unused" + c);
    }

    internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
      // Runs after the base refresh.
      base.RefreshState(reason, wasSet, additionalDataGetter);
      // We need to force the link to be refreshed so that the new label is displayed
      if (wasSet(ValuePropertyMetadata) && Link != null)
        Link.ForceViewRefresh();
    }

    //<GettersAndSetters>
    // Condition to the next action
    private AbstractNode SourceNode {
      // Like SourceNode, this dereferences Link, so it is meant for used conditions.
      get {
        return Link.SourceNode;
      }
    }

    private AbstractNode TargetNode {
      get {
        return Link.TargetNode;
      }
      // Setting a target creates, retargets or deletes the link depending on whether a link exists
      // and whether the new node is null.
      set {
        AbstractNode next = value;
        if (Link == null) {
          if (next != null) {
            // The new link gets index Parent.Conditions.Count, that is, the next position among
            // the switch's conditions.
            var link = new Links.Condition(Parent, Parent.Conditions.Count, next);
            // Single requires exactly one condition in the parent to hold the new link. That
            // condition is detached and deleted so that this condition can own the link.
            var cond = Parent.Conditions.Where(c => c.Link == link).Single();
            // The link is cleared before Delete, so the delete does not also delete the link
            // through OnStartingToDelete.
            cond.Link = null;
            cond.Delete();
            Link = link;
          }
        } else {
          // On a used condition, a non-null node retargets the existing link and null deletes it.
          if (next != null)
            Link.TargetNode = next;
          else
            Link.Delete();
        }
      }
    }
    //</GettersAndSetters>
    //<Operations>
    protected override void OnStartingToDelete() {
      base.OnStartingToDelete();
      // Deleting a condition also deletes its link, if it has one.
      Link?.Delete();
     }
    //</Operations>
  }
  //</Body>
}
