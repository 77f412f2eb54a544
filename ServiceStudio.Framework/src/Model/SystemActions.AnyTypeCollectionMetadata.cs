/*
 * Lists the collection metadata entries of the OnMobileOriginatedMessage system action whose
 * collections can hold items of a given type, through an explicit implementation of
 * IObjectWithCollectionMetadata. The type argument is compared by exact identity against a fixed
 * set of model classes and interfaces, so a subclass or implementer that is not named gets no
 * entries of its own. Entries come from the node collections and the metadata collection declared
 * on AbstractFlow, the local variables of AbstractStandaloneActionFlow, and the input parameter,
 * output parameter and structure collections of AbstractSystemAction. As an iterator, the method
 * runs no test until its result is enumerated.
 */
using System;
using System.Collections.Generic;
namespace ServiceStudio.Model
{
    public static partial class SystemActions
    {

        public sealed partial class OnMobileOriginatedMessage : Flows.AbstractSystemServerAction
        {

            /// <summary>
            ///     Returns all of the collection metadata of a specific type.
            /// </summary>
            /// <typeparam name="Type">
            ///     The type to be checked.
            /// </typeparam>
            /// <returns>
            ///     The collection metadata for the provide type.
            /// </returns>
            IEnumerable<CollectionMetadata> IObjectWithCollectionMetadata.AnyTypeCollectionMetadata<Type>()
            {
                // Here typeof(Type) names the generic parameter, not System.Type. Each branch
                // tests exact equality, and no type appears twice, so at most one branch runs.
                // Order matters only inside a branch, where it fixes the yield order:
                // IInputOrOutputParameter yields input parameters and then output parameters,
                // Nodes.If yields only the nodes not shown in the tree, and AbstractNode yields
                // both node collections. An unlisted type such as string reaches the final else
                // when enumeration starts and is passed to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. If that call
                // returns, the sequence ends with no items.
                if (typeof(Type) == typeof(AbstractNamedRecord)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(AbstractNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(AbstractRecord)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(AbstractSerializableType)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(AbstractStructure)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(AbstractType)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(AbstractURLSerializableType)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(AbstractVariable)) { yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractFlow.MetadataCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) { yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) { yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.StructuresCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.Assign)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.Comment)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.DataSet)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.End)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.ForEach)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.If)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.RaiseError)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.Start)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Nodes.Switch)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) { yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata; }
                else { AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
            }
        }

    }

}
