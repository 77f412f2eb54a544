/*
 * Answers, for the eSpace element selector, which of OnReady's child collections can hold elements
 * of a requested type, and lists every child collection OnReady has. The generic method compares
 * its type argument against a fixed chain of types by exact equality. The first match yields one
 * to three collections and stops. A type that matches nothing is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Both methods are iterators, so none
 * of this runs until a caller enumerates the result.
 */
namespace ServiceStudio.Model
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using BridaNia.ObjectKeys;
	using BridaNia.RuntimeCommon;
	using ServiceStudio.Properties;
	using Properties = ServiceStudio.Model.PropertyDescriptors;

    public static partial class Flows 
    {
        public sealed partial class OnReady : AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
		{
			#region ESpaceElementSelector

			/// <summary>
			/// The type parameter is named Type, which hides System.Type inside this method, so
			/// every typeof(Type) here means the requested type argument. Because the method is an
			/// iterator, the branch tests run only when the sequence is enumerated.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> GetESpaceElementSelectorChildren<Type>()
			{
				// The comparison is exact, not assignability. For example,
				// GetESpaceElementSelectorChildren<Nodes.If>() does not match this AbstractNode
				// branch; it reaches the Nodes.If branch further down and yields only
				// NodesNotShownInESpaceTreeCollectionMetadata.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// Variables can live only in the local-variables collection, so the node
				// collections are not searched for this type.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				// Destinations are looked for only among the nodes not shown in the eSpace tree.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// This is the only branch that yields MetadataCollectionMetadata. Intermediate
				// objects are therefore searched only in the metadata collection, never among
				// nodes or variables.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractFlow.MetadataCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				// Branches that yield three collections, such as this one, cover both node
				// collections and local variables, because objects with this interface can be
				// nodes or variables.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				// Typed objects are looked for among hidden nodes and local variables, but not
				// among the nodes shown in the tree.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
					yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield break;
				}

				#endregion   // ESpaceElementSelector

				#region Filter by clause objects

				// These abstract node bases each map to one or both node collections. Content-node
				// bases yield only the shown-in-tree collection.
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

				#endregion   // Filter by clause objects

				#region Toolbox

				// Concrete toolbox node types map to NodesNotShownInESpaceTreeCollectionMetadata,
				// with QueueBulkSMS as the single exception.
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

				// Unlike every other toolbox entry, QueueBulkSMS yields the shown-in-tree
				// collection instead of the not-shown one.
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

				#endregion   // Toolbox

				// Reached only when no branch above matched. The unmatched type is passed to this
				// check, and if the call returns, the sequence ends with no items. A caller that
				// never enumerates to the end never triggers it.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Yields all five child collections, including TextResourcesCollectionMetadata, which
			/// no branch of GetESpaceElementSelectorChildren ever returns.
			/// </summary>
			internal static IEnumerable<CollectionMetadata> GetAllChildrenCollections()
			{
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				yield return AbstractFlow.MetadataCollectionMetadata;
			}
		}
    }
}
