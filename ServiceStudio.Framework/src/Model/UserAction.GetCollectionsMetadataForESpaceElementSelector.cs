#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Reflection;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Commands;
using System.Collections.Concurrent;
using ServiceStudio.UserSettings;
using ServiceStudio.PluginAPI.DragDrop;
using System.Windows;
using System.Threading;
using Type = System.Type;
using String = System.String;
using Thread = System.Threading.Thread;







namespace ServiceStudio.Model {
    public static partial class Flows {
        public sealed partial class UserAction : Flows.AbstractUserAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.IAction, BridaNia.Model.Logic.IActionSignature, BridaNia.Model.Logic.IServerAction, BridaNia.Model.Logic.IServerActionSignature, BridaNia.Model.IShareable<BridaNia.Model.Logic.IServerAction, BridaNia.Model.Logic.IServerActionSignature>, BridaNia.Model.IShareable, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferer {

            // Child collections that may hold elements of the given type.
            internal IEnumerable<CollectionMetadata> GetCollectionsMetadataForESpaceElementSelector<Type>() {
                // The generic parameter is named Type, so inside this method it hides the file's
                // Type alias for System.Type, and typeof(Type) is the caller's type argument.
                // Matching uses ==, which is exact identity, not assignability: a class derived
                // from AbstractNode that has no branch of its own does not take this branch and
                // falls through to the final check. Each branch ends in yield break and every
                // listed type is distinct, so at most one branch runs, and reordering the branches
                // would not change any result.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // Nodes are split across two collections by tree visibility, so a node request
                    // yields both, shown nodes first. A caller that stops after the first item,
                    // for example with First(), sees only the shown collection and never advances
                    // to the second.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables span three collections, in the order locals, inputs, outputs. For
                // example,
                // GetCollectionsMetadataForESpaceElementSelector<AbstractVariable>().Count() is 3,
                // while the parameter-only branches further down return a subset of these three.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Destinations are looked for only among nodes not shown in the tree; the shown
                // collection is never yielded for this interface.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Download-and-open targets, like the input-parameter consumer and provider
                // branches below, cover both node collections and no variable collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The parameter interfaces narrow the variable set: this branch yields both
                // parameter collections, IInputParameter yields only inputs, and local variables
                // are left out of both.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The only branch in the selector that yields MetadataCollectionMetadata, so no
                // other requested type reaches the flow's metadata collection through this method.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                // Unlike most node interfaces, this one yields the shown collection alone, which
                // is the opposite of the IObjectWithCalculatedName branch just below.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The five-collection branches (change tracking, metadata, properties referred by
                // name, writable name, referred by name, type hierarchy root, watchable) cover
                // every node and variable collection. They still skip text resources and the
                // metadata collection; only GetAllCollectionsMetadata lists all seven.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Objects with default values are sought only among the three variable
                // collections, never among nodes.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Licensed-cache objects, like refresh-query targets, testable objects and
                // type-suggestion providers below, yield the two node collections in
                // shown-then-not-shown order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Type conversions, writable labels and destination properties are each looked for
                // only in the not-shown node collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Four collections: the shown node collection is skipped, but all three variable
                // collections are included. For example, Count() is 4 here against 5 for
                // IObjectWithWritableName.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Yields the same two collections as IInputOrOutputParameter above.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Yields all five node and variable collections. IReferenceableElement just below
                // yields only the two parameter collections and leaves out local variables, so the
                // two interfaces are not interchangeable as selector keys.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // From here on, node classes are matched rather than interfaces. The content-node
                // types (AbstractContentNode, AbstractSMSContentNode, AbstractWebContentNode,
                // AbstractWebInteractiveContentNode) and QueueBulkSMS yield only the shown
                // collection.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet and AbstractQuery yield both node collections, while the
                // DataSet, SimpleQuery and AdvancedQuery entries below yield only the not-shown
                // one. Because matching is exact, the type named in the request decides the
                // result, whatever the relation between these classes.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Execute-action and go-to-destination nodes are looked for only in the not-shown
                // collection.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The concrete flow nodes from Assign through Switch each yield the not-shown
                // collection only, so asking for one of them never scans shown nodes.
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The two SMS queue nodes differ: QueueBulkSMS yields the shown collection, and
                // QueueInteractiveSMS yields the not-shown one.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The abstract parameter classes each map to a single collection: inputs here,
                // outputs below. IParameter and IInputOrOutputParameter yield both.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, after which the sequence ends with no
                // items. Because this is an iterator body, the call runs on the caller's first
                // MoveNext, not when the method is invoked. So an unlisted type is only noticed
                // when the result is enumerated: for example, ToList() on an unlisted type runs
                // this check and, unless the check throws, returns an empty list.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // All child collections of the action.
            internal IEnumerable<CollectionMetadata> GetAllCollectionsMetadata() {
                // A fixed seven-item sequence in this order: text resources, inputs, outputs,
                // locals, shown nodes, not-shown nodes, metadata. It takes no type argument and
                // never calls the type check, so every enumeration yields the same seven static
                // fields. Text resources appear only here and never in the selector method.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return Flows.AbstractUserAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractUserAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                // The two node collections stay adjacent and in the same shown-then-not-shown
                // order that the selector uses.
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                // The metadata collection comes last. In the selector it is reachable only through
                // the IIntermediateObject branch.
                yield return AbstractFlow.MetadataCollectionMetadata;
            }
        }
    }
}
