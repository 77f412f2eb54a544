/*
 * Answers, for one element type or abstraction, which of this custom action flow's child
 * collections can hold elements of that kind, as a lazily produced sequence of collection metadata
 * objects. The single method compares the generic argument against a fixed set of classes and
 * interfaces by exact type equality and yields the matching collections in a set order. Node kinds
 * are split between the collection of nodes shown in the eSpace tree and the collection of nodes
 * not shown there. Variables are split among local variables, input parameters and output
 * parameters, with custom, extended and metadata collections alongside. An argument that matches
 * no branch is passed to a selector check, after which the sequence ends with no items.
 */
#region

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using PropMetadata = BridaNia.Model.PropertyMetadata;
using BridaNia.MetaModel;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Identifiers;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Actions;
using EventHandler = ServiceStudio.Model.Nodes.EventHandler;
using ServiceStudio.Properties;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.PluginAPI.Commands;
#endregion

namespace ServiceStudio.Model
{
    #region Class CustomActionFlow
    public static partial class Flows
    {
        /// <summary>
        /// Represents a custom action flow</summary>
        [ObjectSerializableType1(typeof(V1.SerializerProxyForAbstractObjectGenerator))]
        [ObjectSerializableType2(typeof(V2.SerializerProxyForAbstractObjectGenerator))]
        public partial class CustomActionFlow : Model.Flows.AbstractCustomActionFlow, ICallable, IExposedAction, IImportTarget, IDropTarget
        {
            #region IElement<CollectionMetadata>

            /// <summary>
            /// Get a list of collections metadata for the class custom action flow</summary>
            /// <typeparam name="Type">What element type to get the collections (can be an abstraction group)</typeparam>
            public override IEnumerable<CollectionMetadata> GetCollectionMetadata<Type>()
            {
                // Because this is an iterator, none of these comparisons run when the method is
                // called; they run on the first MoveNext of the returned enumerator, and each new
                // enumeration repeats them. Each test is exact equality of System.Type objects, so
                // a subclass or implementer of a listed type does not match that branch; only the
                // exact type written as the argument counts. All compared types are distinct, so
                // at most one branch matches and the order of the else-if chain does not change
                // any result.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // The abstract node base yields both node collections, a two-item sequence
                    // with the tree-visible one first and the hidden one second.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Asking for the abstract variable base yields all three variable collections:
                    // local variables first, then input parameters, then output parameters.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomProperty))
                {
                    // Custom properties have one dedicated collection, so the result is a single
                    // item.
                    yield return CustomPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    // Same pattern for extended properties: a single dedicated collection.
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomObject))
                {
                    // For ICustomObject only the two parameter collections are yielded; local
                    // variables are left out, unlike the AbstractVariable branch.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    // IDestination matches only the collection of nodes not shown in the eSpace
                    // tree, a one-item result.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    // IDownloadAndOpenTarget, IInputParametersConsumer, IInputParametersProvider,
                    // IObjectWithLicensedCache, IRefreshQueryTarget, ITestableObject and
                    // ITypeSuggestionsProvider all yield the same two node collections as
                    // AbstractNode, in the same order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter and IParameter give the same two-item result: input
                    // parameters, then output parameters.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    // Worked example: GetCollectionMetadata<IInputParameter>() yields exactly one
                    // item, the input parameters metadata; output parameters are not included.
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject is the only branch that yields the metadata collection,
                    // followed by custom and extended properties; no node or variable collection
                    // is included.
                    yield return MetadataCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    // INodeWithFlowInNameUsedInReference matches only the tree-visible nodes,
                    // whereas most node-related interfaces here also include the hidden ones.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    // IObjectThatMayContainJavaScript yields extended properties only, without
                    // custom properties.
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // IObjectWithChangeTracking combines both node collections with the three
                    // variable collections, five items in all; IObjectWithWritableName,
                    // IReferedByName, ITreeElementWithTypeHierarchyRoot and IWatchable below yield
                    // the same five in the same order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue yields the three variable collections only, the same
                    // result as AbstractVariable.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields the widest result, seven items: every collection
                    // referenced in this method except the metadata collection itself. Custom
                    // properties come between local variables and input parameters, and extended
                    // properties come last.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // Same list as IObjectWithMetadata without extended properties: six items,
                    // with custom properties again placed after local variables.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // IObjectWithTypeProperty yields the hidden-node collection plus the three
                    // variable collections, four items; the tree-visible node collection is left
                    // out.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // IReferenceableElement yields only the two property collections, custom then
                    // extended, with no nodes or variables.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // From here the argument is a node class rather than an interface, and each
                    // branch names one of the two node collections, except AbstractDataSet and
                    // AbstractQuery, which yield both. The content node abstractions map to the
                    // tree-visible collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    // AbstractExecuteAction and AbstractGoToDestinationNode map to the hidden-node
                    // collection, as do the concrete node classes from AdvancedQuery through
                    // Switch below, except QueueBulkSMS.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // Worked example: GetCollectionMetadata<Nodes.AdvancedQuery>() yields one
                    // item, the hidden-node collection, while
                    // GetCollectionMetadata<Nodes.AbstractQuery>() above yields both node
                    // collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    // DataSet yields only hidden nodes, while the AbstractDataSet branch yields
                    // both node collections, so asking for the abstraction returns the wider set.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    // A type derived from If would not be matched here, because the comparison is
                    // exact; it would reach the final else branch instead.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS yields the tree-visible node collection, while
                    // QueueInteractiveSMS in the next branch yields the hidden one; each class is
                    // matched only by its own branch.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // The abstract parameter bases each map to their own collection only: the
                    // input base to input parameters, and the output base below to output
                    // parameters.
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                }
                else
                {
                    // No listed type matched, so the argument is passed to the selector check
                    // before the iterator finishes. The check runs only when the sequence is
                    // enumerated, not when GetCollectionMetadata is called, and if it returns
                    // normally the caller sees an empty sequence. A type given its own branch
                    // above no longer reaches this call.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            #endregion
        }
    }
    #endregion
}
