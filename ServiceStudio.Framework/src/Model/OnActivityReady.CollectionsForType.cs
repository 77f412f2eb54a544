/*
 * Answers, for an OnActivityReady, which child collections can hold objects of a requested type.
 * The generic Get method compares its type argument against a fixed list of node, variable and
 * interface types, and yields the matching collection metadata taken from AbstractFlow and
 * AbstractStandaloneActionFlow. Matching is by exact type identity, so a subclass or implementer
 * that is not listed falls through to the final branch. That branch yields nothing and hands the
 * type to CheckIfTypeIsInTypesForESpaceElementSelector. Because the method is an iterator, no
 * comparison or check runs until a caller enumerates the result.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
  public static partial class Flows
  {
    public sealed partial class OnActivityReady : AbstractProcessCallback
    {
      /// <summary>
      /// Inside this method the type parameter named Type hides System.Type, so typeof(Type) means
      /// the caller's type argument. Each branch yields at most three collections, always in the
      /// order: nodes shown in the eSpace tree, nodes not shown, then local variables. The metadata
      /// collection is returned only for IIntermediateObject. For a type with no branch, such as
      /// Get&lt;string&gt;(), the enumeration is empty and only the check call runs.
      /// </summary>
      IEnumerable<CollectionMetadata> IAbstractObject.Get<Type>()
      {
        // The chain is tried from top to bottom and the first equal type wins. No type appears
        // twice, so the order of the tests does not change any result. A type is answered only if
        // it has its own branch, because a base type's entry is never consulted for its
        // subclasses.
        if (typeof(Type) == typeof(AbstractNode))
        {
          // AbstractNode covers both node collections, so a caller asking for any node gets the
          // nodes visible in the tree first and then all the others.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(AbstractVariable))
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        else if (typeof(Type) == typeof(Interfaces.IDestination))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
        {
          // Download-and-open targets can be in either node collection, so both are returned, in
          // the fixed order of shown first.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
        {
          // Input parameter consumers, like the providers below, are looked for among nodes only
          // and never among local variables.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
          yield return AbstractFlow.MetadataCollectionMetadata;
        else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
        {
          // Change-tracked objects can be nodes or variables, so the local variables collection
          // follows the two node collections as a third entry.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache))
        {
          // Objects with a licensed cache are sought among both node collections but not among the
          // variables.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
        {
          // Objects with metadata get all three collections. Note that the metadata collection
          // itself is not among them.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
        {
          // Objects with properties referred to by name span both node collections and the local
          // variables.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
        {
          // IObjectWithTypeProperty skips the nodes shown in the tree and returns only the other
          // nodes and the local variables, so its entries start with the not-shown collection.
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
        {
          // Writable names, like IReferedByName below, take all three collections in the standard
          // order.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IReferedByName))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget))
        {
          // Refresh-query targets are looked for only among nodes.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.ITestableObject))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
        {
          // Tree elements with a type hierarchy root may be nodes or local variables, so all three
          // collections are returned.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider))
        {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Interfaces.IWatchable))
        {
          // Watchable objects include variables as well as nodes, so the local variables
          // collection is appended as the third entry.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
        {
          // The abstract data set type gets both node collections, while Nodes.DataSet, tested
          // further down, gets only the not-shown one. Exact matching treats the base type and the
          // concrete type as unrelated keys.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.AbstractQuery))
        {
          // For example, Get<Nodes.AbstractQuery>() yields two entries, but
          // Get<Nodes.SimpleQuery>() or Get<Nodes.AdvancedQuery>() yields only the not-shown
          // collection. A query type with no branch of its own yields nothing.
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.Assign))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.Comment))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.DataSet))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.End))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.ErrorHandler))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.ForEach))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.If))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.JSONSerialize))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.RaiseError))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.SimpleQuery))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.Start))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else if (typeof(Type) == typeof(Nodes.Switch))
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
        else
          CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
    }
  }
}
