/*
 * Holds two nested model classes of Flows. Activity reports which of its child collections can
 * directly hold an object of a given type: it compares the generic argument against a fixed list
 * of types and yields the matching collection metadata. Its constructors that take a parent run
 * OnAfterInit under the object's write lock, and it provides its own scope entry and scope cache.
 * NonQueueSMSPreparation supplies its kind singleton and a typed view of its parent. It also
 * routes actions and visitors to the overloads for its own type.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{

	public static partial class Flows
	{
		public sealed partial class Activity : Flows.AbstractActivityNodeAction
		{
					/// <summary>
					/// Each branch tests exact type equality, so a subtype gets only the answer of
					/// its own branch, never its base type's. For example, Nodes.Assign yields only
					/// the not-shown node collection, while AbstractNode yields both node
					/// collections. Because every branch ends in yield break, branch order does not
					/// change the result. Being an iterator, nothing here runs, not even the final
					/// check, until the caller starts enumerating.
					/// </summary>
					[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if (typeof(Type) == typeof(AbstractNode))
			{
				// AbstractNode can sit in both node collections, shown and not shown in the eSpace
				// tree, so both are offered in that order.
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(AbstractVariable))
			{
				// Variables live only in the local variables collection inherited from
				// AbstractStandaloneActionFlow.
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDestination))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersProvider))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
			{
				// IIntermediateObject is the only type answered with the metadata collection, and
				// that collection is its only answer.
				yield return AbstractFlow.MetadataCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				// Interfaces shared by nodes and local variables yield three collections: both
				// node collections, then local variables.
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
			{
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
			{
				// IObjectWithTypeProperty skips the shown-node collection but still includes local
				// variables.
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITestableObject))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
			{
				// Content-node base types map only to the shown-node collection.
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AbstractQuery))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
			{
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
			{
				// Most concrete node types in this list map only to the not-shown collection.
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.Assign))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.Comment))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.DataSet))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.End))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.ErrorHandler))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.ForEach))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.If))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.JSONSerialize))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
			{
				// QueueBulkSMS maps to the shown collection, while QueueInteractiveSMS below maps
				// to the not-shown one.
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.RaiseError))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.SimpleQuery))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.Start))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(Nodes.Switch))
			{
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield break;
			}
			// Reached only when Type matches none of the listed types. If this call returns
			// normally, the sequence ends empty.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		/// <summary>
		/// Lists all five child collections in a fixed order. The text resources collection appears
		/// only here; the per-type method above never yields it.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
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

		static Activity()
		{
		}

		/// <summary>
		/// Forwards to the interface-typed constructor through an explicit cast. The cast is
		/// checked at run time, not at compile time.
		/// </summary>
		public Activity(ProcessNodes.Activity parent)
		: this((global::ServiceStudio.Model.Interfaces.IParent<Flows.Activity>)parent)
		{
		}
		/// <summary>
		/// The base constructor receives the parent as an AbstractObject through
		/// IObject.AsAbstractObject. The object is therefore attached to its parent before
		/// OnAfterInit runs.
		/// </summary>
		public Activity(global::ServiceStudio.Model.Interfaces.IParent<Flows.Activity> parent)
		: base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject)
		{
			// OnAfterInit runs while holding the write lock. The finally block releases the lock
			// even if OnAfterInit throws.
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
		/// The key-only constructor passes the key to the base and does not call OnAfterInit or
		/// take the lock.
		/// </summary>
		private Activity(BridaNia.ObjectKeys.ObjectKey key)
		: base(key)
		{
		}

		/// <summary>
		/// Same as the parent-only constructor, except the caller supplies the object key.
		/// OnAfterInit again runs inside the write lock.
		/// </summary>
		[ModelAPIConstructor]
		internal Activity(global::ServiceStudio.Model.Interfaces.IParent<Flows.Activity> parent, BridaNia.ObjectKeys.ObjectKey key)
		: base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key)
		{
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
		/// Builds the object from an undo deserializer. Like the key-only constructor, it does not
		/// call OnAfterInit.
		/// </summary>
		public Activity(global::ServiceStudio.Undo.IUndoDeserializer reader)
		: base(reader)
		{
		}

		/// <summary>
		/// Creates a new ActivityScopeEntry on every call, bound to the given parent entry, the
		/// context object and this activity.
		/// </summary>
		public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
		{
			return new global::ServiceStudio.Model.Flows.Activity.ActivityScopeEntry(parent, context, this);
		}

				/// <summary>
				/// Supplies an Activity-specific cache for top-level scope entries. Each call
				/// creates a new cache for this activity.
				/// </summary>
				protected override global::ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new global::ServiceStudio.Model.Flows.Activity.ActivityScopeCache(this);
		}

		}

		public sealed partial class NonQueueSMSPreparation : Flows.AbstractSMSPreparationFlow
		{
			
						/// <summary>
						/// Returns the Instance of the generic kind type closed over
						/// NonQueueSMSPreparation.Kind.
						/// </summary>
						public sealed override Flows.AbstractSMSPreparationFlowKind AbstractSMSPreparationFlowKind
			{
				get
				{
					return global::ServiceStudio.Model.Flows.AbstractSMSPreparationFlowKind<global::ServiceStudio.Model.Flows.NonQueueSMSPreparation.Kind>.Instance;
				}
			}



			/// <summary>
			/// Hides the base Parent with a view typed to this class. The detour through object
			/// lets the compiler accept the conversion from whatever GetParent returns. The
			/// interface cast is checked at run time and throws if the parent does not implement
			/// IParent&lt;NonQueueSMSPreparation&gt;.
			/// </summary>
			public new global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Flows.NonQueueSMSPreparation> Parent
			{
				get
				{
					return (global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Flows.NonQueueSMSPreparation>)(object)GetParent();
				}
			}



			/// <summary>
			/// Calls the action's generic Execute with NonQueueSMSPreparation as the type argument,
			/// passing the typed Parent and this object.
			/// </summary>
			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute<Flows.NonQueueSMSPreparation>(Parent, this);
			}

						/// <summary>
						/// Double dispatch: because this has the static type
						/// NonQueueSMSPreparation, the compiler binds the visitor's Visit overload
						/// for that type, not a base-class overload.
						/// </summary>
						[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			/// <summary>
			/// Picks the RecursiveVisitor OnEnter overload for this type and returns its
			/// VisitorResult unchanged to the caller.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			/// <summary>
			/// Pairs with CallOnEnterOfVisitor by calling the OnExit overload for this type.
			/// </summary>
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
		}
	}
}
