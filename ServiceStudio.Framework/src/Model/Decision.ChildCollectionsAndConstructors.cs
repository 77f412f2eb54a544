/*
 * Reports which child collections of a Decision flow can hold objects of a given model type, and
 * builds new Decision instances. Child lookup works by exact type equality against a fixed list.
 * Types that are not listed fall through to a selector check and yield nothing. Most constructors
 * take their parent as an IParent<Decision>, pass its AbstractObject form to the base, and then
 * run OnAfterInit while holding the write lock. The key-only and undo-reader constructors only
 * call the base. Scope resolution goes through a DecisionScopeEntry or DecisionScopeCache built
 * around this instance.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{

		public sealed partial class Decision : Flows.AbstractActivityNodeAction
		{
			/// <summary>
			/// Lazily yields the collections that may hold children of exactly the requested type.
			/// The branch is picked by typeof equality, so only the listed type matches, not its
			/// subtypes or supertypes. For example, IObjectWithChangeTracking yields three
			/// collections: shown nodes, not-shown nodes and local variables. Nodes.If yields only
			/// the not-shown nodes collection. Because this is an iterator, no branch (including
			/// the final check) runs until the caller enumerates the result.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() 
			{
				// When a type maps to both node collections, the shown collection is always
				// yielded before the not-shown one, so callers see a stable order.
				if (typeof(Type) == typeof(AbstractNode))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractVariable))
				{

					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IDestination))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParametersConsumer))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParametersProvider))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObject))
				{

					// Only the metadata collection can hold IIntermediateObject children; no node
					// or variable collection is yielded for it.
					yield return MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{

					// Change-tracked, metadata-bearing, named and watchable objects can also be
					// local variables, so these branches add LocalVariablesCollectionMetadata
					// after the two node collections.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{

					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithLicensedCache))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableLabel))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferedByName))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IRefreshQueryTarget))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITestableObject))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWatchable))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{

					// Content-node kinds resolve to the shown collection only. The plain activity
					// nodes further down (Assign, If, Start, End and similar) resolve to the
					// not-shown collection only.
					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Assign))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Comment))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.DataSet))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.End))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.If))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Outcome))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{

					yield return NodesShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RaiseError))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Start))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Nodes.Switch))
				{

					yield return NodesNotShownInESpaceTreeCollectionMetadata;
				}
				else
				{
					// Any unlisted type reaches here and the enumeration ends empty. The check on
					// the type runs only when the caller starts enumerating.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
					yield break;
				}
			}
		}

		public sealed partial class Decision
		{
			/// <summary>
			/// Lists all five child collections in a fixed order: text resources, local variables,
			/// shown nodes, not-shown nodes, metadata. This is the full set the lookup above picks
			/// from.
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

		}
		partial class Decision
		{
			static Decision()
			{

			}
		}
		public sealed partial class Decision : Flows.AbstractActivityNodeAction
		{
			/// <summary>
			/// The explicit cast to IParent&lt;Decision&gt; selects the interface overload; passing
			/// parent uncast would resolve back to this same constructor. A parent that does not
			/// implement the interface fails the cast at runtime with InvalidCastException.
			/// </summary>
			public Decision(ProcessNodes.Decision parent) :
				this(parent : (IParent<Decision>)parent)
			{
			}
		}
		/// <summary>
		/// Call this method only when you created a Decision for the purpose of moving it to another ESpace.
		/// </summary>
		/// <param name="parent">The new parent of your Decision.</param>
		public partial class Decision : Flows.AbstractActivityNodeAction
		{
			/// <summary>
			/// The base receives the parent in its AbstractObject form, so the parent must also
			/// implement IObject.
			/// </summary>
			public Decision(IParent<Decision> parent) : base(parent : ((IObject)parent).AsAbstractObject)
			{
				// OnAfterInit runs inside the write lock, and the finally block releases the lock
				// even if initialisation throws. This keeps a failed construction from leaving the
				// object locked.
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
			/// Builds an instance from a key alone: it neither attaches a parent nor runs
			/// OnAfterInit.
			/// </summary>
			private Decision(ObjectKey key) : base(key: key)
			{
			}
		}
	}
	public static partial class Flows
	{

		public sealed partial class Decision
		{
			/// <summary>
			/// DO NOT CALL THIS. 
			/// It is internal use only when creating a Decision from within the Model Deserializer. 
			/// The purpose is to do as little processing as possible and let the final consumer create and pass in the key parameters. 
			/// </summary>
			/// <param name="parent"></param>
			/// <param name="key"></param>
			[ModelAPIConstructor]
			internal Decision(IParent<Decision> parent, ObjectKey key) : base(parent : ((IObject)parent).AsAbstractObject, key: key)
			{
				// Same lock-guarded initialisation as the public constructor. The only difference
				// is that the caller-supplied key is passed to the base.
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
		}
		public sealed partial class Decision : Flows.AbstractActivityNodeAction
		{
			/// <summary>
			/// Restores an instance through the undo deserializer. Nothing is run after the base
			/// constructor, so OnAfterInit is not called on this path.
			/// </summary>
			public Decision(IUndoDeserializer reader) : base(reader)
			{

			}
			/// <summary>
			/// This method is not part of ModelAPI and not ment to be called by ModelAPI consumers or ServiceStudio.
			/// Creates a new <see cref="DecisionScopeEntry"/> that representing this instance to use on Scope creation.
			/// </summary>
			/// <param name="parent">the parent ScopeEntry</param>
			/// <param name="context">context when trying to get the ScopeEntry.</param>
			/// <returns>The <see cref="DecisionScopeEntry"/> that represents this instance to use on Scope creation</returns>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				// Creates a new scope entry on every call, combining the given parent entry and
				// context with this Decision.
				return new DecisionScopeEntry(parent, context, this);
			}
			/// <summary>
			/// Supplies the cache of top-level scope entries. The cache is constructed around this
			/// instance.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new DecisionScopeCache(this);
			}
		}
	}
}
