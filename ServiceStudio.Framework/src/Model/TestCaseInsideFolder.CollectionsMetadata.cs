/*
 * Tells generic callers which child collections of this test case can hold elements of a requested
 * type T, as `CollectionMetadata` objects. The one method compares `typeof(T)` with a fixed list
 * of node classes and interfaces by exact equality. It lazily yields the metadata of each matching
 * collection, so callers can enumerate the result to know where to search or walk. When no branch
 * matches, nothing is yielded and the type is handed to
 * `CheckIfTypeIsInTypesForESpaceElementSelector` instead.
 */
using System.Collections.Generic;

using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestCaseInsideFolder : AbstractTestCase
        {
            /// <summary>
            /// This is an iterator, so none of the body runs until the caller starts enumerating,
            /// and the fallback call at the end runs only then; a caller that never enumerates
            /// triggers no check. Every multi-item branch yields in the same relative order: shown
            /// nodes, not-shown nodes, local variables, setup, teardown. For example, T =
            /// IObjectWithWritableName gives shown nodes, then not-shown nodes, then local
            /// variables.
            /// </summary>
            public override IEnumerable<CollectionMetadata> CollectionsMetadata<T>()
            {
                // Matching uses exact type identity, not assignability. Asking for AbstractNode
                // yields both node collections, but asking for Assign falls to its own branch and
                // gets only the not-shown collection. Since exact equality lets at most one branch
                // match, the order of these checks changes no result, only how many comparisons
                // run before the match.
                if (typeof(T) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Variable lookups see only local variables; the default-value interface further
                // down resolves to the same single collection.
                if (typeof(T) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // The setup and teardown collections are yielded only here and in the
                // change-tracking and metadata-interface branches, never for node or variable
                // types.
                if (typeof(T) == typeof(IAction))
                {
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                    yield break;
                }

                // Destination lookups reach only the not-shown node collection; shown nodes are
                // not offered for this interface.
                if (typeof(T) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                
                if (typeof(T) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The metadata collection is yielded only for this interface; no other branch
                // includes it, so widening another branch does not pull it in.
                if (typeof(T) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // References by flow name cover shown nodes only, the reverse of the
                // calculated-name branch below, which covers not-shown nodes only.
                if (typeof(T) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This branch and the IObjectWithMetadata one return every collection except the
                // metadata collection. A new collection on this type stays out of their results
                // until it is listed here.
                if (typeof(T) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return SetupCollectionMetadata;
                    yield return TearDownCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                // Shown nodes are skipped here, so type-property lookups cover not-shown nodes and
                // local variables only.
                if (typeof(T) == typeof(IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Writable-name lookups include local variables as well as both node collections,
                // while the writable-label branch above covers only not-shown nodes.
                if (typeof(T) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // AdvancedQuery gets only the not-shown collection even though AbstractQuery above
                // yields both, because the AbstractQuery branch is never consulted for this exact
                // type.
                if (typeof(T) == typeof(AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // DataSet likewise gets only the not-shown collection, unlike AbstractDataSet
                // above, which yields both node collections.
                if (typeof(T) == typeof(DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Unlike QueueInteractiveSMS just below and every other class listed from
                // AdvancedQuery down, this yields the shown collection rather than the not-shown
                // one.
                if (typeof(T) == typeof(QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Nested test-node types are matched through the TestNodes qualifier; like the
                // other flow nodes here, they resolve only to the not-shown collection.
                if (typeof(T) == typeof(TestNodes.DataAssert))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(T) == typeof(TestNodes.ExecuteQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }


                // Reached only when no branch above matched, after nothing has been yielded, so if
                // this call returns normally the caller sees an empty sequence. A type that
                // callers will ask about needs its own branch above, or it ends up on this path.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
            }
        }
    }
}
