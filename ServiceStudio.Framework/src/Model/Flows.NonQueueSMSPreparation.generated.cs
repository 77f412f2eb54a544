/*
 * Part of the NonQueueSMSPreparation flow, telling callers which of the flow's child collections
 * can hold a given kind of element. The private iterator CategoriesCandidates<Type> runs a fixed
 * chain of exact type tests and yields one or two CollectionMetadata entries from AbstractFlow,
 * the metadata collection alone, or nothing when no test matches. The TextResources override
 * yields the four collections that text resources are drawn from. Both members hand out only
 * static metadata objects and read no per-instance state, so repeated enumeration gives the same
 * answer. Both are lazy iterators: no type test and no selector check runs until a caller starts
 * enumerating, and the check at the end of CategoriesCandidates runs only if enumeration gets that
 * far.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.PluginAPI.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using BridaNia.Model;

#pragma warning disable 0414
#pragma warning disable 1591
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class NonQueueSMSPreparation : AbstractSMSPreparationFlow
        {
            /// <summary>
            /// Maps a requested element type to the child collections of this flow that may hold
            /// elements of that type; callers enumerate only the returned collections instead of
            /// every child collection.
            /// </summary>
            private static System.Collections.Generic.IEnumerable<CollectionMetadata> CategoriesCandidates<Type>()
            {
                // Each branch compares the exact type argument, not assignability, so a type
                // matches only if it is listed here by name; a subclass of a listed type falls
                // through to the final check.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Abstract nodes can sit in either node collection, so both are yielded and
                    // callers must search both.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // For AbstractNode the sequence has exactly two entries, shown then hidden, so
                    // a consumer that walks it in order sees the shown collection's elements
                    // first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Every branch ends with yield break so one type argument never yields
                    // collections from a later branch.
                    yield break;
                }

                // Reached only when the type argument is not AbstractNode; because the test is
                // exact equality, a node class that derives from AbstractNode also skips the first
                // branch and keeps testing here.
                if (typeof(Type) == typeof(IDestination))
                {
                    // Destinations are kept only among the nodes not shown in the eSpace tree, so
                    // the shown collection is never searched for them.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Example: enumerating CategoriesCandidates<IDownloadAndOpenTarget>() passes the
                // two earlier tests, yields the shown and then the hidden collection, and stops at
                // the yield break two lines below.
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Consumers and providers of input parameters get the same two collections, so a
                // search for either end of a parameter link covers the same nodes.
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This is the only branch that yields the metadata collection; every other branch
                // yields node collections only.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Intermediate objects are looked up only in the metadata collection, never
                    // among the nodes.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    // Only the shown collection is yielded for this type, unlike the related node
                    // interfaces that yield both.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    // The sequence ends here with a single entry, so callers asking for this
                    // interface never reach the hidden node collection.
                    yield break;
                }

                // From here on, a branch that yields one collection ends its sequence after that
                // one entry, and a branch that yields two ends after the second.
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Objects with a destination property are looked up in the same single hidden
                // collection as IDestination above.
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // IObjectWithTypeProperty and IObjectWithWritableLabel below both get the hidden
                // collection only, unlike IObjectWithWritableName, which gets both.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Name-related interfaces, this one and IReferedByName below, yield both node
                // collections, so a lookup by name can reach elements in either.
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Testable, type-hierarchy, type-suggestion and watchable elements all follow the
                // same two-collection rule as AbstractNode.
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Content nodes appear only in the shown collection, which is why this and the
                // other content node types skip the hidden one.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Exact matching makes the answer depend on the precise type asked for:
                // CategoriesCandidates<AbstractDataSet>() yields two entries, while
                // CategoriesCandidates<DataSet>() further down yields only the hidden one.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Execute-action and go-to-destination bases yield the hidden collection alone,
                // which keeps them in line with the destination interfaces above.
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

                // Example: AbstractQuery yields both collections, but AdvancedQuery and
                // SimpleQuery each match their own branch later and yield only the hidden one.
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The SMS, web and interactive web content node bases each yield only the shown
                // collection, matching AbstractContentNode above.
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

                // Flow elements such as queries, assignments and control nodes are kept only among
                // the nodes not shown in the eSpace tree.
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // Each concrete node branch from here to Switch yields one collection and
                    // stops, so none of these types can return the metadata collection.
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

                // End and ErrorHandler share the hidden-only rule, so a search for either never
                // touches the shown collection.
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

                // The Excel and JSON conversion nodes, here and below, are hidden-only like the
                // other flow elements.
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

                // Bulk SMS nodes are yielded from the shown collection, whereas interactive SMS
                // nodes below come from the hidden one; the two must not be swapped.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // A request for QueueInteractiveSMS returns one entry, the hidden collection, and
                // ends here.
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // RaiseError follows the same one-entry, hidden-only pattern as ErrorHandler.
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

                // SMSDestination gives the same single hidden entry as the IDestination branch, so
                // asking by the interface or by the class searches the same place.
                if (typeof(Type) == typeof(Nodes.SMSDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Start, like End, lives only in the hidden node collection.
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Switch is the last explicit test; any type argument that fails it falls through
                // to the selector check below.
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Reached only for a type with no branch above; the sequence then yields nothing,
                // and this call checks whether the type is one the element selector knows about.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists every collection that may hold text resources: this object's own text
            /// resources first, then both node collections, then metadata. Omitting one would leave
            /// its resources out of any enumeration.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<CollectionMetadata> TextResources
            {
                // An iterator getter, so each enumeration starts again from the first entry and
                // rereads the static metadata fields.
                get
                {
                    // This object's own text resources come before any node collection, so a
                    // consumer reading in order meets them first.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // Metadata comes last, making four entries in all; by comparison,
                    // CategoriesCandidates<IIntermediateObject>() yields this collection alone.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
        }
    }
}
