/*
 * Maps an element type, given as the generic argument, to a fixed list of Process collection
 * metadata entries: the node collections, the input and output parameter collections, and the
 * callback, action, entity and metadata collections. The lookup is a chain of exact type
 * comparisons checked in source order. The first match yields its entries in a fixed order and
 * ends the sequence. When nothing matches, the sequence is empty and the type is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. A second iterator reports the
 * PreviousName of the previous event provider value, if one is set. Both methods are iterators, so
 * their bodies run only as the caller enumerates them.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class Process : AbstractFlowWithScope, 
            ISSSerializable,
            IObjectWithIdentifier,
            IImportTarget,
            IPasteTarget,
            IDraggableObject,
            IDropTarget,
            ICommandTarget,
            PluginAPI.Commands.ICustomCommandTarget,
            ITriggerOwner,
            IReferenceableElement,
            IProcess,
            IReferedInScope,
            IEventConsumer,
            IInputParametersProvider,
            IReferedByName,
            IDownloadAndOpenTarget,
            ITopLevelReferenceableElementParent,
            IObjectWithCustomizableIcon,
            IObjectWithWritableName,
            IObjectWithChangeTracking,
            IObjectWithExtendedActions,
            IObjectWithEntities,
            IObjectWithPropertiesReferedByName,
            IReferer,
            IObjectWithModelFolder
        {
            /// <summary>
            /// Static, so no Process instance is needed. The type parameter is named Type, so every
            /// typeof(Type) below is the caller's type argument, not System.Type. Matching uses ==,
            /// not assignability, so a subclass of a listed class or an implementer of a listed
            /// interface gets nothing unless it has its own branch. Example:
            /// GetCollectionsMetadataForType&lt;IInputParameter&gt;() yields only
            /// InputParametersCollectionMetadata, while
            /// GetCollectionsMetadataForType&lt;IParameter&gt;() yields the input collection and
            /// then the output collection.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
            {
                // Each branch ends with yield break, so a match stops the sequence at once.
                // Without it, execution would run on through the remaining comparisons and reach
                // the final check call even after entries had been yielded.
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // Element action signatures map to the same actions collection as plain action
                // signatures. Because matching is exact, each related type needs its own branch
                // rather than inheriting a base type's result.
                if (typeof(Type) == typeof(AbstractElementActionSignature))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // AbstractEntity, AbstractNamedRecord, AbstractRecord,
                // AbstractReferenceableEntity, AbstractSerializableType, AbstractType,
                // AbstractURLSerializableType, IDataSource, IRecordType and
                // IObjectWithInheritedIsMultitenant each resolve to
                // ProcessEntitiesCollectionMetadata alone.
                if (typeof(Type) == typeof(AbstractEntity))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractNamedRecord))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // Nodes are spread over two collections, so a node query yields both: the
                // collection shown in the ESpace tree first, then the one not shown.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // The node collections are static members reached through AbstractFlow. The
                    // parameter, action, callback and entity collections are named without a
                    // qualifier.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractProcessAction))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractRecord))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceableEntity))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSerializableType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractURLSerializableType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // Variables yield the input collection before the output collection.
                // IInputOrOutputParameter, IObjectWithDefaultValue, IObjectWithTypeProperty,
                // IParameter and ITreeElementWithTypeHierarchyRoot produce the same two entries in
                // the same order.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractProcessCallback))
                {
                    yield return ProcessCallbacksCollectionMetadata;
                    yield break;
                }
                // IAction combines callbacks and actions, yielding callbacks first.
                // AbstractProcessCallback on its own yields only callbacks, and
                // AbstractProcessAction only actions.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDataSource))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // IDestination, IObjectWithDestinationProperty and AbstractGoToDestinationNode
                // resolve only to the collection of nodes not shown in the ESpace tree.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Process itself lists this interface among its own. The query yields four
                // entries: both node collections, then actions, then entities. Parameters and
                // callbacks are left out.
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IExecuteActionTarget))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
                {
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // Covers both parameter directions in one query, input first, matching the result
                // for IParameter.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // The input-only interface yields just the input collection.
                // AbstractInputParameter and ProcessInput further down follow the same rule.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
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
                    yield return ProcessActionsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only type here that maps to
                // AbstractFlow.MetadataCollectionMetadata. IObjectWithMetadata yields element
                // collections instead and never this one.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithPermissions))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change tracking yields six entries in this order: both node collections, input
                // and output parameters, callbacks, then entities. Actions are not included.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithInheritedIsMultitenant))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // This is the longest list in the method, with seven entries: shown and not-shown
                // nodes, input and output parameters, callbacks, actions and entities, in that
                // order.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessCallbacksCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // Writable names cover both node collections, both parameter collections and
                // entities, but not actions or callbacks. IReferedByName below yields the same
                // entries plus actions, placed before entities.
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordType))
                {
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // Six entries are yielded: both node collections, both parameter collections,
                // actions and entities. Callbacks are excluded, unlike in the
                // IObjectWithChangeTracking result.
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessActionsCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // Referenceable elements include only the node collection shown in the ESpace
                // tree, together with both parameter collections and entities.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                // The top-level variant narrows this further to the shown nodes and entities, with
                // no parameters.
                if (typeof(Type) == typeof(ITopLevelReferenceableElement))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ProcessEntitiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // AbstractContentNode, its SMS, web and web-interactive variants,
                // ConditionalStart, HumanActivity and WaitActivity resolve only to nodes shown in
                // the ESpace tree. Comment and ProcessNodes.Start resolve only to the not-shown
                // collection.
                if (typeof(Type) == typeof(AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The process activity base classes yield both node collections, shown first. The
                // concrete activities below yield only the shown collection.
                if (typeof(Type) == typeof(AbstractNamedProcessActivity))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractProcessActivity))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ConditionalStart))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(HumanActivity))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Qualified with ProcessNodes so the name refers to that class's Start type
                // despite the several static imports in scope.
                if (typeof(Type) == typeof(ProcessNodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WaitActivity))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Pairs with AbstractOutputParameter below, which is the only entry that yields
                // just the output collection.
                if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ProcessInput))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched, so the sequence yields nothing. Because
                // this is an iterator, the call runs on the caller's first MoveNext, not when the
                // method is invoked.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Yields at most one name: the PreviousName of PreviousEventProviderValue when that
            /// value is set, and an empty sequence otherwise. The property is read during
            /// enumeration, so a change made between the call and the enumeration is reflected.
            /// </summary>
            public IEnumerable<string> GetCollabRefNewFormats()
            {
                // Guards the member access. With no previous event provider value there is nothing
                // to yield, and the sequence ends empty.
                if (PreviousEventProviderValue != null)
                    yield return PreviousEventProviderValue.PreviousName;
            }
        }
    }
}
