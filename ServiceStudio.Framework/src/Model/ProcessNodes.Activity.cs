/*
 * Models a process Activity node that owns a name, a sequence of output parameters, exactly one
 * Flows.Activity child and an optional ActivationInstant expression that must produce a Date. Each
 * field write goes through a private setter that calls Operations.CreateChangeField with static
 * getter/setter delegates before assigning, so the old value can be captured. Children enter and
 * leave through the two IParent implementations, which change state inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection-update notifications.
 * The same state is persisted in two ways, as binary undo data and as XML attributes or child
 * elements, and the CollectionMetadata objects at the end identify each collection in both paths.
 * The public constructors create the flow child straight away through OnAfterInit.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ICommand = ServiceStudio.Commands.ICommand;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
  public static partial class ProcessNodes
  {
    public sealed partial class Activity : AbstractNamedProcessActivity, INodeWithFlow, IAutomaticActivityNode, IInputParametersProvider, IParent<Flows.Activity>, IParent<ServiceStudio.Model.Variables.ActivityOutput>
    {
      #region Overriden methods

      /// <summary>
      /// Maps a requested child type to the collections of this node that may hold such children
      /// directly, by exact type equality against a fixed list. For example, IObjectWithMetadata
      /// yields the links, output-parameter and flow collections in that order, while
      /// IIntermediateObject yields the base metadata collection and then the flow. Each branch
      /// ends with yield break, so at most one branch contributes results.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
        if (typeof(Type) == typeof(AbstractVariable)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractActivityAction)) { yield return FlowCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) { yield return FlowCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata; yield return FlowCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) { yield return FlowCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return ActivityOutputParametersCollectionMetadata; yield return FlowCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return AbstractNode.LinksCollectionMetadata; yield return ActivityOutputParametersCollectionMetadata; yield return FlowCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        if (typeof(Type) == typeof(ServiceStudio.Model.Variables.ActivityOutput)) { yield return ActivityOutputParametersCollectionMetadata; yield break; }
        // Reached only when no branch matched; after this check returns, the enumeration ends
        // without yielding anything.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      #endregion

      #region Name
      /// <summary>
      /// Static accessor pair for _name, in the same shape as the other getter/setter pairs handed
      /// to Operations.CreateChangeField.
      /// </summary>
      private static readonly Func<ProcessNodes.Activity, string> _nameGetter = obj => obj._name;
      private static readonly Action<ProcessNodes.Activity, string> _nameSetter = (obj, val) => obj._name = val;
      #endregion

      #region ActivityOutputParameters
      /// <summary>
      /// Starts as a shared empty sequence rather than null. AddChild or
      /// InitializeCollectionDuringLoad replaces it with an owned sequence, so reads made before
      /// any parameter exists see an empty collection.
      /// </summary>
      private ISSSequence<ServiceStudio.Model.Variables.ActivityOutput> _activityOutputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.ActivityOutput>();
      /// <summary>
      /// Static delegates let the change operation read and restore this field on any instance
      /// without capturing a per-instance closure.
      /// </summary>
      private static readonly Func<ProcessNodes.Activity, ISSSequence<ServiceStudio.Model.Variables.ActivityOutput>> _activityOutputParametersGetter = obj => obj._activityOutputParameters;
      private static readonly Action<ProcessNodes.Activity, ISSSequence<ServiceStudio.Model.Variables.ActivityOutput>> _activityOutputParametersSetter = (obj, val) => obj._activityOutputParameters = val;

      public ISSSequence<ServiceStudio.Model.Variables.ActivityOutput> ActivityOutputParameters
      {
        get
        {
          return _activityOutputParameters;
        }
        private set
        {
          // Comparison is by reference: assigning the same sequence instance records nothing.
          // CreateChangeField runs before the assignment so it can still read the old value
          // through the getter.
          if (_activityOutputParameters != value)
          {
            Operations.CreateChangeField(this, _activityOutputParametersGetter, _activityOutputParametersSetter);
            _activityOutputParameters = value;
          }
        }
      }
      #endregion

      #region Flow
      /// <summary>
      /// The single flow child. It is null until OnAfterInit or the undo reader supplies one, and
      /// RemoveChild sets it back to null.
      /// </summary>
      private Flows.Activity _flow;
      private static readonly Func<ProcessNodes.Activity, Flows.Activity> _flowGetter = obj => obj._flow;
      private static readonly Action<ProcessNodes.Activity, Flows.Activity> _flowSetter = (obj, val) => obj._flow = val;

      public Flows.Activity Flow
      {
        get
        {
          return _flow;
        }
        private set
        {
          // Same guard as ActivityOutputParameters: only a different instance is recorded, and the
          // change is recorded before the field is overwritten.
          if (_flow != value)
          {
            Operations.CreateChangeField(this, _flowGetter, _flowSetter);
            _flow = value;
          }
        }
      }
      #endregion

      #region MergeSequencesOrder

      /// <summary>
      /// After the base merge, reorders the output parameters to follow the matched foreign
      /// object's order, unless the match skips that collection. A ChildMoved update is raised only
      /// when MergeOrderWith returns true, so an unchanged order sends no notification.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();

        // The foreign object is cast to this type, so a match against any other type throws
        // InvalidCastException.
        var obj = (ProcessNodes.Activity)Match.ForeignObject;

        if (!Match.SkipProperty(CollectionIndex.ActivityOutputParameters) && ActivityOutputParameters != null && ActivityOutputParameters.MergeOrderWith(obj.ActivityOutputParameters))
        {
          OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildMoved);
        }
      }
      #endregion

      #region Children Collections
      /// <summary>
      /// Lists every child collection of this node, including the inherited text-resource, metadata
      /// and links collections and the single-valued flow and ActivationInstant slots.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections
      {
        get
        {
          yield return TextResourcesCollectionMetadata;
          yield return ActivityOutputParametersCollectionMetadata;
          yield return FlowCollectionMetadata;
          yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
          yield return AbstractNode.LinksCollectionMetadata;
          yield return ActivationInstantCollectionMetadata;
        }
      }

      /// <summary>
      /// The output parameters accept only the ActivityOutput kind, the flow slot only the
      /// Flows.Activity kind, and the ActivationInstant slot any expression kind. In each case the
      /// kind must also accept this node as parent. Any other index is decided by the base class.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.ActivityOutputParameters:
            return childKind == ServiceStudio.Model.Variables.ActivityOutput.Kind.Instance && childKind.IsAllowedIn(this);
          case CollectionIndex.Flow:
            return childKind == ServiceStudio.Model.Flows.Activity.Kind.Instance && childKind.IsAllowedIn(this);
          default:
            // The ActivationInstant index is read from its descriptor instead of a case label, so
            // it is tested here inside the default branch before falling back to the base.
            if (collectionIndex == ActivationInstantPropertyDescriptor.CollectionIndex) { return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this); }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
      }

      /// <summary>
      /// Returns the live output-parameter sequence, while the single-valued flow and
      /// ActivationInstant are wrapped into sequences with ToSSSequence. skipUnloadedObjects is
      /// only passed on to the base.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.ActivityOutputParameters:
            return _activityOutputParameters;
          case CollectionIndex.Flow:
            return _flow.ToSSSequence();
          default:
            if (collectionIndex == ActivationInstantPropertyDescriptor.CollectionIndex) { return ActivationInstant.ToSSSequence(); }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
      }

      /// <summary>
      /// Prepares the output-parameter sequence before the loader fills it. If the current sequence
      /// is empty, it is replaced by a new one sized to capacity. Otherwise the existing entries,
      /// which are asserted to come from the system structure, are copied to the front of a larger
      /// sequence. For example, 2 existing entries and capacity 3 give a sequence with capacity 5
      /// that starts with those 2.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.ActivityOutputParameters:
            // Debug assertion only. With the feature flag on, it accepts a read-only sequence or
            // an index that may contain system objects; with it off, it requires the placeholder
            // to be read-only.
            DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? (_activityOutputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()) : _activityOutputParameters.IsReadOnly);
            // The cast picks the IsEmpty overload defined for ISSCollection; the method returns
            // right after the swap, so the code that keeps existing entries does not run.
            if (((ISSCollection<ServiceStudio.Model.Variables.ActivityOutput>)_activityOutputParameters).IsEmpty()) { _activityOutputParameters = Collections.CreateSSSequence<ServiceStudio.Model.Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, capacity); return; }
            DebugExtensions.MustBeTrue(_activityOutputParameters.All(x => x.FromSystemStructure));
            // The old entries are held here so they can be appended after the field is pointed at
            // the new, larger sequence.
            var systemParams = _activityOutputParameters;
            _activityOutputParameters = Collections.CreateSSSequence<ServiceStudio.Model.Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, (capacity + systemParams.Count));
            _activityOutputParameters.AddAll(systemParams);
            return;
          default:
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            return;
        }
      }

      /// <summary>
      /// An index counts as empty when its collection has no elements or, for the single-valued
      /// flow and ActivationInstant slots, when the value is null.
      /// </summary>
      [SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity")]
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.ActivityOutputParameters:
            return ((ISSCollection<ServiceStudio.Model.Variables.ActivityOutput>)ActivityOutputParameters).IsEmpty();
          case CollectionIndex.Flow:
            return Flow == null;
          default:
            if (collectionIndex == ActivationInstantPropertyDescriptor.CollectionIndex) return ActivationInstant == null;
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
      }
      #endregion

      #region IParent

      #region Variables.AbstractOutputParameter
      /// <summary>
      /// The result of Initialize is assigned through the private setter, so a change of instance
      /// is recorded before the child is added. AndCheckResult is applied to the value Add returns.
      /// The notifications are raised only after the scope-cache block has finished.
      /// </summary>
      void IParent<ServiceStudio.Model.Variables.ActivityOutput>.AddChild(ServiceStudio.Model.Variables.ActivityOutput child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          ActivityOutputParameters = ActivityOutputParameters.Initialize(this, ActivityOutputParametersCollectionMetadata);
          ActivityOutputParameters.Add(child).AndCheckResult();
        });

        OnAfterChildAdded(child);
        OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<ServiceStudio.Model.Variables.ActivityOutput>.RemoveChild(ServiceStudio.Model.Variables.ActivityOutput child)
      {
        // The index is found before removal because OnAfterChildRemoved receives it after the
        // child has already left the sequence; AndCheckResult is applied to the lookup.
        var indexInParent = ActivityOutputParameters.IndexOf(child).AndCheckResult();

        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => 
        {
          ActivityOutputParameters.RemoveAt(indexInParent);
        });

        // Removal notifies in the reverse order of AddChild: the collection update comes first,
        // then OnAfterChildRemoved.
        OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      /// <summary>
      /// Passes the original change metadata and its owner along unchanged, so the collection
      /// update can relate this node's notification to the child change that caused it.
      /// </summary>
      void IParent<ServiceStudio.Model.Variables.ActivityOutput>.OnChildUpdate(ServiceStudio.Model.Variables.ActivityOutput child, global::ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        OnCollectionUpdate(ActivityOutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      /// <summary>
      /// Every ActivityOutput child belongs to the same collection, so the child argument is not
      /// inspected.
      /// </summary>
      CollectionMetadata IParent<ServiceStudio.Model.Variables.ActivityOutput>.GetChildCollectionMetadata(ServiceStudio.Model.Variables.ActivityOutput child)
      {
        return ActivityOutputParametersCollectionMetadata;
      }

      ISSCollection<ServiceStudio.Model.Variables.ActivityOutput> IParent<ServiceStudio.Model.Variables.ActivityOutput>.GetChildCollection(ServiceStudio.Model.Variables.ActivityOutput child)
      {
        return ActivityOutputParameters;
      }
      #endregion

      #region Flows.Activity
      /// <summary>
      /// MustNotBeSet asserts the flow slot is empty, so a second flow cannot replace an existing
      /// one through this path. The assignment goes through the private setter and is
      /// change-tracked.
      /// </summary>
      void IParent<Flows.Activity>.AddChild(Flows.Activity child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          Flow.MustNotBeSet();
          Flow = child;
        });

        OnAfterChildAdded(child);
        OnCollectionUpdate(FlowCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<Flows.Activity>.RemoveChild(Flows.Activity child) 
      {
        // The flow is a single value with no position, so -1 is reported as its index to
        // OnAfterChildRemoved.
        var indexInParent = -1;

        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => 
        {
          // Asserts that a flow exists before clearing it; the private setter records the change
          // from the old flow to null.
          Flow.MustBeSet();
          Flow = null;
        });

        OnCollectionUpdate(FlowCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<Flows.Activity>.OnChildUpdate(Flows.Activity child, global::ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        OnCollectionUpdate(FlowCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<Flows.Activity>.GetChildCollectionMetadata(Flows.Activity child)
      {
        return FlowCollectionMetadata;
      }

      /// <summary>
      /// Wraps the single flow into a sequence so callers can treat this slot like the other
      /// collections.
      /// </summary>
      ISSCollection<Flows.Activity> IParent<Flows.Activity>.GetChildCollection(Flows.Activity child)
      {
        return Flow.ToSSSequence();
      }
      #endregion

      #endregion

      #region Kind
      /// <summary>
      /// Maps a child kind to its collection: ActivityOutput to the output parameters and
      /// Flows.Activity to the flow slot. Any other kind is resolved by the base class.
      /// </summary>
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        if (kind == ServiceStudio.Model.Variables.ActivityOutput.Kind.Instance) { return ActivityOutputParametersCollectionMetadata; }
        if (kind == ServiceStudio.Model.Flows.Activity.Kind.Instance) { return FlowCollectionMetadata; }
        return base.GetChildCollectionMetadataForKind(kind);
      }
      #endregion

      #region Expressions

      #region ActivationInstant
      /// <summary>
      /// There is no public setter for this expression. Text goes through
      /// SetActivationInstant(string), and expression objects go through the
      /// SetActivationInstant(expression, reason) overload used by AddExpression and
      /// RemoveExpression.
      /// </summary>
      private AbstractExpression _activationInstant;
      private static readonly Func<ProcessNodes.Activity, AbstractExpression> _activationInstantGetter = obj => obj._activationInstant;
      private static readonly Action<ProcessNodes.Activity, AbstractExpression> _activationInstantSetter = (obj, val) => obj._activationInstant = val;

      public AbstractExpression ActivationInstant
      {
        get
        {
          return _activationInstant;
        }
      }

      /// <summary>
      /// Passes the text to AbstractExpression.SetExpression together with this node's
      /// ActivationInstant descriptor, which selects the expression slot to fill.
      /// </summary>
      public void SetActivationInstant(string value)
      {
        AbstractExpression.SetExpression(this, ActivationInstantPropertyDescriptor, value);
      }
      #endregion

      /// <summary>
      /// ActivationInstant is the only expression this node adds; the override does not include any
      /// expressions from the base class.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> Expressions
      {
        get
        {
          yield return ActivationInstantCollectionMetadata;
        }
      }

      /// <summary>
      /// Resolves the index by comparing it with the descriptor's collection index; any other index
      /// is handled by the base class.
      /// </summary>
      public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
      {
        if (expressionIndex == ActivationInstantPropertyDescriptor.CollectionIndex) return ActivationInstant;
        return base.GetExpression(expressionIndex);
      }

      /// <summary>
      /// An expression is matched to the ActivationInstant slot by comparing its associated
      /// property descriptor by identity. MustNotBeSet asserts the slot is empty before the
      /// expression is stored with SetReason.PropertyChanged.
      /// </summary>
      protected sealed override void AddExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == ActivationInstantPropertyDescriptor)
        {
          ActivationInstant.MustNotBeSet();
          SetActivationInstant(child, SetReason.PropertyChanged);
          OnAfterChildAdded(child);
          return;
        }

        base.AddExpression(child);
      }

      /// <summary>
      /// Mirrors AddExpression: asserts the slot holds an expression and then clears it to null
      /// with the same reason. Expressions for other properties go to the base class.
      /// </summary>
      protected sealed override void RemoveExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == ActivationInstantPropertyDescriptor)
        {
          ActivationInstant.MustBeSet();
          SetActivationInstant(null, SetReason.PropertyChanged);
          return;
        }

        base.RemoveExpression(child);
      }

      /// <summary>
      /// Returns the ActivationInstant collection for that expression, so parent lookups for it
      /// resolve to this node's StartDate slot.
      /// </summary>
      protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == ActivationInstantPropertyDescriptor) { return ActivationInstantCollectionMetadata; }
        return base.GetExpressionCollectionId(child);
      }

      /// <summary>
      /// Requires the ActivationInstant expression to evaluate to TypeKind.Date in the scope of the
      /// owning module. Other expression properties are delegated to the base class.
      /// </summary>
      public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
      {
        if (exprProperty.AsPropertyDescriptor == ActivationInstantPropertyDescriptor) return new RequiredTypes(OwnerESpace, TypeKind.Date);

        return base.GetRequiredExpressionTypes(exprProperty);
      }

      #endregion

      #region Constructors
      /// <summary>
      /// The typed overloads only cast the parent to IParent&lt;AbstractNode&gt;; a parent that
      /// does not implement it makes the cast throw before any state is set.
      /// </summary>
      public Activity(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name)
      {
      }

      public Activity(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name)
      {
      }

      public Activity(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name)
      {
      }

      /// <summary>
      /// The name is set and OnAfterInit runs while the write lock is held, so the node and its new
      /// flow are built in one locked step. The finally block releases the lock even if either call
      /// throws.
      /// </summary>
      public Activity(IParent<AbstractNode> parent, string name) : base(parent, name)
      {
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
      /// The new Flows.Activity receives this node as its parent, and the instance is not kept
      /// here. The Flow field is set only inside IParent&lt;Flows.Activity&gt;.AddChild.
      /// </summary>
      public override void OnAfterInit()
      {
        base.OnAfterInit();
        new Flows.Activity(this);
      }

      /// <summary>
      /// Takes only a key and, unlike the other constructors, neither sets a name nor runs
      /// OnAfterInit, so no flow is created here.
      /// </summary>
      private Activity(ObjectKey key) : base(key)
      {
      }

      /// <summary>
      /// Same steps as the public parent-and-name constructor, but passes an explicit ObjectKey to
      /// the base.
      /// </summary>
      [ModelAPIConstructor]
      internal Activity(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key, name)
      {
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
      /// Reads the fields in the same order Serialize writes them: name, ActivationInstant, output
      /// parameters, flow. A null parameter sequence is replaced by the empty placeholder so later
      /// code never sees null there.
      /// </summary>
      public Activity(IUndoDeserializer reader) : base(reader)
      {
        reader.Read(out _name);
        reader.Read(out _activationInstant);
        reader.Read(out _activityOutputParameters);
        if (_activityOutputParameters == null)
        {
          _activityOutputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.ActivityOutput>();
        }
        reader.Read(out _flow);
      }
      #endregion

      #region Serialization
      /// <summary>
      /// Each field is written only when the writer asks for its metadata, after the base fields.
      /// The expression and flow are written as ISSSerializable values and may be null.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(NamePropertyMetadata))
        {
          writer.Write(_name);
        }
        if (writer.ShouldSerialize(ActivationInstantPropertyMetadata))
        {
          writer.Write((ISSSerializable)_activationInstant);
        }
        if (writer.ShouldSerialize(ActivityOutputParametersCollectionMetadata))
        {
          writer.Write<ServiceStudio.Model.Variables.ActivityOutput>(ActivityOutputParameters);
        }
        if (writer.ShouldSerialize(FlowCollectionMetadata))
        {
          writer.Write((ISSSerializable)Flow);
        }
      }

      /// <summary>
      /// If ActivationInstant is not stored as a child element, it is read back as attribute text.
      /// Setting it is wrapped in ExecuteDuringLoadOrImport instead of being called directly.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        _name = loader.GetString(NamePropertyMetadata);
        if (!loader.LoadExpressionOrSQLExpressionAsElement(ActivationInstantPropertyMetadata))
        {
          ExecuteDuringLoadOrImport(() => SetActivationInstant(loader.GetString(ActivationInstantPropertyMetadata)));
        }
      }

      /// <summary>
      /// Writes the ActivationInstant as an attribute only when it is not saved as an element and
      /// the saver wants that property. SaveChildren handles the element form, so the expression
      /// goes into only one of the two forms.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, NamePropertyMetadata))
        {
          saver.AddAttribute(NamePropertyMetadata, _name);
        }
        if (!saver.SaveExpressionOrSQLExpressionAsElement(ActivationInstantPropertyMetadata) && saver.ShouldSave(this, ActivationInstantPropertyMetadata))
        {
          saver.AddAttribute(ActivationInstantPropertyMetadata, _activationInstant);
        }
      }

      /// <summary>
      /// Loads the element form of ActivationInstant, then the output parameters and then the flow,
      /// each through LoadChildren with that collection's index.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if (loader.LoadExpressionOrSQLExpressionAsElement(ActivationInstantPropertyMetadata))
        {
          loader.LoadChildren(this, ActivationInstantPropertyDescriptor.CollectionIndex);
        }
        if (loader.ShouldLoad(ActivityOutputParametersCollectionMetadata))
        {
          loader.LoadChildren(this, CollectionIndex.ActivityOutputParameters);
        }
        if (loader.ShouldLoad(FlowCollectionMetadata))
        {
          loader.LoadChildren(this, CollectionIndex.Flow);
        }
      }

      /// <summary>
      /// Writes children in the same order InnerLoadChildren reads them. The expression is saved as
      /// an element only when the element form is in use, which is the case SavePropertyAttributes
      /// skips.
      /// </summary>
      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);
        if (saver.SaveExpressionOrSQLExpressionAsElement(ActivationInstantPropertyMetadata) && saver.ShouldSave(this, ActivationInstantPropertyMetadata))
        {
          saver.SaveChild(ActivationInstantPropertyMetadata, ActivationInstantPropertyDescriptor.CollectionIndex, ActivationInstant);
        }
        if (saver.ShouldSave(this, ActivityOutputParametersCollectionMetadata))
        {
          saver.SaveChildren<ServiceStudio.Model.Variables.ActivityOutput>(this, ActivityOutputParametersCollectionMetadata, ActivityOutputParameters, ActivityOutputParameters.Count);
        }
        if (saver.ShouldSave(this, FlowCollectionMetadata))
        {
          saver.SaveChild(this, FlowCollectionMetadata, Flow);
        }
      }
      #endregion

      #region Parameters
      /// <summary>
      /// Exposes the output parameters as input parameters for argument providers. Cast is lazy, so
      /// an element that does not implement IInputParameter throws only when the sequence is
      /// enumerated.
      /// </summary>
      IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
      {
        get
        {
          return ActivityOutputParameters.Cast<IInputParameter>();
        }
      }
      #endregion

      #region Collection Metadata
      /// <summary>
      /// Hides a base member of the same name. The kind type ties this collection to ActivityOutput
      /// children, matching the checks in AcceptsKindInCollection.
      /// </summary>
      public new static readonly CollectionMetadata ActivityOutputParametersCollectionMetadata =
        new CollectionMetadata(CollectionIndex.ActivityOutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(ServiceStudio.Model.Variables.ActivityOutput.Kind), true, false, false, false, false, true, false, false, false, false);
      /// <summary>
      /// Identifies the single flow slot by CollectionIndex.Flow, with Flows.Activity as its kind
      /// type.
      /// </summary>
      public static readonly CollectionMetadata FlowCollectionMetadata =
        new CollectionMetadata(CollectionIndex.Flow, "ActionFlow", false, false, true, true, false, true, false, null, "All", false, typeof(ServiceStudio.Model.Flows.Activity.Kind), false, false, false, false, true, false, false, false, true, false);
      /// <summary>
      /// Identifies the ActivationInstant expression slot, with AbstractExpressionKind as its kind
      /// type.
      /// </summary>
      public static readonly CollectionMetadata ActivationInstantCollectionMetadata =
        new CollectionMetadata(CollectionIndex.ActivationInstant, "StartDate", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
      #endregion

      #region Property Metadata
      /// <summary>
      /// Hides the base name metadata, so this class's name reads and writes use this instance.
      /// </summary>
      public new static readonly PropertyMetadata NamePropertyMetadata =
        new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false);
      /// <summary>
      /// Metadata for the ActivationInstant property, used both by the attribute path and by the
      /// element path in the XML code.
      /// </summary>
      public static readonly PropertyMetadata ActivationInstantPropertyMetadata =
        new PropertyMetadata("ActivationInstant", "StartDate", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
      #endregion

      #region Property Descriptors
      /// <summary>
      /// Routes descriptor reads to Name and descriptor writes to SetName.
      /// </summary>
      public static readonly NamePropertyDescriptor<Activity> NamePropertyDescriptor =
        new NamePropertyDescriptor<Activity>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name","Name", null, null, false, false, false, true, true, false, false, o => null, null),  o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));

      /// <summary>
      /// Has a getter but a null setter, so writes through the descriptor go to the expression
      /// machinery, and it names CollectionIndex.ActivationInstant as the slot that the overrides
      /// above compare against.
      /// </summary>
      public static readonly ExpressionPropertyDescriptor<Activity> ActivationInstantPropertyDescriptor =
        new ExpressionPropertyDescriptor<Activity>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ExpressionValue, "ActivationInstant", "Start Date", null, "Advanced", false, false, false, true, true, true, false, o => null, null), o => ActivationInstantPropertyMetadata, obj => obj.ActivationInstant, null, null, CollectionIndex.ActivationInstant, ActivationInstantPropertyMetadata, false);
      #endregion 
    }
  }
}
