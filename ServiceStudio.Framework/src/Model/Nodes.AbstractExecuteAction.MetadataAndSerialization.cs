/*
 * Supplies the metadata, child-collection plumbing and persistence for an action-execution node
 * that holds a name, a target action, a previous action value, a custom name with a suffix flag,
 * and two owned child collections: arguments and metadata entries. Children reach those
 * collections through the two IParent implementations, which wrap each mutation in the owning
 * espace's scope-cache change and then raise child and collection notifications. The same fields
 * travel through several paths: binary undo serialization with a matching deserializing
 * constructor, XML attribute and child load and save, and reference replacement or cleanup when
 * the target action object goes away. The static metadata and descriptor fields describe each
 * property and collection to those serializers and to the property infrastructure.
 */
#pragma warning disable VSTHRD200, VSTHRD105, SA1649, SA1402, SA1611, SA1642, SA1652, SA1404, SA1312, SA1636, SA1508, SA1202, SA1507, SA1614, SA1507, SA1512, SA1133, SA1302, SA1117
#pragma warning disable 0109, 0169, 0414, 0618, 0659, 0660, 0693, 0728, 0809, 1066, 8600, 8601, 8602, 8603, 8604, 8618, 8625
namespace ServiceStudio.Model;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using System.Text;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.Model;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;

using Callable = ServiceStudio.Model.Interfaces.ICallable;

public  static partial class Nodes {
  public  abstract partial class AbstractExecuteAction: 
    AbstractNode
     , 
    IParent<Argument>, IArgumentParametersConsumer<IInputParameter>, IParent<AbstractMetadata> 
   {
        /// <summary>
        /// Chooses the kind of object to create when a new action is made for this node;
        /// ActionPropertyMetadata calls it through its factory lambda, so each concrete subclass
        /// decides the kind.
        /// </summary>
        protected abstract global::ServiceStudio.Model.AbstractObjectKind GetKindForNewActionToCreate();
    /// <summary>
    /// Replaces a collection with one sized for loading; arguments and metadata are handled here
    /// and any other index falls through to the base class after the switch.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
      switch (collectionIndex) {
        case CollectionIndex.Arguments:
          // Asserts the current collection is still read-only; when the feature flag lets
          // collections holding system objects be writable, a writable collection is accepted only
          // if this index may contain system objects.
          DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? (this._arguments.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)) : this._arguments.IsReadOnly);
          // An empty collection is simply replaced by a new owned collection with the requested
          // capacity.
          if (Collections.IsEmpty(this._arguments)) {
            this._arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
          } else {
            // A non-empty collection at this point may hold only system-structure arguments, which
            // must be carried over into the new collection.
            DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));

            var oldArguments = this._arguments;
            // Capacity is increased by the old count so the carried-over items and the loaded ones
            // fit; for example, 3 system arguments and a load capacity of 5 give a capacity of 8.
            this._arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + oldArguments.Count);
            this._arguments.AddAll(oldArguments);
          }
          return;
        case CollectionIndex.Metadata:
          // Same read-only check as for arguments, applied to the metadata sequence.
          DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? (this._metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)) : this._metadata.IsReadOnly);
          if (Collections.IsEmpty(this._metadata)) {
            // Metadata uses a sequence rather than a collection, so its position order is kept.
            this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
          } else {
            // As with arguments, only system-structure metadata may already be present before
            // loading.
            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

            var oldMetadata = this._metadata;
            this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
            this._metadata.AddAll(oldMetadata);
          }
          return;
      }
      base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
      switch (collectionIndex) {
        // Checks the public Arguments property rather than the field, so any logic behind the
        // getter applies.
        case CollectionIndex.Arguments: return Collections.IsEmpty(this.Arguments);
        case CollectionIndex.Metadata: return Collections.IsEmpty(this.Metadata);
        default: return base.ChildCollectionIsEmpty(collectionIndex);
      }
    }
    /// <summary>
    /// Adds an argument inside the espace's scope-cache change, passing on isLazyLoading;
    /// notifications run only after that change returns.
    /// </summary>
    void IParent<Argument>.AddChild(Argument child, bool isLazyLoading) {
      this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
        // Swaps the empty placeholder for an owned collection before the first add, because the
        // constructors start with an empty collection.
        this.Arguments = Collections.Initialize(this.Arguments, this, ArgumentsCollectionMetadata);
        this.Arguments.Add(child).AndCheckResult();
      });
      // The child-added hook runs before the collection update notification; removal raises them
      // the other way round.
      this.OnAfterChildAdded(child);
      this.OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }
    /// <summary>
    /// Arguments are removed by value, so no position is looked up and -1 goes to
    /// OnAfterChildRemoved as the index.
    /// </summary>
    void IParent<Argument>.RemoveChild(Argument child) {
      int indexInParent = -1;
      this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
        this.Arguments.Remove(child).AndCheckResult();
      });
      this.OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      this.OnAfterChildRemoved(child, indexInParent);
    }
    /// <summary>
    /// Forwards a child's change as a collection update that carries the original change metadata,
    /// owner and change-tracking flag, then runs the child-updated hook.
    /// </summary>
    void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      this.OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      this.OnAfterChildUpdated(child);
    }
    /// <summary>
    /// Every argument maps to the same collection metadata, whatever the child.
    /// </summary>
    CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child) {
      return ArgumentsCollectionMetadata;
    }
    ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child) {
      return this.Arguments;
    }
    /// <summary>
    /// Same flow as adding an argument, applied to the metadata sequence.
    /// </summary>
    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
      this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
        this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
        this.Metadata.Add(child).AndCheckResult();
      });
      this.OnAfterChildAdded(child);
      this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }
    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
      // The index is read before removal because it identifies the child's position, which is gone
      // once RemoveAt runs and is passed to OnAfterChildRemoved.
      int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
      this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
        this.Metadata.RemoveAt(indexInParent);
      });
      this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      this.OnAfterChildRemoved(child, indexInParent);
    }
    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      this.OnAfterChildUpdated(child);
    }
    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
      return MetadataCollectionMetadata;
    }
    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
      return this.Metadata;
    }
    /// <summary>
    /// Maps a child kind to its collection: the argument kind is matched by reference to its
    /// singleton instance, while any AbstractMetadataKind, including subclasses, maps to metadata.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
      if (ReferenceEquals(kind, Argument.Kind.Instance)) return ArgumentsCollectionMetadata;
      if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
      return base.GetChildCollectionMetadataForKind(kind);
    }
    /// <summary>
    /// The typed-parent constructors only cast the parent to IParent&lt;AbstractNode&gt; and reuse
    /// the general constructor.
    /// </summary>
    protected  AbstractExecuteAction(AbstractEntity parent, string name) : this(((IParent<AbstractNode>)(parent)), name) {
    }
    protected  AbstractExecuteAction(AbstractFlow parent, string name) : this(((IParent<AbstractNode>)(parent)), name) {
    }
    protected  AbstractExecuteAction(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this(((IParent<AbstractNode>)(parent)), name) {
    }
    /// <summary>
    /// Starts both collections as empty placeholders, then sets the name under the write lock;
    /// try/finally releases the lock even if SetName throws.
    /// </summary>
    protected  AbstractExecuteAction(IParent<AbstractNode> parent, string name) : base(parent) {
      this._arguments = Collections.EmptyCollection<Argument>();
      this._metadata = Collections.EmptySequence<AbstractMetadata>();
      EnterWriteLock();
      try {
        SetName(name);
      } finally {
        ExitWriteLock();
      }
    }
    /// <summary>
    /// Key-only construction sets the empty collections but no name and takes no lock.
    /// </summary>
    protected  AbstractExecuteAction(ObjectKey key) : base(key)
 {
      this._arguments = Collections.EmptyCollection<Argument>();
      this._metadata = Collections.EmptySequence<AbstractMetadata>();
    }
    protected internal AbstractExecuteAction(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key)
 {
      this._arguments = Collections.EmptyCollection<Argument>();
      this._metadata = Collections.EmptySequence<AbstractMetadata>();
      this.EnterWriteLock();
      try {
        this.SetName(name);
      } finally {
        this.ExitWriteLock();
      }
    }
    /// <summary>
    /// Rebuilds an instance from undo data; the read order must match the write order in Serialize,
    /// so a field added to one needs the same position in the other.
    /// </summary>
    protected  AbstractExecuteAction(IUndoDeserializer reader) : 
        base(reader)
 {
      this._arguments = Collections.EmptyCollection<Argument>();
      this._metadata = Collections.EmptySequence<AbstractMetadata>();
      reader.Read(out this._name);	    
            reader.Read(out this._action);	    
            reader.Read(out this._previousActionValue);	    
            reader.Read(out this._customName);	    
            reader.Read(out this._customNameIsSuffix);	    
            reader.Read(out this._arguments);
      // A null collection from the reader is replaced by an empty one, so code past construction
      // can rely on a non-null Arguments.
      if (this._arguments == null) {
        this._arguments = Collections.EmptyCollection<Argument>();
      }
      reader.Read(out this._metadata);
      if (this._metadata == null) {
        this._metadata = Collections.EmptySequence<AbstractMetadata>();
      }
    }
    /// <summary>
    /// Static getter and setter delegates give direct access to each backing field without going
    /// through the public properties.
    /// </summary>
    private static readonly Func<AbstractExecuteAction, string> _nameGetter = (obj) => obj._name;
    private static readonly Action<AbstractExecuteAction, string> _nameSetter = (obj, val) => obj._name = val;
    private static readonly Func<AbstractExecuteAction, IExecuteActionTarget> _actionGetter = (obj) => obj._action;
    private static readonly Action<AbstractExecuteAction, IExecuteActionTarget> _actionSetter = (obj, val) => obj._action = val;
    private static readonly Func<AbstractExecuteAction, PreviousValue> _previousActionValueGetter = (obj) => obj._previousActionValue;
    private static readonly Action<AbstractExecuteAction, PreviousValue> _previousActionValueSetter = (obj, val) => obj._previousActionValue = val;
    private static readonly Func<AbstractExecuteAction, string> _customNameGetter = (obj) => obj._customName;
    private static readonly Action<AbstractExecuteAction, string> _customNameSetter = (obj, val) => obj._customName = val;
    private static readonly Func<AbstractExecuteAction, bool> _customNameIsSuffixGetter = (obj) => obj._customNameIsSuffix;
    private static readonly Action<AbstractExecuteAction, bool> _customNameIsSuffixSetter = (obj, val) => obj._customNameIsSuffix = val;
    public static readonly PropertyMetadata  NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
    /// <summary>
    /// The trailing lambda lets metadata consumers ask a given node which kind of action to create,
    /// dispatching to the subclass override.
    /// </summary>
    public static readonly PropertyMetadata  ActionPropertyMetadata = new PropertyMetadata("Action", "Action", false, string.Empty, true, true, true, true, false, false, false, false, false, false, false, false, false, false, (obj) => ((AbstractExecuteAction)obj).GetKindForNewActionToCreate());
    public static readonly PropertyMetadata  PreviousActionValuePropertyMetadata = new PropertyMetadata("PreviousActionValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
    public static readonly PropertyMetadata  CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    public static readonly PropertyMetadata  CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    private static readonly Func<AbstractExecuteAction, ISSCollection<Argument>> _argumentsGetter = (obj) => obj._arguments;
    private static readonly Action<AbstractExecuteAction, ISSCollection<Argument>> _argumentsSetter = (obj, val) => obj._arguments = val;
    private static readonly Func<AbstractExecuteAction, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
    private static readonly Action<AbstractExecuteAction, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
    /// <summary>
    /// Collection metadata ties each child collection to its CollectionIndex and to the kind of
    /// child it holds, which GetChildCollectionMetadataForKind relies on.
    /// </summary>
    public static readonly CollectionMetadata  ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, true, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, false, false, false);
    public static readonly CollectionMetadata  MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
    /// <summary>
    /// The descriptor setter calls SetName rather than assigning the field directly.
    /// </summary>
    new  internal static readonly PropertyDescriptor<Nodes.AbstractExecuteAction, string> NamePropertyDescriptor = new NamePropertyDescriptor<Nodes.AbstractExecuteAction>(((PropertyDescriptorInfo)(new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)(13), "Name", "Name", null, null, false, false, true, true, true, false, false, (obj) => null, null))), ((Func<Nodes.AbstractExecuteAction, PropertyMetadata>)((o) => NamePropertyMetadata)), (obj) => obj.Name, (obj, val) => obj.SetName(val));
    /// <summary>
    /// The Action descriptor receives both the action and the previous-value accessors, so the
    /// target and its previous value are handled through one descriptor.
    /// </summary>
    public new static readonly ExecuteActionTargetPropertyDescriptor<Nodes.AbstractExecuteAction, IExecuteActionTarget> ActionPropertyDescriptor = new ExecuteActionTargetPropertyDescriptor<Nodes.AbstractExecuteAction, IExecuteActionTarget>(((PropertyDescriptorInfo)(new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)(47), "Action", "Action", "ServiceStudio.Framework/Images/Action.ico", null, false, false, false, true, true, false, false, (obj) => null, null))), ((Func<Nodes.AbstractExecuteAction, PropertyMetadata>)((o) => ActionPropertyMetadata)), (obj) => obj.Action, (obj, val) => obj.Action = val, (obj) => obj.PreviousActionValue, (obj, val) => obj.PreviousActionValue = val);
    /// <summary>
    /// Takes ActionPropertyDescriptor as an argument; static fields initialize in text order, so
    /// this field must stay below it or it would receive null.
    /// </summary>
    protected new  internal static readonly PropertyDescriptor<Nodes.AbstractExecuteAction, PreviousValue> PreviousActionValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Nodes.AbstractExecuteAction>(((PropertyDescriptorInfo)(new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)(34), "PreviousActionValue", "PreviousActionValue", null, null, false, false, true, false, false, false, false, (obj) => null, null))), ((Func<Nodes.AbstractExecuteAction, PropertyMetadata>)((o) => PreviousActionValuePropertyMetadata)), (obj) => obj.PreviousActionValue, ActionPropertyDescriptor);
    protected new  internal static readonly PropertyDescriptor<Nodes.AbstractExecuteAction, string> CustomNamePropertyDescriptor = new StringPropertyDescriptor<Nodes.AbstractExecuteAction>(new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)(18), "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, (obj) => null, null), (o) => CustomNamePropertyMetadata, obj => obj.CustomName, (obj, val) => obj.CustomName = val, false);
    protected new  internal static readonly PropertyDescriptor<Nodes.AbstractExecuteAction, bool> CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<Nodes.AbstractExecuteAction>(new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)(1), "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, (obj) => false, null), (o) => CustomNameIsSuffixPropertyMetadata, obj => obj.CustomNameIsSuffix, (obj, val) => obj.CustomNameIsSuffix = val);
	
    /// <summary>
    /// Writes fields in the order the undo constructor reads them; the name is written only for
    /// undo, and each other field is written only if the writer asks for its metadata.
    /// </summary>
    public override void Serialize(IBinarySerializer writer) {
      base.Serialize(writer);
      if (writer.ForUndo) {
        writer.Write(this._name);
      }
      // The action is written as a field value, not looked up again, so it keeps whatever target
      // is currently set, including null.
      if (writer.ShouldSerialize(Nodes.AbstractExecuteAction.ActionPropertyMetadata)) {
        writer.Write(this._action);
      }
      if (writer.ShouldSerialize(Nodes.AbstractExecuteAction.PreviousActionValuePropertyMetadata)) {
        writer.Write(this._previousActionValue);
      }
      if (writer.ShouldSerialize(Nodes.AbstractExecuteAction.CustomNamePropertyMetadata)) {
        writer.Write(this._customName);
      }
      if (writer.ShouldSerialize(Nodes.AbstractExecuteAction.CustomNameIsSuffixPropertyMetadata)) {
        writer.Write(this._customNameIsSuffix);
      }
      if (writer.ShouldSerialize(Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata)) {
        writer.Write(Arguments);
      }
      if (writer.ShouldSerialize(Nodes.AbstractExecuteAction.MetadataCollectionMetadata)) {
        writer.Write(this.Metadata);
      }
    }
    /// <summary>
    /// Reads attributes from an XML load: the action arrives as a resolved reference, and the other
    /// fields as typed values keyed by their metadata.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
      base.LoadPropertyAttributes(loader);
      this._action = loader.LoadReference<IExecuteActionTarget>(this, ActionPropertyMetadata);
      this._previousActionValue = loader.GetPreviousValue(PreviousActionValuePropertyMetadata);
      this._customName = loader.GetString(CustomNamePropertyMetadata);
      this._customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
    }
    public override void SavePropertyAttributes(IXmlSerializer saver) {
      base.SavePropertyAttributes(saver);
      // The name is written as an attribute only for the document saver.
      if (saver.IsDocSaver) {
        saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)NamePropertyMetadata, Name);
      }
      if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)ActionPropertyMetadata)) {
        // The reference save also gets the previous-value metadata; a null action passes null as
        // the referenced object.
        saver.SaveReference(this, ActionPropertyMetadata, Nodes.AbstractExecuteAction.PreviousActionValuePropertyMetadata, this._action == null ? null : this._action.AsAbstractObject);
      }
      // A previous action value is saved as its own attribute only when there is no current action
      // and a previous value exists.
      if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)PreviousActionValuePropertyMetadata) && this._previousActionValue != null && this._action == null) {
        saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)PreviousActionValuePropertyMetadata, this._previousActionValue);
      }
      if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)CustomNamePropertyMetadata)) {
        saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)CustomNamePropertyMetadata, this._customName);
      }
      if (saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)CustomNameIsSuffixPropertyMetadata)) {
        saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)CustomNameIsSuffixPropertyMetadata, this._customNameIsSuffix);
      }
    }
    /// <summary>
    /// Child collections load after the base children, arguments first and then metadata, each only
    /// if the loader asks for it.
    /// </summary>
    protected override void InnerLoadChildren(IXmlDeserializer loader) {
      base.InnerLoadChildren(loader);
      if (loader.ShouldLoad(Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata)) {
        loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)(CollectionIndex.Arguments));
      }
      if (loader.ShouldLoad(Nodes.AbstractExecuteAction.MetadataCollectionMetadata)) {
        loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)(CollectionIndex.Metadata));
      }
    }
    public override void SaveChildren(IXmlSerializer saver) {
      base.SaveChildren(saver);
      if (saver.ShouldSave(this, Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata)) {
        // Arguments are saved sorted by key, so the output does not depend on the collection's
        // iteration order; metadata keeps its stored sequence order.
        saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
      }
      if (saver.ShouldSave(this, Nodes.AbstractExecuteAction.MetadataCollectionMetadata)) {
        saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
      }
    }
    /// <summary>
    /// When the object being replaced is the current action target, the target is reset through
    /// SetAction with the ReferenceReplaced reason.
    /// </summary>
    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
      base.ReplaceReferences(previousObject, newObject);
      if (this._action != null && ReferenceEquals(previousObject, this._action.AsAbstractObject)) {
        // The as cast gives null when the replacement is not an IExecuteActionTarget, so the
        // action is then cleared.
        var newTarget = newObject as IExecuteActionTarget;
        this.SetAction(newTarget, SetReason.ReferenceReplaced);
      }
    }
    /// <summary>
    /// Clears the action field directly, without SetAction or notifications, and asserts that the
    /// espace is not tracking changes.
    /// </summary>
    public override void CleanupReferences(AbstractObject previousObject) {
      base.CleanupReferences(previousObject);
      DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
      // Only the current target is cleared; a cleanup of any other object leaves the action
      // unchanged.
      if (this._action != null && ReferenceEquals(previousObject, this._action.AsAbstractObject)) {
        this._action = null;
      }
    }
    /// <summary>
    /// Lists the base class references first, then the action target when one is set.
    /// </summary>
    public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects {
      get {
        foreach (var obj in base.ReferedObjects) {
          yield return obj;
        }
        if (this._action != null) {
          yield return this._action.AsAbstractObject;
        }
      }
    }
    /// <summary>
    /// No state is captured before argument synchronization, so null is returned and the after-hook
    /// ignores it.
    /// </summary>
    System.Object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() {
      return null;
    }
    void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)  {
    }
    /// <summary>
    /// Exposes the arguments through the consumer interface by casting each element; an element
    /// that does not implement IArgument&lt;IInputParameter&gt; would throw when enumerated.
    /// </summary>
    IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments {
      get {
        return Arguments.Cast<IArgument<IInputParameter>>();
      }
    }
    /// <summary>
    /// The action target itself provides the parameters; a null Action gives a null provider, and a
    /// non-null target that does not implement the interface makes the cast throw.
    /// </summary>
    IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider {
      get {
        return (IArgumentParametersProvider<IInputParameter>)Action;
      }
    }
  }
}
#pragma warning restore 0109, 0169, 0414, 0618, 0659, 0660, 0693, 0728, 0809, 1066, 8600, 8601, 8602, 8603, 8604, 8618, 8625
#pragma warning restore VSTHRD200, VSTHRD105, SA1649, SA1402, SA1611, SA1642, SA1652, SA1404, SA1312, SA1636, SA1508, SA1202, SA1507, SA1614, SA1507, SA1512, SA1133, SA1302, SA1117
