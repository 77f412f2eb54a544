/*
 * Defines the preparation flow owned by a Task or a SubTask, together with the declaration part
 * that only names its base class and interface. Constructors that take a parent cast it to
 * IParent<TaskPreparation> and run OnAfterInit under the write lock; the key-only and undo
 * constructors skip that step. Two type tables tell callers which of the three child collections
 * can hold a requested type: one covers nested children and the other covers direct children only.
 * Scope lookups go through TaskPreparationScopeEntry and TaskPreparationScopeCache. The set of
 * nodes visible from outside is computed lazily, and every graph change on a live flow clears it
 * and records an undoable invalidation.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;

using ServiceStudio.Scope;
using BridaNia.Internal.Db;
using System.Diagnostics;
using TutorialWidgets = ServiceStudio.Model.TutorialWidgets;
using static ServiceStudio.Model.Links;
using ServiceStudio.Verify;
using ServiceStudio.CopyPaste;

namespace ServiceStudio.Model
{
	public static partial class ScriptFlows
	{
		/// <summary>
		/// This sealed class represents the TaskPreparation Flow of a ScriptTask or a SubTask.
		/// </summary>
		public sealed partial class TaskPreparation : AbstractScriptActionFlow, IPreparationFlow
		{
			/// <summary>
			/// Null means the value has not been computed yet. GetNodesVisibleFromOutside fills it
			/// with an array and InvalidateNodesVisibleFromOutsideCache sets it back to null. No
			/// constructor shown assigns it, so the first read after construction or undo
			/// deserialization always computes it.
			/// </summary>
			private IEnumerable<IReferedInScope> nodesVisibleFromOutside;
			/// <summary>
			/// The kind comes from the Instance member of AbstractScriptActionFlowKind closed over
			/// Kind, not from any per-object state, so it is the same lookup for every
			/// TaskPreparation.
			/// </summary>
			public sealed override AbstractScriptActionFlowKind AbstractScriptActionFlowKind
			{
				get
				{
					return AbstractScriptActionFlowKind<Kind>.Instance;
				}
			}

			/// <summary>
			/// The cast throws InvalidCastException if the stored parent does not implement
			/// IParent&lt;TaskPreparation&gt;. The parent-taking constructors only accept objects
			/// already cast to that interface, so a flow built through them always passes this
			/// cast.
			/// </summary>
			public IParent<TaskPreparation> Parent
			{
				get { return (IParent<TaskPreparation>)GetParent(); }
			}

			/// <inheritdoc/>
			public sealed override void Execute(ParentDependentAction action)
			{
				// The action receives both the typed parent and this flow, so it can work on the
				// parent-child pair with TaskPreparation as the concrete child type.
				action.Execute<TaskPreparation>(Parent, this);
			}

			/// <inheritdoc/>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch: the visitor's Visit overload for TaskPreparation is chosen at
				// compile time here, because this is the concrete sealed type.
				visitor.Visit(this);
			}

			/// <inheritdoc/>
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				// The recursive visitor's OnEnter result decides how traversal continues into this
				// flow's children.
				return visitor.OnEnter(this);
			}

			/// <inheritdoc/>
			[System.Diagnostics.DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				// Called after the children have been traversed; it pairs with the OnEnter call
				// above.
				visitor.OnExit(this);
			}

			/// <summary>
			/// Maps a requested child type to the collections that may hold it, searched through
			/// nested children as well as direct ones; a type matches only by exact equality, not
			/// by inheritance.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Inside this method Type is the generic parameter, which hides System.Type, so
				// typeof(Type) is the type the caller asked about. For example, asking for
				// AbstractNode yields both node collections, in the order shown then not shown,
				// while asking for Nodes.If yields only the not-shown collection.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Argument))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Assignment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// File-download targets, like the content node types further down, are only looked
				// for in the collection shown in the tree.
				if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Providers of input parameters may live in either node collection, while
				// consumers of them are only looked for in the not-shown collection.
				if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
				{
					// Intermediate objects may sit in the metadata collection as well as in both
					// node collections.
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Links.Condition))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.End))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.If))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Pointer children are only searched in the shown collection. Task's verification
				// and refresh code collect Pointer objects through lookups that rely on this
				// mapping.
				if (typeof(Type) == typeof(ScriptNodes.Pointer))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// Reached only for a type with no entry above, in which case the sequence is
				// empty; the check runs when enumeration reaches this point, not when the method
				// is called.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Same mapping limited to direct children, so some entries differ from the nested
			/// version: intermediate objects are only in the metadata collection, and types listed
			/// only in the nested version yield nothing here.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// Typeof comparisons are exact here as well, so a subclass of AbstractNode that
				// has no entry of its own finds no collection.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// Unlike the nested version, a direct intermediate-object child is only looked for
				// in the metadata collection, not in either node collection.
				if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
				{
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Interfaces.IReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.End))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.If))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ScriptNodes.Pointer))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// Types the nested table lists but this one does not reach this line and yield an
				// empty sequence. These are Argument, Assignment, Links.Condition,
				// IIntermediateObjectWithCommands, IObjectWithTypeConversions and
				// IReferenceableElement, so such children are only found through the nested
				// search.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// The full set of child collections; every collection named in the two lookups above
			/// is one of these three.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// The order is node collections shown in the tree, then those not shown, then
					// metadata, and it matches the order the two lookup tables use when they yield
					// several collections.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// Both typed constructors cast to the shared parent interface, so any parent kind goes
			/// through the same initialisation path.
			/// </summary>
			public TaskPreparation(ScriptNodes.Task parent) : this((IParent<TaskPreparation>)parent) { }
			/// <summary>
			/// A SubTask parent goes through the same path as a Task parent, so both owner kinds
			/// build identical flows.
			/// </summary>
			public TaskPreparation(TutorialWidgets.SubTask parent) : this((IParent<TaskPreparation>)parent) { }
			/// <summary>
			/// The parent is handed to the base as a plain AbstractObject, so the base never needs
			/// the typed interface.
			/// </summary>
			public TaskPreparation(IParent<TaskPreparation> parent) : base(parent.AsAbstractObject)
			{
				// OnAfterInit runs under the write lock, and the finally block releases the lock
				// even if it throws.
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
			/// Builds from a key alone, with no parent and no OnAfterInit call.
			/// </summary>
			private TaskPreparation(ObjectKey key) : base(key) { }
			/// <summary>
			/// This constructor matches the parent-taking one above but passes an explicit key to
			/// the base instead of letting the base supply one. It still runs OnAfterInit under the
			/// write lock.
			/// </summary>
			[global::ServiceStudio.Model.ModelAPIConstructorAttribute]
			internal TaskPreparation(IParent<TaskPreparation> parent, ObjectKey key) : base(parent.AsAbstractObject, key)
			{
				// The lock is taken only after the base constructor has linked the flow to its
				// parent, so OnAfterInit sees a parented object.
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
			/// Rebuilds from undo data without running OnAfterInit.
			/// </summary>
			public TaskPreparation(IUndoDeserializer reader) : base(reader) { }

			/// <inheritdoc/>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context)
			{
				// Each call builds a new entry bound to the given parent entry and context, so the
				// result depends on where the flow is being looked up from.
				return new TaskPreparationScopeEntry(parent, context, this);
			}

			/// <inheritdoc/>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				// The top-level scope cache is built around this flow.
				return new TaskPreparationScopeCache(this);
			}

			/// <summary>
			/// Records an undoable cache invalidation whose callback repeats this same
			/// invalidation, then drops the cached array so the next read recomputes it.
			/// </summary>
			private void InvalidateNodesVisibleFromOutsideCache()
			{
				// The undo operation is recorded before the field is cleared. Its callback
				// receives the flow and calls this method on it, so replaying the operation clears
				// the cache again rather than restoring an older array.
				Operations.CreateInvalidateCache(this, Operations.CacheType.NodesVisibleFromOutside, (preparationFlow) => preparationFlow.InvalidateNodesVisibleFromOutsideCache());
				nodesVisibleFromOutside = null;
			}

			/// <inheritdoc/>
			override internal void OnGraphChanged()
			{
				// The base handling runs first, and the cache is dropped afterwards so the next
				// read reflects the changed graph.
				base.OnGraphChanged();
				// A zombie flow skips the cache invalidation, so no undo operation is recorded for
				// it.
				if (!IsZombie)
				{
					InvalidateNodesVisibleFromOutsideCache();
				}
			}

			/// <summary>
			/// Lazily computes and caches the visible nodes as an array; it stays until a graph
			/// change clears it. An empty result is cached too, since only null triggers a rebuild.
			/// </summary>
			public IEnumerable<IReferedInScope> GetNodesVisibleFromOutside()
			{
				if (nodesVisibleFromOutside == null)
				{
					// ToArray runs the calculation once and keeps the result, so every later
					// caller enumerates the same stored array instead of repeating the calculation
					// on each enumeration.
					nodesVisibleFromOutside = ModelExtensions.CalculateNodesVisibleFromOutside(this).ToArray();
				}

				// The stored array itself is returned, typed as IEnumerable, so repeated calls
				// between graph changes return the same instance.
				return nodesVisibleFromOutside;
			}

			/// <summary>
			/// Explicit interface member: the flow is returned as itself, which compiles only
			/// because it derives from Flows.AbstractFlowWithScope through
			/// AbstractScriptActionFlow.
			/// </summary>
			Flows.AbstractFlowWithScope IPreparationFlow.AsAbstractFlowWithScope { get { return this; } }
		}
	}
}
