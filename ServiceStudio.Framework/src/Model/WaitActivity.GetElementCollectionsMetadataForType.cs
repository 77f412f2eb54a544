/*
 * Maps a model type, passed as the generic argument, to the metadata of each WaitActivity element
 * collection whose items can be of that type. The lookup is a chain of exact typeof comparisons
 * inside an iterator, so it runs lazily on each enumeration and a matched branch yields between
 * one and six entries in its own fixed order. Most branches yield only the callbacks collection.
 * Parameter, naming and typing interfaces add the output parameters and actions collections.
 * IIntermediateObject and IObjectWithMetadata also reach the links and event filters collections.
 * A type with no branch yields nothing and is handed to
 * CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Internal.Db;


using ServiceStudio.Model.API.V1;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class WaitActivity : AbstractNamedProcessActivity, IWaitNode, IWaitNodeSignature, ITriggerWithFiltersOwner, ITriggerOwner
        {

            /// <summary>
            /// Gets the metadata of the element collections that may hold instances of the given type.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetElementCollectionsMetadataForType<Type>()
            {
                // The generic parameter named Type hides System.Type inside this method, so every
                // typeof(Type) here is the caller's type argument. Each test is an exact Type
                // equality, not an assignability check. A class derived from
                // AbstractActionSignature that is not itself listed falls through to the final
                // else, not into this branch, so a type that should match must have its own
                // branch. The tests run top to bottom and the first match wins.
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    // Because the method is an iterator, nothing here runs until the caller
                    // enumerates the result, and each enumeration runs the comparisons again. The
                    // yielded values are static members read at that moment. This branch and the
                    // next two yield only the actions collection, not callbacks.
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractActivityElementAction))
                {
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractElementActionSignature))
                {
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractNode))
                {
                    // AbstractNode maps to the callbacks collection alone.
                    // AbstractNode.LinksCollectionMetadata is declared on AbstractNode, but it is
                    // yielded only for IIntermediateObject and IObjectWithMetadata further down.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // AbstractVariable yields three entries: output parameters, then callbacks,
                    // then actions. IObjectWithChangeTracking, IObjectWithDefaultValue,
                    // IObjectWithPropertiesReferedByName, IObjectWithTypeProperty,
                    // IObjectWithWritableName, ITreeElementWithTypeHierarchyRoot and IWatchable
                    // share this order. The IParameter group yields actions before callbacks, so
                    // any caller that depends on order sees a per-branch order, not one fixed
                    // across types.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument, Assignment, AttributeReference, AttributeSort, DataSource and
                    // Filter each yield only the callbacks collection.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    // DataSetOperations.AddSource is written with a qualifying prefix, as are the
                    // Flows, Links, Nodes and Variables types below. Each test matches exactly
                    // that type and nothing derived from it.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractActivityAction))
                {
                    // All four Flows types below yield only the callbacks collection, including
                    // AbstractActivityAction, unlike AbstractActivityElementAction above.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.OnSkip))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // Interfaces are matched the same way as classes: the type argument must be
                    // the interface itself. Asking for a class that implements IAction does not
                    // land here. For IAction the callbacks collection comes before the actions
                    // collection.
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    // IDownloadAndOpenTarget yields actions before callbacks, the reverse of
                    // IAction above. Both orders produce the same two collections.
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
                {
                    // IExecuteActionTarget, and IGlobalExecuteActionTarget below, map only to the
                    // actions collection, with no callbacks entry.
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
                {
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter, IInputParameter, IParameter, IReferedByName and
                    // IReferenceableElement all yield the same three collections in the order
                    // output parameters, actions, callbacks.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // IInputParametersConsumer yields callbacks only. IInputParametersProvider,
                    // next, yields actions and then callbacks.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the widest branch, with six entries, and the only one
                    // that yields the metadata collection from AbstractProcessActivity. The event
                    // filters and links collections come next, then the three activity
                    // collections.
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return EventFiltersCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    // Each single-callbacks interface from here through ITypeSuggestionsProvider,
                    // and IWidget below, yields just that one entry.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields five entries: links first, then output
                    // parameters, callbacks, actions and, last, event filters. Unlike
                    // IIntermediateObject, it omits
                    // AbstractProcessActivity.MetadataCollectionMetadata.
                    // EventFiltersCollectionMetadata is yielded only here and for
                    // IIntermediateObject. Enumerating with this type argument gives exactly these
                    // five items, in this order.
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return EventFiltersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // IParameter has the same output parameters, actions, callbacks order as
                    // IInputParameter. It does not take the order used by IObjectWithWritableName
                    // just above.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    // IWidget matches only the interface itself. Widget classes such as
                    // AbstractWidget have their own branch, and both yield the callbacks
                    // collection alone.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    // JoinCondition and Links.Condition yield only the callbacks collection.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Every node type from Nodes.AbstractContentNode to Nodes.Switch yields only
                    // the callbacks collection. Abstract and concrete node types are listed
                    // separately because a subclass never matches its base class's branch.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    // SimpleQueryRecord yields callbacks only, the same as AbstractQueryRecord
                    // earlier. The two are compared independently.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Variables.AbstractInputParameter yields actions, then callbacks, but no
                    // output parameters. This differs from the IInputParameter interface branch,
                    // which adds output parameters first.
                    yield return ActivityActionsCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    // AbstractOutputParameter yields output parameters and actions but not
                    // callbacks. It is one of the few branches without the callbacks collection.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    // The three query parameter branches, AbstractQueryParameter,
                    // AdvancedQueryParameter and SimpleQueryParameter, each yield the callbacks
                    // collection alone.
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.ActivityOutput))
                {
                    // ActivityOutput maps to the output parameters collection by itself. It is the
                    // only branch that yields that collection alone.
                    yield return ActivityOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SyntheticInputParameter))
                {
                    // SyntheticInputParameter yields only the actions collection, whereas
                    // AbstractInputParameter also yields callbacks. Exact matching keeps the two
                    // branches apart whatever their inheritance.
                    yield return ActivityActionsCollectionMetadata;
                }
                else
                {
                    // Reached for any type argument without an exact branch, including subclasses
                    // of listed types. The method yields nothing itself here, so enumeration ends
                    // with an empty sequence once this call returns. Because the iterator is
                    // deferred, the call happens only when the result is enumerated, and again on
                    // each enumeration.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); // DO NOT DELETE OR CHANGE
                }
            }
        }
    }
}
