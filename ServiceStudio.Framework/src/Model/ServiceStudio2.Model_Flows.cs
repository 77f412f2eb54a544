/*
 * Defines two nested model classes of the static partial class Flows. QueueSMSPreparation builds
 * itself from a parent and runs OnAfterInit inside a write lock. It also answers which of its
 * child collections may directly hold children of a given type, lists its child collections in a
 * fixed order, and creates its own scope entry and scope cache objects. SMSFlow is an
 * ESpace-parented server screen flow that reports its kind through a shared singleton. It routes
 * visitors and parent-dependent actions back to overloads typed for SMSFlow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using GoldParser;
using C5;
using System.Reactive.Subjects;
using BridaNia.ObjectKeys;
using System.Runtime.CompilerServices;
using static ServiceStudio.Model.Nodes;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Model{
public static partial class Flows {
  public sealed partial class QueueSMSPreparation : ServiceStudio.Model.Flows.AbstractSMSPreparationFlow {
    /// <summary>
    /// Because an explicit static constructor is declared, the C# compiler does not mark the type
    /// beforefieldinit, so any static field initializers in other parts of this partial class run
    /// just before first use of the type.
    /// </summary>
    static QueueSMSPreparation() {
    }
    // ======================== Flows::QueueSMSPreparation Constructors
    public QueueSMSPreparation(ServiceStudio.Model.Nodes.AbstractQueueSMSContentNode/*!*/ parent) : this((ServiceStudio.Model.Interfaces.IParent</*ESACCED*/ServiceStudio.Model.Flows.QueueSMSPreparation/*!*/>)parent) {
    }
    /// <summary>
    /// The overload above, which takes an AbstractQueueSMSContentNode, delegates here through an
    /// explicit interface cast that is checked at run time. This constructor gives the base the
    /// parent's AbstractObject view, obtained through IObject, and then runs OnAfterInit.
    /// </summary>
    public QueueSMSPreparation(ServiceStudio.Model.Interfaces.IParent</*ESACCED*/ServiceStudio.Model.Flows.QueueSMSPreparation/*!*/>/*!*/ parent) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject) {
      // OnAfterInit runs between EnterWriteLock and ExitWriteLock, and the finally block releases
      // the lock even if OnAfterInit throws, so a failed construction does not leave the lock
      // held.
      EnterWriteLock();
      try {
        OnAfterInit();
      }
      finally {
        ExitWriteLock();
      }
    }
    /// <summary>
    /// This key-only constructor passes the key to the base and runs no OnAfterInit and takes no
    /// lock; being private, it can only be called from inside this class.
    /// </summary>
    private QueueSMSPreparation(BridaNia.ObjectKeys.ObjectKey/*!*/ key) : base(key) {
    }
    /// <summary>
    /// Same sequence as the public parent constructor: base setup, then OnAfterInit under the write
    /// lock released in finally. The only difference is that the caller supplies the ObjectKey that
    /// the base receives.
    /// </summary>
    [ModelAPIConstructor()]
    internal QueueSMSPreparation(ServiceStudio.Model.Interfaces.IParent</*ESACCED*/ServiceStudio.Model.Flows.QueueSMSPreparation/*!*/>/*!*/ parent, BridaNia.ObjectKeys.ObjectKey/*!*/ key) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key) {
      EnterWriteLock();
      try {
        OnAfterInit();
      }
      finally {
        ExitWriteLock();
      }
    }
    /// <summary>
    /// Construction from an undo deserializer hands the reader straight to the base; unlike the
    /// parent-based constructors, this class runs no OnAfterInit and takes no lock here.
    /// </summary>
    public QueueSMSPreparation(ServiceStudio.Undo.IUndoDeserializer/*!*/ reader) : base(reader) {
    }
    // ======================== Flows::QueueSMSPreparation Overloads
    public sealed override ServiceStudio.Scope.ScopeEntry/*!*/ AsScopeEntry(ServiceStudio.Scope.ScopeEntry/*!*/ parent, AbstractObject/*!*/ context) {
      // Each call allocates a new QueueSMSPreparationScopeEntry tied to the given parent entry,
      // the context object and this flow; nothing is cached here.
      return new Flows.QueueSMSPreparation.QueueSMSPreparationScopeEntry(parent, context, this);
    }
    /// <summary>
    /// This is an iterator, so none of the checks below run until the result is enumerated. Inside
    /// the method, Type is the generic parameter, which hides System.Type, so typeof(Type) is the
    /// caller's type argument.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata/*!*/>/*!*/ GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
      // Each test is exact type equality, so a type derived from a listed one does not match its
      // base's branch. The first match yields its collections and ends with yield break. For
      // example, Type = AbstractNode yields NodesShownInESpaceTree and then
      // NodesNotShownInESpaceTree, while Type = IDestination yields only
      // NodesNotShownInESpaceTree.
      if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      // IIntermediateObject is the only type tested here that maps to MetadataCollectionMetadata,
      // and nothing else is yielded for it. TextResourcesCollectionMetadata, although listed in
      // ChildCollections, is not returned by any branch.
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
        yield return AbstractFlow.MetadataCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      // The content node bases tested here (AbstractContentNode, AbstractSMSContentNode,
      // AbstractWebContentNode and AbstractWebInteractiveContentNode) yield only the shown-in-tree
      // collection.
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      // QueueBulkSMS and QueueInteractiveSMS map to different collections: a bulk SMS node may
      // only sit in the shown-in-tree collection, and an interactive one only in the not-shown
      // collection.
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)) {
        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {
        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        yield break;
      }
      // Reached only when no branch matched, so the sequence ends empty after this check. Because
      // of deferred execution, the check runs only when a caller enumerates to the end, not at the
      // call itself.
      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }
    /// <summary>
    /// Yields four collections in a fixed order: text resources, nodes shown in the tree, nodes not
    /// shown, then metadata. Each read of the property starts a fresh iterator, so callers that
    /// enumerate twice get the same order both times.
    /// </summary>
    public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata/*!*/>/*!*/ ChildCollections { get {
      yield return AbstractObject.TextResourcesCollectionMetadata;
      yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
      yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
      yield return AbstractFlow.MetadataCollectionMetadata;
    } }
    /// <summary>
    /// Overrides the base factory so the top-level scope cache is the QueueSMSPreparation-specific
    /// type bound to this flow; each call builds a new cache object.
    /// </summary>
    protected override ServiceStudio.Scope.ScopeCache/*!*/ CreateTopLevelScopeEntriesCache() {
      return new Flows.QueueSMSPreparation.QueueSMSPreparationScopeCache(this);
    }
  }
  public sealed partial class SMSFlow : Flows.AbstractServerScreenFlow {
    /// <summary>
    /// Returns the Instance of AbstractServerScreenFlowKind closed over SMSFlow.Kind, so the same
    /// object comes back on every read rather than a new kind per call.
    /// </summary>
    public sealed override Flows.AbstractServerScreenFlowKind/*!*/ AbstractServerScreenFlowKind { get {
      return Flows.AbstractServerScreenFlowKind<Flows.SMSFlow.Kind>.Instance;
    } }
    /// <summary>
    /// GetParent() is converted with a direct cast, so a parent of any type other than ESpace
    /// throws InvalidCastException, while a null parent comes back as null.
    /// </summary>
    public ESpace/*!*/ Parent { get {
      return (ESpace)GetParent();
    } }
    // ======================== Flows::SMSFlow Overloads
    public sealed override void Execute(ParentDependentAction action) {
      // Double dispatch: passing the typed ESpace parent and this as the generic argument SMSFlow
      // lets the action run its code for this exact flow type without type tests.
      action.Execute<Flows.SMSFlow>(Parent, this);
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed override void Accept(ServiceStudio.Model.Visitor/*!*/ visitor) {
      visitor.Visit(this);
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    protected sealed override ServiceStudio.Model.VisitorResult/*!*/ CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor/*!*/ visitor) {
      return visitor.OnEnter(this);
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor/*!*/ visitor) {
      visitor.OnExit(this);
    }
  }
}}
