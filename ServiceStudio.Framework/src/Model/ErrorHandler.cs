/*
 * Models an exception-handler node in an action flow. It holds the exception it catches, whether
 * it aborts the transaction and logs the error, its name and custom-name settings, and its
 * metadata children. The public interface members forward to model properties. Every property
 * setter calls a private Set method that does nothing for an equal value; otherwise it takes the
 * write lock, records an undo change field, stores the value and raises a property update.
 * Changing the exception also moves this handler between the old and new exception's referer
 * lists. Metadata starts as a shared empty sequence and is replaced on load or on the first added
 * child.
 */
using ServiceStudio.Commands;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using C5;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.API.V1;
using Variables = ServiceStudio.Model.Variables;
using BridaNia.Communication.Identity;

namespace ServiceStudio.Model {
  public static partial class Nodes {
  #pragma warning disable 660, 661
    public sealed partial class ErrorHandler : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IExceptionHandlerNode, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, Interfaces.IWatchable, Interfaces.IBreakpointable, Interfaces.IReferedInScope, Interfaces.IReferedByName, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithCalculatedName, Interfaces.IReferer {
  #pragma warning restore
    }

    public sealed partial class ErrorHandler {

      /// <summary>
      /// A new typed wrapper is created on each access. It receives the Metadata getter as a
      /// lambda.
      /// </summary>
      ISequence<IMetadata> IFlowNode.Metadata => new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, metadata => metadata);

      /// <summary>
      /// Returns an empty sequence rather than null when no text resources object exists.
      /// </summary>
      IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

      TMetadata IFlowNode.CreateMetadata<TMetadata>(string name, string managedBy) {
        return API.ModelFactory.Create<TMetadata>(this, null, name, new object[] { managedBy });
      }
      void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }
      void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }
      /// <summary>
      /// Keeps only the links that map to IActionConnector, for both the outgoing and the incoming
      /// direction.
      /// </summary>
      IEnumerable<IActionConnector> IActionNode.Connectors => Links.OfV1Type<IActionConnector>();

      IEnumerable<IActionConnector> IActionNode.IncomingConnectors => InLinks.OfV1Type<IActionConnector>();

      /// <summary>
      /// Forwards to the model property, so an interface write still goes through
      /// SetAbortTransaction and its undo record.
      /// </summary>
      bool IExceptionHandlerNode.AbortTransaction {
        get { return AbortTransaction; }
        set { AbortTransaction = value; }
      }

      IException IExceptionHandlerNode.Exception {
        get { return Exception; }
        // Converts the interface value to AbstractException with TryCast, passing the property
        // name, before storing it through the Exception setter.
        set { Exception = this.TryCast<AbstractException>(value, nameof(Exception)); }
      }

      bool IExceptionHandlerNode.LogError {
        get { return LogError; }
        set { LogError = value; }
      }

      /// <summary>
      /// An interface write goes through SetName, so the name normalization and clash resolution of
      /// a user edit apply.
      /// </summary>
      string IExceptionHandlerNode.Name {
        get { return Name; }
        set { SetName(value); }
      }

      /// <summary>
      /// The target is the node reached through this handler's Sequence link. The setter gives
      /// SetTarget a factory that creates a new Sequence link from this node to the value.
      /// </summary>
      IActionNode IExceptionHandlerNode.Target {
        get { return (IActionNode) GetTarget<Links.Sequence>(); }
        set { SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode) value)); }
      }
    }

    public sealed partial class ErrorHandler {
      /// <summary>
      /// This handler is registered as a referer of whichever exception this field currently holds;
      /// SetException keeps that registration in step.
      /// </summary>
      private AbstractException _exception;
      private bool _abortTransaction;
      private bool _logError;
      private string _customName;
      private bool _customNameIsSuffix;
      /// <summary>
      /// Stays null until a name is set or calculated; the Name getter fills it on demand.
      /// </summary>
      private string _name;
/*╔══════════════════════════════════════════════════════════════════════════════════════════╗
  ║ MODEL PROPERTIES                                                                         ║
  ║                                                                                          ║
  ║ Section that contains all the class properties to manipulate                             ║
  ╚══════════════════════════════════════════════════════════════════════════════════════════╝*/
      #region _name
      #region SetName
      private void SetName(string value, SetReason reason) {
        // The value is normalized with FixEmptyStringAndRemoveNewLines first, so the equality
        // check below compares normalized values.
        value = value.FixEmptyStringAndRemoveNewLines();
        // Only the PropertyChanged reason runs NameClash. Any other reason stores the normalized
        // value as given.
        if (reason == SetReason.PropertyChanged) {
          value = NameClash(this, value);
        }
        if (_name != value) {
          EnterWriteLock();
          try {
            // The before-change callback receives the current Name and the new value while the
            // field still holds the old name. It is skipped when the owning module's
            // SkipOnBeforeNameChange flag is set.
            if (!OwnerESpace.SkipOnBeforeNameChange) {
              CallOnBeforeNameChange(Name, value, reason);
            }
            // The undo change field is created before the field is overwritten, while the getter
            // still returns the old name.
            Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
            _name = value;
            RefreshNameCacheProperties();
            OnPropertyUpdate(NamePropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        } else {
          // The name caches are refreshed even when the name is unchanged.
          RefreshNameCacheProperties();
        }
      }
      #endregion


      public sealed override string Name {
        get {
          // A null name triggers calculation. TryCalculateNameWhileLoading is tried first, and
          // RefreshName runs only if that returns false. _name can still come back null if neither
          // call sets it.
          if (_name == null && !TryCalculateNameWhileLoading()) {
            RefreshName();
          }
          return _name;
        }
      }
      
      public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }
      #endregion
      #region _exception
      #region SetException
      private void SetException(AbstractException value, SetReason reason) {
        // Uses reference comparison, so assigning the exception object already held does nothing
        // and raises no update.
        if (!ReferenceEquals(_exception, value)) {
          EnterWriteLock();
          try {
            AbstractException oldValue = _exception;
            Operations.CreateChangeField(this, _exceptionGetter, _exceptionSetter, ExceptionPropertyDescriptor.PropertyCSharpType);
            _exception = value;
            // The new exception gains this handler as a referer before the old one loses it, and a
            // null on either side skips that side. Example: switching from A to B adds the handler
            // to B, then removes it from A; setting null only removes it from the old exception.
            if(_exception != null) {
              _exception.AddReferer(this);
            }
            if(oldValue != null) {
              oldValue.RemoveReferer(this);
            }
            OnPropertyUpdate(ExceptionPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }
      #endregion

      public AbstractException Exception {
        get {
          return _exception;
        }
        set {
                    SetException(value, SetReason.PropertyChanged);
        }
      }
      #endregion
      #region _abortTransaction
      #region SetAbortTransaction
      private void SetAbortTransaction(bool value, SetReason reason) {
        // Follows the same pattern as the other setters: an equal value returns at once, otherwise
        // the undo record, store and update run under the write lock.
        if (_abortTransaction != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField(this, _abortTransactionGetter, _abortTransactionSetter, AbortTransactionPropertyDescriptor.PropertyCSharpType);
            _abortTransaction = value;
            OnPropertyUpdate(AbortTransactionPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }
      #endregion

      public bool AbortTransaction {
        get {
          return _abortTransaction;
        }
        set {
                    SetAbortTransaction(value, SetReason.PropertyChanged);
        }
      }
      #endregion
      #region _logError
      #region SetLogError
      private void SetLogError(bool value, SetReason reason) {
        // Follows the same pattern; only a real change of the flag creates an undo entry and an
        // update.
        if (_logError != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField(this, _logErrorGetter, _logErrorSetter, LogErrorPropertyDescriptor.PropertyCSharpType);
            _logError = value;
            OnPropertyUpdate(LogErrorPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }
      #endregion

      public bool LogError {
        get {
          return _logError;
        }
        set {
                    SetLogError(value, SetReason.PropertyChanged);
        }
      }
      #endregion
      #region _customName
      #region SetCustomName
      private void SetCustomName(string value, SetReason reason) {
        // Normalized like the name, but with no clash resolution, because no NameClash call is
        // made here.
        value = value.FixEmptyStringAndRemoveNewLines();
        if (_customName != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
            _customName = value;
            OnPropertyUpdate(CustomNamePropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }
      #endregion

      public string CustomName {
        get {
          return _customName;
        }
        set {
                    SetCustomName(value, SetReason.PropertyChanged);
        }
      }
      #endregion
      #region _customNameIsSuffix
      #region SetCustomNameIsSuffix
      private void SetCustomNameIsSuffix(bool value, SetReason reason) {
        // Follows the same compare, lock, record and store sequence as the other boolean setters.
        if (_customNameIsSuffix != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
            _customNameIsSuffix = value;
            OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }
      #endregion

      public bool CustomNameIsSuffix {
        get {
          return _customNameIsSuffix;
        }
        set {
                    SetCustomNameIsSuffix(value, SetReason.PropertyChanged);
        }
      }
      #endregion

/*╔══════════════════════════════════════════════════════════════════════════════════════════╗
  ║ MODEL ABSTRACT METHODS                                                                   ║
  ║                                                                                          ║
  ║ Abstract methods needed by the model                                                     ║
  ╚══════════════════════════════════════════════════════════════════════════════════════════╝*/
    }

    public sealed partial class ErrorHandler : IParent<AbstractMetadata> {
      /// <summary>
      /// Starts as the shared empty sequence. InitializeCollectionDuringLoad replaces it, and
      /// AddChild reassigns it from Metadata.Initialize.
      /// </summary>
      private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
      /// <summary>
      /// Holds the property descriptor list cached by the Properties getter after its first call.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;

      #region Kind
      
      public sealed override AbstractNodeKind AbstractNodeKind { get { return ServiceStudio.Model.AbstractNodeKind<Nodes.ErrorHandler.Kind>.Instance; } }
      #endregion

      public sealed override string DisplayName { 
        get {
          // Falls back to the fixed label "Exception Handler" when Name is null or empty.
          // Otherwise line breaks are stripped from the name.
          return !string.IsNullOrEmpty(Name) 
            ? Name.RemoveNewLines()
            : "Exception Handler";
        } 
      }

    #pragma warning disable 660, 661
      #region Visitor
      [DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

      [DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

      [DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
      #endregion

      #region Property descriptors
      public override IEnumerable<PropertyDescriptor> Properties {
        get {
          // Built on first access and cached. The base descriptors come first, then the six
          // handler descriptors, and ToArray materializes the list so later reads reuse the same
          // array.
          if (properties == null) {
            properties = base.Properties.Concat(new PropertyDescriptor[] {
              NamePropertyDescriptor,
              ExceptionPropertyDescriptor,
              AbortTransactionPropertyDescriptor,
              LogErrorPropertyDescriptor,
              CustomNamePropertyDescriptor,
              CustomNameIsSuffixPropertyDescriptor
            }).ToArray();
          }
          return properties;
        }
      }

      /// <summary>
      /// Matches the six own descriptors by name before deferring to the base lookup, so an own
      /// name wins over a base descriptor with the same name.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(string name) {
        if (name == NamePropertyDescriptor.Name) {
          return NamePropertyDescriptor; 
        } else if (name == ExceptionPropertyDescriptor.Name) {
          return ExceptionPropertyDescriptor; 
        } else if (name == AbortTransactionPropertyDescriptor.Name) {
          return AbortTransactionPropertyDescriptor; 
        } else if (name == LogErrorPropertyDescriptor.Name) {
          return LogErrorPropertyDescriptor; 
        } else if (name == CustomNamePropertyDescriptor.Name) {
          return CustomNamePropertyDescriptor; 
        } else if (name == CustomNameIsSuffixPropertyDescriptor.Name) {
          return CustomNameIsSuffixPropertyDescriptor; 
        }
        return base.GetPropertyByName(name);
      }
      
      /// <summary>
      /// After the base checks, ValidateMandatory on the exception descriptor can add a message
      /// through addMessage.
      /// </summary>
      protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
        base.ValidateProperties(addMessage);
        ExceptionPropertyDescriptor.ValidateMandatory(this, addMessage);
      }
      #endregion

      #region Collections related methods

      /// <summary>
      /// Intermediate objects may be found in metadata or links, and metadata owners only in links.
      /// Other types go to CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence yields
      /// nothing. All of this runs lazily, when the result is enumerated.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        System.Type t = typeof(Type);
        
        if (t == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return MetadataCollectionMetadata;
          yield return AbstractNode.LinksCollectionMetadata;
          yield break;
        }
        if (t == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return AbstractNode.LinksCollectionMetadata;
          yield break;
        }
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      /// <summary>
      /// This is the direct-children variant. Intermediate objects are reported only in metadata,
      /// not in links.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        System.Type t = typeof(Type);
        
        if (t == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return MetadataCollectionMetadata;
          yield break;
        }
        if (t == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return AbstractNode.LinksCollectionMetadata;
          yield break;
        }
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      public ISSSequence<AbstractMetadata> Metadata {
        get { return _metadata; }
        // Records an undo change only when the reference actually changes. Unlike the property
        // setters, it takes no lock here and raises no update.
        private set {
          if (!ReferenceEquals(_metadata, value)) {
            Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
            _metadata = value;
          }
        }
      }

      /// <summary>
      /// After the base merge, reorders Metadata to follow the foreign handler's order, unless the
      /// match skips that collection. A ChildMoved update is raised only when MergeOrderWith
      /// returns true. The cast requires Match.ForeignObject to be an ErrorHandler.
      /// </summary>
      internal override void MergeSequencesOrder() {
        base.MergeSequencesOrder();

        Nodes.ErrorHandler match = (Nodes.ErrorHandler)Match.ForeignObject;

        if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(match.Metadata)) {
          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }
      }

      public sealed override IEnumerable<CollectionMetadata> ChildCollections {
        get {
          yield return TextResourcesCollectionMetadata;
          yield return MetadataCollectionMetadata;
          yield return AbstractNode.LinksCollectionMetadata;
        }
      }

      /// <summary>
      /// The metadata collection accepts only metadata kinds that also allow this node as their
      /// owner. Other collections defer to the base.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
        if (collectionIndex == CollectionIndex.Metadata) {
          return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
        }
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      /// <summary>
      /// Returns the raw field, which may still be the shared empty sequence.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
        if (collectionIndex == CollectionIndex.Metadata) {
          return _metadata;
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      /// <summary>
      /// Prepares the metadata collection for loading. It asserts that the current sequence is
      /// read-only, or, under the feature flag, that it is read-only or that this index may contain
      /// system objects.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
        if (collectionIndex == CollectionIndex.Metadata) {
          if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
            _metadata.IsReadOnly.MustBeTrue();
          } else {
            (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
          }
          // An empty sequence is replaced by a new one sized for capacity. Otherwise every
          // existing item must come from the system structure and is copied into a new sequence of
          // capacity plus the existing count. Example: 2 system items and capacity 5 give a
          // sequence of capacity 7 that starts with those 2.
          if (Collections.IsEmpty((ISSCollection<AbstractMetadata>) _metadata)) {
            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
          } else {
            _metadata.All(x => x.FromSystemStructure).MustBeTrue();
            ISSSequence<AbstractMetadata> oldList = _metadata;
            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldList.Count);
            _metadata.AddAll(oldList);
          }
          return;
        }
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }

      /// <summary>
      /// Checks emptiness through the Metadata property rather than the raw field.
      /// </summary>
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
        if (collectionIndex == CollectionIndex.Metadata) {
          return Collections.IsEmpty((ISSCollection<AbstractMetadata>) Metadata);
        }
        return base.ChildCollectionIsEmpty(collectionIndex);
      }
      #endregion

      #region Children events

      /// <summary>
      /// Initialization and insertion run inside DoModelChangeAffectingScopeCaches, which also
      /// receives the lazy-loading flag. OnAfterChildAdded then runs before the ChildCreated
      /// collection update.
      /// </summary>
      void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
          Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
          Metadata.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
      }

      void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child){
        // The index is taken before removal because OnAfterChildRemoved receives the child's
        // former position.
        int indexInParent = Metadata.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
          Metadata.RemoveAt(indexInParent);
        });
        // Here the collection update fires before the child-removed hook, the reverse of the order
        // in AddChild.
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
        OnAfterChildRemoved(child, indexInParent);
      }
      #endregion
    }
  }
}
