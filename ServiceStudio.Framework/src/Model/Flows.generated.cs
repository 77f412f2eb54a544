/*
 * Defines two flow callback model elements nested in the static partial class Flows:
 * OnActivityStart, which is built under a process parent, and OnClose, an activity callback.
 * OnActivityStart plugs into scope resolution by returning its own scope entry and scope cache
 * types. It also answers metadata queries about which of its child collections may hold an element
 * of a requested type. OnClose exposes its contents through an explicit ICallback implementation
 * that wraps its own collections and factories, reports its kind through a generic kind type, and
 * routes visitors to their OnClose overloads.
 */
namespace ServiceStudio.Model {
 
 using System; 
 using System.Collections; 
 using System.Collections.Generic; 
 using System.Linq;
 using BridaNia.Internal.Db; 
 using ServiceStudio.Model.Interfaces; 
 using ServiceStudio.Undo;
 using BridaNia.Model.Logic;
 using BridaNia.Model.Logic.Nodes;
 
 public static partial class Flows {
  /// <summary>
  /// This Flow Callback will handle the start of a Process Activity.
  /// </summary>
  public sealed partial class OnActivityStart : AbstractProcessCallback, BridaNia.Model.Logic.ICallback {
   /// <summary>
   /// Partial hook for type-level setup; when no partial declaration supplies a body, the call in
   /// the static constructor does nothing.
   /// </summary>
   static partial void OnStaticConstructor();
   /// <summary>
   /// Runs once per type, before the first instance is created or a static member is used, so any
   /// setup in the hook precedes every constructor.
   /// </summary>
   static OnActivityStart() {
    OnStaticConstructor();
   }
   /// <summary>
   /// Per-instance hook called only from the model API constructor, while the write lock is held;
   /// the key and undo-reader constructors never call it.
   /// </summary>
   partial void OnAfterInit();
  
   /// <summary>
   /// Creates a new element of type OnActivityStart
   /// </summary>
   public OnActivityStart(Process parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractProcessCallback>)parent) {
   }
   /// <summary>
   /// The Process overload casts its argument to IParent&lt;AbstractProcessCallback&gt; and
   /// forwards here. The base constructor attaches the element to the parent first; only then does
   /// the hook run under the write lock.
   /// </summary>
   [ModelAPIConstructor]
   public OnActivityStart(ServiceStudio.Model.Interfaces.IParent<AbstractProcessCallback> parent) : base(parent) {
    // The lock is taken before the try block, so the finally clause releases only a lock that was
    // actually acquired. If OnAfterInit throws, the lock is still released and the exception
    // reaches the caller, leaving no half-built element holding the lock.
    EnterWriteLock();
    try {
     OnAfterInit();
    } finally {
     ExitWriteLock();
    }
   }
  
   /// <summary>
   /// Builds the element from an existing object key and does no more than the base constructor, so
   /// it skips the OnAfterInit hook.
   /// </summary>
   private OnActivityStart(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
   }
   /// <summary>
   /// Creates an instance of OnActivityStart from the given information reader [Undo framework]] 
   /// </summary>
   public OnActivityStart(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
   }
  
   // ToScopeEntry
   public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
    // Each call returns a new entry that ties this callback to the given parent entry and context;
    // nothing is cached here.
    return new OnActivityStart.OnActivityStartScopeEntry(parent, context, this);
   }
  
   // ScopeEntryCache
   protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
    // Factory override used by the base class to build the cache of top-level scope entries. The
    // cache is bound to this instance, so each callback gets its own cache.
    return new OnActivityStart.OnActivityStartScopeCache(this);
   }
  
   #region Model API
  
   /// <summary>
   /// Enumerates the children collections that may directly contain elements of a given type.
   /// </summary>
   [System.Diagnostics.DebuggerNonUserCode]
   public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
    // Every test compares types for exact equality, so a subclass of a listed type matches no
    // branch; asking for Assign yields only the hidden-node collection, while asking for
    // AbstractNode yields both node collections. Because the method is an iterator, none of this
    // runs until the result is enumerated. The first matching branch ends the sequence.
    if (typeof(Type) == typeof(AbstractNode)) {
     yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
     yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
     yield break;
    }
    // Variables can live only in the local variables collection, never among the nodes.
    if (typeof(Type) == typeof(AbstractVariable)) {
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
     yield break;
    }
    // Destination objects are looked for only among the nodes that are not shown in the tree.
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
    // The only branch that yields the metadata collection; all other branches yield node or
    // variable collections.
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
     yield return AbstractFlow.MetadataCollectionMetadata;
     yield break;
    }
    // Such nodes are looked for only in the collection that is shown in the tree.
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
     yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
     yield break;
    }
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
     yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
     yield break;
    }
    // Change-tracked objects can sit in any of three collections: both node collections and the
    // local variables.
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
     yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
     yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
     yield break;
    }
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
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
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
     yield break;
    }
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
     yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
     yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
     yield break;
    }
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
     yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
     yield break;
    }
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
     yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
     yield break;
    }
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
     yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
     yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
     yield break;
    }
    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
     yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
     yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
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
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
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
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
     yield break;
    }
    // Content nodes map only to the collection shown in the tree, as do the SMS and web content
    // node types below.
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
    // Bulk SMS maps to the collection shown in the tree, but interactive SMS in the next branch
    // maps to the hidden one, so these two cases differ.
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
    // Reached only when no branch matched; after this call returns, the sequence ends with no
    // items.
    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
   }
  
   /// <summary>
   /// Enumerates all the Children collections of the given ModelElement.
   /// </summary>
   public sealed override IEnumerable<CollectionMetadata> ChildCollections {
    // Each read creates a new iterator that yields five collections in a fixed order: text
    // resources, local variables, shown nodes, hidden nodes, then metadata.
    get {
     // Text resources are listed as a child collection here, but no branch of the type query above
     // yields them.
     yield return TextResourcesCollectionMetadata;
     yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
     yield return NodesShownInESpaceTreeCollectionMetadata;
     yield return NodesNotShownInESpaceTreeCollectionMetadata;
     yield return MetadataCollectionMetadata;
    }}
   #endregion
  } // class OnActivityStart
  
  /// <summary>
  /// This Flow Callback will handle the close of an Activity.
  /// </summary>
  public sealed partial class OnClose : AbstractActivityCallback, BridaNia.Model.Logic.ICallback {
   #region BridaNia.Model.Logic.ICallback
   /// <summary>
   /// Each read builds a new wrapper. The wrapper gets a delegate that reads this.LocalVariables,
   /// not the collection itself, and the identity projection c =&gt; c passes each LocalVariable
   /// through as an ILocalVariable.
   /// </summary>
   BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, ServiceStudio.Model.Variables.LocalVariable>(()=>this.LocalVariables, c => c); } }
   /// <summary>
   /// Same wrapping as for local variables, exposing each AbstractMetadata as an IMetadata.
   /// </summary>
   BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(()=>this.Metadata, c => c); } }
   /// <summary>
   /// OfType drops any node that does not implement IActionNode, so callers of the interface see
   /// only action nodes and no error is raised for the rest.
   /// </summary>
   IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes { get { return this.Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>(); } }
   /// <summary>
   /// When TextResources is null the null-conditional yields null, and the coalesce turns that into
   /// an empty sequence instead of throwing.
   /// </summary>
   IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
   /// <summary>
   /// Converts the interface key with ToObjectKey and creates the variable with this callback as
   /// its parent.
   /// </summary>
   BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key) { return new ServiceStudio.Model.Variables.LocalVariable(this, AbstractObject.ToObjectKey(key), name); }
   /// <summary>
   /// Creates the metadata with a null key, passing managedBy as the only extra constructor
   /// argument inside an object array.
   /// </summary>
   T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy }); }
   /// <summary>
   /// The node is created first and then passed through AtDefaultPosition, whose result is what the
   /// caller receives.
   /// </summary>
   T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key) { return ServiceStudio.Model.API.V1.ModelExtensions.AtDefaultPosition(ServiceStudio.Model.API.ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name)); }
   /// <summary>
   /// Converts the Culture enum to a CultureInfo before delegating to the model's own translation
   /// method.
   /// </summary>
   void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
   /// <summary>
   /// Forwards the id and behavior unchanged to CreateOrUpdateTranslationBehavior.
   /// </summary>
   void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { this.CreateOrUpdateTranslationBehavior(id, behavior); }
   /// <summary>
   /// Standard-node creation for this callback always goes through the variant named WithException.
   /// </summary>
   public override void CreateStandardNodes() { this.CreateStandardNodesWithException(); }
   #endregion
  
   /// <summary>
   /// Returns the Instance member of the kind type closed over OnClose.Kind, so the kind depends on
   /// this class and not on any instance state.
   /// </summary>
   public sealed override AbstractActivityCallbackKind AbstractActivityCallbackKind {
    get { return Flows.AbstractActivityCallbackKind<Flows.OnClose.Kind>.Instance; }
   }
  
   #region Visitors
   
   /// <summary>
   /// Double dispatch: because this is typed as OnClose, overload resolution picks the visitor's
   /// OnClose overload. DebuggerNonUserCode lets the debugger step over these one-line forwards.
   /// </summary>
   [System.Diagnostics.DebuggerNonUserCode]
   public sealed override void Accept(Visitor visitor) {visitor.Visit(this);}
  
   /// <summary>
   /// Gives the recursive visitor its OnClose-specific entry callback; the VisitorResult it returns
   /// goes back unchanged to the caller.
   /// </summary>
   [System.Diagnostics.DebuggerNonUserCode]
   protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
     return visitor.OnEnter(this);
   }
  
   /// <summary>
   /// Exit counterpart of the entry call above, with no result to pass back.
   /// </summary>
   [System.Diagnostics.DebuggerNonUserCode]
   protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
     visitor.OnExit(this);
   }
   #endregion // Visitors
  } // class OnClose
 }
}
namespace ServiceStudio.Model {
 
 using System; 
 using BridaNia.Internal.Db;
 using static ServiceStudio.Model.Variables;
 
 public static partial class Flows {
  public sealed partial class OnActivityStart : AbstractProcessCallback {
   /// <summary>
   /// Returns the LocalVariables property as it is. LocalVariable resolves through the static
   /// import of Variables.
   /// </summary>
   private System.Collections.Generic.IEnumerable<LocalVariable> GetLocalVariables() {
    return LocalVariables;
   }
  
   /// <summary>
   /// Returns the Metadata property as it is, typed as a sequence of AbstractMetadata.
   /// </summary>
   private System.Collections.Generic.IEnumerable<AbstractMetadata> GetMetadata() {
    return this.Metadata;
   }
  } // class OnActivityStart
 }
}
