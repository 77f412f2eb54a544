/*
 * Defines part of the Setup test flow. It reports which of its child collections can directly hold
 * objects of a given type, and lists all of its child collections. It also constructs Setup
 * instances and hands out scope objects for the flow. Constructors that take a parent run
 * OnAfterInit while holding the write lock. The key-only and undo-reader constructors do not.
 * GetCollectionsThatMayHaveChildrenOfTypeDirectly and ChildCollections both draw from the same
 * static collection metadata on AbstractFlow, AbstractStandaloneActionFlow and AbstractObject.
 */
namespace ServiceStudio.Model
{
	using global::System;
	using global::System.Diagnostics;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Text;
	using global::System.Threading;
	using ObjectKey = global::BridaNia.ObjectKeys.ObjectKey;
	using Setup = global::ServiceStudio.Model.TestFlows.Setup;

	public static partial class TestFlows
	{
		public sealed partial class Setup : AbstractTestFlow
		{
			/// <summary>
			/// Because this is an iterator, none of the checks run until enumeration starts. Each
			/// check compares the type argument by exact identity, not assignability, so a type
			/// missing from the list does not inherit the entry of its base class or interface. The
			/// first match yields its collections and then stops with yield break. For example,
			/// Type = Nodes.If yields only NodesNotShownInESpaceTree, and Type =
			/// IObjectWithMetadata yields three collections in the order shown.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// Any node can sit in either node collection, so both are yielded with the
				// shown-in-tree collection first.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// Variables of a Setup flow live only in the local variables collection.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDestination))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// This is the only branch that yields MetadataCollectionMetadata.
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// Interfaces implemented by both nodes and variables yield all three collections:
				// shown nodes, not-shown nodes, then local variables.
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				// Node classes are checked one by one. Content-style nodes map to the
				// shown-in-tree collection, and flow-logic nodes such as Assign or If map to the
				// not-shown collection.
				if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.End))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.If))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// QueueBulkSMS maps to the shown-in-tree collection, while QueueInteractiveSMS
				// maps to the not-shown one. Placement follows each class's own entry rather than
				// any common base.
				if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// This is reached only when no branch matched, and nothing has been yielded at
				// that point. If the call returns normally, the enumeration ends empty. It runs
				// only when a caller actually enumerates the result.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Lists the five child collections in a fixed order. TextResourcesCollectionMetadata
			/// appears here but is never yielded by GetCollectionsThatMayHaveChildrenOfTypeDirectly
			/// for any listed type.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// Casts the folder to IParent&lt;Setup&gt; so that it shares the one initializing
			/// constructor. If the argument does not implement that interface, the cast throws
			/// InvalidCastException.
			/// </summary>
			public Setup(TestCaseFolder parent)
				: this((global::ServiceStudio.Model.Interfaces.IParent<Setup>)parent)
			{
			}

			/// <summary>
			/// Takes the same path as the folder overload, this time for a test case parent.
			/// </summary>
			public Setup(AbstractTestCase parent)
				: this((global::ServiceStudio.Model.Interfaces.IParent<Setup>)parent)
			{
			}

			/// <summary>
			/// The base class receives parent.AsAbstractObject. OnAfterInit then runs under the
			/// write lock, and finally releases the lock even if OnAfterInit throws.
			/// </summary>
			public Setup(global::ServiceStudio.Model.Interfaces.IParent<Setup> parent) :
				base(parent.AsAbstractObject)
			{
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
			/// Builds the object from a key alone. It takes no lock and does not call OnAfterInit.
			/// </summary>
			private Setup(global::BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
			}

			/// <summary>
			/// Behaves like the parent-only constructor but passes a supplied key to the base
			/// class. OnAfterInit still runs inside the write lock.
			/// </summary>
			[global::ServiceStudio.Model.ModelAPIConstructor]
			internal Setup(global::ServiceStudio.Model.Interfaces.IParent<Setup> parent, global::BridaNia.ObjectKeys.ObjectKey key) :
				base(parent.AsAbstractObject, key)
			{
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
			/// Construction is left to the base class reading from the undo deserializer, and
			/// OnAfterInit is not called here.
			/// </summary>
			public Setup(global::ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
			{
			}

			/// <summary>
			/// Returns a new SetupScopeEntry on every call, bound to the given parent entry,
			/// context and this flow.
			/// </summary>
			public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new SetupScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Creates the top-level scope cache for this Setup instance.
			/// </summary>
			protected override global::ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new SetupScopeCache(this);
			}
		}
	}
}
