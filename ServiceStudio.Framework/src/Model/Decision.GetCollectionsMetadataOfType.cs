/*
 * Reports which of a Decision node's collections can hold elements of a requested type T, by
 * yielding the matching CollectionMetadata descriptors: the metadata, flow and links collections.
 * GetCollectionsMetadataOfType first matches a few types by exact equality and then looks T up in
 * the static TypesWithFlowCollection set. GetOwnCollectionsMetadataOfType uses equality checks
 * only, and for every T it yields a subset of what the wider method yields. Both are iterator
 * methods with no shared mutable state, since the set is only read.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Processes.Nodes;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class Decision : AbstractNamedProcessActivity, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, IProcessNode, IProcessNodeSignature, IDecisionNode, INodeWithFlow, INode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectWithWritableName
        {
            /// <summary>
            /// Types for which GetCollectionsMetadataOfType yields the flow collection descriptor,
            /// and only that method reads this set. HashSet lookup matches the exact System.Type,
            /// so typeof(Nodes.If) hits but a type that merely derives from or implements a listed
            /// entry misses and falls to the final branch.
            /// </summary>
            private static readonly HashSet<System.Type> TypesWithFlowCollection = new HashSet<System.Type> {
                typeof(AbstractNode),
                typeof(AbstractQueryRecord),
                typeof(AbstractVariable),
                typeof(AbstractWidget),
                typeof(Argument),
                typeof(Assignment),
                typeof(AttributeReference),
                typeof(AttributeSort),
                typeof(DataSetOperations.AddSource),
                typeof(DataSource),
                typeof(Filter),
                typeof(Flows.AbstractActivityAction),
                typeof(Flows.AbstractPreparationFlow),
                typeof(ServiceStudio.Model.Interfaces.IAction),
                typeof(ServiceStudio.Model.Interfaces.ICompositeWidget),
                typeof(ServiceStudio.Model.Interfaces.IDestination),
                typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget),
                typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget),
                typeof(ServiceStudio.Model.Interfaces.IIfWidget),
                typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget),
                typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter),
                typeof(ServiceStudio.Model.Interfaces.IInputParameter),
                typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer),
                typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider),
                typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands),
                typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty),
                typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel),
                typeof(ServiceStudio.Model.Interfaces.IParameter),
                typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget),
                typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget),
                typeof(ServiceStudio.Model.Interfaces.IReferenceableElement),
                typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget),
                typeof(ServiceStudio.Model.Interfaces.ITableOperation),
                typeof(ServiceStudio.Model.Interfaces.ITestableObject),
                typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot),
                typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider),
                typeof(ServiceStudio.Model.Interfaces.IWatchable),
                typeof(ServiceStudio.Model.Interfaces.IWidget),
                typeof(JoinCondition),
                typeof(Links.Condition),
                typeof(Nodes.AbstractContentNode),
                typeof(Nodes.AbstractDataSet),
                typeof(Nodes.AbstractExecuteAction),
                typeof(Nodes.AbstractGoToDestinationNode),
                typeof(Nodes.AbstractQuery),
                typeof(Nodes.AbstractSMSContentNode),
                typeof(Nodes.AbstractWebContentNode),
                typeof(Nodes.AbstractWebInteractiveContentNode),
                typeof(Nodes.AdvancedQuery),
                typeof(Nodes.Assign),
                typeof(Nodes.Comment),
                typeof(Nodes.DataSet),
                typeof(Nodes.End),
                typeof(Nodes.ErrorHandler),
                typeof(Nodes.ExcelToRecordList),
                typeof(Nodes.ForEach),
                typeof(Nodes.If),
                typeof(Nodes.JSONDeserialize),
                typeof(Nodes.JSONSerialize),
                typeof(Nodes.Outcome),
                typeof(Nodes.QueueBulkSMS),
                typeof(Nodes.QueueInteractiveSMS),
                typeof(Nodes.RaiseError),
                typeof(Nodes.RecordListToExcel),
                typeof(Nodes.SimpleQuery),
                typeof(Nodes.Start),
                typeof(Nodes.Switch),
                typeof(SimpleQueryRecord),
                typeof(Variables.AbstractInputParameter),
                typeof(Variables.AbstractQueryParameter),
                typeof(Variables.AdvancedQueryParameter),
                typeof(Variables.SimpleQueryParameter),
            };

            /// <summary>
            /// Being an iterator, nothing here runs until the caller enumerates the result, so an
            /// unmatched type's check is deferred too. Each branch yields in a fixed order, and
            /// callers enumerating see that order.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataOfType<T>()
            {
                // Every test compares T by exact type identity, not assignability, so an interface
                // that extends IIntermediateObject does not take this branch.
                if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // For T = IIntermediateObject, three descriptors come out in turn: metadata
                    // first.
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    // Flow second.
                    yield return FlowCollectionMetadata;
                    // Links last, which the own-collections variant leaves out for this same type.
                    yield return AbstractNode.LinksCollectionMetadata;
                } else if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)
                        || typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)
                        || typeof(T) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    // These three types receive links before flow, the reverse of the
                    // IIntermediateObject branch's flow-then-links order.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return FlowCollectionMetadata;
                } else if (typeof(T) == typeof(Links.Named)) {
                    // Links.Named maps to the links collection alone; it is absent from
                    // TypesWithFlowCollection, so flow is never offered for it.
                    yield return AbstractNode.LinksCollectionMetadata;
                } else if (TypesWithFlowCollection.Contains(typeof(T))) {
                    // For example, T = Nodes.Switch misses every equality test, is found in the
                    // set, and yields just the flow descriptor.
                    yield return FlowCollectionMetadata;
                } else {
                    // No yield follows, so an unrecognised type produces an empty sequence once
                    // this check returns.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
                }
            }

            /// <summary>
            /// Narrower counterpart: for any T it yields only descriptors that
            /// GetCollectionsMetadataOfType also yields for that T, often fewer.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetOwnCollectionsMetadataOfType<T>()
            {
                // These four types are also in TypesWithFlowCollection, so both methods give them
                // the flow descriptor. Other set members, such as Nodes.If, reach the final branch
                // here and yield nothing.
                if (typeof(T) == typeof(Flows.AbstractActivityAction)
                        || typeof(T) == typeof(ServiceStudio.Model.Interfaces.IAction)
                        || typeof(T) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)
                        || typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    // Flow is the only own collection reported for these types.
                    yield return FlowCollectionMetadata;
                } else if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // Same start as the wider method for IIntermediateObject, metadata then flow.
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    // No links descriptor follows, unlike the three-item result of
                    // GetCollectionsMetadataOfType.
                    yield return FlowCollectionMetadata;
                } else if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    // IObjectWithMetadata is the one type whose result is identical in both
                    // methods, links then flow.
                    yield return AbstractNode.LinksCollectionMetadata;
                    // Flow closes this branch.
                    yield return FlowCollectionMetadata;
                } else if (typeof(T) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)
                        || typeof(T) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)
                        || typeof(T) == typeof(Links.Named)) {
                    // IObjectWithWritableName and IReferedByName get links only here, whereas the
                    // wider method also yields flow for them; Links.Named gets links in both.
                    yield return AbstractNode.LinksCollectionMetadata;
                } else {
                    // Reached for every other type, including most TypesWithFlowCollection
                    // members; nothing is yielded, so the caller sees an empty sequence.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
                }
            }
        }
    }
}
