/*
 * Declares two flow classes nested in Flows: OnOpen, an activity callback, and OnProcessStart, a
 * process callback. OnOpen tells the model which of its child collections may directly hold an
 * object of a given type, and lists every collection it owns. Its three parent-specific
 * constructors all pass through one IParent constructor, which initializes the object under the
 * write lock. OnProcessStart exposes its variables, metadata, nodes and text resources through
 * explicit ICallback members, builds a default Start-to-End flow, and routes visitors to overloads
 * for its own type.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.API;

namespace ServiceStudio.Model {
	public static partial class Flows {
		public sealed partial class OnOpen : AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature {
			/// <summary>
			/// Compares the type argument with each listed type using exact equality, not
			/// assignability. The first match yields its collections and stops, so a subclass that
			/// is not listed falls through to the final check. Because this is an iterator, no
			/// comparison runs until the result is enumerated. When nothing matches, the method
			/// yields an empty sequence after calling CheckIfTypeIsInTypesForESpaceElementSelector.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				// A general node may sit in either node collection, so both are yielded, the
				// tree-visible one first.
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Variables live only in the local-variable collection declared on
				// AbstractStandaloneActionFlow, never among nodes.
				if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable)) {
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// Destinations are looked for only among nodes hidden from the tree.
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
				// Intermediate objects map only to the metadata collection, which no other branch
				// yields.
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
				// Interfaces that both nodes and local variables implement yield all three
				// collections, so a search covers every place such an object can appear.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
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
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// Objects with a type property are searched among hidden nodes and local
				// variables, but not tree-visible nodes.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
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
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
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
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}
				// From here the listed types are concrete or abstract node classes, and each maps
				// to one node collection. For example, Nodes.Assign maps only to the hidden
				// collection, while Nodes.QueueBulkSMS maps only to the visible one.
				if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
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
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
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
				// QueueBulkSMS is placed in the tree-visible collection, unlike
				// QueueInteractiveSMS below, which goes to the hidden one.
				if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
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
				// Reached only when no branch matched. Nothing is yielded after this call, so any
				// effect comes from the call itself.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Lists all five owned collections in a fixed order. The text-resource collection from
			/// AbstractObject appears here but is never returned by the type lookup above.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
					yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// Each typed-parent constructor casts its parent to
			/// IParent&lt;AbstractActivityCallback&gt; and delegates, so every parent kind goes
			/// through the same locked initialization.
			/// </summary>
			public OnOpen(ProcessNodes.HumanActivity parent) : this((ServiceStudio.Model.Interfaces.IParent<Flows.AbstractActivityCallback>)parent) {
			}

			public OnOpen(ProcessNodes.WaitActivity parent) : this((ServiceStudio.Model.Interfaces.IParent<Flows.AbstractActivityCallback>)parent) {
			}

			public OnOpen(ProcessNodes.ConditionalStart parent) : this((ServiceStudio.Model.Interfaces.IParent<Flows.AbstractActivityCallback>)parent) {
			}

			/// <summary>
			/// The write lock is taken before the try block, so ExitWriteLock runs only if the lock
			/// was actually entered. The finally block releases it even when OnAfterInit throws.
			/// </summary>
			[ModelAPIConstructor]
			public OnOpen(ServiceStudio.Model.Interfaces.IParent<Flows.AbstractActivityCallback> parent) : base(parent) {
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Builds the object from an existing key through the base constructor only.
			/// OnAfterInit is not run here and no lock is taken.
			/// </summary>
			private OnOpen(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
			}

			/// <summary>
			/// The undo-deserialization path also skips OnAfterInit and leaves state restoration to
			/// the base constructor.
			/// </summary>
			public OnOpen(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
			}

			/// <summary>
			/// Wraps this callback in its own scope entry, linked to the given parent entry and
			/// context object.
			/// </summary>
			public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) { return new OnOpenScopeEntry(parent, context, this); }

			/// <summary>
			/// Supplies the cache that holds this callback's top-level scope entries.
			/// </summary>
			protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache() { return new OnOpenScopeCache(this); }

			/// <summary>
			/// Returns the LocalVariables collection unchanged, typed as IEnumerable.
			/// </summary>
			private IEnumerable<Variables.LocalVariable> sar() { return LocalVariables; }

			/// <summary>
			/// Returns the Metadata collection unchanged, typed as IEnumerable.
			/// </summary>
			private IEnumerable<AbstractMetadata> sas() { return Metadata; }
		}

		public sealed partial class OnProcessStart : AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature {
			/// <summary>
			/// Every access builds a new SequenceOfModelObjects from a lambda that reads
			/// LocalVariables and an identity conversion. Callers therefore get a fresh wrapper
			/// each time rather than a stored one.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables => new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(() => Metadata, c => c);
			/// <summary>
			/// Only nodes implementing IActionNode are exposed. Other nodes in Nodes are silently
			/// left out.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes => Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
			/// <summary>
			/// When TextResources is null, the null-conditional yields null and the coalesce
			/// returns an empty sequence, so callers never receive null.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources => (IEnumerable<BridaNia.Model.ITextResource>)TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

			/// <summary>
			/// Converts the API key to an ObjectKey and makes this callback the new variable's
			/// parent through the IParent&lt;LocalVariable&gt; cast.
			/// </summary>
			BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key) => new Variables.LocalVariable((ServiceStudio.Model.Interfaces.IParent<Variables.LocalVariable>)this, ToObjectKey(key), name);
			/// <summary>
			/// Metadata is created with a null key, unlike nodes and variables, which take the
			/// caller's key.
			/// </summary>
			T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, managedBy);
			/// <summary>
			/// The node is created with the converted key and then passed through AtDefaultPosition
			/// before being returned.
			/// </summary>
			T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key) => API.V1.ModelExtensions.AtDefaultPosition(API.ModelFactory.Create<T>(this, ToObjectKey(key), name));
			/// <summary>
			/// Translates the API culture enumeration to a CultureInfo before updating the
			/// translation.
			/// </summary>
			void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

			/// <summary>
			/// Builds the minimal flow: a Start node at (3196, 800) and an End node at (3196,
			/// 5120). Both share the same X, so End sits 4320 units directly below Start. Start is
			/// then linked to End, so a new callback begins with a connected path.
			/// </summary>
			public override void CreateStandardNodes() {
				{
					Nodes.Start node;
					node = new Nodes.Start(this);
					node.X = 3196;
					node.Y = 800;
					Nodes.End node1;
					node1 = new Nodes.End(this);
					node1.X = 3196;
					node1.Y = 5120;
					node.LinkTo(node1);
				}
			}

			/// <summary>
			/// Returns the shared singleton kind for the nested Kind type rather than creating a
			/// new instance on each call.
			/// </summary>
			public sealed override AbstractProcessCallbackKind AbstractProcessCallbackKind {
				get {
					return global::ServiceStudio.Model.Flows.AbstractProcessCallbackKind<Kind>.Instance;
				}
			}

			/// <summary>
			/// Double dispatch: calling Visit with this picks the visitor overload for
			/// OnProcessStart.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

			/// <summary>
			/// Returns the visitor's OnEnter result, which the recursive walk uses to decide how to
			/// continue.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

			/// <summary>
			/// Called when the recursive walk leaves this callback, matching the earlier OnEnter
			/// call.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
		}
	}
}
