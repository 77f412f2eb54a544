/*
 * Defines two sealed callback classes of a process, nested in the static Flows class:
 * OnActivityOpen and OnActivityReady. OnActivityOpen plugs itself into the scope system by
 * building its own scope cache and scope entry. It also declares the collections it owns and which
 * of them may directly hold elements of a requested type. OnActivityReady implements the BridaNia
 * ICallback interface explicitly, wrapping its own collections in that interface's types and
 * forwarding creation calls to the model factory. It also reports its callback kind and dispatches
 * visitors to the overloads typed for it.
 */
namespace ServiceStudio.Model
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using CrashAPI;
using C5;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ExpressionParser = ServiceStudio.ExpressionParser;
using Task = System.Threading.Tasks.Task;

public static partial class Flows {
	/// <summary>
	/// Protocol code for class 'OnActivityOpen'.
	/// </summary>
		public sealed partial class OnActivityOpen : AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
		{
			/// <summary>
			/// Builds a new OnActivityOpenScopeCache bound to this instance on each call, so no
			/// cache object is shared between callback instances through this method.
			/// </summary>
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new OnActivityOpenScopeCache(this);
			}
			/// <summary>
			/// Returns the LocalVariables collection typed only as an enumerable, so a caller gets
			/// no access to members beyond enumeration through this return type.
			/// </summary>
			private System.Collections.Generic.IEnumerable<Variables.LocalVariable> GetLocalVariables()
			{
				return this.LocalVariables;
			}
			/// <summary>
			/// Returns the Metadata collection typed only as an enumerable, in the same way as the
			/// local variables above.
			/// </summary>
			private System.Collections.Generic.IEnumerable<AbstractMetadata> GetMetadata()
			{
				return this.Metadata;
			}
			/// <summary>
			/// Maps the generic argument to the child collections that may directly contain such
			/// elements. The comparison is exact type equality, so a subtype that is not listed
			/// matches no branch. The first matching branch yields its collections and stops.
			/// Because this is an iterator, nothing runs until the result is enumerated. Example:
			/// for Nodes.Assign it yields only the nodes-not-shown-in-tree collection, while for
			/// IObjectWithMetadata it yields three collections.
			/// </summary>
			[DebuggerNonUserCode()]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type> ()
			{
				// Abstract nodes can sit in either node collection, so both are yielded: the one
				// shown in the eSpace tree first, then the one not shown.
				if ((typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Variables live only in the local variables collection, not among the nodes.
				if ((typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))) {
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The only branch that yields the metadata collection, so intermediate objects are
				// looked for there and nowhere else.
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Change-tracked objects can be nodes of either kind or local variables, so all
				// three of those collections are yielded. The metadata collection is not among
				// them.
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))) {
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// Content node types yield only the collection of nodes shown in the eSpace tree,
				// never the hidden one.
				if ((typeof(Type) == typeof(Nodes.AbstractContentNode))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.AbstractDataSet))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.AbstractExecuteAction))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.AbstractQuery))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.AbstractSMSContentNode))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.AbstractWebContentNode))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// From here on, each concrete node type maps to the nodes-not-shown-in-tree
				// collection. The one exception is QueueBulkSMS, which maps to the shown
				// collection.
				if ((typeof(Type) == typeof(Nodes.AdvancedQuery))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.Assign))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.Comment))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.DataSet))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.End))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.ErrorHandler))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.ExcelToRecordList))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.ForEach))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.If))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.JSONDeserialize))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.JSONSerialize))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Unlike the other concrete node types in this list, QueueBulkSMS is placed in the
				// collection of nodes shown in the eSpace tree.
				if ((typeof(Type) == typeof(Nodes.QueueBulkSMS))) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.QueueInteractiveSMS))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.RaiseError))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.RecordListToExcel))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.SimpleQuery))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.Start))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if ((typeof(Type) == typeof(Nodes.Switch))) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Reached only when no branch above matched. The method yields nothing of its own
				// here and hands the type to the base class check before the sequence ends empty.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Lists every child collection this callback owns, in a fixed order. Text resources
			/// appear here even though no branch of the type mapping above ever returns that
			/// collection.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
			get {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.MetadataCollectionMetadata;
				yield break;
			}
			}
			/// <summary>
			/// Casts the Process to the generic parent interface and chains to the API constructor,
			/// so the same locked initialisation runs.
			/// </summary>
			public OnActivityOpen(Flows.Process parent) : 
					this(((ServiceStudio.Model.Interfaces.IParent<AbstractProcessCallback>)(parent)))
			{
			}

			/// <summary>
			/// Takes the object's write lock so that OnAfterInit runs while the lock is held. The
			/// finally block releases the lock even if initialisation throws, so a failed
			/// construction does not leave the object locked.
			/// </summary>
			[ModelAPIConstructor()]
			public OnActivityOpen(ServiceStudio.Model.Interfaces.IParent<AbstractProcessCallback> parent) : 
					base(parent)
			{
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				}
				finally {
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// Builds an instance from an existing object key only. Unlike the API constructor, it
			/// takes no lock and does not call OnAfterInit.
			/// </summary>
			private OnActivityOpen(BridaNia.ObjectKeys.ObjectKey key) : 
					base(key)
			{
			}


			/// <summary>
			/// Rebuilds an instance from an undo deserializer by passing it to the base. It also
			/// skips the lock and OnAfterInit step of the API constructor.
			/// </summary>
			public OnActivityOpen(ServiceStudio.Undo.IUndoDeserializer reader) : 
					base(reader)
			{
			}


			/// <summary>
			/// Returns a new scope entry for this callback on every call, linking it to the given
			/// parent entry and context.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context)
			{
				return new OnActivityOpenScopeEntry(parent, context, this);
			}

		}

	/// <summary>
	/// Protocol code for class 'OnActivityReady'.
	/// </summary>
		public sealed partial class OnActivityReady : AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
		{
			/// <summary>
			/// Wraps the local variables in a sequence of the interface type. The collection is
			/// passed as a lambda, so each read goes to the current LocalVariables rather than to a
			/// copy taken when the getter ran. The identity selector relies on LocalVariable
			/// already being an ILocalVariable.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables {
			get {
				return new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, (c => c));
			}
			}
			/// <summary>
			/// Exposes the metadata through the interface in the same way: the collection is read
			/// through a lambda and each item is passed through unchanged.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata {
			get {
				return new SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(() => this.Metadata, (c => c));
			}
			}
			/// <summary>
			/// Filters the nodes with OfType, so any node that does not implement IActionNode is
			/// silently left out of what the interface sees.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes {
			get {
				return this.Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
				}
			}
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources {
			get {
				// The null-conditional access yields null when there is no TextResources object at
				// all.
				System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> collection = this.TextResources?.Resources;
				// Turns that null into an empty sequence, so interface callers never receive null
				// and can always enumerate the result.
				return collection ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
				}
			}
			/// <summary>
			/// Converts the interface key to an ObjectKey and passes this callback as the parent of
			/// the new local variable, under the given name.
			/// </summary>
			BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key) {
				return new Variables.LocalVariable(((ServiceStudio.Model.Interfaces.IParent<Variables.LocalVariable>)(this)), AbstractObject.ToObjectKey(key), name);
			}
			/// <summary>
			/// Passes a null key to the factory, so unlike nodes and local variables the new
			/// metadata gets no key from the caller. It receives only a name and the managedBy
			/// value.
			/// </summary>
			T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy) {
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
			}
			/// <summary>
			/// Creates the node through the factory with the converted key and name. It then moves
			/// the node to its default position before returning it, so callers get a node that is
			/// already placed.
			/// </summary>
			T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key) {
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition<T>();
			}
			/// <summary>
			/// Converts the interface culture enumeration to a CultureInfo before forwarding,
			/// because the model's CreateOrUpdateTranslation overload takes a CultureInfo.
			/// </summary>
			void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
				this.CreateOrUpdateTranslation(((System.Globalization.CultureInfo)(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture))), id, value);
				}
			/// <summary>
			/// Forwards the id and behavior unchanged to CreateOrUpdateTranslationBehavior on this
			/// object.
			/// </summary>
			void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
				this.CreateOrUpdateTranslationBehavior(id, behavior);
				}
			/// <summary>
			/// Returns the shared Instance of the generic kind type for OnActivityReady.Kind, so
			/// all OnActivityReady objects report the same kind object.
			/// </summary>
			public sealed override AbstractProcessCallbackKind AbstractProcessCallbackKind {
			get {
				return AbstractProcessCallbackKind<OnActivityReady.Kind>.Instance;
				}
			}
			/// <summary>
			/// Double dispatch: calling Visit with this selects the visitor overload typed for
			/// OnActivityReady.
			/// </summary>
			[DebuggerNonUserCode()]
			public sealed override void Accept (Visitor visitor) {
				visitor.Visit(this);
			}
			/// <summary>
			/// Lets a recursive visitor run its OnActivityReady-specific OnEnter. The result it
			/// returns is passed back to the caller.
			/// </summary>
			[DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor (RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			/// <summary>
			/// Calls the OnActivityReady-specific OnExit on a recursive visitor once this object
			/// has been visited.
			/// </summary>
			[DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor (RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
		}
	
}
}
