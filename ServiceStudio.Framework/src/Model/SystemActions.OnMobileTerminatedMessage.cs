/*
 * Defines the model object for one built-in server action, covering how it is built, how it
 * appears in name scopes, and which child collections it has. The public parent constructor runs
 * its initialisation under the object's write lock, while the key-based and undo-reader
 * constructors only hand their argument to the base class. The scope methods hand out new helper
 * objects bound to this instance. The child-collection members are lazy iterators:
 * ChildCollections lists the eight collections, and the generic lookup maps a requested child type
 * to those of the eight that may hold it directly.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	/// <summary>
	/// System Server actions that the architecture needs to know.
	/// </summary>
	public static partial class SystemActions
	{
		/// <summary>
		/// Action executed when the mobile application is terminated
		/// </summary>
		public sealed partial class OnMobileTerminatedMessage : AbstractSystemServerAction
		{
			/// <summary>
			/// The cast picks the IParent overload below. Without it, this(parent) would resolve to
			/// this same ESpace constructor and call itself, which the compiler rejects. The cast
			/// is checked at run time, so an ESpace that does not implement the interface throws
			/// InvalidCastException. Going through the overload means this path also runs
			/// OnAfterInit under the write lock.
			/// </summary>
			public OnMobileTerminatedMessage(ESpace parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractSystemServerAction>)parent)
			{
			}

			/// <summary>
			/// The only constructor here that runs OnAfterInit. The base constructor finishes
			/// first, so the parent link is already set when initialisation starts.
			/// </summary>
			[ModelAPIConstructor]
			public OnMobileTerminatedMessage(ServiceStudio.Model.Interfaces.IParent<AbstractSystemServerAction> parent) : base(parent)
			{
				// Taking the write lock before OnAfterInit keeps other lock users from seeing a
				// half-initialised object. The lock is taken outside the try, so the finally only
				// releases a lock that was actually acquired.
				EnterWriteLock();
				try
				{
					OnAfterInit();
				}
				finally
				{
					// Runs even when OnAfterInit throws, so a failed construction does not leave
					// the write lock held.
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Private, so only code in this class, including its other partial parts, can call it.
			/// Unlike the parent constructor it neither calls OnAfterInit nor takes the write lock;
			/// it just passes the key to the base class.
			/// </summary>
			private OnMobileTerminatedMessage(ObjectKey key) : base(key)
			{
			}

			/// <summary>
			/// Rebuilds the object from an undo stream by passing the reader to the base class.
			/// Like the key constructor, it runs no OnAfterInit here.
			/// </summary>
			public OnMobileTerminatedMessage(IUndoDeserializer reader) : base(reader)
			{
			}

			/// <summary>
			/// See <see cref="ServiceStudio.Model.Interfaces.ITransformToScopeEntry.AsScopeEntry(ScopeEntry, AbstractObject)" />
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				// Each call builds a new scope entry that wraps the given parent, the context
				// object and this action. Nothing is cached at this level, so two calls give two
				// distinct entries.
				return new OnMobileTerminatedMessageScopeEntry(parent, context, this);
			}

			/// <summary>
			/// See <see cref="ServiceStudio.Model.AbstractObject.CreateTopLevelScopeEntriesCache()" />
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				// Builds a new cache bound to this action. When it is called, and whether the
				// result is kept, is decided by the base class.
				return new OnMobileTerminatedMessageScopeCache(this);
			}

			/// <summary>
			/// See <see cref="ServiceStudio.Model.Interfaces.IObjectWithChildCollections.ChildCollections" />
			/// </summary>
			/// <remarks>Implements <see cref="ServiceStudio.Model.Interfaces.IObjectWithChildCollections.ChildCollections" /></remarks>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				// An iterator. Nothing runs until a caller enumerates it, and each enumeration
				// yields the same eight metadata objects in the order written.
				get
				{
					// Text resources are listed as a child collection, but no branch of the type
					// lookup below ever yields this collection.
					yield return TextResourcesCollectionMetadata;
					yield return InputParametersCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return StructuresCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					// The metadata collection comes last. In the lookup below it is returned only
					// for IIntermediateObject.
					yield return MetadataCollectionMetadata;
				}
			}

			/// <summary>
			/// See <see cref="ServiceStudio.Model.Interfaces.ITreeElement.GetCollectionsThatMayHaveChildrenOfTypeDirectly&lt;Type&gt;" />
			/// </summary>
			/// <remarks>Implements <see cref="ServiceStudio.Model.Interfaces.ITreeElement.GetCollectionsThatMayHaveChildrenOfTypeDirectly&lt;Type&gt;" /></remarks>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// Matches the type argument by exact equality, not assignability, so a subclass or
				// interface not named here falls through to the last branch. For example, <Assign>
				// yields only the not-shown node collection, while <AbstractNode> yields both node
				// collections. Because this is an iterator, no check, including the fallback, runs
				// until the result is enumerated.
				if (typeof(Type) == typeof(AbstractNamedRecord))
				{
					// Record, type and serialisable-type kinds all map to the single structures
					// collection. The same answer recurs in the branches that follow.
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractNode))
				{
					// A plain node may sit in either node collection, so both are yielded, shown
					// first.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractRecord))
				{
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractSerializableType))
				{
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractStructure))
				{
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractType))
				{
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractURLSerializableType))
				{
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractVariable))
				{
					// A variable can be a local variable or an input or output parameter. The
					// three collections are yielded in that order.
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
				{
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					// Destinations are looked up only among nodes not shown in the eSpace tree.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// The only branch that yields the metadata collection.
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					// The reverse of the destination case: only the nodes shown in the eSpace
					// tree.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					// Change tracking spans six collections: both node lists, the variable and
					// parameter lists, and structures. Of the eight in ChildCollections, only text
					// resources and metadata are left out.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					// Type-bearing objects include hidden nodes and all three variable lists, but
					// not the shown-node collection.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
				{
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
					yield return AbstractSystemAction.StructuresCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					// Referenceable elements here are parameters only. Unlike the
					// IObjectWithPropertiesReferedByName and IReferedByName cases, local variables
					// are not included.
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractContentNode))
				{
					// Content-node kinds map only to the shown-node collection. The same holds for
					// the SMS and web content kinds that follow.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractDataSet))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractExecuteAction))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractGoToDestinationNode))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractQuery))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractSMSContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractWebContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AdvancedQuery))
				{
					// From here on, most concrete node classes map to the not-shown collection
					// alone.
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Assign))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Comment))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(DataSet))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(End))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ErrorHandler))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ExcelToRecordList))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ForEach))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(If))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(JSONDeserialize))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(JSONSerialize))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(QueueBulkSMS))
				{
					// An exception among the concrete nodes: QueueBulkSMS maps to the shown
					// collection, while QueueInteractiveSMS just below maps to the not-shown one.
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(QueueInteractiveSMS))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(RaiseError))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(RecordListToExcel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(SimpleQuery))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Start))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Switch))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractInputParameter))
				{
					// The abstract parameter classes split cleanly: inputs to the input collection
					// and outputs to the output collection.
					yield return AbstractSystemAction.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractOutputParameter))
				{
					yield return AbstractSystemAction.OutputParametersCollectionMetadata;
				}
				else
				{
					// For any type not matched above, the type is passed to this check and the
					// iterator ends without yielding a collection.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
		}
	}
}
