/*
 * Maps a requested element type, given as a generic type argument, to the collection metadata
 * objects of a script-flow AppliesTo object in which elements of that type can live.
 * GetCollectionsMetadataForDescendants and GetCollectionsMetadataForChildren compare typeof(Type)
 * against a fixed chain of types and yield one to three of four shared static values: the local
 * variables metadata from AbstractTaskValidations, and the shown-nodes, not-shown-nodes and
 * metadata collection metadata from AbstractFlow. GetAllCollectionsMetadata yields all four. When
 * no branch matches, the generic methods yield nothing and call
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. All three methods are iterators, so
 * no comparison or call runs until a caller enumerates the result.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    public static partial class ScriptFlows {
        public sealed partial class AppliesTo : AbstractTaskValidations {

            /// <summary>
            /// Picks the branch whose type equals Type exactly, since == on System.Type is not an
            /// assignability test; a concrete subclass of AbstractNode that is not listed falls to
            /// the final else instead of the AbstractNode branch. Because the listed types are
            /// distinct, at most one branch can match, so branch order does not change the result.
            /// For example, GetCollectionsMetadataForDescendants&lt;AbstractNode&gt;() yields two
            /// items, shown nodes then not-shown nodes, while &lt;Nodes.If&gt; yields only the
            /// not-shown nodes entry.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForDescendants<Type>() {
                // Nodes are split across two collections, so a search for any node must visit
                // both.
                if (typeof(Type) == typeof(AbstractNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractVariable)) {
                    // Variables are held only in the local variables collection declared on
                    // AbstractTaskValidations, not in any flow node collection.
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(Argument)) {
                    // Argument appears in the descendants list but has no branch in
                    // GetCollectionsMetadataForChildren, so the children query for Argument
                    // reaches that method's else branch.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Assignment)) {
                    // Assignment is also listed only for descendants; as children of this object
                    // it is not expected in any collection.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IIntermediateObject)) {
                    // The descendants answer for IIntermediateObject covers three collections,
                    // while the children answer in the next method yields only the metadata
                    // collection; these are the only branches that yield
                    // MetadataCollectionMetadata.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
                    // IIntermediateObjectWithCommands has no counterpart in the children method.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    // Change-tracked objects may sit in either node collection or among local
                    // variables, so every collection except metadata is yielded.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    // Same three collections as the change tracking branch; the order is shown
                    // nodes, not-shown nodes, then local variables.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
                    // IObjectWithTypeConversions is another descendants-only entry.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferenceableElement)) {
                    // IReferenceableElement is likewise matched only by the descendants query.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IWatchable)) {
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(Links.Condition)) {
                    // A condition from the Links namespace is reported as living in the not-shown
                    // nodes collection, and only for descendants.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    // The abstract content node types in this run of branches all map to the
                    // shown-nodes collection alone.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Assign)) {
                    // From here on, the concrete node types (Assign, Comment, End, ForEach, If,
                    // Start, Switch and the two script nodes) each map to the not-shown nodes
                    // collection only.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ScriptNodes.Validate)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else {
                    // Reached for any type without an exact branch; the method yields no items and
                    // leaves the handling of the unmatched type to this call. Because of deferred
                    // execution the call happens only when the sequence is enumerated, not when
                    // the method is invoked.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Uses the same exact-type matching as GetCollectionsMetadataForDescendants, but the
            /// list is narrower. Argument, Assignment, IIntermediateObjectWithCommands,
            /// IObjectWithTypeConversions, IReferenceableElement and Links.Condition have no branch
            /// and fall through to the check. IIntermediateObject yields only the metadata
            /// collection. Every other listed type yields the same collections, in the same order,
            /// as in the descendants method. For example,
            /// GetCollectionsMetadataForChildren&lt;IObjectWithTypeProperty&gt;() yields just the
            /// local variables metadata.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForChildren<Type>() {
                if (typeof(Type) == typeof(AbstractNode)) {
                    // Same two node collections as the descendants answer for AbstractNode.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IIntermediateObject)) {
                    // Only the metadata collection is yielded here, unlike the three yielded for
                    // descendants of the same type.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                } else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Local variables come last, after both node collections, matching the order
                    // used in the descendants method.
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Objects with properties referred by name are searched among not-shown nodes
                    // and local variables, but not among shown nodes.
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    // Both this branch and the IWatchable one below point only at local variables.
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(IWatchable)) {
                    yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    // Content node abstractions resolve to the shown-nodes collection, as they do
                    // for descendants.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Assign)) {
                    // Concrete node types again resolve to the not-shown nodes collection alone.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else if (typeof(Type) == typeof(ScriptNodes.Validate)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                } else {
                    // Same fallback as in the descendants method, also deferred until enumeration.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Yields each of the four collection metadata values exactly once, with local
            /// variables first, then shown nodes, not-shown nodes and metadata. These four are the
            /// same set that the two generic methods draw their results from, so any collection
            /// either of them reports also appears here.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetAllCollectionsMetadata() {
                yield return AbstractTaskValidations.LocalVariablesCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.MetadataCollectionMetadata;
            }
        }
    }
}
