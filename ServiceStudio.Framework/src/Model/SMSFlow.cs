/*
 * Tells the model which child collections of an SMS flow can hold objects of a given type or
 * interface, so that element lookups only walk collections that can contain a match.
 * GetCollectionMetadataForTypeES<Type> maps a requested type to a subset of the flow's node and
 * metadata collections. Collections lists every collection metadata the flow exposes. Both are
 * lazy iterators over static metadata objects and keep no state of their own, so each enumeration
 * starts afresh.
 */
using System.Collections.Generic;

using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class SMSFlow : AbstractServerScreenFlow
        {
            /// <summary>
            /// Yields the collections to search for objects of the type argument. The comparisons
            /// use exact type equality, so a type is matched only by its own branch and never by
            /// the branch of a base type or interface it derives from. For example, asking for
            /// Nodes.SMSScreen yields only the shown-in-tree collection, while asking for
            /// AbstractNode yields both node collections. Because this is an iterator, none of the
            /// checks run until the result is enumerated.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionMetadataForTypeES<Type>()
            {
                // AbstractNode, like several interfaces below, can be found in both node
                // collections, so both are yielded, the shown-in-tree collection first.
                if(typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IDestination))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    // Only the shown-in-tree collection is yielded here, so objects of this type
                    // held in the other node collection are not reached through this lookup.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject is the only case that points at the metadata collection
                    // instead of either node collection.
                    yield return MetadataCollectionMetadata;
                }
                else if(typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(INodeWithPermissions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ISMSDestination))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ISMSDestinationWithUrl))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.ApplicationPhone))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.Comment))
                {
                    // Comments and error handlers are looked up only in the collection of nodes
                    // not shown in the tree.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.InteractiveSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.SMSScreen))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Nodes.WaitForMessage))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Any type not listed falls through to here. The type is passed to the shared
                    // check and the sequence ends without yielding anything, so a type only gets
                    // results from this flow through a branch above.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Lists every collection of the flow in a fixed order: first the text resources taken
            /// from AbstractObject, then the two node collections and the metadata collection taken
            /// from AbstractFlow. The lookup above returns subsets of the last three.
            /// </summary>
            public static IEnumerable<CollectionMetadata> Collections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
        }
    }
}
