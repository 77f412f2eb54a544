/*
 * Tells an element selector which child collections of a data screen action flow can hold elements
 * of a requested type, and lists the collections whose text resources are gathered. Two generic
 * iterators handle the selector: one covers elements shown in the eSpace tree, the other elements
 * not shown there. Each compares the type argument by exact equality against a fixed series of
 * node classes, variable classes and model interfaces, and yields a fixed set of collection
 * metadata for the first match. The resource property yields a fixed list of eight collections.
 * None of these members keeps state, so they can be called in any order.
 */
using System.Collections.Generic;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model {
    public static partial class NRFlows {
        public sealed partial class DataScreenActionFlow : AbstractServerScreenActionFlow {

            //Element Selector collection metadata
            static IEnumerable<CollectionMetadata> ElementSelectorTypeNames_ForElementsShown<Type>() where Type : AbstractObject {
                // The test is exact type equality, not assignability. A type argument of
                // AbstractNode yields the shown-nodes collection, but a concrete node such as If
                // yields nothing from this method.
                if (typeof(Type) == typeof(AbstractNode))
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;

                // Any type argument other than AbstractNode gets an empty sequence. Unlike the
                // not-shown variant, this method makes no fallback call for unmatched types.
                yield break;
            }

            /// <summary>
            /// Maps a requested element type to the collections that may hold it, by exact type
            /// equality. Because this is an iterator, the body does not run until the result is
            /// enumerated. Each matched branch yields one to six collections and then stops. A type
            /// that matches no branch yields nothing and reaches the fallback call at the end.
            /// </summary>
            static IEnumerable<CollectionMetadata> ElementSelectorTypeNames_ForElementsNotShown<Type>() where Type : AbstractObject {
                // For the base node type both node collections are returned, shown one first,
                // because a node of unknown subtype may live in either.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Each branch must end with yield break. Without it, control would fall
                    // through the remaining checks and reach the fallback call at the end even for
                    // a type that already matched.
                    yield break;
                }

                // The base variable type maps only to local variables and output parameters, in
                // that order; no other collection is searched for variables.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return NRFlows.DataScreenActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }

                // Interface branches are compared the same exact way, so a concrete class
                // implementing IDestination does not match here; only a request for IDestination
                // itself does.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // For interfaces that nodes of either kind can implement, both node collections
                // are returned, in the same shown-then-not-shown order as the other branches.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Consumers of input parameters also include the OnAfterFetch collection, so
                // elements held there are offered alongside ordinary flow nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NRFlows.DataScreenActionFlow.OnAfterFetchCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Intermediate objects are the only selector case that yields the flow's metadata
                // collection, and they also reach the OnAfterFetch and view data dependency
                // collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return NRFlows.DataScreenActionFlow.OnAfterFetchCollectionMetadata;
                    yield return NRFlows.DataScreenActionFlow.ViewDataDependenciesCollectionMetadata;
                    yield break;
                }

                // Only the OnAfterFetch collection is searched for this interface, even though the
                // plain intermediate-object branch above covers three collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return NRFlows.DataScreenActionFlow.OnAfterFetchCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Change-tracked objects may be nodes, local variables or output parameters, so
                // all four of those collections are returned.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Objects with a destination property come from not-shown nodes or from
                // OnAfterFetch; shown nodes are not included.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This is the widest branch, yielding six collections: both node collections,
                // local variables, output parameters, OnAfterFetch and view data dependencies.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield return ViewDataDependenciesCollectionMetadata;
                    yield break;
                }

                // Same as the metadata branch above without view data dependencies: five
                // collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }

                // Unlike the writable-name branch below, shown nodes are left out here, giving
                // three collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Parameter interfaces here, like IInputOrOutputParameter and
                // IReferenceableElement, resolve only to the output parameters collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Refresh query targets, testable objects and type suggestion providers all get
                // the same pair: shown nodes, then not-shown nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Watchable objects get the four collections that hold nodes and variables,
                // matching the writable-name and reference-by-name branches.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // From here on the checks are concrete or abstract node classes. Each one gets
                // exactly one of the two node collections, except AbstractDataSet and
                // AbstractQuery, which get both.
                if (typeof(Type) == typeof(AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Abstract data sets and queries may appear in either node collection, while the
                // concrete DataSet, SimpleQuery and AdvancedQuery checks further down each return
                // only the not-shown collection.
                if (typeof(Type) == typeof(AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Flow-control and action nodes such as Assign, If, ForEach, Switch, Start, End,
                // ErrorHandler and RaiseError are all looked up only among nodes not shown in the
                // eSpace tree.
                if (typeof(Type) == typeof(AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // As an exact-type example: a request for AdvancedQuery lands here and yields one
                // collection, even though AbstractQuery matched earlier in the chain for its own
                // type.
                if (typeof(Type) == typeof(AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The two SMS queue nodes differ: the bulk one is looked up among shown nodes,
                // while the interactive one below is looked up among not-shown nodes.
                if (typeof(Type) == typeof(QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Client-side events are looked up only in the OnAfterFetch collection, so events
                // elsewhere in the flow are not offered for this type.
                if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    yield return NRFlows.DataScreenActionFlow.OnAfterFetchCollectionMetadata;
                    yield break;
                }

                // This is the last match before the fallback. An abstract output parameter is
                // found only among the flow's output parameters, not among local variables.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return NRFlows.DataScreenActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched. The requested type is passed on, and since
                // nothing follows, the sequence ends empty. Because of deferred execution, this
                // call happens on the first MoveNext, not when the method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // Resources that need to be extracted. They must be all added to the AbstractObject.CollectResourcesStrings method as well
            static IEnumerable<CollectionMetadata> ResourceDependencies_CollectionMetadata_GetEnumerator {
                // Each enumeration runs the getter body again and yields the same eight
                // collections in the same fixed order. Changing this list alters which collections
                // have their resources gathered.
                get {
                    // Text resources appear only in this list; neither selector iterator ever
                    // yields this collection.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return NRFlows.DataScreenActionFlow.OutputParametersCollectionMetadata;
                    yield return NRFlows.DataScreenActionFlow.OnAfterFetchCollectionMetadata;
                    yield return NRFlows.DataScreenActionFlow.ViewDataDependenciesCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // The metadata collection ends the list. In the selector it is reached only
                    // through the intermediate-object branch.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
        }
    }
}
