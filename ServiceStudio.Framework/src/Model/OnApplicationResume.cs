/*
 * Answers three questions for the resume system event in a module: which of its child collections
 * may directly hold a given type, which collections it owns, and how it enters scope lookup. The
 * type query is a lazy iterator over a long chain of typeof equality tests, and no two branches
 * test the same type. That means at most one branch can match, and reordering the branches does
 * not change any answer. Creation under a parent runs OnAfterInit inside the write lock. The
 * key-only and undo constructors skip that step. Scope entries and the top-level scope cache are
 * built fresh around this instance on request.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model {
	public static partial class SystemClientActions {

		
		public sealed partial class OnApplicationResume : NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {
			
			/// <summary>
			/// Maps a requested child type to the collections that may hold it directly. The match
			/// is an exact type comparison, not an assignability test. A subclass that is not
			/// listed here gets no collections, even when its base type is listed.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				// Every branch ends with yield break, so a type that matches yields only its own
				// collections and never falls through to later checks.
				if (typeof(Type) == typeof(AbstractNamedRecord)) {
					// Worked case: asking for AbstractNamedRecord yields exactly one item, the
					// structures collection, and the iterator stops. Asking for a class derived
					// from AbstractNamedRecord skips this branch, because only the exact type
					// matches.
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				// Nodes can live in either node collection, shown in the tree or not.
				if (typeof(Type) == typeof(AbstractNode)) {
					// The caller sees the shown-in-tree collection first and the not-shown
					// collection second. Code that takes only the first result gets the shown one.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// AbstractRecord, AbstractSerializableType, AbstractStructure, AbstractType,
				// AbstractURLSerializableType, IDataSource, IRecordType and AbstractNamedRecord
				// each resolve to the same single structures collection. Moving structures
				// elsewhere means editing every one of these branches.
				if (typeof(Type) == typeof(AbstractRecord)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractSerializableType)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractStructure)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractType)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractURLSerializableType)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				// Variables include local variables as well as input and output parameters. Input
				// and output parameters alone are listed separately further down.
				if (typeof(Type) == typeof(AbstractVariable)) {
					// Worked case: asking for AbstractVariable yields three collections in this
					// order: local variables, input parameters, output parameters.
					// IObjectWithDefaultValue further down returns the same three in the same
					// order.
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				// Unlike most interfaces in this chain, a data source maps to the structures
				// collection rather than to any node collection.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
					// A destination is offered only the nodes not shown in the tree. The
					// shown-in-tree collection is never a candidate for this type.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
					// IInputOrOutputParameter and IParameter both yield the input and output pair.
					// IInputParameter on its own yields only the input collection, and
					// AbstractInputParameter does the same.
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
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
				// Only the metadata collection holds intermediate objects.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Change-tracked objects can appear in every child collection except metadata and
				// text resources.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
					// Worked case: asking for IObjectWithChangeTracking yields six collections:
					// both node collections, local variables, input parameters, output parameters,
					// then structures. This is the widest answer in the chain.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
					// This branch matches the AbstractVariable answer exactly. Both nodes
					// collections are left out, so a default-valued object is never offered as a
					// node child.
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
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
					// This is the same six-collection list as change tracking. The metadata
					// collection itself is not among the places where an object with metadata may
					// live.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
					// There are five collections here, with no structures. Compare the
					// IReferedByName branch further down, which returns the same five plus
					// structures.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
					// There are four collections: the not-shown nodes and the three variable
					// collections. The shown-in-tree nodes are excluded, which differs from the
					// writable-name and change-tracking branches.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
					// A writable-name object may sit in any of the six collections that the
					// change-tracking branch lists, and in the same order.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
					// There are six collections, ending with structures. This is one more than
					// IObjectWithPropertiesReferedByName, which stops at output parameters.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
					// Only the two parameter collections are offered. Local variables are not
					// listed for a referenceable element, although AbstractVariable includes them.
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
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
					// There are five collections, the same set and order as IWatchable and
					// IObjectWithPropertiesReferedByName, with structures left out.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
					// Watchable objects get both node collections plus the three variable
					// collections, in the same order used by the other five-collection branches.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				// Content-node types appear only among the nodes shown in the tree.
				if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
					// The abstract data-set type may use both node collections. The concrete
					// Nodes.DataSet further down is limited to the not-shown nodes, so the answer
					// depends on which of the two types is requested.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
					// The same split applies to queries: AbstractQuery allows both node
					// collections, while AdvancedQuery and SimpleQuery each map only to the
					// not-shown nodes.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
					// AdvancedQuery is checked by exact type, so it does not inherit the
					// two-collection answer given for AbstractQuery.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Concrete flow nodes such as Assign and If go only to the nodes not shown in the
				// tree.
				if (typeof(Type) == typeof(Nodes.Assign)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Comment)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.DataSet)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.End)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ForEach)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.If)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
					// QueueBulkSMS is the only concrete node in this run that maps to the
					// shown-in-tree collection. QueueInteractiveSMS, next, goes to the not-shown
					// one.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RaiseError)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Start)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Switch)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(NRNodes.JavascriptNode)) {
					// This node type comes from NRNodes rather than Nodes, but it follows the same
					// rule as the other concrete flow nodes and maps only to the not-shown nodes.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Abstract input and output parameters each map to their own single collection.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
					// Worked case: AbstractInputParameter yields only the input collection.
					// Because the test is exact, the IInputParameter branch above is not consulted
					// for this class.
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield break;
				}
				// This line is reached only for types with no branch above. The iterator then
				// yields nothing, after passing the type to this check.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
	
	
			/// <summary>
			/// Every collection an instance owns, including text resources. Text resources are
			/// absent from the type map above and from the kind's Children list. The yield order is
			/// the order in which the collections are enumerated.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					// Eight collections are yielded on each enumeration, and each get starts a new
					// iterator. Text resources come first, and no branch of the type map above
					// ever yields this collection.
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
					// Local variables come after structures here, while the type map lists them
					// before the parameter collections. Callers that depend on position need to
					// use this order for this property.
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					// Metadata is yielded last. In the type map it appears only for
					// IIntermediateObject.
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
			}



	
	
	
			/// <summary>
			/// An overload that takes the module directly. It delegates to the parent-interface
			/// constructor so that both paths share the same init.
			/// </summary>
			public OnApplicationResume(global::ServiceStudio.Model.ESpace parent)
				: this((ServiceStudio.Model.Interfaces.IParent<NRFlows.AbstractSystemClientAction>)parent)
			{
			}
	
	
			/// <summary>
			/// Constructor used when creating a new instance under a parent.
			/// </summary>
			[ModelAPIConstructor]
			public OnApplicationResume(ServiceStudio.Model.Interfaces.IParent<NRFlows.AbstractSystemClientAction> parent)
					: base(parent)
			{
				// The write lock is held while OnAfterInit runs, so other holders of the lock
				// cannot see a half-initialised object.
				EnterWriteLock();
				// The try block pairs with the EnterWriteLock call just above it, so the lock is
				// always released after OnAfterInit.
				try {
					// OnAfterInit runs after the base constructor has attached the object to its
					// parent. The key-only and undo constructors never reach this call.
					OnAfterInit();
				}
				finally {
					// Because this runs in finally, an exception thrown by OnAfterInit still
					// releases the write lock before it propagates out of the constructor.
					ExitWriteLock();
				}
			}
	
	
			/// <summary>
			/// A key-only construction path. It runs no OnAfterInit and takes no lock.
			/// </summary>
			private OnApplicationResume(BridaNia.ObjectKeys.ObjectKey key)
					: base(key)
			{
			}
	
	
	
			/// <summary>
			/// Rebuilds an instance from undo data. All reading is done by the base constructor.
			/// </summary>
			public OnApplicationResume(ServiceStudio.Undo.IUndoDeserializer reader)
					: base(reader)
			{
			}
	
	
	
	
			/// <summary>
			/// A new scope entry is created on every call, tied to the given parent and context.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				// Nothing is cached on this object, so two calls return two distinct entries even
				// with equal arguments. Each entry holds this event together with the given parent
				// and context.
				return new OnApplicationResumeScopeEntry(parent, context, this);
			}
	
	
			/// <summary>
			/// The top-level scope cache uses this event's cache class, which adds no entries
			/// beyond the base.
			/// </summary>
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				// The cache is constructed around this instance, so a separate cache object
				// results each time this method is invoked.
				return new OnApplicationResumeScopeCache(this);
			}
		}
	}
}
