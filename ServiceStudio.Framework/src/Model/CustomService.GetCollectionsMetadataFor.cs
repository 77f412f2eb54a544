/*
 * Returns, for a type argument, a lazily produced sequence of collection-metadata values, each
 * drawn from a fixed set of static members of this class: custom properties, extended properties,
 * metadata, custom structures, custom actions, custom action flows and custom callback flows. The
 * choice rests only on an exact identity comparison between the type argument and each listed
 * model type or interface, tested in turn in a single else-if chain. A type that matches no branch
 * yields nothing and is handed to a check on AbstractObject instead. No state is read or written
 * besides those static members, so results depend only on the type argument.
 */
using ServiceStudio.Commands;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using BridaNia.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Telemetry;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

#nullable enable

namespace ServiceStudio.Model
{
    public partial class CustomService : AbstractObject, ICustomService
    {
        /// <summary>
        /// This is used when making a .xif;
        /// </summary>
        public int NewXIFRepositoryId { get; set; }

        /// <summary>
        /// Inside this method the type parameter is named Type, so typeof(Type) refers to the
        /// caller's type argument rather than System.Type. Because the body uses yield return,
        /// nothing here runs until the result is enumerated, and it runs again on every new
        /// enumeration, the fallback check included. Matching is by exact type equality, not
        /// assignability: GetCollectionsMetadataFor&lt;Nodes.If&gt;() yields action flows then
        /// callback flows, but a type derived from Nodes.If that is not listed itself skips every
        /// branch and reaches the fallback. At most one branch runs per enumeration.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>()
        {
            // Each comparison is between two Type objects for the same generic instantiation, so
            // the outcome of this chain is fixed per type argument; adding a new model type means
            // adding a branch here, or it will silently fall to the else at the end.
            if (typeof(Type) == typeof(AbstractActionSignature)) {
                // Action signatures map only to the custom actions collection, so enumerating for
                // AbstractActionSignature produces a sequence of exactly one item.
                yield return CustomActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractAttribute)) {
                // Structure-shaped types in this chain, namely attributes, named records, records,
                // serializable types, structures, structure attributes, types and URL-serializable
                // types, each yield only the custom structures collection, giving a one-item
                // sequence.
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractNamedRecord)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractNode)) {
                // Node types yield two items in a fixed order, action flows first and callback
                // flows second; a caller that takes only the first item sees action flows only.
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractQueryRecord)) {
                // Query records share the same two-item result as AbstractNode, in the same order.
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractRecord)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractSerializableType)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractStructure)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractStructureAttribute)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractType)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractVariable)) {
                // Variables are the first branch to yield three items: custom actions ahead of the
                // two flow collections, so actions come first for any caller walking the sequence
                // in order.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractWidget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Argument)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Assignment)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AttributeReference)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(AttributeSort)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(CustomProperty)) {
                // For CustomProperty the sequence has five items, in the order properties,
                // structures, actions, action flows, callback flows; extended properties and
                // metadata are not included.
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(DataSource)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(ExtendedProperty)) {
                // ExtendedProperty starts with the extended properties collection and then adds
                // actions and both flow collections, four items in all, without custom properties
                // or structures.
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Filter)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Flows.AbstractCustomActionFlow)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IAction)) {
                // IAction yields the same three items as AbstractVariable, in the same order.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ICompositeWidget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ICustomObject)) {
                // ICustomObject yields four items with structures placed last, after both flow
                // collections, which differs from branches such as IDownloadAndOpenTarget that put
                // structures second.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IDataSource)) {
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IDestination)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)) {
                // Here structures come second, between actions and the flow collections, so the
                // order of the same four values depends on which branch matched.
                yield return CustomActionsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IExecuteActionTarget)) {
                // Execute-action targets, local and global alike, yield only the custom actions
                // collection.
                yield return CustomActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IGlobalExecuteActionTarget)) {
                yield return CustomActionsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IIfWidget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter)) {
                // IInputOrOutputParameter and IInputParameter both yield actions followed by the
                // two flow collections.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInputParameter)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) {
                // Parameter consumers get only the two flow collections, while providers in the
                // next branch also get custom actions first.
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                // IIntermediateObject yields the longest sequence in this chain, seven items, and
                // it is the only branch that yields MetadataCollectionMetadata; every collection
                // referenced in this method appears here once.
                yield return CustomPropertiesCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript)) {
                // Objects that may contain JavaScript yield extended properties first, then
                // actions and both flows, the same four values and order as ExtendedProperty.
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) {
                // Change-tracked objects yield four items with structures last, matching the
                // ICustomObject branch.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue)) {
                // Objects with a default value list structures first, ahead of actions and the
                // flows.
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
                // Six items, with custom properties first and extended properties last; metadata
                // is not among them despite the interface name.
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                // Five items with the same values and order as the CustomProperty branch.
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) {
                // Four items ordered structures, actions, action flows, callback flows, the same
                // as IObjectWithDefaultValue.
                yield return CustomStructuresCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
                // Four items with structures last, the same order as ICustomObject and
                // IObjectWithChangeTracking.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IParameter)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IRecordType)) {
                // Record types yield only the structures collection, a one-item sequence.
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) {
                // Six items, the same set as IObjectWithMetadata, but ordered properties,
                // structures, extended properties, actions, action flows, callback flows.
                yield return CustomPropertiesCollectionMetadata;
                yield return CustomStructuresCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ITableOperation)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ITestableObject)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ITopLevelReferenceableElement)) {
                // Top-level referenceable elements yield only structures, unlike
                // IReferenceableElement, which yields six items; because matching is exact, one
                // type argument never receives the results of the other.
                yield return CustomStructuresCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                // Tree elements with a type hierarchy root yield actions and then both flow
                // collections.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IWatchable)) {
                // Watchable objects get the same three items as IAction and IParameter.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Interfaces.IWidget)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(JoinCondition)) {
                // Join conditions and link conditions both yield the two flow collections in the
                // usual order.
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Links.Condition)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                // The concrete and abstract node types from here through Nodes.Switch each yield
                // exactly the two flow collections, action flows first.
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.Assign)) {
                // Assign, Comment, End, If and the other flow nodes below share that two-item
                // result; a newly listed node type needs its own branch to get it.
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.Comment)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.DataSet)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.End)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.If)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.Start)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Nodes.Switch)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(SimpleQueryRecord)) {
                // SimpleQueryRecord is matched separately from AbstractQueryRecord, since exact
                // comparison does not relate the two, and it yields the same pair.
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                // Input and output parameters yield actions followed by both flows, three items
                // each.
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                yield return CustomActionsCollectionMetadata;
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                // Query parameters, abstract, advanced and simple, yield only the two flow
                // collections, without custom actions.
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                yield return CustomActionFlowsCollectionMetadata;
                yield return CustomCallbackFlowsCollectionMetadata;
            } else {
                // Reached only when the type argument equals no listed type. No item is yielded on
                // this path, so if the call returns normally the caller gets an empty sequence;
                // any other outcome for an unlisted type comes from this check on AbstractObject.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
