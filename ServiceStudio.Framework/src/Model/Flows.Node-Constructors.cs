/*
 * Two flow callback classes nested in the static partial Flows class. OnActivityReady maps a
 * requested child type to the collections that can hold it directly and lists its child
 * collections in a fixed order. Its constructors either start a new object, with initialization
 * done under the write lock, or rebuild one from a key or an undo stream. OnActivitySkip presents
 * its own collections and factory calls through the ICallback interface by wrapping, filtering or
 * converting them. It also dispatches visitors to itself.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;


namespace ServiceStudio.Model
{

	public static partial class Flows
	{

		public sealed partial class OnActivityReady : AbstractProcessCallback, BridaNia.Model.Logic.ICallback
		{
			/// <summary>
			/// Compares the generic argument against a fixed list of types by exact equality, not
			/// assignability, so a subtype that is not listed finds no branch. Each branch yields
			/// its collections and then ends the sequence with yield break. For example, Type =
			/// Nodes.If yields only the not-shown node collection, while IObjectWithChangeTracking
			/// yields three collections.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// The branches test distinct types, so at most one can match and their order does
				// not change the result.
				if (typeof(Type) == typeof(AbstractNode))
				{
					// Both node collections can hold any node, so callers get the shown-in-tree
					// collection first and then the other one.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(AbstractVariable))
				{
					// Variables can only live in the local variables collection, never among the
					// nodes.
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Only the Metadata collection answers for IIntermediateObject, and no branch
					// maps any type to the text resources collection.
					yield return MetadataCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					// Interfaces that both nodes and local variables implement yield all three
					// collections: the two node collections first, then the variables.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					// Nodes that carry a type property live only outside the tree, so this branch
					// pairs the not-shown node collection with the variables.
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					// Content node kinds are found only in the collection shown in the tree, the
					// opposite of most concrete action nodes below.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					// Concrete action node types are placed only in the collection not shown in
					// the tree.
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.End))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.If))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					// QueueBulkSMS maps to the shown collection, while QueueInteractiveSMS below
					// maps to the not-shown one.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}
				else if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break ;
				}

				// This is reached only when no branch matched. Because the body is an iterator,
				// the check runs on the first MoveNext and not when the method is called. If the
				// check returns normally, the caller gets an empty sequence.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Yields five collections in a fixed order each time it is enumerated. Text resources
			/// come first, then local variables, the two node collections and metadata.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// Declaring a static constructor, even an empty one, makes the runtime run static
			/// initialization at the first use of the type rather than at an earlier point it
			/// chooses.
			/// </summary>
			static OnActivityReady()
			{
			}

			/// <summary>
			/// Routes through the IParent overload so that a Process parent also gets OnAfterInit
			/// under the write lock.
			/// </summary>
			public OnActivityReady(Flows.Process parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<Flows.AbstractProcessCallback>)
			{
			}

			/// <summary>
			/// The base constructor runs first with the parent, and only then does this body take
			/// the lock.
			/// </summary>
			[ModelAPIConstructor()]
			public OnActivityReady(ServiceStudio.Model.Interfaces.IParent<Flows.AbstractProcessCallback> parent) : base(parent)
			{
				// OnAfterInit runs while the write lock is held, and the finally block releases
				// the lock even when OnAfterInit throws.
				this.EnterWriteLock();
				try
				{
					this.OnAfterInit();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}

			/// <summary>
			/// Rebuilds from an existing key without taking the lock or calling OnAfterInit.
			/// </summary>
			private OnActivityReady(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
			}

			/// <summary>
			/// Used when the object is restored from an undo stream; like the key constructor, it
			/// skips OnAfterInit.
			/// </summary>
			public OnActivityReady(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
			{
			}

			/// <summary>
			/// Builds a new scope entry on each call, tied to the given parent entry, context and
			/// this callback.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, global::ServiceStudio.Model.AbstractObject context)
			{
				return new OnActivityReadyScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Supplies the cache for this callback's top-level scope entries, bound to this
			/// instance.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new OnActivityReadyScopeCache(this);
			}

			/// <summary>
			/// Hands out the LocalVariables property typed only as an enumerable.
			/// </summary>
			private System.Collections.Generic.IEnumerable<Variables.LocalVariable> __getLocalVariables()
			{
				return this.LocalVariables;
			}

			/// <summary>
			/// Hands out the Metadata property typed only as an enumerable.
			/// </summary>
			private System.Collections.Generic.IEnumerable<AbstractMetadata> __getMetadata()
			{
				return this.Metadata;
			}
		}

		public sealed partial class OnActivitySkip : AbstractProcessCallback, BridaNia.Model.Logic.ICallback
		{
			/// <summary>
			/// Builds a new wrapper on each get. The collection is passed in as a delegate, so it
			/// is read when the wrapper calls it rather than at construction. Each element goes
			/// through an explicit cast, which throws InvalidCastException at enumeration for an
			/// element that does not implement ILocalVariable.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables
			{
				get
				{
					return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(
						() =>
						{
							return LocalVariables;
						},
						(Variables.LocalVariable c) =>
						{
							return (BridaNia.Model.ILocalVariable)c;
						});
				}
			}

			/// <summary>
			/// Works the same way as the local variables wrapper, exposing each AbstractMetadata
			/// item as IMetadata through an explicit cast.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata
			{
				get
				{
					return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
						() =>
						{
							return Metadata;
						},
						(AbstractMetadata c) =>
						{
							return (BridaNia.Model.IMetadata)c;
						});
				}
			}

			System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes
			{
				get
				{
					// OfType silently drops nodes that do not implement IActionNode, as well as
					// null entries, and it filters lazily on each enumeration.
					return Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
				}
			}

			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources
			{
				get
				{
					// Returns an empty sequence instead of null when either TextResources or its
					// Resources is null.
					return TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
				}
			}

			BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key)
			{
				// Converts the interface key to an object key before constructing a variable whose
				// parent is this callback.
				return new Variables.LocalVariable(this, ToObjectKey(key), name);
			}

			T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy)
			{
				// Passes null as the key, so metadata created here gets no caller-chosen key; only
				// the name and managedBy are forwarded.
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
			}

			T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key)
			{
				// The created node is passed through AtDefaultPosition before it is returned to
				// the caller.
				return ServiceStudio.Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
			}

			void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				// Converts the model's Culture enumeration to a CultureInfo, then delegates to the
				// class's own translation method.
				this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				// Forwards the id and behavior unchanged to CreateOrUpdateTranslationBehavior.
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}

			public override void CreateStandardNodes()
			{
				// Delegates standard node creation to CreateStandardNodesWithException.
				CreateStandardNodesWithException();
			}

			public sealed override AbstractProcessCallbackKind AbstractProcessCallbackKind
			{
				get
				{
					// Returns the static Instance of the kind parameterized by Kind rather than
					// building a new value.
					return AbstractProcessCallbackKind<Kind>.Instance;
				}
			}

#pragma warning disable CS0672

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			/// <summary>
			/// Passes back the visitor's OnEnter result to the recursive traversal, which uses it
			/// to decide how to continue.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			/// <summary>
			/// Called after the traversal finishes with this callback, so the visitor can pair
			/// OnExit with the earlier OnEnter.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

#pragma warning restore CS0672

		}

	}

}
